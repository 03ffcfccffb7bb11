/*
 * Drives the burger's visible layers from a snapshot of ability state. Each unlocked ability shows
 * its ingredient object unless that ability is currently in use. The parachute object shows only
 * while Parachute is in use. The horizontal scale flips to face left or right.
 * BurgerPresentationContext carries the facing flag and the two ability sets into Apply.
 */
using System.Collections.Generic;
using UnityEngine;

public class BurgerPresentationContext
{
    /// <summary>
    /// The constructor stores the references to the passed sets rather than copying them.
    /// </summary>
    public readonly bool IsRight;
    public readonly HashSet<BurgerAbilityType> UsingAbilities;
    public readonly HashSet<BurgerAbilityType> UnlockedAbilities;

    public BurgerPresentationContext(bool isRight, HashSet<BurgerAbilityType> usingAbilities, HashSet<BurgerAbilityType> unlockedAbilities)
    {
        IsRight = isRight;
        UsingAbilities = usingAbilities;
        UnlockedAbilities = unlockedAbilities;
    }
}

public class BurgerPresentation : MonoBehaviour
{
    [SerializeField] private GameObject patty;
    [SerializeField] private GameObject lecttuce;
    [SerializeField] private GameObject cheese;
    [SerializeField] private GameObject tomato;
    [SerializeField] private GameObject attack;    
    [SerializeField] private GameObject parachute;

    public void Apply(BurgerPresentationContext context)
    {
        parachute.SetActive(context.UsingAbilities.Contains(BurgerAbilityType.Parachute));
        // An ingredient hides while its ability is active. For example, if Attack is unlocked and
        // in use, the patty is off.
        patty.SetActive(context.UnlockedAbilities.Contains(BurgerAbilityType.Attack) && !context.UsingAbilities.Contains(BurgerAbilityType.Attack));
        lecttuce.SetActive(context.UnlockedAbilities.Contains(BurgerAbilityType.Parachute) && !context.UsingAbilities.Contains(BurgerAbilityType.Parachute));
        cheese.SetActive(context.UnlockedAbilities.Contains(BurgerAbilityType.Swing) && !context.UsingAbilities.Contains(BurgerAbilityType.Swing));
        tomato.SetActive(context.UnlockedAbilities.Contains(BurgerAbilityType.Platform) && !context.UsingAbilities.Contains(BurgerAbilityType.Platform));
        // A negative x scale mirrors this object and its children so they face left.
        transform.localScale = new Vector3(context.IsRight ? 1f : -1f, 1f, 1f);
    }
}
