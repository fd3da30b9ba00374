/*
 * Base class for camera behaviours run by CameraStateMachine. EnterState resets the timer and the
 * completion flag. While the state is active, OnUpdateBehaviour advances its time and then applies
 * its camera motion. Subclasses override UpdateTime to decide when they finish; the default
 * reports complete at once.
 */
using UnityEngine;

public abstract class CameraState : MonoBehaviour 
{
    public float MaxTime = 0;

	protected bool isStateActive = false;
	protected bool isStateTimeComplete = false;
	protected float mTime = 0;

	protected CameraState(){}

	public bool IsStateComplete {
		get { return this.isStateTimeComplete; }
	}

	public virtual void EnterState(CameraStateMachine csm) {
		this.isStateActive = true;
		this.isStateTimeComplete = false;
		mTime = 0;
	}

	public virtual void ExitState(CameraStateMachine csm) {
		this.isStateActive = false;
	}
	
	public virtual void UpdateTime(CameraStateMachine csm)
	{
		isStateTimeComplete = true;
	}

	public virtual void UpdateState(CameraStateMachine csm){}

	public virtual void OnUpdateBehaviour(CameraStateMachine csm)
    {
        if (isStateActive)
        {
            // Time is advanced first, so IsStateComplete already reflects this frame when the
            // machine checks it right afterwards.
            UpdateTime(csm);
            UpdateState(csm);
        }
	}

}
