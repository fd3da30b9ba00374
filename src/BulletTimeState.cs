/// <summary>
/// Four states; two transitional values sit between INACTIVE and ACTIVE.
/// </summary>
public enum BulletTimeState { INACTIVE, TRANSITIONING_IN, ACTIVE, TRANSITIONING_OUT };
