using UnityEngine;

public class FixedJoint : MonoBehaviour
{
    public GameObject Target;

    // Use this for initialization
    void Start()
    {
    }
    
    // Update is called once per frame
    void LateUpdate()
    {
        // Copied in LateUpdate so the position follows the target after its own Update movement.
        gameObject.transform.position = Target.transform.position;
    }
}
