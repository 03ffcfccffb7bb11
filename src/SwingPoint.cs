using UnityEngine;

public class SwingPoint : MonoBehaviour
{
    // 이 스윙포인트를 가리키는 화살표 오브젝트 (Inspector에서 할당)
    [SerializeField] private GameObject arrow;
    [SerializeField] private GameObject arrow2;

    /// <summary>
    /// Checked every frame. arrow marks the SwingTarget and arrow2 the CurrentSwingPoint, each
    /// evaluated independently.
    /// </summary>
    private void Update()
    {
        // 현재 타겟인 스윙포인트만 화살표 표시
        if (arrow != null)
            arrow.SetActive(MonoSingleton<BurgerController>.I.SwingTarget == this);
        if (arrow2 != null)
            arrow2.SetActive(MonoSingleton<BurgerController>.I.CurrentSwingPoint == this);
    }
}
