/*
 * Constant animation names and an inspector type for enemy scripts. AnimationNameEnemy gives the
 * names Enemy4 and Enemy5 pass to PlayAnimation and compare against. AnimationNameEnemyNew lists
 * the state names EnemyAnimationStateMech plays. AnimationSpeedInfo pairs a clip name with a
 * playback speed.
 */
using UnityEngine;

public class AnimationNameEnemy
{
    public const string idle = "idle";
    //爬动
    public const string crawl = "crawl";
    //走动
    public const string shamble = "shamble";
    public const string walk = "walk";
    //攻击1
    public const string attack = "attack1";
    //攻击2
    public const string attackLeft = "attack2";
    //死亡
    public const string fallback = "fallBack";
    //奔跑
    public const string run = "run";
    //受击
    public const string byAtk = "hit2";


}
public class AnimationNameEnemyNew
{
    public const string Idle01 = "Idle01";
    public const string Idle02 = "Idle02";

    public const string Walk01 = "Walk01";
    public const string Walk02 = "Walk02";
    public const string Walk03 = "Walk03";
    public const string Walk_Side= "Walk_Side";
    public const string Walk_SideRight = "Walk_SideRight";

    public const string Hit01 = "Hit01";
    public const string Hit02 = "Hit02";

    public const string Attack= "Attack";
    public const string Attack_Left = "Attack_Left";
    public const string Attack_Right = "Attack_Right";

    public const string Die01 = "Die01";
    public const string Die02 = "Die02";

}


#region Enemy5
/// <summary>
/// Serializable, so Unity can show and save instances in inspector fields; speed starts at 1.
/// </summary>
[System.Serializable]
public class AnimationSpeedInfo
{
    public string animName;
    public float speed = 1;
}
#endregion
