/*
 * On Awake, hooks the Button's click to select this component's ability type on the
 * BurgerController singleton, which is looked up only when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>버거 휠의 능력 선택 버튼. 클릭하면 abilityType을 선택한다.</summary>
[RequireComponent(typeof(Button))]
public class BurgerAbilityButton : MonoBehaviour
{
    [SerializeField] private BurgerAbilityType abilityType;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(Select);
    }

    private void Select()
    {
        MonoSingleton<BurgerController>.I.ChangeSelectedAbility(abilityType);
    }
}
