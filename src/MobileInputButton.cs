using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>모바일 터치 버튼(FunctionOne/Two/Three). 점프/능력은 누르는 동안 유지, 상호작용은 누를 때 한 번.</summary>
public class MobileInputButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public enum ButtonAction
    {
        Jump,
        Ability,
        Interact
    }

    [SerializeField] private ButtonAction action;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (action == ButtonAction.Interact)
            MobileInputBridge.PressInteract();
        else
            SetHeld(true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        SetHeld(false);
    }

    // 씬 전환 등으로 손 뗌을 못 받고 사라져도 입력이 남지 않게
    private void OnDisable()
    {
        SetHeld(false);
    }

    private void SetHeld(bool isHeld)
    {
        if (action == ButtonAction.Jump)
            MobileInputBridge.SetJumpHeld(isHeld);
        else if (action == ButtonAction.Ability)
            MobileInputBridge.SetAbilityHeld(isHeld);
    }
}
