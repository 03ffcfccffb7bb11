using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>모바일 화면 스틱. 중심에서 끈 거리를 radius로 나눠 MobileInputBridge.SetMove로 넘긴다.</summary>
public class MobileJoystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    [SerializeField] private float radius = 80f;

    public void OnPointerDown(PointerEventData eventData)
    {
        OnDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)transform, eventData.position, null, out Vector2 offset);
        MobileInputBridge.SetMove(offset / radius);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        MobileInputBridge.SetMove(Vector2.zero);
    }

    // 씬 전환 등으로 손 뗌을 못 받고 사라져도 입력이 남지 않게
    private void OnDisable()
    {
        MobileInputBridge.SetMove(Vector2.zero);
    }
}
