/*
 * Activate places, shows and launches the object sideways at speed times direction, and Update
 * hides it once lifetime seconds have passed. On entering a trigger whose parent chain holds a
 * DestructibleWall, it breaks that wall and hides itself; any other collider is ignored.
 */
using UnityEngine;

/// <summary>"공격으로~" 능력의 발사체. 수평으로 날아가 DestructibleWall을 부수고, lifetime이 지나면 사라진다.</summary>
[RequireComponent(typeof(Rigidbody2D))]
public class BurgerProjectile : MonoBehaviour
{
    [SerializeField] private float speed = 12f;
    [SerializeField] private float lifetime = 1.5f;

    private float remainingTime;

    public void Activate(Vector2 position, float direction)
    {
        transform.position = position;
        remainingTime = lifetime;
        gameObject.SetActive(true);
        // For example, a direction of -1 gives a velocity of (-12, 0), moving left.
        GetComponent<Rigidbody2D>().linearVelocity = new Vector2(direction * speed, 0f);
    }

    private void Update()
    {
        remainingTime -= Time.deltaTime;
        if (remainingTime <= 0f)
            gameObject.SetActive(false);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        DestructibleWall wall = other.GetComponentInParent<DestructibleWall>();
        if (wall == null)
            return;

        wall.Break();
        gameObject.SetActive(false);
    }
}
