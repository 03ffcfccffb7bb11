using UnityEngine;

/// <summary>
/// 씬 어디서든 T.I로 접근하는 싱글톤.
/// 등록된 인스턴스 → 없으면 씬에서 찾기 → 그래도 없으면 새 GameObject에 생성.
/// 두 번째 인스턴스는 스스로 파괴된다.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour, IMonoSingleton
{
    private static T instance;

    protected bool isDestroying;

    public static bool IsInitialized => instance != null;

    public static T I
    {
        get
        {
            if (instance == null)
                instance = FindFirstObjectByType<T>();

            if (instance == null)
                instance = new GameObject(typeof(T).Name).AddComponent<T>();

            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (instance != null && instance != this)
        {
            isDestroying = true;
            Destroy(gameObject);
            return;
        }

        instance = this as T;
        instance.Initialize();
    }
}
