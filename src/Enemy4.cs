/*
 * Enemy that crawls until the planar distance from dis_x and dis_z comes within standUpDis. It
 * then sets the animator's standup flag and, 0.8 seconds later, isStandUpDis. InitAnim resets both
 * flags, starts crawling and shows the renderer after 0.2 seconds. DestorySelf hides the renderer
 * first. PlayAnimation maps shared names to this model's clips.
 */
using UnityEngine;
using System.Collections;

public class Enemy4 : EnemyBase
{

    bool isStandUpDis;
    bool isStandingUp;
    public float standUpDis=20;
    public Renderer render;
    //初始化方法
    protected override void InitAnim()
    {
        StartCoroutine(ShowProcess());
        ar.SetBool("standup", false);
        isStandUpDis = false;
        isStandingUp = false;
        PlayAnimation("crawl");
    }

    IEnumerator ShowProcess()
    {
        yield return new WaitForSeconds(0.2f);//等待0.2秒再显示，不然会看到初始出现的位置匪夷所思
        render.enabled = true;
    }

    protected override void Update()
    {
        base.Update();
        // isStandingUp lets this fire once per InitAnim. Offsets of 12 and 16 give 20, just within
        // the default standUpDis.
        if(IsCheckTrigger && !isStandingUp && Mathf.Sqrt(dis_x * dis_x + dis_z * dis_z) <= standUpDis)
        {
            isStandingUp = true;
            StartCoroutine("ToStandUp");
            ar.SetBool("standup", true);
        }
    }

    IEnumerator ToStandUp()
    {
        yield return new WaitForSeconds(0.8f);
        isStandUpDis = true;
    }
    //销毁处理
    protected override void DestorySelf()
    {
        render.enabled =false;
        base.DestorySelf();
    }
    //替换为目前动画名称
    protected override void PlayAnimation(string animName)
    {
        if(animName == "crawl")
        {
            ar.Play("crawl");
        }
        else if(animName == "fallBack")
        {
            ar.Play("die");
        }
        else if(animName =="attack1")
        {
            ar.Play("atk");
        }
        else if(animName =="attack2")
        {
            ar.Play("atk2");
        }
        else
        {
            // Names not mapped here fall back to the base handling.
            base.PlayAnimation(animName);
        }
    }
}
