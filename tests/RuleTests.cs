/*
 * Unit-level checks on the rules behind abilities, collectable ids, the static mobile input bridge
 * and the singleton base. Two further cases show how a save from another scene is applied. Most
 * tests build the objects directly; the singleton and save tests load a tiny level first.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static BurgerAbilityType;

public class RuleTests : GameTest
{
    [Fact]
    public void AbilityLoadAndSelectionKeepToUnlockedActiveAbilities()
    {
        var ability = new BurgerAbility();
        // Parachute is unlocked but is not an active ability, so selecting it gives None; None in
        // the list does not count as unlocked.
        ability.Load(new List<BurgerAbilityType> { None, Attack, Parachute }, Parachute);
        Assert.False(ability.IsUnlocked(None));
        Assert.Equal(None, ability.SelectedActiveAbility);
        ability.Load(new List<BurgerAbilityType> { Attack }, Swing);
        Assert.Equal(None, ability.SelectedActiveAbility);
        ability.Load(new List<BurgerAbilityType> { Attack, Parachute }, Attack);
        Assert.Equal(Attack, ability.SelectedActiveAbility);
        // Each change is refused (Parachute as not active, Swing as locked, and None), so Attack
        // stays selected.
        ability.ChangeSelectedActiveAbility(Parachute);
        ability.ChangeSelectedActiveAbility(Swing);
        ability.ChangeSelectedActiveAbility(None);
        Assert.Equal(Attack, ability.SelectedActiveAbility);
        ability.Load(null, None);
        Assert.Empty(ability.GetUnlockedAbilities());
    }

    [Fact]
    public void CollectableRangesCountOnlyNewIdsAndLoadReplaces()
    {
        var collectable = new CollectableSystem();
        // (1,3) adds ids 1, 2 and 3; (2,5) adds only 4 and 5 and returns 2; an end below the start
        // adds nothing.
        Assert.Equal(3, collectable.UnlockRange(1, 3));
        Assert.Equal(2, collectable.UnlockRange(2, 5));
        Assert.Equal(0, collectable.UnlockRange(5, 4));
        // Loading replaces all earlier ids: the duplicate 7 counts once and id 1 is gone; null
        // loads as empty.
        collectable.LoadUnlockedIds(new List<int> { 7, 7 });
        Assert.Equal(1, collectable.UnlockedCount);
        Assert.False(collectable.IsUnlocked(1));
        collectable.LoadUnlockedIds(null);
        Assert.Equal(0, collectable.UnlockedCount);
    }

    [Fact]
    public void MobileBridgeReportsPressAndReleaseOnceAndClampsTheStick()
    {
        MobileInputBridge.ResetAll();
        MobileInputBridge.SetJumpHeld(true);
        MobileInputBridge.SetJumpHeld(true);
        Assert.True(MobileInputBridge.ConsumeJumpPressed());
        Assert.False(MobileInputBridge.ConsumeJumpPressed());
        Assert.False(MobileInputBridge.ConsumeJumpReleased());
        MobileInputBridge.SetJumpHeld(false);
        Assert.True(MobileInputBridge.ConsumeJumpReleased());
        Assert.False(MobileInputBridge.ConsumeJumpReleased());
        MobileInputBridge.SetAbilityHeld(true);
        Assert.True(MobileInputBridge.ConsumeAbilityPressed());
        Assert.False(MobileInputBridge.ConsumeAbilityPressed());
        MobileInputBridge.PressInteract();
        Assert.True(MobileInputBridge.ConsumeInteractPressed());
        Assert.False(MobileInputBridge.ConsumeInteractPressed());
        // (3,4) has length 5, so it is scaled to (0.6,0.8); (0.3,0) is already within length 1 and
        // is kept as is.
        MobileInputBridge.SetMove(new Vector2(3f, 4f));
        Assert.Equal(new Vector2(0.6f, 0.8f), MobileInputBridge.Move);
        MobileInputBridge.SetMove(new Vector2(0.3f, 0f));
        Assert.Equal(new Vector2(0.3f, 0f), MobileInputBridge.Move);
    }

    [Fact]
    public void SingletonKeepsTheFirstInstanceAndDestroysASecond()
    {
        Load("#@#", "###");
        Play("-");
        SaveManager first = MonoSingleton<SaveManager>.I;
        var second = new GameObject("Second", typeof(SaveManager));
        // Unity's == treats a destroyed object as null, so this shows the duplicate's GameObject
        // was destroyed.
        Assert.True(second == null);
        Assert.Same(first, MonoSingleton<SaveManager>.I);
        Object.Destroy(first.gameObject);
        Assert.False(MonoSingleton<SaveManager>.IsInitialized);
        Assert.NotNull(MonoSingleton<SaveManager>.I);
        Assert.True(MonoSingleton<SaveManager>.IsInitialized);
    }

    [Fact]
    public void LoadWithoutASaveOrFromAnotherSceneStartsAtTheSpawn()
    {
        string[] level = { "#..........#", "#.@........#", "############" };
        Load(level);
        Play("-", 3);
        Assert.Equal(new Vector2(2.5f, 1.4f), Position);
        Assert.Empty(Burger.Ability.GetUnlockedAbilities());
        // The collection initializer adds Swing to the list SaveData already holds. The position
        // is ignored because the scene name differs, while the abilities still load.
        Save(new SaveData { unlockedAbilities = { Swing }, selectedAbility = Swing, sceneName = "elsewhere", position = new Vector2(8.5f, 1.4f) });
        Load(level);
        Play("-", 3);
        Assert.Equal(new Vector2(2.5f, 1.4f), Position);
        Assert.Equal(Swing, Burger.Ability.SelectedActiveAbility);
    }
}
