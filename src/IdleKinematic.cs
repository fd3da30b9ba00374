using UnityEngine;

public class IdleKinematic : KinematicNode
{
    // This value controls the pre-animation delay when transitioning
    // between All/Idle to Runnable/Idle.
    //
    public float WakeupDelay = 0.001f;
    /// <summary>
    /// Combat stays locked until this countdown ends.
    /// </summary>
    private float mWakeupDelay = 0f;

    // What are the rules for passing control to this node?
    //
    public override bool isPending()
    {
        // Blocking also keeps the character out of idle.
        return (Mathf.Abs(Action.Movement.x) < 0.01f && Action.Movement.y < 0.01f && 
            !Action.IsInCombat && !Action.IsBlocking);
    }

    public override void onInit()
    {
        base.onInit();

        // Clearing the sticky state lets normal pending checks choose the next state again.
        Combatant.StickyKinematic = string.Empty;
        Mechanim.SetFloat("FacingDirection", transform.forward.x);
        Mechanim.CrossFade("idling", 0.1f, 0, WakeupDelay);
        mWakeupDelay = WakeupDelay;
    }

    public override void onUpdate()
    {
        base.onUpdate();

        // Check if enemy can attack, we have to wait until the
        // actual running animation begins, instead of the transition
        // from the All/Idle state.
        //
        if (mWakeupDelay > 0) {
            mWakeupDelay -= Time.smoothDeltaTime;
            if (mWakeupDelay <= 0) {
                Combatant.CanAttack = true;
                mWakeupDelay = 0;
            }
        }
    }

    public override bool hasComplete()
    {
        // Idle cannot end mid-wakeup, so CanAttack is always restored before leaving.
        return !isPending() && mWakeupDelay <= 0;
    }
}
