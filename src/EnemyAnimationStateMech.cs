//Enemy动画状态机
using UnityEngine;

public class EnemyAnimationStateMech : StateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
        // Only the Choose state acts. On entering it, the Idle and Walk integers pick the variant
        // to play.
        if (stateInfo.IsName("Choose"))
        {
            int idleAnim=animator.GetInteger("Idle");
            // Idle 0 means walk. Walk 1 and 2 select Walk01 and Walk02, and any other value,
            // including 0, falls to Walk03.
            if (idleAnim == 0)
            {
                int walkAnim = animator.GetInteger("Walk");
                if (walkAnim == 1)
                {
                    animator.Play(AnimationNameEnemyNew.Walk01);
                }
                else if (walkAnim == 2)
                {
                    animator.Play(AnimationNameEnemyNew.Walk02);
                }
                else
                {
                    animator.Play(AnimationNameEnemyNew.Walk03);
                }
            }
            else if (idleAnim == 1)
            {
                animator.Play(AnimationNameEnemyNew.Idle01);
            }
            else
            {
                // Any Idle value other than 0 or 1 plays Idle02.
                animator.Play(AnimationNameEnemyNew.Idle02);
            }
        }
	}
}
