using UnityEngine;

/// <summary>
/// Transitional state that replaces the character controller and mechanim with
/// a RigidBody, simulating momentum from a player hit
/// </summary>
public class DeadKinematic : KinematicNode
{
    /// <summary>
    /// When false, the body stays in the scene and OnDead is never sent, so the ragdoll lingers as
    /// scenery.
    /// </summary>
    public bool CanDestroy = true;

    public override void onInit()
    {
        base.onInit();

        Mechanim.enabled = false;
        Controller.enabled = false;
        
        if (CanDestroy) {
            SendMessage("OnDead");
            // Removal waits StartupDelay seconds, giving the physics impulse from onForce time to
            // play out.
            Destroy(gameObject, StartupDelay);
        }

        Combatant.CanAttack = false;
    }

    public override void onForce(Vector3 aForce)
    {
        // Get rigidbody & collider components, enable colliders
        //
        Rigidbody[] rigidBodies = GetComponentsInChildren<Rigidbody>();
        Collider[] colliders = GetComponentsInChildren<Collider>();
        foreach (Collider col in colliders) {
            col.enabled = true;
        }
        Controller.enabled = false;

        // Wipe out all RigidBody velocity
        //
        foreach (Rigidbody body in rigidBodies) {
            body.angularDrag = 0;
            body.drag = 0;
            body.angularVelocity = Vector3.zero;
            body.velocity = Vector3.zero;
        }

        // Simulate momentum from hit
        //
        if (rigidBodies.Length > 0) {
            // Only the first rigidbody found receives the impulse; the others follow through
            // joints or collisions.
            rigidBodies[0].AddForce(aForce, ForceMode.Impulse);
        }
    }

    public override bool hasComplete()
    {
        return false;
    }
}
