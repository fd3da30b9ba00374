/*
 * Camera state that, on entry, picks a point Zoom units from the target on the camera's side, then
 * eases the camera there while looking at the target until MaxTime seconds have passed.
 */
using UnityEngine;

public class CamStateZoom : CameraState 
{
	public float Zoom = 0.1f;

	private Vector3 mTargetPos = Vector3.zero;

	private CamStateZoom():base() {}

	public override void UpdateTime (CameraStateMachine csm)
	{
		if (mTime < MaxTime) 
		{
			mTime += Time.smoothDeltaTime;
			isStateTimeComplete = false;
		}
		else 
		{
			isStateTimeComplete = true;
		}
	}

	public override void EnterState (CameraStateMachine csm)
	{
		base.EnterState (csm);
		// With Zoom 0.1 and the camera 3 units away, the goal sits 0.1 units from the target along
		// the line toward the camera.
		mTargetPos = csm.Target.transform.position + (this.transform.position - csm.Target.transform.position).normalized * Zoom;
	}

	public override void ExitState (CameraStateMachine csm)
	{
		base.ExitState (csm);
	}

	public override void UpdateState (CameraStateMachine csm)
	{
		// Moves a tenth of the remaining gap each frame.
		this.transform.position = Vector3.Lerp (this.transform.position, mTargetPos, 0.1f);
		this.transform.LookAt (csm.Target.transform.position);
	}
}
