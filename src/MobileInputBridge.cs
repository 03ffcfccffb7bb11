/*
 * Static handoff between on-screen controls and input readers. Controls push stick and button
 * states; readers poll held states or consume one-shot press and release flags, each reported once
 * and then cleared. State is reset at subsystem registration so static values from an earlier play
 * session do not carry over.
 */
using UnityEngine;

public static class MobileInputBridge
{
    private static Vector2 move;
    private static bool jumpHeld;
    private static bool abilityHeld;
    private static bool jumpPressedPending;
    private static bool jumpReleasedPending;
    private static bool abilityPressedPending;
    private static bool abilityReleasedPending;
    private static bool interactPressedPending;

    public static Vector2 Move => move;
    public static bool JumpHeld => jumpHeld;
    public static bool AbilityHeld => abilityHeld;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    private static void ResetOnLoad()
    {
        ResetAll();
    }

    public static void SetMove(Vector2 value)
    {
        // Limits stick input to unit length, so (1,1) becomes about (0.71, 0.71).
        move = Vector2.ClampMagnitude(value, 1f);
    }

    /// <summary>
    /// Only a change of state queues an edge, so repeated calls with the same value do not
    /// re-trigger presses. Press and release flags are independent, so a tap within one frame
    /// leaves both pending.
    /// </summary>
    public static void SetJumpHeld(bool isHeld)
    {
        if (jumpHeld == isHeld)
        {
            return;
        }

        jumpHeld = isHeld;
        if (isHeld)
        {
            jumpPressedPending = true;
        }
        else
        {
            jumpReleasedPending = true;
        }
    }

    public static void SetAbilityHeld(bool isHeld)
    {
        if (abilityHeld == isHeld)
        {
            return;
        }

        abilityHeld = isHeld;
        if (isHeld)
        {
            abilityPressedPending = true;
        }
        else
        {
            abilityReleasedPending = true;
        }
    }

    /// <summary>
    /// Read-and-clear: if several readers poll in one frame, only the first sees true.
    /// </summary>
    public static bool ConsumeJumpPressed()
    {
        bool value = jumpPressedPending;
        jumpPressedPending = false;
        return value;
    }

    public static bool ConsumeJumpReleased()
    {
        bool value = jumpReleasedPending;
        jumpReleasedPending = false;
        return value;
    }

    public static bool ConsumeAbilityPressed()
    {
        bool value = abilityPressedPending;
        abilityPressedPending = false;
        return value;
    }

    public static bool ConsumeAbilityReleased()
    {
        bool value = abilityReleasedPending;
        abilityReleasedPending = false;
        return value;
    }

    /// <summary>
    /// Interact has no held state, only a pending one-shot press.
    /// </summary>
    public static void PressInteract()
    {
        interactPressedPending = true;
    }

    public static bool ConsumeInteractPressed()
    {
        bool value = interactPressedPending;
        interactPressedPending = false;
        return value;
    }

    public static void ResetAll()
    {
        move = Vector2.zero;
        jumpHeld = false;
        abilityHeld = false;
        jumpPressedPending = false;
        jumpReleasedPending = false;
        abilityPressedPending = false;
        abilityReleasedPending = false;
        interactPressedPending = false;
    }
}
