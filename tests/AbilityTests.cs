using System.Linq;
using UnityEngine;
using Xunit;
using static BurgerAbilityType;

public class AbilityTests : GameTest
{
    private const string Wall = "#..........#", Ground = "############";

    /// <summary>
    /// Single asserts exactly one active instance; unlike Find, inactive objects are left out.
    /// </summary>
    private static T Active<T>() where T : Component => Object.FindObjectsByType<T>(FindObjectsSortMode.None).Single();

    [Fact]
    public void PickupUnlocksSelectsHintsAndSaves()
    {
        Load(Wall, "#@..3......#", Ground);
        Play("RightArrow", 20);
        Assert.True(Burger.Ability.IsUnlocked(Attack));
        Assert.Equal(Attack, Burger.Ability.SelectedActiveAbility);
        Assert.True(Named("Key_X").activeSelf);
        Assert.Contains("powerup", Log.ToString());
        Assert.False(Find<AbilityUnlockPickup>().gameObject.activeSelf);
        Assert.Equal(new[] { Attack }, Saved.unlockedAbilities);
        // Using the selected ability hides the key hint again.
        Play("X");
        Assert.False(Named("Key_X").activeSelf);
    }

    [Fact]
    public void NumberKeysAndWheelButtonsSelectUnlockedAbilities()
    {
        Save(new SaveData { unlockedAbilities = { Platform, Swing } });
        Load(Wall, "#@.........#", Ground);
        Play("Alpha1");
        Assert.Equal(Platform, Burger.Ability.SelectedActiveAbility);
        Assert.Contains("select", Log.ToString());
        Assert.Equal(Platform, Saved.selectedAbility);
        Play("Alpha3");
        // Alpha3 would pick Attack, which isn't unlocked, so the selection stays on Platform and a
        // warning is logged.
        Assert.Equal(Platform, Burger.Ability.SelectedActiveAbility);
        Assert.Contains("Warning: [Ability] Attack", Log.ToString());
        // The touch followed by one empty frame moves the selection from Platform to Swing.
        Play("Touch@200,1000");
        Play("-");
        Assert.Equal(Swing, Burger.Ability.SelectedActiveAbility);
    }

    [Fact]
    public void PlatformAppearsInFrontHoldsTheBurgerAndExpires()
    {
        Save(Unlocked(Platform));
        Load(Wall, "#@.........#", Ground);
        Play("-", 5);
        Play("X");
        BurgerPlatformObject platform = Active<BurgerPlatformObject>();
        // The platform appears 1.5 ahead of the burger and 1 above it.
        Assert.Equal(Position + new Vector2(1.5f, 1f), (Vector2)platform.transform.position);
        Play("Space", 10);
        Play("Space+RightArrow", 6);
        Play("-", 30);
        Assert.Equal(2.95f, Position.y, 2);
        Play("-", 120);
        Assert.False(platform.gameObject.activeSelf);
        // After the platform expires, the burger drops back to standing height 1.4.
        Assert.Equal(1.4f, Position.y, 2);
    }

    [Fact]
    public void AttackFliesTheFacingWayAndBreaksAWall()
    {
        Save(Unlocked(Attack));
        Load(Wall, "#....@..W..#", Ground);
        Play("-", 3);
        Play("LeftArrow");
        Play("X");
        BurgerProjectile projectile = Active<BurgerProjectile>();
        Assert.True(projectile.GetComponent<Rigidbody2D>().linearVelocity.x < 0f);
        // The first shot flies left, away from the wall, and is gone within 80 frames with the
        // wall intact.
        Play("-", 80);
        Assert.False(projectile.gameObject.activeSelf);
        Assert.True(Find<DestructibleWall>().gameObject.activeSelf);
        Play("RightArrow");
        Play("X");
        Play("-", 20);
        Assert.False(Find<DestructibleWall>().gameObject.activeSelf);
        Assert.False(projectile.gameObject.activeSelf);
        Assert.Contains("break", Log.ToString());
    }

    [Fact]
    public void SwingHangsFromThePointPumpsAndLaunches()
    {
        // The constructor turns touch off, so it is switched back on here for the touch at 155.
        Input.touchSupported = true;
        Save(Unlocked(Swing));
        Load(Wall, "#.....o....#", Wall, Wall, "#..@.......#", Ground);
        Play("-", 3);
        Assert.True(Named("Arrow").activeSelf);
        Play("Space", 8);
        Play("Space+X");
        Play("X");
        DistanceJoint2D joint = Burger.GetComponent<DistanceJoint2D>();
        Assert.NotNull(joint);
        Assert.True(Named("Arrow2").activeSelf);
        Assert.False(Named("Arrow").activeSelf);
        Assert.True(Named("Swing Line").GetComponent<LineRenderer>().enabled);
        Play("X+RightArrow+Touch@1650,200");
        Play("X+RightArrow", 9);
        // The joint holds the burger at its distance to within 0.1.
        Assert.Equal(joint.distance, Vector2.Distance(Position, joint.connectedAnchor), 1);
        Assert.True(Velocity.x > 3f);
        Play("-");
        // Unity's == reports a destroyed component as null, which Assert.Null would not.
        Assert.True(Burger.GetComponent<DistanceJoint2D>() == null);
        Assert.False(Named("Swing Line").GetComponent<LineRenderer>().enabled);
        Assert.True(Velocity.x > 3f);
    }
}
