// Replaces the touch-control plug-in: screen zones that turn Input's touches into taps, drags and
// presses. Written from what PlayerActionProxy calls.
using System.Collections.Generic;
using UnityEngine;

public class TouchController : MonoBehaviour
{
    public TouchZone[] Zones;
    /// <summary>
    /// The longest a finger may stay down and still tap, in seconds.
    /// </summary>
    public float TapTime = 0.3f;
    /// <summary>
    /// How far, in pixels, a finger may move and still tap; past it, it drags.
    /// </summary>
    public float DragDistance = 30f;

    public TouchZone GetZone(int aIndex)
    {
        return Zones[aIndex];
    }

    private void Update()
    {
        Touch[] touches = Input.touches;
        foreach (TouchZone zone in Zones) {
            zone.beginFrame();
        }
        foreach (Touch touch in touches) {
            foreach (TouchZone zone in Zones) {
                zone.track(touch, TapTime, DragDistance);
            }
        }
    }
}

/// <summary>
/// A screen area, in pixels; a finger belongs to it from going down inside it until it lifts.
/// </summary>
[System.Serializable]
public class TouchZone
{
    public Rect Area;

    private class Finger
    {
        public Vector2 Start;
        public float StartTime;
        public bool HasDragged;
    }

    private readonly Dictionary<int, Finger> mFingers = new Dictionary<int, Finger>();
    private bool mJustTapped;
    private bool mJustUniDragged;
    private bool mJustUniPressed;

    public bool JustTapped() { return mJustTapped; }
    public bool JustUniDragged() { return mJustUniDragged; }
    public bool JustUniPressed() { return mJustUniPressed; }
    public int GetFingerNum() { return mFingers.Count; }

    internal void beginFrame()
    {
        mJustTapped = mJustUniDragged = mJustUniPressed = false;
    }

    internal void track(Touch aTouch, float aTapTime, float aDragDistance)
    {
        if (aTouch.phase == TouchPhase.Began) {
            if (Area.Contains(aTouch.position)) {
                mJustUniPressed |= mFingers.Count == 0;
                mFingers[aTouch.fingerId] = new Finger { Start = aTouch.position, StartTime = Time.time };
            }
            return;
        }

        Finger finger;
        if (!mFingers.TryGetValue(aTouch.fingerId, out finger)) {
            return;
        }
        float moved = (aTouch.position - finger.Start).magnitude;
        if (aTouch.phase == TouchPhase.Ended || aTouch.phase == TouchPhase.Canceled) {
            mFingers.Remove(aTouch.fingerId);
            mJustTapped |= aTouch.phase == TouchPhase.Ended && Time.time - finger.StartTime <= aTapTime && moved <= aDragDistance;
        }
        else if (mFingers.Count == 1 && !finger.HasDragged && moved > aDragDistance) {
            finger.HasDragged = true;
            mJustUniDragged = true;
        }
    }
}
