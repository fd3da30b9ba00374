/*
 * Landing node that plays the land animation and blocks attacks. During its startup phase it moves
 * the character by a velocity that gravity builds up from zero on each call.
 */
using UnityEngine;

public class LandKinematic : KinematicNode
{
    private Vector3 mVelocity = Vector3.zero;
    private Vector3 mAcceleration = Vector3.zero;

    public override void onInit()
    {
        base.onInit();
        mAcceleration = Vector3.zero;
        mVelocity = Vector3.zero;
        Mechanim.CrossFade("land_idle", 0.2f);
        Combatant.CanAttack = false;
    }

    public override void onStartup()
    {
        mVelocity += mAcceleration * Time.smoothDeltaTime;
        mAcceleration += Physics.gravity * Action.GravityScale * Time.smoothDeltaTime;
        
        Controller.Move(mVelocity);
    }

    public override void onComplete()
    {
        base.onUpdate();
    }
}
