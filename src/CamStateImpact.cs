/*
 * Camera state for a short shake. For MaxTime seconds (0.15 by default) it keeps the camera in
 * place and, each frame, aims it at a random point within ImpactRadius of the target.
 */
using UnityEngine;

public class CamStateImpact : CameraState 
{
	public float ImpactRadius = 0.12f;

	private CamStateImpact():base(){
		MaxTime = 0.15f;
	}

	public override void UpdateTime (CameraStateMachine csm)
	{
		if (mTime < MaxTime) {
			mTime += Time.smoothDeltaTime;
			isStateTimeComplete = false;
		}
		else {
			isStateTimeComplete = true;
		}
	}

	public override void UpdateState (CameraStateMachine csm)
	{
		Vector3 ball = Random.insideUnitSphere * ImpactRadius;
		Vector3 target = ball + csm.Target.transform.position;
		Vector3 toTarget = csm.Target.transform.position - this.transform.position;
		// This works out to the camera's current position, so only the look direction jitters.
		Vector3 pos = csm.Target.transform.position - toTarget;
		this.transform.position = pos;
		this.transform.LookAt(target);
	}

	public override void EnterState (CameraStateMachine csm)
	{
		base.EnterState (csm);
		// SendMessage delivers OnImpact to components on this GameObject as the shake begins.
		SendMessage ("OnImpact");
	}
}
