using UnityEngine;
using UnityEngine.UI;

/// <summary>미니맵의 방 한 칸. 현재/방문/미발견 상태에 따라 Image 색을 바꾼다.</summary>
[RequireComponent(typeof(Image))]
public class MinimapRoomCell : MonoBehaviour
{
    [SerializeField] private Color currentColor = new Color(1f, 0.88f, 0.25f, 0.35f);
    [SerializeField] private Color visitedColor = new Color(0.1f, 0.1f, 0.15f, 0.6f);
    // 미발견 방은 타일 이미지 위에 덮이므로 불투명해야 한다.
    [SerializeField] private Color undiscoveredColor = new Color(0.05f, 0.05f, 0.08f, 1f);

    public void Apply(bool isVisited, bool isCurrent)
    {
        GetComponent<Image>().color = isCurrent ? currentColor : isVisited ? visitedColor : undiscoveredColor;
    }
}
