/*
 * Makes this object follow Target while keeping the offset the two had at Start, each frame moving
 * a fraction TrackSpeed of the remaining gap, with vertical motion optionally ignored.
 */
using UnityEngine;

public class CamAnchor : MonoBehaviour {

    public GameObject Target = null;
    public float TrackSpeed = 0.5f;
    public bool DisableY    = true;

    private Vector3 mDelta = Vector3.zero;

	private void Start () 
    {
        if (Target != null)
        {
            mDelta = Target.transform.position - this.transform.position;
        }
	}
	
	private void Update () 
    {
	    if (Target != null)
	    {
	        Vector3 delta = Target.transform.position - this.transform.position;
	        // Subtracting the start offset leaves only the target's drift. With TrackSpeed 0.5, a
	        // 2-unit drift closes by 1 unit, then 0.5, per frame rather than per second.
	        delta         -= mDelta;
	        if (DisableY) {
	            delta.y = 0;
	        }
	        this.transform.position += delta * TrackSpeed;
	    }
	}
}
