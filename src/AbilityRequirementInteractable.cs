/*
 * Gates an interaction, usually a scene change, behind burger abilities. The hint shows
 * unlocked/required counts. Once every required ability is unlocked and no scene transition is
 * running, interacting fires the inspector event, plays the portal sound and loads the configured
 * scene. The counts come from the explicit requiredAbilities list, with None entries and repeats
 * skipped. When that list yields nothing, they come from every BurgerAbilityType except None.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class AbilityRequirementInteractable : Interactable
{
    /// <summary>
    /// An array that holds only None entries behaves like an empty one, because the explicit count
    /// ignores None. A repeated ability counts once.
    /// </summary>
    [Tooltip("비워두면 None을 제외한 모든 BurgerAbilityType을 요구합니다.")]
    [SerializeField] private BurgerAbilityType[] requiredAbilities;

    [SerializeField] private string sceneName;
    [SerializeField] private UnityEvent onInteract;
    [Min(0f)] [SerializeField] private float fadeOutDuration = 0.5f;
    [Min(0f)] [SerializeField] private float fadeInDuration = 0.5f;

    /// <summary>
    /// These properties are evaluated again on each read, so the counts reflect unlocks made at any
    /// time. Each read rescans the array.
    /// </summary>
    private bool UsesExplicitRequirements => GetExplicitRequiredAbilityCount() > 0;
    private int RequiredAbilityCount => UsesExplicitRequirements ? GetExplicitRequiredAbilityCount() : GetAllAbilityCount();
    private int UnlockedRequiredAbilityCount => UsesExplicitRequirements ? GetUnlockedExplicitAbilityCount() : GetUnlockedAllAbilityCount();
    /// <summary>
    /// For example, with requiredAbilities {Attack, Attack, None} the required count is 1. The hint
    /// reads 0/1 until Attack unlocks, then 1/1.
    /// </summary>
    private bool HasUnlockedAllRequiredAbilities => UnlockedRequiredAbilityCount >= RequiredAbilityCount;

    public override bool CanInteract =>
        HasUnlockedAllRequiredAbilities &&
        !MonoSingleton<SceneTransitionSystem>.I.IsTransitioning;

    public override bool CanShowHint => true;

    public override InteractionHintType HintType =>
        HasUnlockedAllRequiredAbilities ? InteractionHintType.Key : InteractionHintType.SpeechBubble;

    public override string HintText => $"{UnlockedRequiredAbilityCount}/{RequiredAbilityCount}";

    public override void OnInteract()
    {
        // Checked again here, so a call while locked or mid-transition does nothing.
        if (!CanInteract)
            return;

        onInteract?.Invoke();
        MonoSingleton<AudioManager>.I.PlayPortal();

        // A blank sceneName leaves only the event and the sound, with no scene load.
        if (!string.IsNullOrWhiteSpace(sceneName))
            MonoSingleton<SceneTransitionSystem>.I.LoadScene(sceneName, fadeOutDuration, fadeInDuration);
    }

    private int GetUnlockedExplicitAbilityCount()
    {
        int unlockedCount = 0;
        // This is only reached when the explicit count is positive, so requiredAbilities is
        // non-null here.
        for (int i = 0; i < requiredAbilities.Length; i++)
        {
            BurgerAbilityType ability = requiredAbilities[i];
            if (ability == BurgerAbilityType.None || !IsFirstRequiredAbilityIndex(ability, i))
                continue;

            if (MonoSingleton<BurgerController>.I.Ability.IsUnlocked(ability))
                unlockedCount++;
        }

        return unlockedCount;
    }

    private int GetExplicitRequiredAbilityCount()
    {
        if (requiredAbilities == null || requiredAbilities.Length == 0)
            return 0;

        int count = 0;
        for (int i = 0; i < requiredAbilities.Length; i++)
        {
            BurgerAbilityType ability = requiredAbilities[i];
            if (ability != BurgerAbilityType.None && IsFirstRequiredAbilityIndex(ability, i))
                count++;
        }

        return count;
    }

    private int GetAllAbilityCount()
    {
        int count = 0;
        foreach (BurgerAbilityType ability in Enum.GetValues(typeof(BurgerAbilityType)))
        {
            if (ability != BurgerAbilityType.None)
                count++;
        }

        return count;
    }

    private int GetUnlockedAllAbilityCount()
    {
        int unlockedCount = 0;
        foreach (BurgerAbilityType ability in Enum.GetValues(typeof(BurgerAbilityType)))
        {
            if (ability != BurgerAbilityType.None && MonoSingleton<BurgerController>.I.Ability.IsUnlocked(ability))
                unlockedCount++;
        }

        return unlockedCount;
    }

    /// <summary>
    /// Returns false if the ability already appears earlier in the array. This means each repeated
    /// ability is counted only at its first position.
    /// </summary>
    private bool IsFirstRequiredAbilityIndex(BurgerAbilityType ability, int index)
    {
        for (int i = 0; i < index; i++)
        {
            if (requiredAbilities[i] == ability)
                return false;
        }

        return true;
    }
}
