/*
 * Sends every animation request straight to PlayAnimtionAR.
 */
using UnityEngine;
public class Enemy2 : EnemyBase
{
    protected override void PlayAnimation(string animName)
    {
        PlayAnimtionAR(animName);
    }
}
