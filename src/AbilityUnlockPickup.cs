using UnityEngine;

/// <summary>
/// 맵 안에 배치해두고 플레이어가 닿으면 새로운 능력을 언락하는 픽업 오브젝트다.
///
/// 방법: 언락할 능력 종류(abilityType)를 Inspector에서 설정하고 맵 원하는 위치에 배치한다.
/// 플레이어가 트리거에 닿으면 능력이 언락되고 자동으로 선택된 뒤 X키 힌트가 표시되며 픽업 오브젝트가 사라진다.
/// 이로 인한 언락/선택 변경은 자동저장된다.
///
/// 용도: 스토리/퍼즐로 특정 능력을 획득하게 하는 이벤트용. 테스트 중이라면 Unity 메뉴 "Burger > Cheat"에서 즉시 언락도 가능하다.
/// </summary>
public class AbilityUnlockPickup : MonoBehaviour
{
    [SerializeField] private BurgerAbilityType abilityType;

    private void Start()
    {
        RefreshSavedState();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        var controller = other.GetComponent<BurgerController>();
        if (controller == null) return;

        // Unlock returns false when the type is already held. Selection and the hint then run only
        // on first pickup, while the sound, hiding and save still run every time.
        if (controller.Ability.Unlock(abilityType))
        {
            // 처음 획득한 능력은 곧바로 사용할 수 있도록 자동 선택하고 X키 힌트를 띄운다.
            controller.ChangeSelectedAbility(abilityType, false);
            controller.ShowXKeyHintFor(abilityType);
        }

        MonoSingleton<AudioManager>.I.PlayPowerup();
        gameObject.SetActive(false);
        MonoSingleton<SaveManager>.I.SaveGame();
    }

    public void RefreshSavedState()
    {
        // This uses the singleton controller, not the colliding one. A pickup whose ability is
        // already unlocked, for example after loading a save, stays hidden.
        gameObject.SetActive(!MonoSingleton<BurgerController>.I.Ability.IsUnlocked(abilityType));
    }
}
