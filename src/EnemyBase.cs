/*
 * Moves one enemy toward its target: straight along world z, sideways first when set to, or along
 * a path tween. Each frame it sends an attack event, starts an attack, ends the game when the
 * enemy gets very close, moves, and places the aim marker. InitSelf or InitSelf_LVL sets hp, speed
 * and target, and then Init resets every state flag so a pooled object can be reused. ByShooted
 * lowers hp and either kills the enemy or pauses its movement for atkTime. DestorySelf returns the
 * object to the pool once the target has passed it by more than missDis.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyBase : TriggerMoment
{
    #region 动画状态

    public enum AnimationState
    {
        idle = 1,
        atk = 2,
        died = 3,
    }

    #endregion
    /// <summary>
    /// 敌人信息
    /// </summary>
    public EnemyInfo enemyInfo;
    /// <summary>
    /// 是否已经播放了攻击事件
    /// </summary>
    protected bool isSendAtkEvent;
    /// <summary>
    /// 受攻击
    /// </summary>
    protected bool isByAtking;
    /// <summary>
    /// 是否在攻击中
    /// </summary>
    protected bool isAtking;
    /// <summary>
    /// 受击点
    /// </summary>
    public Transform hurtPoint;
    /// <summary>
    /// 目标
    /// </summary>
    public Transform target;
    /// <summary>
    /// 动画组件
    /// </summary>
    protected Animation animon;
    /// <summary>
    /// 碰撞盒
    /// </summary>
    protected BoxCollider box;
    /// <summary>
    /// miss 距离
    /// </summary>
    protected float missDis;
    /// <summary>
    /// 是否死亡了
    /// </summary>
    private bool isDied;
    /// <summary>
    /// 是否在攻击范围内
    /// </summary>
    protected bool isAtk_Over;
    /// <summary>
    /// 动画组件
    /// </summary>
    public Animator ar;
    /// <summary>
    /// 移动速度
    /// </summary>
    [HideInInspector]
    public float moveSpeed;
    /// <summary>
    /// 生命
    /// </summary>
    [HideInInspector]
    public float mHp;
    /// <summary>
    /// 正常状态
    /// </summary>
    private bool isChangeNamoral;
    #region 是否是静止指挥官
    /// <summary>
    /// 控制指挥官
    /// </summary>
    public CharacterController ccontrol;
    /// <summary>
    /// 是否是静止指挥官
    /// </summary>
    public bool isStatic;
    /// <summary>
    /// 横向跑
    /// </summary>
    public bool isRun_H;
    /// <summary>
    /// 是否平移移动
    /// </summary>
    public bool isTranslate;
    /// <summary>
    /// 移动轨迹中
    /// </summary>
    bool isMovePath;
    #endregion
    #region 敌对-待机-行走
    /// <summary>
    /// 记录的上次的动画
    /// </summary>
    string LastAnimName;
    /// <summary>
    /// 待机动画
    /// </summary>
    int IdleAnim;
    /// <summary>
    /// 行走动画
    /// </summary>
    int WalkAnim;
    #endregion
    #region 准心操作
    /// <summary>
    /// Aim
    /// </summary>
    public Animator aimAR;
    /// <summary>
    /// 是否正在播放准心动画
    /// </summary>
    bool isPlayAim;
    #endregion
    /// <summary>
    /// Hit effects keyed by the weapon that caused them. ByShooted creates each one on first use
    /// under hurtPoint, and Init hides them all so a reused enemy starts clean.
    /// </summary>
    Dictionary<ObjName, GameObject> booldDic = new Dictionary<ObjName, GameObject>();

    #region 参数求值
    /// <summary>
    /// 横向攻击范围变化倍数.该倍数*攻击范围=横向参数对象 x
    /// </summary>
    protected float atkRange_X_P = 1.3f;
    /// <summary>
    /// 纵向攻击范围 z
    /// </summary>
    public float atkRange_Z = 5;
    /// <summary>
    /// 横向攻击范围 x
    /// </summary>
    public float atkRange = 2;
    /// <summary>
    /// 纵向最后警告的距离
    /// </summary>
    public float atkRange_Over = 0.5f;
    /// <summary>
    /// 攻击动画时间
    /// </summary>
    public float atkTime = 0.5f;
    /// <summary>
    /// 动画速度信息
    /// </summary>
    public List<AnimationSpeedInfo> speedInfo = new List<AnimationSpeedInfo>();
    /// <summary>
    /// 横向移动的距离
    /// </summary>
    private float H_run_dis_min = 1;
    /// <summary>
    /// 距离玩家7m就开始横向移动
    /// </summary>
    public float V_Waring_dis = 7;
    /// <summary>
    /// 横向移动速度
    /// </summary>
    public float H_run_speed = 1;
    /// <summary>
    /// 准心图标距离
    /// </summary>
    public float aimDis_Icon = 0.2f;
    #endregion

    /// <summary>
    /// Sent as the data of PlayerDied, so listeners learn which enemy type ended the game.
    /// </summary>
    public string mID { get { return enemyInfo.name; } }

    protected bool IsCheckTrigger
    {
        get
        {
            // All combat and movement in Update depends on this. Once isAtk_Over is set, the enemy
            // stops acting, though the despawn and aim-marker code below still runs.
            return SingletonClass<GameManager>.Instance.gameState == GameState.Start && !isDied && target != null && !isAtk_Over;
        }
    }

    public bool IsDied { get { return isDied; } }
    protected float dis_z
    {
        get
        {
            // Positive while hurtPoint is ahead of the target in z and negative once the target
            // has passed it, so every "dis_z < limit" test below also holds after passing.
            return hurtPoint.position.z - target.position.z;
        }
    }
    protected float dis_x
    {
        get
        {
            return hurtPoint.position.x - target.position.x;
        }
    }
    /// <summary>
    /// 判断是否在攻击范围内
    /// </summary>
    protected bool isInHRange_Atk { get { return (dis_x > 0 && dis_x < atkRange) || (dis_x <= 0 && -dis_x < atkRange); } }
    /// <summary>
    /// Same test as isInHRange_Atk with a wider band: with the defaults, |dis_x| &lt; 2 * 1.3 =
    /// 2.6.
    /// </summary>
    protected bool isInHRange_Atk_Warning { get { return (dis_x > 0 && dis_x < atkRange * atkRange_X_P) || (dis_x <= 0 && -dis_x < atkRange * atkRange_X_P); } }

    protected virtual void Update()
    {
        if (IsCheckTrigger)
        {
            // isSendAtkEvent is cleared only in Init, so PlayerByAttack is sent once per life.
            // With the defaults, dis_z 1.5 and dis_x -1 pass, because 1.5 < 2 and 1 < 2.
            if (!isSendAtkEvent && dis_z < (atkRange) && isInHRange_Atk)//在攻击范围进行攻击
            {
                isSendAtkEvent = true;
                SendAtkEvent();
            }
            // This check is wider than the one above (z under 5, |x| under 2.6), so the attack
            // animation normally starts before the attack event. ToAtk sets isAtking, which makes
            // this branch run only once and stops all further movement.
            if (!isAtking && dis_z < atkRange_Z && isInHRange_Atk_Warning)//即将接触到玩家，停止移动
            {
                EndRun_H();
                KillSelf();
                ToAtk();
            }
            // Both the z gap and the |x| gap must be under atkRange_Over (0.5 by default). Setting
            // isAtk_Over makes IsCheckTrigger false, so PlayerDied is sent once.
            if (!isAtk_Over && dis_z < atkRange_Over)//到玩家的距离小于最后警告距离时，GameOver
            {
                if ((dis_x > 0 && dis_x < atkRange_Over) || (dis_x <= 0 && -dis_x < atkRange_Over))
                {
                    SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent() { eventName = EventNames.PlayerDied, data = mID });
                    isAtk_Over = true;
                }
            }
            // No movement while attacking, while recovering from a hit, when static, or while a
            // DOPath tween owns the transform.
            if (!isAtking && !isByAtking && !isStatic && !isMovePath)//移动
            {
                if (isRun_H)
                {
                    // Side-stepping only starts within V_Waring_dis (7 by default) in z; farther
                    // away the enemy walks straight.
                    if (hurtPoint.position.z - target.position.z < V_Waring_dis)
                    {
                        // The enemy steps sideways until the x gap shrinks to H_run_dis_min (1).
                        // Then it takes one straight step, and EndRun_H clears isRun_H so
                        // side-stepping does not resume this life.
                        if (Mathf.Abs(hurtPoint.position.x - target.position.x) > H_run_dis_min)
                        {
                            MoveH();
                        }
                        else
                        {
                            Move();
                            EndRun_H();
                        }
                    }
                    else
                    {
                        Move();
                    }
                }
                else
                {
                    Move();
                }
            }
            // Side-stepping enemies keep their heading; all others re-aim every frame.
            if (!isRun_H)
                AdjustForward();
        }

        if (target != null)
        {
            // This runs even after death or game over, so dead enemies are still pooled once the
            // target moves missDis past them.
            if ((target.position.z - hurtPoint.position.z) > missDis)//玩家看不到距离时，销毁
            {
                DestorySelf();
            }
            if (aimAR != null && aimAR.gameObject.activeSelf)
            {
                /// a.判断在目标的前后，还是其他... b.以目标为中心，根据没远1把缩小系数+1 c.计算坐标
                float absDisZ = Mathf.Abs(transform.position.z - target.position.z);
                // Marker is pulled toward the target by aimDis_Icon / z distance, e.g. 0.2 / 10
                // moves it 2% of the way. The z distance counts as at least aimDis_Icon, so at
                // equal z the ratio stays 1 instead of infinite.
                float beisu = aimDis_Icon / Mathf.Max(absDisZ, aimDis_Icon);
                // Both points are flattened to y = 0. dir points from the target to the enemy, so
                // tp lies on the enemy's far side, d * beisu away from it. For example, d = 10 and
                // beisu = 0.02 give 0.2 units; if the points coincide, dir is zero and tp equals
                // p0.
                Vector3 p0 = new Vector3(transform.position.x, 0, transform.position.z);
                Vector3 p1 = new Vector3(target.position.x, 0, target.position.z);
                float d = Vector3.Distance(p0, p1);
                Vector3 dir = Vector3.Normalize(p0 - p1);
                Vector3 tp = p0 + dir * d * beisu;
                tp.y = hurtPoint.position.y;
                aimAR.transform.position = tp;
                // After the world placement, local z is forced to -aimDis_Icon, so the marker's z
                // offset in its parent's space is fixed whatever the distance calculation gave.
                Vector3 newLocalPos = aimAR.transform.localPosition;
                newLocalPos.z = -aimDis_Icon;
                aimAR.transform.localPosition = newLocalPos;
            }
        }
    }

    public void ShowAimIcon()
    {
        // The guard stops Aim_Mark from restarting on repeated calls. HideAimIcon leaves the
        // object active, so Update keeps positioning it until Init or death hides it.
        if (isPlayAim) return;
        aimAR.gameObject.SetActive(true);
        isPlayAim = true;
        aimAR.Play("Aim_Mark");
    }

    public void HideAimIcon()
    {
        aimAR.Play("Aim_End");
        isPlayAim = false;
    }

    #region 横向与纵向移动的分离

    private void EndRun_H()
    {
        isRun_H = false;
        if (ar != null)
        {
            // Init and the SetPath completion callback set EndWalkSide back to 0.
            ar.SetInteger("EndWalkSide", 1);
        }
    }

    private void MoveH()
    {
        // f is a unit vector along ±x. Update calls this only when |dx| > 1, so f is never zero
        // there.
        Vector3 f = Vector3.Normalize(new Vector3(target.position.x - hurtPoint.position.x, 0, 0));
        if (f.x > 0)
        {
            // Comparing with LastAnimName stops the clip from restarting every frame.
            if (LastAnimName != "Walk_Side")
            {
                PlayAnimation("Walk_Side");
            }
        }
        else
        {
            if (LastAnimName != "Walk_SideRight")
            {
                PlayAnimation("Walk_SideRight");
            }
        }
        if (isTranslate)
        {
            transform.Translate(f * Time.smoothDeltaTime * H_run_speed);
        }
        else
        {
            Move(f * Time.smoothDeltaTime * H_run_speed);
        }
    }

    protected virtual void Move()
    {
        if (isTranslate)
            Move_Translate();
        else
        {
            // Vector3.back here is in world space, so the CharacterController moves the enemy
            // along -z at moveSpeed units per second whatever its facing.
            Move(Vector3.back * Time.smoothDeltaTime * moveSpeed);
        }
    }

    void Move(Vector3 dir)
    {
        ccontrol.Move(dir);
        MoveDown();
    }

    void MoveDown()
    {
        // If the enemy is airborne above y = 0, it is pulled down at the map's forward speed. Any
        // position below 0 is then clamped to 0, so the enemy never sinks under the ground plane.
        if (!ccontrol.isGrounded)
        {
            if (transform.position.y > 0)
            {
                ccontrol.Move(Vector3.down * Time.smoothDeltaTime * SingletonClass<GameManager>.Instance.curMap.move_forwardSpeed);
            }
        }
        if (transform.position.y < 0)
        {
            transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        }
    }

    public virtual void Move_Translate()
    {
        transform.Translate(Vector3.back * Time.smoothDeltaTime * moveSpeed);
        MoveDown();
    }

    public virtual void InitSelf(float hpTimes, EnemyInfo ei, float speed, Transform target = null)
    {
        this.enemyInfo = ei;
        // For example, hp 100, hpRatio 1.5 and hpTimes 2 give 300.
        mHp = ei.hp * ei.hpRatio * hpTimes;
        moveSpeed = speed;
        this.target = target;
        AdjustForward();
        Init();
    }

    public virtual void InitSelf_LVL(float hpTimes, EnemyInfo ei, float speed, Transform target = null)
    {
        this.enemyInfo = ei;
        mHp = ei.hp * ei.hpRatio * hpTimes;
        moveSpeed = speed;
        this.target = target;
        AdjustForward();
        Init();
    }

    #endregion

    void AdjustForward()
    {
        if (target != null)
        {
            // forward points from the target to the enemy on the ground plane. Local Vector3.back
            // in Move_Translate therefore heads straight at the target.
            Vector3 targetDir = Vector3.Normalize(new Vector3(hurtPoint.position.x, 0, hurtPoint.position.z) - new Vector3(target.position.x, 0, target.position.z));
            transform.forward = targetDir;
        }
    }

    protected virtual void Init()
    {
        if (ar != null)
            ar.SetInteger("EndWalkSide", 0);
        // Resetting WalkAnim to 0 makes PlayAnimtionAR pick a new random walk variant after reuse.
        IdleAnim = WalkAnim = 0;
        ccontrol.enabled = true;
        isChangeNamoral = false;
        isSendAtkEvent = false;
        isByAtking = false;
        isAtking = false;
        isAtk_Over = false;
        isDied = false;
        isMovePath = false;
        // This re-enables the collider that ByShooted turns off on death. Init also dereferences
        // aimAR, so aimAR must be assigned.
        SetBoxState(true);
        isPlayAim = false;
        aimAR.gameObject.SetActive(false);
        foreach (var item in booldDic)
        {
            if (item.Value != null)
            {
                item.Value.SetActive(false);
            }
        }

        InitAnim();
    }

    protected virtual void InitAnim()
    {
        string animName = "walk";
        // The integer Random.Range excludes its upper bound, so randValue is 0 or 1, which gives
        // an even split.
        int randValue = UnityEngine.Random.Range(0, 2);
        if (randValue == 1 /*50%概率散步*/) animName = "shamble";
        if (isStatic) animName = "idle";
        PlayAnimation(animName);
    }

    /// <summary>
    /// 是否死亡
    /// </summary>
    /// <param name="obj">哪种武器打中</param>
    /// <param name="hurt">伤害</param>
    /// <returns></returns>
    public virtual bool ByShooted(ObjName obj, float hurt = 0)
    {
        if (isDied) return false;
        // The effect is created when it is missing or when its object has been destroyed, which
        // compares equal to null in Unity.
        if (!booldDic.ContainsKey(obj) || booldDic[obj] == null)
        {
            booldDic[obj] = SingletonClass<GameManager>.Instance.LoadObj("Prefabs/Effect/", obj.ToString());
            booldDic[obj].transform.SetParent(hurtPoint);
            booldDic[obj].transform.localPosition = Vector3.zero;
        }
        // Turning the effect off and on again restarts it even if it is still showing from an
        // earlier hit.
        booldDic[obj].SetActive(false);
        booldDic[obj].SetActive(true);
        // A hurt of -1 kills at once; the default 0 only plays the hit reaction.
        if (hurt == -1)
        {
            mHp = 0;
        }
        else
        {
            mHp -= hurt;
        }
        bool died = false;
        // For example, mHp 50 and hurt 60 give -10, so the enemy dies. Only the lethal shot
        // returns true, because later calls stop at the isDied guard.
        if (mHp <= 0)
        {
            aimAR.gameObject.SetActive(false);
            died = true;
            KillSelf();
            SetBoxState(false);
            PlayAnimation("fallBack");
            isDied = true;
            ccontrol.enabled = false;
            SingletonClass<GameManager>.Instance.KillEnemy(1);
        }
        else
        {
            PlayAnimation("hit2");
            isByAtking = true;
            // isByAtking blocks movement until RecoveryNormal clears it atkTime seconds later.
            StartCoroutine(RecoveryNormal());
        }
        return died;
    }

    IEnumerator RecoveryNormal()
    {
        yield return new WaitForSeconds(atkTime);
        isByAtking = false;
    }

    protected virtual void DestorySelf()
    {
        isPlayAim = false;
        // The path tween is stopped before pooling so it cannot move the object while it is
        // stored.
        KillSelf();
        SingletonClass<GameManager>.Instance.RemoveEnemy(this);
        SingletonClass<GameManager>.Instance.PushObj(gameObject);
    }

    void SetBoxState(bool state)
    {
        // The collider is looked up once and cached.
        if (this.box == null)
        {
            this.box = GetComponent<BoxCollider>();
        }
        this.box.enabled = state;
    }

    protected virtual void ToAtk()
    {
        isAtking = true;
        // attack1 is used when the target has the larger x, attack2 otherwise. The walk clip
        // resumes after atkTime, but isAtking stays true until Init, so the enemy does not move
        // again.
        PlayAnimation(target.position.x > transform.position.x ? "attack1" : "attack2");
        StartCoroutine(PlayAnimation("walk", atkTime));
    }

    protected void SendAtkEvent()
    {
        SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent() { eventName = EventNames.PlayerByAttack, data = gameObject });
    }

    protected virtual AnimationSpeedInfo GetAnimationSpeedInfo(string animName)
    {
        // Find returns null when no entry matches, and PlayAnimation then plays the clip at its
        // current speed.
        return speedInfo.Find(it => it.animName == animName);
    }
    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="animName"></param>
    protected virtual void PlayAnimation(string animName)
    {
        AnimationSpeedInfo s = GetAnimationSpeedInfo(animName);
        if (s != null)
        {
            PlayAnimationSpeed(s.animName, s.speed);
            return;
        }

        if (animon == null)
        {
            animon = this.GetComponentInChildren<Animation>();
        }

        animon.Play(animName);
        LastAnimName = animName;
    }

    protected virtual void PlayAnimationSpeed(string animName, float speed)
    {
        if (animon == null)
        {
            animon = this.GetComponentInChildren<Animation>();
        }
        animon[animName].speed = speed;
        animon.Play(animName);
        LastAnimName = animName;
    }

    IEnumerator PlayAnimation(string naimName, float time)
    {
        yield return new WaitForSeconds(time);
        // The delayed clip is skipped if the enemy died or was deactivated (pooled) during the
        // wait.
        if (!isDied && gameObject.activeSelf)
        {
            PlayAnimation(naimName);
        }
    }

    public void SetPath(Vector3[] movePath)
    {
        // A null path clears isMovePath. Otherwise a side-walk clip facing the target plays, and
        // DOPath moves along the points at H_run_speed units per second because of SetSpeedBased.
        isMovePath = movePath != null ? true : false;
        if (isMovePath)
        {
            Vector3 f = Vector3.Normalize(new Vector3(target.position.x - hurtPoint.position.x, 0, 0));
            if (f.x > 0)
            {
                PlayAnimation("Walk_Side");
            }
            else
            {
                PlayAnimation("Walk_SideRight");
            }
            transform.DOPath(movePath, H_run_speed).SetSpeedBased().OnComplete(() =>
            {
                // On completion, Update's own movement resumes and the Animator side-walk flag is
                // reset.
                isMovePath = false;
                if (ar != null)
                    ar.SetInteger("EndWalkSide", 0);
            });
        }
    }

    void KillSelf()
    {

        if (isMovePath)
        {
            // complete is false, so the OnComplete callback does not run and isMovePath keeps its
            // value until Init or a new SetPath.
            DG.Tweening.ShortcutExtensions.DOKill(transform, false);
        }
    }

    /// <summary>
    /// 带动画混合
    /// </summary>
    public virtual void PlayAnimtionAR(string animName)
    {
        // Maps the legacy clip names onto Animator states. An unknown name leaves the result
        // empty, which clears LastAnimName and plays nothing.
        string resulstAnimName = string.Empty;
        if (animName == "idle")
        {
            IdleAnim = GetRandNum(1, 2);
            if (IdleAnim == 1)
            {
                resulstAnimName = "Idle01";
            }
            else resulstAnimName = "Idle02";
            ar.SetInteger("Idle", IdleAnim);
        }
        else if (animName == "walk" || animName == "shamble")
        {
            if (WalkAnim == 0)
            {
                // The walk variant (1 to 3) is picked once per life, because Init is the only
                // place that resets WalkAnim to 0.
                WalkAnim = GetRandNum(1, 3);
            }
            if (WalkAnim == 1)
            {
                resulstAnimName = "Walk01";
            }
            else if (WalkAnim == 2)
            {
                resulstAnimName = "Walk02";
            }
            else
            {
                resulstAnimName = "Walk03";
            }
            ar.SetInteger("Walk", WalkAnim);
        }
        else if (animName == "fallBack")
        {
            resulstAnimName = GetRandNum(1, 2) == 1 ? "Die01" : "Die02";
        }
        else if (animName == "attack1")
        {
            resulstAnimName = "Attack_Right";
        }
        else if (animName == "attack2")
        {
            resulstAnimName = "Attack_Left";
        }
        else if (animName == "hit2")
        {
            resulstAnimName = "Hit01";
        }
        else if (animName == "Walk_Side")
        {
            resulstAnimName = "Walk_Side";
        }
        else if (animName == "Walk_SideRight")
        {
            resulstAnimName = "Walk_SideRight";
        }
        LastAnimName = resulstAnimName;
        if (resulstAnimName != string.Empty)
        {
            ar.Play(resulstAnimName);
        }
    }

    public int GetRandNum(int start, int end)
    {
        // end + 1 makes the range inclusive, because the integer Random.Range excludes its
        // maximum: GetRandNum(1, 3) returns 1, 2 or 3.
        return Random.Range(start, end + 1);
    }

    void fc()
    {
        // Performs the same reset as the SetPath completion callback.
        isMovePath = false;
        if (ar != null)
            ar.SetInteger("EndWalkSide", 0);
    }
}
