/*
 * Player animator behaviour that raises events and drives the Aim parameter. Entering a state in
 * sendEventTypes_start sends OnAnimationStart with that type. Exiting a state in
 * sendEventTypes_end sends OnAnimationEnd. Entering Choose jumps straight to Aim. While in Run or
 * Aim, it sets Aim to 1 or 0 from PlayerControl.IsCanHurtEnemy.
 */
using UnityEngine;
using System.Collections.Generic;
public class PlayerAnimtionStateMech : StateMachineBehaviour
{
    public List<PlayerAnimationType> sendEventTypes_start = new List<PlayerAnimationType>();
    public List<PlayerAnimationType> sendEventTypes_end = new List<PlayerAnimationType>();
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        for (int i = 0; i < sendEventTypes_start.Count; i++)
        {
            var info = sendEventTypes_start[i].ToString();
            if (stateInfo.IsName(info))
            {
                SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent
                {
                    eventName = "OnAnimationStart",
                    data = sendEventTypes_start[i]
                });
                // Only the first matching entry sends an event, so duplicate list entries still
                // yield one event.
                break;
            }
        }
        if (stateInfo.IsName(PlayerAnimationType.Choose.ToString()))
        {
            animator.Play(PlayerAnimationType.Aim.ToString());
        }
    }
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stateInfo.IsName(PlayerAnimationType.Run.ToString()))
        {
            // Aim is raised only from Run and lowered only from Aim, so each state flips it once
            // when the condition changes.
            if (PlayerControl.Instance.IsCanHurtEnemy())
            {
                animator.SetInteger("Aim", 1);
            }
        }
        else if (stateInfo.IsName(PlayerAnimationType.Aim.ToString()))
        {
            if (!PlayerControl.Instance.IsCanHurtEnemy())
            {
                animator.SetInteger("Aim", 0);
            }
            
        }
    } 
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, UnityEngine.Experimental.Director.AnimatorControllerPlayable controller)
    {

        for (int i = 0; i < sendEventTypes_end.Count; i++)
        {
            var info = sendEventTypes_end[i].ToString();
            if (stateInfo.IsName(info))
            {
                SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent
                {
                    eventName = "OnAnimationEnd",
                    data = sendEventTypes_end[i]
                });
                // As on entry, only the first match is sent.
                break;
            }
           
        }
       
        
    }
   
}
