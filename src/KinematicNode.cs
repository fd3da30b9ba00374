using UnityEngine;

/// <summary>
/// One movement state of a fighter, run by its KinematicStateMachine. A node spends StartupDelay
/// seconds in its startup phase (onStartup), then updates (onUpdate) until it says it is complete.
/// </summary>
public class KinematicNode : MonoBehaviour
{
    public float StartupDelay;

    // Time since onInit, counted only while this node is active.
    private float mNodeElapsed;

    // Convenience references
    //
    public ActionProxy Action { get; set; }
    public Animator Mechanim { get; set; }
    public Combatant Combatant { get; set; }
    public CharacterController Controller { get; set; }

    public virtual void Start()
    {
        Action = GetComponent<ActionProxy>();
        Mechanim = GetComponentInChildren<Animator>();
        Combatant = GetComponent<Combatant>();
        Controller = GetComponent<CharacterController>();
    }

    public virtual bool isPending()
    {
        return false;
    }

    public virtual bool hasComplete()
    {
        return mNodeElapsed >= StartupDelay;
    }

    public virtual bool getIsVulnerable()
    {
        return true;
    }

    public virtual string getNextKinematic()
    {
        return null;
    }

    public virtual void onInit()
    {
        mNodeElapsed = 0;
    }

    public virtual void onStartup()
    {
    }

    public virtual void onUpdate()
    {
    }

    public virtual void onComplete()
    {
    }

    public virtual void onForce(Vector3 aForce)
    {
    }

    /// <summary>
    /// One frame of the active node. StartupDelay is read live, as a scene may change it.
    /// </summary>
    public void updateKinematic()
    {
        mNodeElapsed += Time.smoothDeltaTime;
        if (mNodeElapsed < StartupDelay) {
            onStartup();
        }
        else {
            onUpdate();
        }
    }
}
