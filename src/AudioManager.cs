/*
 * Routes all game sound through one music AudioSource and a round-robin pool of SFX AudioSources,
 * with optional AudioMixer volume parameters. Initialize builds any missing sources and then
 * pushes the stored volumes out. PlaySfx also builds the pool on demand, so it works before
 * Initialize. Each volume setter clamps to 0..1, stores the value, sends it to the mixer in
 * decibels and also sets it on the matching sources. Master volume also goes to AudioListener. The
 * named Play methods forward a serialized clip, and a null clip is skipped silently.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// 게임 전체 사운드를 관리하는 오디오 매니저다.
/// AudioMixer(MasterVolume, MusicVolume, SfxVolume 노출 파라미터), Music AudioSource,
/// SFX AudioSource 풀, 자주 사용하는 게임 SFX 메서드를 제공한다.
///
/// 방법: 씬 어디서든 AudioManager.I.PlaySfx(clip) / PlayMusic(clip)으로 호출.
/// 볼륨 조절(예: 옵션 UI)은 AudioManager.I.SetMasterVolume/SetMusicVolume/SetSfxVolume 사용.
/// </summary>
public class AudioManager : PersistentSingleton<AudioManager>, IMonoSingleton
{
    /// <summary>
    /// Names of exposed AudioMixer parameters passed to SetFloat; they must match the mixer asset's
    /// exposed names.
    /// </summary>
    private const string MasterVolumeParameter = "MasterVolume";
    private const string MusicVolumeParameter = "MusicVolume";
    private const string SfxVolumeParameter = "SfxVolume";

    [Header("Mixer")]
    [SerializeField] private AudioMixer audioMixer;
    [SerializeField] private AudioMixerGroup musicMixerGroup;
    [SerializeField] private AudioMixerGroup sfxMixerGroup;

    [Header("Sources")]
    [SerializeField] private AudioSource musicSource;
    /// <summary>
    /// Read only when the pool is first built; values below 1 are raised to 1.
    /// </summary>
    [SerializeField] private int sfxSourceCount = 8;
    [SerializeField] private AudioSource sfxSourcePrefab;

    [Header("Volumes")]
    [Range(0f, 1f)][SerializeField] private float masterVolume = 1f;
    [Range(0f, 1f)][SerializeField] private float musicVolume = 1f;
    [Range(0f, 1f)][SerializeField] private float sfxVolume = 1f;

    [Header("Game SFX")]
    [SerializeField] private AudioClip collectClip;
    [SerializeField] private AudioClip jumpClip;
    [SerializeField] private AudioClip powerupClip;
    [SerializeField] private AudioClip respawnClip;
    [SerializeField] private AudioClip switchClip;
    [SerializeField] private AudioClip attackClip;
    [SerializeField] private AudioClip platformClip;
    [SerializeField] private AudioClip swingAttachClip;
    [SerializeField] private AudioClip breakClip;
    [SerializeField] private AudioClip mapOpenClip;
    [SerializeField] private AudioClip mapCloseClip;
    [SerializeField] private AudioClip selectClip;
    [SerializeField] private AudioClip portalClip;

    private readonly List<AudioSource> sfxSources = new List<AudioSource>();
    /// <summary>
    /// Round-robin cursor into sfxSources, kept within 0..Count-1 by the modulo in
    /// GetNextSfxSource.
    /// </summary>
    private int nextSfxSourceIndex;

    public float MasterVolume => masterVolume;
    public float MusicVolume => musicVolume;
    public float SfxVolume => sfxVolume;

    /// <summary>
    /// Sources are created before ApplyVolumes so the volume setters find them and update them.
    /// </summary>
    public void Initialize()
    {
        EnsureMusicSource();
        EnsureSfxSources();
        ApplyVolumes();
    }

    public void SetMasterVolume(float volume)
    {
        masterVolume = Mathf.Clamp01(volume);
        SetMixerVolume(MasterVolumeParameter, masterVolume);
        // Master volume is applied twice, through the mixer parameter and as the global listener
        // volume.
        AudioListener.volume = masterVolume;
    }

    public void SetMusicVolume(float volume)
    {
        musicVolume = Mathf.Clamp01(volume);
        SetMixerVolume(MusicVolumeParameter, musicVolume);
        if (musicSource != null) musicSource.volume = musicVolume;
    }

    public void SetSfxVolume(float volume)
    {
        sfxVolume = Mathf.Clamp01(volume);
        SetMixerVolume(SfxVolumeParameter, sfxVolume);
        foreach (AudioSource source in sfxSources)
            if (source != null) source.volume = sfxVolume;
    }

    public void PlayMusic(AudioClip clip, bool loop = true, float volumeScale = 1f)
    {
        if (clip == null || musicSource == null) return;
        musicSource.clip = clip;
        musicSource.loop = loop;
        // Example: musicVolume 0.8 with volumeScale 0.5 gives 0.4. A later SetMusicVolume call
        // sets the source back to musicVolume alone.
        musicSource.volume = musicVolume * Mathf.Clamp01(volumeScale);
        musicSource.outputAudioMixerGroup = musicMixerGroup;
        musicSource.Play();
    }

    public void StopMusic()
    {
        if (musicSource != null) musicSource.Stop();
    }

    public void PlaySfx(AudioClip clip, float volumeScale = 1f, float pitch = 1f)
    {
        if (clip == null) return;

        AudioSource selectedSource = GetNextSfxSource();
        if (selectedSource == null) return;

        // Pitch stays on the pooled source until it is reused. The per-call volumeScale goes to
        // PlayOneShot, so the source's own volume stays at sfxVolume.
        selectedSource.pitch = pitch;
        selectedSource.volume = sfxVolume;
        selectedSource.outputAudioMixerGroup = sfxMixerGroup;
        // PlayOneShot layers onto whatever the source is already playing, so reusing a busy source
        // does not cut off its earlier clip.
        selectedSource.PlayOneShot(clip, Mathf.Clamp01(volumeScale));
    }

    public void PlaySfx(IReadOnlyList<AudioClip> clips, float volumeScale = 1f, float pitch = 1f)
    {
        if (clips == null || clips.Count == 0) return;
        // The integer Random.Range excludes its upper bound, so every index from 0 to Count-1 can
        // be picked.
        AudioClip clip = clips[Random.Range(0, clips.Count)];
        PlaySfx(clip, volumeScale, pitch);
    }

    public void PlayCollect()        { PlaySfx(collectClip); }
    public void PlayJump()           { PlaySfx(jumpClip); }
    public void PlayPowerup()        { PlaySfx(powerupClip); }
    public void PlayRespawn()        { PlaySfx(respawnClip); }
    public void PlaySwitch()         { PlaySfx(switchClip); }
    public void PlayAttack()         { PlaySfx(attackClip); }
    public void PlayPlatform()       { PlaySfx(platformClip); }
    public void PlaySwingAttach()    { PlaySfx(swingAttachClip); }
    public void PlayBreak()          { PlaySfx(breakClip); }
    public void PlayMapOpen()        { PlaySfx(mapOpenClip); }
    public void PlayMapClose()       { PlaySfx(mapCloseClip); }
    public void PlaySelect()         { PlaySfx(selectClip); }
    public void PlayPortal()         { PlaySfx(portalClip); }

    private void ApplyVolumes()
    {
        // Re-runs the setters with the current values, which pushes them to the mixer, the
        // listener and all sources.
        SetMasterVolume(masterVolume);
        SetMusicVolume(musicVolume);
        SetSfxVolume(sfxVolume);
    }

    private void EnsureMusicSource()
    {
        // A source assigned in the Inspector is kept. Otherwise a child object with an AudioSource
        // is created.
        if (musicSource != null) return;
        GameObject musicObject = new GameObject("Music Source", typeof(AudioSource));
        musicObject.transform.SetParent(transform, false);
        musicSource = musicObject.GetComponent<AudioSource>();
        musicSource.playOnAwake = false;
        musicSource.outputAudioMixerGroup = musicMixerGroup;
    }

    private void EnsureSfxSources()
    {
        // Guard makes the pool build only once, even though Initialize and GetNextSfxSource both
        // call this.
        if (sfxSources.Count > 0) return;
        int count = Mathf.Max(1, sfxSourceCount);
        for (int i = 0; i < count; ++i)
            sfxSources.Add(CreateSfxSource(i));
    }

    private AudioSource CreateSfxSource(int index)
    {
        AudioSource source;
        if (sfxSourcePrefab != null)
        {
            // The clone is parented to the manager. The assignments below override the prefab's
            // playOnAwake, mixer group and volume.
            source = Instantiate(sfxSourcePrefab, transform);
            source.name = $"SFX Source {index + 1}";
        }
        else
        {
            GameObject sfxObject = new GameObject($"SFX Source {index + 1}", typeof(AudioSource));
            sfxObject.transform.SetParent(transform, false);
            source = sfxObject.GetComponent<AudioSource>();
        }
        source.playOnAwake = false;
        source.outputAudioMixerGroup = sfxMixerGroup;
        source.volume = sfxVolume;
        return source;
    }

    private AudioSource GetNextSfxSource()
    {
        EnsureSfxSources();
        if (sfxSources.Count == 0) return null;
        AudioSource source = sfxSources[nextSfxSourceIndex];
        // Example: with 8 sources, index 7 advances to 0, so the ninth call reuses the first
        // source.
        nextSfxSourceIndex = (nextSfxSourceIndex + 1) % sfxSources.Count;
        return source;
    }

    private void SetMixerVolume(string parameterName, float normalizedVolume)
    {
        if (audioMixer == null) return;
        audioMixer.SetFloat(parameterName, LinearToDecibel(normalizedVolume));
    }

    private float LinearToDecibel(float value)
    {
        // Converts linear gain with 20·log10: 1 gives 0 dB, 0.5 about -6 dB and 0.1 -20 dB. Values
        // at or below 0.0001, where the formula reaches -80 dB, are pinned to -80 so that log10(0)
        // is never taken.
        return value <= 0.0001f ? -80f : Mathf.Log10(value) * 20f;
    }
}
