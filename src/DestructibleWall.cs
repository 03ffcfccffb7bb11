/*
 * When Break is called, plays a break sound and deactivates the wall.
 */
using UnityEngine;

public class DestructibleWall : MonoBehaviour
{
    public void Break()
    {
        MonoSingleton<AudioManager>.I.PlayBreak();
        gameObject.SetActive(false);
    }
}
