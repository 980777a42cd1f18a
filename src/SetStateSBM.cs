/*
 * Animator state behaviour that fires a transition through AnimatorParams whenever its state is
 * entered. It passes a random variant number for Random and the weapon index for every other
 * parameter.
 */
using UnityEngine;
public class SetStateSBM : StateMachineBehaviour
{
    public AnimatorParams.AnimaParam animParam;
    public int numberAnimationRandom;

    public int weaponSelectIndex
    {
        set;
        get;
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        if (animParam == AnimatorParams.AnimaParam.Random)
        {
            // The int overload excludes the upper bound, so with numberAnimationRandom at 3 the
            // result is 1, 2 or 3.
            int numberIndex = Random.Range(1, numberAnimationRandom + 1);
            AnimatorParams.SetTriggetStateTransition(animator, animParam, numberIndex);
        }
        else
        {
            // Every state that isn't Random passes the weapon index set from outside.
            AnimatorParams.SetTriggetStateTransition(animator, animParam, weaponSelectIndex);
        }
    }
}
