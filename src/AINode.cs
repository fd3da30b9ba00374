using UnityEngine;

/// <summary>
/// One behaviour of an enemy's mind, run by its AIStateMachine. It updates every frame, and once
/// StartupDelay seconds have passed since onInit it also gets onDelayedUpdate.
/// </summary>
public class AINode : MonoBehaviour
{
    public float StartupDelay;

    protected bool mHasComplete;

    // Time since onInit, counted only while this behaviour is active.
    private float mBehaviourElapsed;

    public ActionProxy Action { get; set; }

    private void Start()
    {
        Action = GetComponent<ActionProxy>();
    }

    public virtual void onInit()
    {
        mHasComplete = false;
        mBehaviourElapsed = 0;
    }

    public virtual void onUpdate()
    {
    }

    public virtual void onDelayedUpdate()
    {
    }

    public virtual void onComplete()
    {
    }

    public virtual bool hasComplete()
    {
        return mHasComplete;
    }

    public virtual bool isPending()
    {
        return false;
    }

    public virtual string getNextBehaviour()
    {
        return null;
    }

    /// <summary>
    /// One frame of the active behaviour. StartupDelay is read live, as onInit may set it.
    /// </summary>
    public void updateBehaviour()
    {
        onUpdate();
        mBehaviourElapsed += Time.smoothDeltaTime;
        if (mBehaviourElapsed >= StartupDelay) {
            onDelayedUpdate();
        }
    }
}
