using UnityEngine;

/// <summary>
/// Keeps the lazily created singletons on one object that survives scene loads. The object is
/// made on first use.
/// </summary>
public static class SingletonManager
{
    private static GameObject holder;

    public static T AddComponent<T>() where T : Component
    {
        if (holder == null)
        {
            holder = new GameObject("SingletonManager");
            Object.DontDestroyOnLoad(holder);
        }
        return holder.AddComponent<T>();
    }
}
