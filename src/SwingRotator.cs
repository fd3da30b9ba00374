/*
 * Swings the local rotation and scale back and forth between their start and end values. PingPong
 * turns the ever-growing mLerp into a value that goes from 0 to 1 and back, so one round trip
 * takes 2/Speed seconds, for example four seconds at Speed 0.5.
 */
using UnityEngine;

public class SwingRotator : MonoBehaviour
{
    public Vector3 RotationStart;
    public Vector3 RotationEnd;
    public Vector3 ScaleStart = Vector3.one;
    public Vector3 ScaleEnd = Vector3.one;
    public float Speed;

    private float mLerp = 0;

    // Use this for initialization
    void Start()
    {
    }
    
    // Update is called once per frame
    void Update()
    {
        mLerp += Speed * Time.smoothDeltaTime;
        float unit = Mathf.PingPong(mLerp, 1);
        Vector3 intRot = Vector3.Lerp(RotationStart, RotationEnd, unit);
        transform.localRotation = Quaternion.Euler(intRot);
        transform.localScale = Vector3.Lerp(ScaleStart, ScaleEnd, unit);
    }
}
