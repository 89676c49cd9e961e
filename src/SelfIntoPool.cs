/*
 * Sends its GameObject back to the GameManager pool `time` seconds after each enable, so pooled
 * objects recycle themselves.
 */
using UnityEngine;

public class SelfIntoPool:MonoBehaviour
{
    /// <summary>
    /// 时间到时进行进入对象池
    /// </summary>
    public float time = 1f;

    /// <summary>
    /// 进入对象池
    /// </summary>
    private void IntoPool()
    {
        SingletonClass<GameManager>.Instance.PushObj(this.gameObject);
    }

    private void OnEnable()
    {
        this.Invoke("IntoPool" , time);
    }
}
