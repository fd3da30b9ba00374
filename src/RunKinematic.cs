/*
 * Running node used on sideways input when there is no upward input and no attack. It moves the
 * character along x at RunSpeed plus a pull of gravity and turns it toward the input. When it
 * ends, it snaps the character to its final facing.
 */
using UnityEngine;

public class RunKinematic : KinematicNode
{
    public float RunSpeed = 5.0f;

    /// <summary>
    /// Last direction of input, kept so onComplete can snap to it after the input has dropped to
    /// zero.
    /// </summary>
    private float mFaceDir = 1;

    public override bool isPending()
    {
        return (Mathf.Abs(Action.Movement.x) > 0.01f && Action.Movement.y < 0.01f &&
            !Action.IsInCombat);
    }
    
    public override void  onInit()
    {
        base.onInit();
        
        Mechanim.CrossFade("sprint", 0.2f);
        Combatant.CanAttack = true;
    }
    
    public override void onUpdate()
    {
        base.onUpdate();

        // Scaled gravity is added every frame, so the character keeps moving down onto the ground
        // while it runs.
        Vector3 velocity = Physics.gravity * Action.GravityScale;
        velocity += Vector3.right * Action.Movement.x * RunSpeed;
        Controller.Move(velocity * Time.smoothDeltaTime);
		
		// Force character to face correct direction in X-Y plane
        if (Mathf.Abs(Action.Movement.x) > 0.01f) {
            mFaceDir = Action.Movement.x > 0 ? 1 : -1;
            Quaternion rotEnd = Quaternion.LookRotation(Vector3.right * mFaceDir);
            transform.rotation = Quaternion.Slerp(transform.rotation, rotEnd, 0.3f);
        }
    }

    public override bool hasComplete()
    {
        return !isPending();
    }
	
    public override void onComplete()
    {
        base.onComplete();

        // Set final character rotation depending on input & update mechanim
        Quaternion rotEnd = Quaternion.LookRotation(Vector3.right * mFaceDir);
        transform.rotation = rotEnd;
        Mechanim.SetFloat("FacingDirection", mFaceDir);
    }
}
