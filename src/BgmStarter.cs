using UnityEngine;

/// <summary>
/// 시작 씬에서 배경음악(BGM)을 자동 재생하는 트리거다.
///
/// 방법: BGM을 재생할 씬(예: 타이틀 씬)에 빈 오브젝트를 만들고 이 컴포넌트를 붙인 다음
/// Inspector에서 bgmClip 필드에 재생할 AudioClip을 등록한다.
/// loop / volumeScale 옵션으로 루프 여부와 볼륨을 조절할 수 있다.
/// </summary>
public class BgmStarter : MonoBehaviour
{
    [SerializeField] private AudioClip bgmClip;
    [SerializeField] private bool loop = true;
    [SerializeField] [Range(0f, 1f)] private float volumeScale = 1f;

    private void Start()
    {
        // When bgmClip is null, PlayMusic returns early and leaves any current music playing.
        MonoSingleton<AudioManager>.I.PlayMusic(bgmClip, loop, volumeScale);
    }
}
