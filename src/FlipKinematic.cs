/*
 * Flip node used when input points up and sideways with no attack under way. It launches the
 * character in an arc, plays a flip animation and then a roll, and hands control back to
 * RunKinematic.
 */
using UnityEngine;

public class FlipKinematic : KinematicNode
{
    public float JumpForce = 1.5f;
    public float FlipDuration = 1.0f;
    public float RollDuration = 0.4f;

    private float mFlipDuration = 0;
    private float mRollDuration = 0;

    private Vector3 mVelocity = Vector3.zero;
    private Vector3 mAcceleration = Vector3.zero;

    public override bool isPending()
    {
        // The 0.15 threshold is the other side of JumpKinematic's test, which takes upward input
        // with |x| at or below 0.15, so the two nodes never both claim the same input.
        return Action.Movement.y > 0 && Mathf.Abs(Action.Movement.x) > 0.15f &&
            !Action.IsInCombat;
    }

    public override string getNextKinematic()
    {
        return "RunKinematic";
    }

    public override bool hasComplete()
    {
        // All three must run out: the upward push, which gravity wears down in onUpdate, and both
        // timers. mRollDuration only starts counting down after mFlipDuration reaches zero.
        if (mAcceleration.y <= 0 && mFlipDuration <= 0 && mRollDuration <= 0) {
            return true;
        }

        return false;
    }

    public override void onInit()
    {
        base.onInit();

        mAcceleration = Vector3.up * JumpForce;
        mVelocity = Vector3.right * Action.Movement.x * 0.05f;
        mFlipDuration = FlipDuration;
        mRollDuration = RollDuration;
        Mechanim.CrossFade("flip", 0.2f);
        Combatant.CanAttack = false;
    }

    public override void onUpdate()
    {
        mVelocity += mAcceleration * Time.smoothDeltaTime;
        mAcceleration += Physics.gravity * Action.GravityScale * Time.smoothDeltaTime;

        if (mFlipDuration > 0) {
            mFlipDuration -= Time.smoothDeltaTime;
            if (mFlipDuration <= 0) {
                Mechanim.Play("roll");
            }
        }
        else {
            mFlipDuration = 0;
            mRollDuration -= Time.smoothDeltaTime;
        }

        Controller.Move(mVelocity * Time.timeScale);
    }

    public override void onComplete()
    {
        base.onComplete();
    }
}
