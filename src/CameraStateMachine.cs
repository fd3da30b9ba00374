/*
 * Runs one CameraState at a time for this camera. On the first LateUpdate it records the camera
 * position as Offset and enters ListCamState[0] as the default. Each frame after that, it updates
 * the current state and falls back to the default once that state reports complete. shake and zoom
 * switch to the states at indices 1 and 2, so the list order matters.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraStateMachine : MonoBehaviour 
{
	public GameObject Target = null;
	public List<CameraState> ListCamState = new List<CameraState>();

	public Vector3 Offset { get; set; }

	private CameraState mDefaultCameraState = null;
	private CameraState mCurrentState = null;
	private bool mHasInit = false;

	public void SetState(CameraState camState)
	{
		// The old state exits before the new one enters. Setting the same state again restarts its
		// timer.
		if (mCurrentState != null)
		{
			mCurrentState.ExitState(this);
		}

		mCurrentState = camState;
		mCurrentState.EnterState(this);
	}

	public CameraState DefaultCameraState {
		get { return this.mDefaultCameraState; }
    }
	
	private void Start () 
	{
	    if (Target == null)
	    {
	        enabled = false;
            // Disabling first stops LateUpdate from running without a target.
            throw new MissingComponentException("No Target found, please configure");
	    }
	}

    public void shake(float aDamage)
    {
        this.SetState(ListCamState[1]);
    }

    public void zoom()
    {
        SetState(ListCamState[2]);
    }
	
	private void LateUpdate () 
	{
		// Setup is deferred to the first LateUpdate. A shake or zoom requested before then is
		// replaced by the default state.
		if (!mHasInit) 
        {
			mHasInit = true;
			Offset = this.transform.position;
			mDefaultCameraState = ListCamState[0];
			SetState (mDefaultCameraState);
		}

        mCurrentState.OnUpdateBehaviour(this);
        if (mCurrentState.IsStateComplete)
        {
            SetState(mDefaultCameraState);
        } 
	}
}
