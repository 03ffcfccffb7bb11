/*
 * Writes a snapshot of the burger's abilities, collectables, map flag, active scene and position
 * to save.json under the persistent data path, and reads it back. Loading applies the saved
 * progress first, then places the burger, then has every pickup, collectable and map item in the
 * scene, inactive ones included, refresh itself from that state. With no save file, progress is
 * left as it is and the burger goes to its initial position.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 능력/수집품/맵/씬/위치를 Application.persistentDataPath의 JSON 파일로 저장하고 불러온다.
/// </summary>
public class SaveManager : PersistentSingleton<SaveManager>, IMonoSingleton
{
    private const string SaveFileName = "save.json";

    private string SavePath => Path.Combine(Application.persistentDataPath, SaveFileName);

    public void Initialize()
    {
    }

    public void SaveGame()
    {
        BurgerController burger = MonoSingleton<BurgerController>.I;
        SaveData data = new SaveData
        {
            unlockedAbilities = burger.Ability.GetUnlockedAbilities(),
            selectedAbility = burger.Ability.SelectedActiveAbility,
            collectableIds = burger.Collectable.GetUnlockedIds(),
            isMapUnlocked = burger.IsMapUnlocked,
            sceneName = SceneManager.GetActiveScene().name,
            position = burger.transform.position
        };

        // The folder is created before writing if needed, and the file is replaced whole on each
        // save.
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(SavePath, JsonUtility.ToJson(data, true));
    }

    public void LoadGame()
    {
        BurgerController burger = MonoSingleton<BurgerController>.I;
        // A missing file gives null data, which below means keeping current progress and using the
        // start position.
        SaveData data = File.Exists(SavePath) ? JsonUtility.FromJson<SaveData>(File.ReadAllText(SavePath)) : null;

        if (data != null)
        {
            burger.Ability.Load(data.unlockedAbilities, data.selectedAbility);
            burger.Collectable.LoadUnlockedIds(data.collectableIds);
            burger.SetMapUnlocked(data.isMapUnlocked);
        }

        // 저장된 씬에서만 위치를 복원하고, 다른 씬이면 시작 위치로.
        if (data != null && data.sceneName == SceneManager.GetActiveScene().name)
            burger.RestoreSavedPosition(data.position);
        else
            burger.TeleportToInitialPosition();

        // This runs after the state is restored, so each object reads the loaded progress;
        // inactive objects are included so they are right when they are shown later.
        foreach (AbilityUnlockPickup pickup in FindObjectsByType<AbilityUnlockPickup>(FindObjectsInactive.Include, FindObjectsSortMode.None))
            pickup.RefreshSavedState();

        foreach (CollectableItem item in FindObjectsByType<CollectableItem>(FindObjectsInactive.Include, FindObjectsSortMode.None))
            item.RefreshSavedState();

        foreach (MapItem item in FindObjectsByType<MapItem>(FindObjectsInactive.Include, FindObjectsSortMode.None))
            item.RefreshSavedState();
    }
}
