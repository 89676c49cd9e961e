/*
 * Sends every animation request straight to PlayAnimtionAR.
 */
using UnityEngine;
public class Enemy3 : EnemyBase {
    protected override void PlayAnimation(string animName)
    {
        PlayAnimtionAR(animName);
    }
}
