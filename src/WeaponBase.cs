using UnityEngine;

public class WeaponBase : TriggerMoment
{
    /// <summary>
    /// 是否可以移动
    /// </summary>
    private bool isMove = false;

    /// <summary>
    /// 速度
    /// </summary>
    public float speed = 1f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Stays still until Init is called.
        if (!this.isMove)
        {
            return;
        }
        // Moves along its own forward axis at speed units per second.
        transform.Translate(Vector3.forward*Time.smoothDeltaTime*speed);
    }
    /// <summary>
    /// 初始化方法
    /// </summary>
    public void Init( float speed ,float destoryTime = 5)
    {
        this.speed = speed;
        this.isMove = true;
        // Removed by destruction, not pooled, after destoryTime seconds (5 by default).
        Destroy(this.gameObject,destoryTime);
    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
    }
}
