/*
 * A one-time map pickup that stays visible until the burger's map is unlocked. Collecting it
 * unlocks the map, plays a power-up sound, hides the object and saves.
 */
using UnityEngine;

public class MapItem : Interactable
{
    public override bool CanInteract => !MonoSingleton<BurgerController>.I.IsMapUnlocked;

    private void Start()
    {
        RefreshSavedState();
    }

    public override void OnInteract()
    {
        if (!CanInteract)
            return;

        MonoSingleton<BurgerController>.I.UnlockMap();
        MonoSingleton<AudioManager>.I.PlayPowerup();
        gameObject.SetActive(false);
        MonoSingleton<SaveManager>.I.SaveGame();
    }

    public void RefreshSavedState()
    {
        gameObject.SetActive(CanInteract);
    }
}
