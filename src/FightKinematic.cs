using UnityEngine;

public class FightKinematic : KinematicNode
{
    public float AttackLerp;

    private WeaponStateMachine mWeaponState;

    public override void Start()
    {
        base.Start();

        // Get this character's weaponState
        //
        mWeaponState = GetComponent<WeaponStateMachine>();
        if (mWeaponState == null) {
            throw new UnityException("Darn it, can't find the weaponStateMachine");
        }
    }

    public override bool isPending()
    {
        // Combat input alone is not enough; CanAttack must also be set by another state, such as
        // Idle after its wakeup delay or Run.
        return mWeaponState != null && Action.IsInCombat && Combatant.CanAttack;
    }

    public override void onInit()
    {
        // With no active weapon nothing starts, and onComplete has no weapon to end.
        if (mWeaponState.ActiveWeapon != null && Combatant.CanAttack) {
            mWeaponState.ActiveWeapon.beginUse(Mechanim, Action);
            Mechanim.CrossFade("combat", 0.2f);
        }
    }

    public override void onUpdate()
    {
        base.onUpdate();

        // Force character to face correct direction after Mechanim changes
        //
        Quaternion rotEnd = Quaternion.LookRotation(Vector3.right * Action.FacingDir);
        // Slerp by 0.3 each frame eases toward FacingDir rather than snapping; FacingDir 0 gives a
        // zero look vector.
        transform.rotation = Quaternion.Slerp(transform.rotation, rotEnd, 0.3f);
    }

    public override bool hasComplete()
    {
        return mWeaponState.IsFinished;
    }

    public override void onComplete()
    {
        if (mWeaponState.ActiveWeapon != null) {
            mWeaponState.ActiveWeapon.endUse();
        }
    }

    public void move(Vector3 translation)
    {
        // We only have one axis of motion, so the vertical
        // component of the translation is not needed.
        Vector3 actualXform = transform.forward.x*translation;
        Controller.Move(actualXform);
    }
}
