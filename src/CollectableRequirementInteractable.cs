/*
 * A gate that opens once the player holds at least totalCollectableCount items. Until then it
 * shows collected/total in a speech bubble. Interacting fires the inspector event, plays the
 * portal sound and loads sceneName if one is set.
 */
using UnityEngine;
using UnityEngine.Events;

public class CollectableRequirementInteractable : Interactable
{
    [Min(1)] [SerializeField] private int totalCollectableCount = 15;
    [SerializeField] private string sceneName;
    [SerializeField] private UnityEvent onInteract;
    [Min(0f)] [SerializeField] private float fadeOutDuration = 0.5f;
    [Min(0f)] [SerializeField] private float fadeInDuration = 0.5f;

    private int CollectedCount => MonoSingleton<BurgerController>.I.Collectable.UnlockedCount;
    /// <summary>
    /// The count is clamped only for display. For example, 17 collected with a total of 15 shows
    /// 15/15, while the unlock check uses the raw count.
    /// </summary>
    private int DisplayedCollectedCount => Mathf.Min(CollectedCount, totalCollectableCount);
    private bool HasCollectedAll => CollectedCount >= totalCollectableCount;

    public override bool CanInteract =>
        HasCollectedAll &&
        !MonoSingleton<SceneTransitionSystem>.I.IsTransitioning;

    public override bool CanShowHint => true;

    public override InteractionHintType HintType =>
        HasCollectedAll ? InteractionHintType.Key : InteractionHintType.SpeechBubble;

    public override string HintText => $"{DisplayedCollectedCount}/{totalCollectableCount}";

    public override void OnInteract()
    {
        if (!CanInteract)
            return;

        onInteract?.Invoke();
        MonoSingleton<AudioManager>.I.PlayPortal();

        if (!string.IsNullOrWhiteSpace(sceneName))
            MonoSingleton<SceneTransitionSystem>.I.LoadScene(sceneName, fadeOutDuration, fadeInDuration);
    }
}
