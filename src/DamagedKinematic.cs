/*
 * Enters the damaged idle animation with a random blend value between 0 and 1.1, and stops the
 * combatant attacking while this node runs.
 */
using System;
using UnityEngine;
public class DamagedKinematic : KinematicNode 
{

    private static readonly int DAMAGED_OPTION_HASH = Animator.StringToHash("damaged_idle");

    public override void onInit()
    {
        base.onInit();

        Mechanim.CrossFade("damaged_idle", 0.03f);

        Mechanim.SetFloat(DAMAGED_OPTION_HASH, UnityEngine.Random.Range(0, 1.1f));

        Action.CombatantInfo.CanAttack = false;
    }

    public override void onComplete()
    {
        base.onComplete();
    }
}
