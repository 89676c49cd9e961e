/*
 * Destroys its own GameObject time seconds after Start runs.
 */
using UnityEngine;

public class SelfDestory : MonoBehaviour
{

    public float time=1;
    void Start()
    {
        Destroy(gameObject,time);
    }
}
