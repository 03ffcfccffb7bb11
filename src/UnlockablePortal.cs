/*
 * Unlocks once, the first time a collider with a BurgerController on its own object enters the
 * trigger. It then plays the portal sound and tells the linked HubPortal, if one is set, and later
 * entries do nothing.
 */
using UnityEngine;

/// <summary>버거가 처음 들어오면 언락되고, 연결된 HubPortal에 알린다.</summary>
public class UnlockablePortal : MonoBehaviour
{
    [SerializeField] private HubPortal hubPortal;

    public bool IsUnlocked { get; private set; }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (IsUnlocked || other.GetComponent<BurgerController>() == null)
            return;

        IsUnlocked = true;
        MonoSingleton<AudioManager>.I.PlayPortal();

        if (hubPortal != null)
            hubPortal.OnUnlock();
    }
}
