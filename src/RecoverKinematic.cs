/*
 * Plays the recovery animation, clears the sticky node, and keeps the character unable to attack
 * and not vulnerable.
 */
using UnityEngine;

public class RecoverKinematic : KinematicNode
{
    public override void onInit()
    {
        base.onInit();

        Combatant.StickyKinematic = string.Empty;
        Mechanim.CrossFade("recovery", 0.1f);
        Combatant.CanAttack = false;
    }

    public override bool getIsVulnerable()
    {
        return false;
    }
}
