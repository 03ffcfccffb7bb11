/*
 * Checks game-wide systems by playing levels: audio sources and mixer volumes, and saving and
 * restoring progress across a reload. It also covers respawning from a mid-air save and the
 * on-screen touch controls under focus loss, pause and a scene change.
 */
using UnityEngine;
using UnityEngine.Audio;
using Xunit;
using static BurgerAbilityType;

public class SystemTests : GameTest
{
    private const string Wall = "#..........#", Spawn = "#.@........#", Ground = "############";

    [Fact]
    public void AudioPlaysMusicPoolsSfxAndSetsClampedVolumesInDecibels()
    {
        Load(Wall, Spawn, Ground);
        Play("-", 3);
        // Two jumps 60 frames apart; the log then shows the second jump sound on a second pooled
        // SFX source.
        Play("Space");
        Play("-", 60);
        Play("Space");
        Play("-", 5);
        Assert.Contains("[Audio] Music Source: bgm (loop)", Log.ToString());
        Assert.Contains("[Audio] SFX Source 1: jump", Log.ToString());
        Assert.Contains("[Audio] SFX Source 2: jump", Log.ToString());
        AudioManager audio = MonoSingleton<AudioManager>.I;
        AudioMixer mixer = Field<AudioMixer>(audio, "audioMixer");
        // 2 is clamped to 1, which is 0 dB. 0.5 becomes 20 * log10(0.5), about -6.02 dB. 0 has no
        // finite decibel value and lands on -80 dB.
        audio.SetMasterVolume(2f);
        audio.SetMusicVolume(0.5f);
        audio.SetSfxVolume(0f);
        Assert.Equal(1f, AudioListener.volume);
        Assert.True(mixer.GetFloat("MasterVolume", out float master) && master == 0f);
        Assert.True(mixer.GetFloat("MusicVolume", out float music));
        Assert.Equal(-6.02f, music, 2);
        Assert.True(mixer.GetFloat("SfxVolume", out float sfx) && sfx == -80f);
        Assert.Equal(0.5f, Named("Music Source").GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        string[] level = { Wall, Spawn, "#.c..3..m..#", Ground };
        Load(level);
        Play("-", 3);
        // Z takes the collectable under the spawn. The first walk reaches the middle pickup with
        // no Z pressed; the second walk and Z take the map item.
        Play("Z");
        Play("RightArrow", 19);
        Play("-", 10);
        Play("RightArrow", 19);
        Play("-", 10);
        Play("Z");
        Vector2 saved = Position;
        Load(level);
        Play("-", 2);
        Assert.Equal(Attack, Burger.Ability.SelectedActiveAbility);
        Assert.Equal(1, Burger.Collectable.UnlockedCount);
        Assert.True(Burger.IsMapUnlocked);
        Assert.Equal(saved, Position);
        Assert.False(Find<CollectableItem>().gameObject.activeSelf);
        Assert.False(Find<AbilityUnlockPickup>().gameObject.activeSelf);
        Assert.False(Find<MapItem>().gameObject.activeSelf);
        // Saved in mid-air over a hazard: one fall, then the respawn is at the spawn, not in the air again.
        Save(new SaveData { sceneName = "level", position = new Vector2(6.5f, 4f) });
        Load(Wall, Wall, Wall, "#.@..^^^^..#", Ground);
        Play("-", 100);
        Assert.Single(Log.ToString().Split('\n'), l => l.EndsWith("respawn"));
        Assert.Equal(new Vector2(2.5f, 1.4f), Position);
    }

    [Fact]
    public void MobileControlsShowOnTouchScreensAndFeedTheBurger()
    {
        Load(Wall, Spawn, Ground);
        // No frames are needed here: with touch support off, the controls are hidden as soon as
        // the level starts.
        Assert.False(Named("Mobile Controls").activeSelf);
        Input.touchSupported = true;
        Save(Unlocked(Attack));
        Load(Wall, Spawn, "#.c........#", Ground);
        Play("-", 3);
        Assert.True(Named("Mobile Controls").activeSelf);
        // Taps on the right-hand buttons: (1800,200) interacts and takes the collectable,
        // (1650,200) uses the ability, and (1500,200) held for five frames jumps.
        Play("Touch@1800,200");
        Play("-", 2);
        Assert.Equal(1, Burger.Collectable.UnlockedCount);
        Play("Touch@1650,200");
        Play("-", 2);
        Assert.Contains("attack", Log.ToString());
        Play("Touch@1500,200", 5);
        Assert.True(Position.y > 1.6f);
        Play("-", 60);
        float start = Position.x;
        Play("Touch@200,200");
        // A finger put down at (200,200) and dragged 100 pixels right already gives full rightward
        // deflection.
        Play("Touch@300,200", 10);
        Assert.Equal(new Vector2(1f, 0f), MobileInputBridge.Move);
        Assert.True(Position.x > start + 0.5f);
        // Losing focus clears the stick; the finger placed next is cleared again by pausing.
        Engine.SetFocus(false);
        Assert.Equal(Vector2.zero, MobileInputBridge.Move);
        Play("Touch@240,200");
        Engine.SetPause(true);
        Assert.Equal(Vector2.zero, MobileInputBridge.Move);
        // With the stick finger lifted while the jump finger stays down, Move drops to zero but
        // jump stays held.
        Play("Touch@300,200+Touch@1500,200");
        Play("Touch@1500,200");
        Assert.Equal(Vector2.zero, MobileInputBridge.Move);
        Assert.True(MobileInputBridge.JumpHeld);
        Play("-");
        // Held through a scene load: the new scene's controls never saw that finger press.
        Write("next", Wall, Spawn, Ground);
        Save(Unlocked(Attack));
        Load("scene=next", "requires=Attack", Wall, Spawn, "#.A........#", Ground);
        Play("-", 3);
        // Holds the stick finger and the interact button until the gate loads "next", capped at
        // 200 frames.
        for (int i = 0; i < 200 && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "level"; i++)
            Play("Touch@300,200+Touch@1800,200");
        Play("-");
        Assert.Equal("next", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(Vector2.zero, MobileInputBridge.Move);
    }
}
