using UnityEngine;

/// <summary>
/// Scene singleton: Instance is the first live T (registered in Awake or found in the scene), or a
/// new GameObject named after T. Unlike SingletonDonDestroy it neither survives scene loads nor
/// destroys duplicates; subclasses decide that themselves.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            // A destroyed instance compares equal to null, so after a scene load a live one is
            // found or made again.
            if (_instance == null)
            {
                _instance = Object.FindObjectOfType<T>();
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Registers the first instance only. Overrides must call this.
    /// </summary>
    public virtual void Awake()
    {
        if (_instance == null)
        {
            _instance = this as T;
        }
    }
}
