using UnityEngine;

/// <summary>
/// Raises UpdateSuccess once each time its state is entered, e.g. on the throw frame of the
/// grenade clip.
/// </summary>
public class SMBDelegateEvent : StateMachineBehaviour
{
    public delegate void DelegateEvent();
    public event DelegateEvent UpdateSuccess;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        if (UpdateSuccess != null)
        {
            UpdateSuccess();
        }
    }
}
