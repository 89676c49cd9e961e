/*
 * Enemy that starts running once the planar distance from dis_x and dis_z is within runDis. It
 * then moves each frame through the character controller, except while an attack is running or
 * finishing. isInRange latches the first time the target enters attack range, and this changes
 * where the enemy stops. PlayAnimation maps shared names to this model's clips and ignores unknown
 * names.
 */
using UnityEngine;

public class Enemy5 : EnemyBase
{

    bool isRun;
    bool isInRange;
    public float runDis = 15;//奔跑距离
    public float moveSpeed_ = 4;//移动速度

    protected override void Init()
    {
        base.Init();
        // Both latches are cleared on each Init, so the range check and the run trigger can fire
        // again.
        isInRange = false;
        isRun = false;
    }

    protected override void Update()
    {
        base.Update();
        if (IsCheckTrigger)
        {
            if (!isInRange)
            {
                if (dis_z < atkRange_Z && isInHRange_Atk)
                {
                    isInRange = true;
                }
            }
            if (!isRun)
            {
 
                if (Mathf.Sqrt(dis_x * dis_x + dis_z * dis_z) <= runDis)
                {
                    isRun = true;
                    PlayAnimation(AnimationNameEnemy.run);
                }
            }
            //走动状态不能攻击
            if (isRun && !isAtk_Over && !isAtking)
            {
                MoveToTarget();
            }
        }
    }

    void MoveToTarget()
    {
        // Offsets the z aim so the enemy halts short of the target. The offset is atkRange until
        // isInRange is set, then half of atkRange_Over. y is zeroed, so movement stays flat.
        Vector3 mDir = new Vector3(dis_x, 0, dis_z - (isInRange?atkRange_Over * 0.5f:atkRange)).normalized;
        transform.forward = mDir;
        // Moves along -mDir at moveSpeed_ units per second, scaled by smoothDeltaTime.
        ccontrol.Move(-mDir * Time.smoothDeltaTime * moveSpeed_);
    }

    protected override void PlayAnimation(string animName)
    {
        if(animName == AnimationNameEnemy.idle)
        {
            ar.Play("Idle");
        }
        else if (animName == AnimationNameEnemy.walk||
            animName == AnimationNameEnemy.shamble)
        {
            ar.Play("Walk");
        }
        else if (animName == AnimationNameEnemy.fallback)
        {
            ar.Play("Dead");
        }
        else if (animName == AnimationNameEnemy.attack|| animName == AnimationNameEnemy.attackLeft)
        {
            // Both attack names play the same Jump clip.
            ar.Play("Jump");
        }
        else if (animName == AnimationNameEnemy.run)
        {
            ar.Play("Run");
        }
        else if (animName == AnimationNameEnemy.byAtk)
        {
            ar.Play("Get hit");
        }
        else
        {

        }
    }

}
