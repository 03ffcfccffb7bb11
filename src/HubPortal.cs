/*
 * A hub teleporter tied to an UnlockablePortal. It is interactable only while that portal reports
 * unlocked, and it switches between locked and unlocked sprites and a light. Interacting teleports
 * the burger to the connected portal's position.
 */
using UnityEngine;

public class HubPortal : Interactable
{
    [SerializeField] private UnlockablePortal connectedPortal;

    [Header("Sprites")]
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Sprite lockedSprite;
    [SerializeField] private Sprite unlockedSprite;
    [SerializeField] private GameObject unlockedLightObject;

    public override bool CanInteract => connectedPortal != null && connectedPortal.IsUnlocked;

    private void Awake()
    {
        if (spriteRenderer == null)
            spriteRenderer = GetComponent<SpriteRenderer>();

        // Sets the initial look. Later changes rely on OnUnlock being called, since nothing
        // refreshes the sprite each frame.
        RefreshSprite();
    }

    // UnlockablePortal이 언락될 때 호출
    public void OnUnlock()
    {
        RefreshSprite();
    }

    public override void OnInteract()
    {
        // This relies on InteractionSystem calling OnInteract only when CanInteract is true.
        if (connectedPortal != null)
        {
            MonoSingleton<AudioManager>.I.PlayPortal();
            MonoSingleton<BurgerController>.I.TeleportTo(connectedPortal.transform.position);            
        }            
    }

    private void RefreshSprite()
    {
        if (spriteRenderer == null)
            return;

        Sprite nextSprite = CanInteract ? unlockedSprite : lockedSprite;
        // If the chosen sprite is missing, the current sprite stays in place.
        if (nextSprite != null)
            spriteRenderer.sprite = nextSprite;

        if (unlockedLightObject != null)
            unlockedLightObject.SetActive(CanInteract);
    }
}
