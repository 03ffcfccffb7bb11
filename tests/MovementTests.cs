/*
 * Plays short levels to check the burger's movement: running and stopping, variable jump height,
 * coyote time and jump buffering, ladders, respawning after hazards, the parachute's capped fall,
 * and how unlocked abilities show on its body. Event words logged to the console, such as "jump"
 * and "respawn", are counted to see how often something happened.
 */
using UnityEngine;
using Xunit;

public class MovementTests : GameTest
{
    private const string Ground = "############";

    /// <summary>
    /// Steps one frame at a time so the highest y between frames is caught. The starting y counts
    /// too, so the result is never below it.
    /// </summary>
    private float Peak(string keys, int frames)
    {
        float peak = Position.y;
        for (int i = 0; i < frames; i++)
        {
            Play(keys);
            peak = Mathf.Max(peak, Position.y);
        }
        return peak;
    }

    [Fact]
    public void MoveAcceleratesAndStops()
    {
        Load("#..........#", "#@.........#", Ground);
        Play("-", 5);
        float start = Position.x;
        Play("RightArrow", 12);
        Assert.Equal(8f, Velocity.x, 1);
        Assert.True(Position.x > start + 1f);
        Play("-", 30);
        Assert.Equal(0f, Velocity.x, 1);
        Play("A", 3);
        Assert.True(Velocity.x < 0f);
    }

    [Fact]
    public void JumpRisesAndShortHopWhenReleasedEarly()
    {
        Load("#..........#", "#@.........#", Ground);
        Play("-", 5);
        float ground = Position.y;
        float full = Peak("Space", 40) - ground;
        Play("-", 20);
        // Space is held for three frames only; the height reached in them must stay under 60% of
        // the full 40-frame jump.
        float hop = Peak("Space", 3) - ground;
        Play("-", 30);
        Assert.Contains("jump", Log.ToString());
        Assert.InRange(full, 2.5f, 3.5f);
        Assert.InRange(hop, 0.2f, full * 0.6f);
    }

    [Fact]
    public void JumpHonoursCoyoteTimeAndBuffer()
    {
        Load("#.@........#", "####.......#", "#..........#", Ground);
        Play("-", 5);
        // The burger starts on a four-block ledge two rows above the floor, near y 3.4. Walking
        // until y dips under 3.3 puts it just past the edge, so this Space tests coyote time.
        for (int i = 0; i < 40 && Position.y > 3.3f; i++)
            Play("RightArrow");
        Play("Space");
        Play("-", 60);
        Assert.Single(Jumps());
        Play("Space");
        // After the second jump, waits until the burger is falling and within 1.8 of the floor,
        // then presses Space before it lands; the third jump counted comes from the buffer.
        for (int i = 0; i < 60 && (Velocity.y >= 0f || Position.y > 1.8f); i++)
            Play("-");
        Play("Space");
        Play("-", 10);
        Assert.Equal(3, Jumps().Length);
    }

    private string[] Jumps() => System.Array.FindAll(Log.ToString().Split('\n'), l => l.EndsWith("jump"));

    [Fact]
    public void LadderClimbsWithoutGravityBetweenItsEndsAndJumpsOff()
    {
        Load("..@.....", "..H###..", "..H.....", "..H.....", "########");
        Play("-", 5);
        // Climbing stops at y 4, the ladder's top end, with no vertical speed and gravity off.
        // Descending stops at 1.4, the height the burger stands at on the floor.
        Play("W", 40);
        Assert.Equal(4f, Position.y, 3);
        Assert.Equal(0f, Velocity.y, 3);
        Assert.Equal(0f, Burger.GetComponent<Rigidbody2D>().gravityScale);
        Play("S", 40);
        Assert.Equal(1.4f, Position.y, 2);
        Play("W", 40);
        Play("Space", 5);
        Assert.True(Position.y > 4.5f);
        Play("-", 40);
        Play("W", 40);
        Play("W+Space", 5);
        Assert.True(Position.y > 4.5f);
    }

    [Fact]
    public void HazardRespawnsAtLastSafeGround()
    {
        Load("#.......#", "#@...^..#", "#########");
        Play("-", 5);
        Play("RightArrow", 25);
        Assert.Contains("respawn", Log.ToString());
        // Respawn puts it back on ground it crossed before the hazard, between x 2 and 4.6, rather
        // than at the spawn column.
        Assert.InRange(Position.x, 2f, 4.6f);
        Assert.Equal(1.4f, Position.y, 2);
        // Touched while swinging: the release's launch doesn't carry past the respawn.
        Log.GetStringBuilder().Clear();
        Save(Unlocked(BurgerAbilityType.Swing));
        Load("...........o..........", "......................", "......................", "......................",
            "#....................#", "#.@.......^^^^^......#", "######################");
        Play("RightArrow", 33);
        Play("-", 10);
        Play("Space", 8);
        Play("Space+X");
        // X is held until a respawn is logged, at most 60 frames, so the position read next is the
        // one right after respawning.
        for (int i = 0; i < 60 && !Log.ToString().Contains("respawn"); i++)
            Play("X");
        Vector2 safe = Position;
        Play("-", 10);
        Assert.Equal(safe.x, Position.x, 3);
    }

    [Fact]
    public void ParachuteSlowsAHeldFall()
    {
        Save(Unlocked(BurgerAbilityType.Parachute));
        Load("#..........#", "#@.........#", Ground);
        Play("-", 5);
        Play("Space", 30);
        Play("Space", 8);
        Assert.InRange(Velocity.y, -3.3f, -2.9f);
        Assert.True(Named("parachute").activeSelf);
        Play("-", 4);
        Assert.True(Velocity.y < -3.5f);
        Assert.False(Named("parachute").activeSelf);
    }

    [Fact]
    public void PresentationShowsUnlockedLayersAndFlipsWithFacing()
    {
        Save(Unlocked(BurgerAbilityType.Platform));
        Load("#..........#", "#.....@....#", Ground);
        Play("-", 3);
        Assert.True(Named("tomato").activeSelf);
        Assert.False(Named("patty").activeSelf);
        Play("X", 2);
        Assert.False(Named("tomato").activeSelf);
        Play("LeftArrow", 2);
        Assert.Equal(-1f, Named("Body").transform.localScale.x);
        Play("RightArrow", 2);
        Assert.Equal(1f, Named("Body").transform.localScale.x);
    }
}
