/*
 * Pickup box that gives the player weapon ammo and steers an icon. InitData must supply the type,
 * amount, target and optional occluder before the box is used. Each frame, Update hands the box to
 * GameManager.PushObj once its z is behind the target. While an occluder is set, Update also
 * projects the icon onto the occluder's z plane. The first player contact after each enable grants
 * the ammo and sends a GetBox event.
 */
using UnityEngine;

public class BoxBase :TriggerMoment
{
    protected DataType dataT;
    protected int num;

    Transform target;
    public Transform icon;
    Transform OcclusionTran;
    private bool isEffect = true;

    void Update()
    {
        if (target != null)
        {
            if (transform.position.z < target.position.z)
            {
                SingletonClass<GameManager>.Instance.PushObj(gameObject);
            }
        }
        if (icon != null && OcclusionTran!=null)
        {
            var s1_z = Mathf.Abs(transform.position.z - OcclusionTran.position.z);
            var e_z = Mathf.Abs(OcclusionTran.position.z - target.position.z);
            // ratio is the share of the z span that lies between the occluder and the target. With
            // the example values below, s1_z = 3 and e_z = 3, so ratio = 0.5.
            var ratio = e_z / (s1_z + e_z);
            //例如BoxBase掉落的Z为6 BossBase为0 OcclusionTran.Z=3
            //转成平面XZ轴
            Vector3 srcP = new Vector3(transform.position.x, 0, transform.position.z);
            Vector3 targetP = new Vector3(target.position.x, 0, target.position.z);
            var srcP_PlayLen = Vector3.Distance(srcP, targetP);
            Vector3 dir = Vector3.Normalize(srcP - targetP);
            // Moves ratio of the flat distance from the target toward the box. With an occluder
            // between them, this lands on the occluder's z, e.g. z = 3 for ratio 0.5.
            var newPos = (targetP + dir * srcP_PlayLen * ratio);//最终的新坐标
            // The icon is projected only while the box is beyond the occluder, and it keeps its
            // current height. Once the box passes the occluder, the icon returns to its parent's
            // local origin.
            if (transform.position.z > OcclusionTran.position.z)
            {
                newPos.y = icon.transform.position.y;
                icon.transform.position = newPos;
            }
            else
            {
                icon.transform.localPosition = Vector3.zero;
            }
        }
    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        // isEffect limits the grant to once per enable. It is cleared after granting and set again
        // in OnEnable.
        if (isEffect)
        {
            if (IsPlayer(other.gameObject))
            {
                // MachineGun pickups grant ammo without the sound.
                if (dataT != DataType.MachineGun)
                {
                    Singleton<SoundManager>.Instance.PlayOneShoot("GetAmmo");
                }
                // The int cast truncates the scaled amount. For example, num 10 with a 1.5 buff
                // gives 15, and with 1.25 it gives 12.
                SingletonClass<GameManager>.Instance.ChangeWeapNum(dataT, (int)(num * SingletonClass<GameManager>.Instance.WeapBuffP()));
                isEffect = false;
                SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent
                {
                    eventName = "GetBox",
                    data = dataT
                });
            }
        }

    }
    public void InitData(DataType data, int num, Transform target, Transform OcclusionTran = null)
    {
        this.dataT = data;
        this.num = num;
        this.target = target;
        // When OcclusionTran is null, Update skips icon placement.
        this.OcclusionTran = OcclusionTran;
    }
    void OnEnable()
    {
        isEffect = true;
    }


}
