/*
 * Holds the set of unlocked ability types and the one selected active ability. Unlock adds a type
 * and reports whether it was new. Load replaces the state from saved data, dropping None entries
 * and checking the saved selection again. Selection is accepted only for unlocked types other than
 * Parachute. As a result SelectedActiveAbility is always None or an unlocked, non-Parachute type.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>버거가 현재 보유/선택하고 있는 능력 슬롯 상태를 관리하는 컨테이너.</summary>
public class BurgerAbility
{
    private HashSet<BurgerAbilityType> abilities = new HashSet<BurgerAbilityType>();

    public BurgerAbilityType SelectedActiveAbility { get; private set; } = BurgerAbilityType.None;

    public bool IsUnlocked(BurgerAbilityType type)
    {
        return abilities.Contains(type);
    }

    /// <summary>
    /// HashSet.Add returns false for a duplicate, so callers can tell a first unlock from a repeat.
    /// </summary>
    public bool Unlock(BurgerAbilityType type)
    {
        return abilities.Add(type);
    }

    /// <summary>
    /// Returns a copy in the set's enumeration order, not in unlock order.
    /// </summary>
    public List<BurgerAbilityType> GetUnlockedAbilities()
    {
        return new List<BurgerAbilityType>(abilities);
    }

    public void Load(List<BurgerAbilityType> unlockedAbilities, BurgerAbilityType selectedActiveAbility)
    {
        abilities.Clear();
        if (unlockedAbilities != null)
        {
            foreach (BurgerAbilityType type in unlockedAbilities)
            {
                if (type != BurgerAbilityType.None) abilities.Add(type);
            }
        }

        // The selection is reset first so an invalid saved selection falls back to None. It is
        // checked after the set is rebuilt, so IsUnlocked sees the loaded abilities.
        SelectedActiveAbility = BurgerAbilityType.None;
        if (selectedActiveAbility != BurgerAbilityType.None
            && selectedActiveAbility != BurgerAbilityType.Parachute
            && IsUnlocked(selectedActiveAbility))
        {
            SelectedActiveAbility = selectedActiveAbility;
        }
    }

    public void ChangeSelectedActiveAbility(BurgerAbilityType type)
    {
        if (!IsUnlocked(type))
        {
            Debug.LogWarning($"[Ability] {type}이 언락되지 않아 선택할 수 없습니다. 치트 메뉴(Burger > Cheat)에서 언락하세요.");
            return;
        }
        // Parachute can be unlocked but is never selected, and it is rejected without a log
        // message.
        if (type == BurgerAbilityType.Parachute)
        {
            return;
        }
        SelectedActiveAbility = type;
        Debug.Log($"[Ability] 선택된 능력 변경: {type}");
    }
}
