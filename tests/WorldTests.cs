/*
 * Plays levels to check world objects: the interact hint and nearest-target choice, collectables
 * and their saved ids, and gates that count collectables or abilities. It also covers portals that
 * unlock on entry, a hub that teleports to them, and the fade around scene loads. LoadGate's gate
 * leads to a written "next" scene, so the active scene name shows whether it opened.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static BurgerAbilityType;

public class WorldTests : GameTest
{
    private const string Wall = "#..........#", Spawn = "#.@........#", Ground = "############";

    /// <summary>
    /// The speech bubble's text, or null while the bubble is hidden.
    /// </summary>
    private static string Bubble => Named("Collectable Speech Bubble").activeSelf ? Named("Text").GetComponent<TMPro.TMP_Text>().text : null;

    private void LoadGate(char gate, SaveData save, params string[] settings)
    {
        Write("next", Wall, Spawn, Ground);
        Save(save);
        // Settings lines come before the scene=next line and the rows, and the gate sits directly
        // under the spawn.
        Load(settings.Concat(new[] { "scene=next", Wall, Spawn, "#." + gate + "........#", Ground }).ToArray());
        Play("-", 3);
    }

    [Fact]
    public void InteractShowsAHintAndUsesTheNearestTargetInRange()
    {
        Load(Wall, Spawn, "#.mc.......#", Ground);
        Play("-", 3);
        Assert.True(Named("Key_Z").activeSelf);
        // The hint must cover the screen point 1.2 units above the map item, the nearer of the two
        // targets.
        Vector2 above = Camera.main.WorldToScreenPoint(Find<MapItem>().transform.position + new Vector3(0f, 1.2f, 0f));
        Assert.True(RectTransformUtility.RectangleContainsScreenPoint((RectTransform)Named("Key_Z").transform, above, null));
        Assert.Null(Bubble);
        Play("Z");
        Assert.True(Burger.IsMapUnlocked);
        Assert.Equal(0, Burger.Collectable.UnlockedCount);
        Assert.True(Find<CollectableItem>().gameObject.activeSelf);
        Play("-", 2);
        Assert.False(Named("Key_Z").activeSelf);
    }

    [Fact]
    public void CollectableIsCountedHiddenAndSaved()
    {
        Load(Wall, Spawn, "#.c........#", Ground);
        Play("-", 3);
        Play("Z");
        Assert.Equal(1, Burger.Collectable.UnlockedCount);
        Assert.Contains("collect", Log.ToString());
        Assert.False(Find<CollectableItem>().gameObject.activeSelf);
        Assert.Equal(new[] { 1 }, Saved.collectableIds);
        // firstId=2 numbers this scene's collectable 2, so the save gains id 2 after id 1.
        Write("next", "firstId=2", Wall, Spawn, "#.c........#", Ground);
        UnityEngine.SceneManagement.SceneManager.LoadScene("next");
        Play("-", 3);
        Play("Z");
        Assert.Equal(new[] { 1, 2 }, Saved.collectableIds);
    }

    [Fact]
    public void CollectableGateShowsItsCountAndLoadsItsSceneWhenComplete()
    {
        // Two of the 15 ids needed: Z is refused and the scene stays "level".
        LoadGate('G', new SaveData { collectableIds = { 1, 2 } });
        Assert.Equal("2/15", Bubble);
        Play("Z");
        Play("-", 60);
        Assert.Equal("level", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // With ids 1 to 15 the gate shows the Z hint, opens, and the count carries into the new
        // scene.
        LoadGate('G', new SaveData { collectableIds = Enumerable.Range(1, 15).ToList() });
        Assert.True(Named("Key_Z").activeSelf);
        Play("Z");
        Play("-", 60);
        Assert.Equal("next", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(15, Burger.Collectable.UnlockedCount);
    }

    [Fact]
    public void AbilityGateShowsItsCountAndLoadsItsSceneWhenComplete()
    {
        LoadGate('A', Unlocked(Platform, Swing));
        Assert.Equal("2/4", Bubble);
        Play("Z");
        Play("-", 60);
        Assert.Equal("level", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        LoadGate('A', Unlocked(Platform, Swing, Attack, Parachute));
        Play("Z");
        Play("-", 60);
        Assert.Equal("next", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(Burger.Ability.IsUnlocked(Parachute));
    }

    [Fact]
    public void GateCountsCapAtTheTotalAndSkipDuplicatesAndNone()
    {
        LoadGate('G', new SaveData { collectableIds = { 1, 2, 3 } }, "total=2");
        // The count is capped at total=2 although three ids are saved.
        Assert.Equal("2/2", Find<CollectableRequirementInteractable>().HintText);
        // Duplicates and None are dropped, leaving Platform and Attack, of which only Platform is
        // unlocked: 1/2.
        LoadGate('A', Unlocked(Platform), "requires=Platform,Platform,None,Attack");
        Assert.Equal("1/2", Bubble);
    }

    [Fact]
    public void PortalUnlocksOnEntryAndTheHubTeleportsToIt()
    {
        Load(Wall, "#@.........#", "#U..P......#", Ground);
        HubPortal hub = Find<HubPortal>();
        SpriteRenderer sprite = hub.GetComponent<SpriteRenderer>();
        Assert.Same(Field<Sprite>(hub, "lockedSprite"), sprite.sprite);
        Assert.False(Named("Light").activeSelf);
        Play("-", 2);
        // The burger starts on the portal, so two frames are enough to unlock it, which switches
        // the hub's sprite and light.
        Assert.True(Find<UnlockablePortal>().IsUnlocked);
        Assert.Same(Field<Sprite>(hub, "unlockedSprite"), sprite.sprite);
        Assert.True(Named("Light").activeSelf);
        Play("RightArrow", 19);
        Play("-", 10);
        Play("Z");
        // (1.5,1.5) is in the burger's starting column, one row down.
        Assert.Equal(new Vector2(1.5f, 1.5f), Position);
        Assert.Equal(2, Log.ToString().Split("portal").Length - 1);
    }

    [Fact]
    public void TransitionFadesOutLoadsAndFadesInIgnoringOtherRequests()
    {
        LoadGate('A', Unlocked(Platform, Swing, Attack, Parachute));
        SceneTransitionSystem transition = MonoSingleton<SceneTransitionSystem>.I;
        CanvasGroup fade = Named("Fade").GetComponent<CanvasGroup>();
        Play("Z");
        // While the fade runs, the gate refuses interaction and a second LoadScene request is
        // ignored, so the scene ends as "next".
        Assert.True(transition.IsTransitioning);
        Assert.False(Find<AbilityRequirementInteractable>().CanInteract);
        transition.LoadScene("other", 0f, 0f);
        Play("-", 12);
        // Twelve frames in, the fade-out is about halfway; by 26 frames the scene has loaded
        // behind a nearly opaque fade, and 30 more frames fade it back in.
        Assert.InRange(fade.alpha, 0.3f, 0.7f);
        Play("-", 14);
        Assert.Equal("next", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(fade.alpha > 0.9f);
        Play("-", 30);
        Assert.Equal(0f, fade.alpha);
        Assert.False(transition.IsTransitioning);
        Assert.Equal("next", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
