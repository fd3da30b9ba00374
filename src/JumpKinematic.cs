/*
 * Vertical jump node used on upward input with little sideways input. It pushes the character up,
 * lets gravity wear the push down, then hands control to LandKinematic.
 */
using UnityEngine;

public class JumpKinematic : KinematicNode
{
    public float JumpForce = 1.5f;

    private Vector3 mVelocity = Vector3.zero;
    private Vector3 mAcceleration = Vector3.zero;

    public override bool isPending()
    {
        return Action.Movement.y > 0 && Mathf.Abs(Action.Movement.x) <= 0.15f;
    }

    public override string getNextKinematic()
    {
        return "LandKinematic";
    }

    public override bool hasComplete()
    {
        // Ends once gravity has cancelled the push. With JumpForce 1.5, GravityScale 0.2 and the
        // default gravity of -9.81, that takes about 0.76 seconds.
        if (mAcceleration.y <= 0) {
            return true;
        }

        return false;
    }

    public override void onInit()
    {
        base.onInit();

        mAcceleration = Vector3.up * JumpForce;
        mVelocity = Vector3.zero;
        Mechanim.CrossFade("jump_idle", 0.2f);
        Combatant.CanAttack = false;
    }

    public override void onUpdate()
    {
        mVelocity += mAcceleration * Time.smoothDeltaTime;
        mAcceleration += Physics.gravity * Action.GravityScale * Time.smoothDeltaTime;
        
        Controller.Move(mVelocity * Time.timeScale);
    }

    public override void onComplete()
    {
        base.onComplete();
    }
}
