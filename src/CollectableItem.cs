/*
 * A pickup keyed by id. Collecting it records the id, plays a sound, hides the object and saves
 * the game. On Start, or when RefreshSavedState is called, the object hides if its id is already
 * unlocked.
 */
using UnityEngine;

public class CollectableItem : Interactable
{
    [SerializeField] private int id;

    public override bool CanInteract => !MonoSingleton<BurgerController>.I.Collectable.IsUnlocked(id);

    private void Start()
    {
        RefreshSavedState();
    }

    public override void OnInteract()
    {
        if (!CanInteract)
            return;

        MonoSingleton<BurgerController>.I.Collectable.Unlock(id);
        MonoSingleton<AudioManager>.I.PlayCollect();
        gameObject.SetActive(false);
        MonoSingleton<SaveManager>.I.SaveGame();
    }

    public void RefreshSavedState()
    {
        gameObject.SetActive(CanInteract);
    }
}
