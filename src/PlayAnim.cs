/// <summary>
/// PlayAnim 播放动画状态
/// </summary>
using UnityEngine;

public class PlayAnim : StateMachineBehaviour
{
    public Animation anim;
    public string animName;
    public float speed=1;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        // The Animation component is looked up on the animator's object only when anim is unset,
        // then kept.
        if (anim == null)
            anim = animator.gameObject.GetComponent<Animation>();
        Play();
    }
    public void Play()
    {
        // Play does nothing without a clip name or component. The speed is applied before every
        // play.
        if (string.IsNullOrEmpty(animName) || anim==null)
            return;
        anim[animName].speed = speed;
        anim.Play(animName);
    }
}
