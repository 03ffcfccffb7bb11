/*
 * Serializable progress record that SaveManager writes and reads as JSON: unlocked abilities,
 * selected ability, collectable ids, map flag, scene name and position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>세이브 파일(JSON)에 저장되는 진행 상태.</summary>
[Serializable]
public class SaveData
{
    public List<BurgerAbilityType> unlockedAbilities = new List<BurgerAbilityType>();
    public BurgerAbilityType selectedAbility;
    public List<int> collectableIds = new List<int>();
    public bool isMapUnlocked;
    public string sceneName;
    public Vector2 position;
}
