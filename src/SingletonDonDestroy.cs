/*
 * Gives a MonoBehaviour type one instance that survives scene loads. Reading Instance creates a
 * host GameObject when none exists, and Awake either adopts a copy placed in the scene or destroys
 * a duplicate's whole GameObject.
 */
using UnityEngine;
public class SingletonDonDestroy<T> : MonoBehaviour where T : MonoBehaviour
{

    private static T _instance;

    /// <summary>
    /// 不销毁的单例
    /// </summary>
    public static T Instance
    {

        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject(typeof(T).ToString());
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<T>();
            }
            return _instance;
        }

    }

    public virtual void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        if (_instance == null)
        {
            // Uses GetComponent so the stored value has type T.
            _instance = this.GetComponent<T>();
            DontDestroyOnLoad(this.gameObject);
        }
    }

}
