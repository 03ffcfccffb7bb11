/*
 * Places the object at a position, shows it, and counts lifetime seconds down each frame until it
 * hides itself at zero; calling Activate again restarts the full countdown, so one object can be
 * reused.
 */
using UnityEngine;

/// <summary>"평지로~" 능력으로 소환되는 발판. lifetime이 지나면 사라진다.</summary>
public class BurgerPlatformObject : MonoBehaviour
{
    [SerializeField] private float lifetime = 3f;

    private float remainingTime;

    public void Activate(Vector2 position)
    {
        transform.position = position;
        remainingTime = lifetime;
        gameObject.SetActive(true);
    }

    private void Update()
    {
        remainingTime -= Time.deltaTime;
        if (remainingTime <= 0f)
            gameObject.SetActive(false);
    }
}
