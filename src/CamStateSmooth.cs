/*
 * Camera state that eases the camera toward a point along the state machine's starting offset
 * direction, with its distance clamped between MinDistance and MaxDistance, and keeps it looking
 * at the target.
 */
using UnityEngine;

public class CamStateSmooth : CameraState 
{
	public float MaxOffset;
	public float Distance;
	public float Smoothness = 0.2f;
	public float MaxDistance = 2.3f;
	public float MinDistance = 2;

	public CamStateSmooth():base () {}

	public override void UpdateState (CameraStateMachine csm)
	{
		Vector3 normOffset = csm.Offset.normalized;
		Vector3 pos = csm.Target.transform.position;

		Distance = (this.transform.position - pos).magnitude;
		float x = Mathf.Clamp (this.transform.position.x, pos.x - MaxOffset, pos.x + MaxOffset);
		Distance = Mathf.Clamp (Distance, MinDistance, MaxDistance);
		// The goal is the offset direction scaled by the clamped distance, plus the clamped x
		// along world right. The target's position enters only through those clamps.
		Vector3 offset = normOffset * Distance + Vector3.right * x;
		// Smoothness is a per-frame lerp fraction: 0.2 covers a fifth of the remaining gap each
		// frame.
		Vector3 newPos = Vector3.Lerp (this.transform.position, offset, Smoothness);

		this.transform.position = newPos;
		this.transform.LookAt (csm.Target.transform.position);
	}
}
