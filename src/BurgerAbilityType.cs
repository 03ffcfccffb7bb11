/// <summary>버거 능력 종류. 숫자키 1/2/3이 Platform/Swing/Attack 값과 같다.</summary>
public enum BurgerAbilityType
{
    None,
    Platform,
    Swing,
    Attack,
    Parachute
}
