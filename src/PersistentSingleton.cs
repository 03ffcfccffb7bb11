/*
 * A singleton base whose surviving instance is kept across scene loads through DontDestroyOnLoad.
 */
using UnityEngine;

public abstract class PersistentSingleton<T> : MonoSingleton<T> where T : MonoBehaviour, IMonoSingleton
{
    protected override void Awake()
    {
        base.Awake();

        if (isDestroying)
            return;

        DontDestroyOnLoad(gameObject);
    }
}
