/*
 * Runs one scene change at a time as a coroutine: it fades the CanvasGroup to opaque, loads the
 * scene, waits a frame, and fades back to clear. IsTransitioning stays set for the whole run, and
 * LoadScene ignores calls while it is set. The fades use unscaled time, so they still advance when
 * the time scale is zero. Without a fade group, both fades end at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 화면을 어둡게(페이드 아웃) → 씬 로드 → 다시 밝게(페이드 인). 전환 중 다른 요청은 무시한다.
/// </summary>
public class SceneTransitionSystem : PersistentSingleton<SceneTransitionSystem>, IMonoSingleton
{
    [SerializeField] private CanvasGroup fadeGroup;

    public bool IsTransitioning { get; private set; }

    public void Initialize()
    {
        if (fadeGroup != null)
            fadeGroup.alpha = 0f;
    }

    public void LoadScene(string sceneName, float fadeOutDuration, float fadeInDuration)
    {
        if (IsTransitioning)
            return;

        StartCoroutine(LoadSceneRoutine(sceneName, fadeOutDuration, fadeInDuration));
    }

    private IEnumerator LoadSceneRoutine(string sceneName, float fadeOutDuration, float fadeInDuration)
    {
        IsTransitioning = true;
        yield return Fade(1f, fadeOutDuration);
        SceneManager.LoadScene(sceneName);
        yield return null;
        yield return Fade(0f, fadeInDuration);
        IsTransitioning = false;
    }

    private IEnumerator Fade(float targetAlpha, float duration)
    {
        if (fadeGroup == null)
            yield break;

        float startAlpha = fadeGroup.alpha;
        // A zero or negative duration skips the loop and sets the target alpha directly.
        for (float time = 0f; time < duration; time += Time.unscaledDeltaTime)
        {
            // For example, a duration of 0.5 with 0.25 s elapsed gives the halfway alpha; the step
            // after the loop snaps to the exact target.
            fadeGroup.alpha = Mathf.Lerp(startAlpha, targetAlpha, time / duration);
            yield return null;
        }

        fadeGroup.alpha = targetAlpha;
    }
}
