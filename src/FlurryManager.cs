/*
 * Keeps one persistent instance that forwards analytics event names, optionally with one
 * parameter, to native code through NativeCaller.
 */
using UnityEngine;

public class FlurryManager : MonoBehaviour
{
    public static FlurryManager instance;

    void Awake()
    {
        // A later copy destroys its own object, so the first instance survives scene loads.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        instance = this;
    }

    void Start()
    {
    }

    public void SendFlurryEvent(string name_)
    {
        // Events are dropped while no instance is registered.
        if (instance == null)
        {
            return;
        }
        NativeCaller.SendEvent(name_);
    }

    public void SendFlurryEvent(string name_, string param)
    {
        if (instance == null)
        {
            return;
        }
                NativeCaller.SendEventParam(name_,param);
    }
}
