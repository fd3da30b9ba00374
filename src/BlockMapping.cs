/// <summary>
/// Three ordered values, UPPER, MID and LOWER, with no explicit numbers assigned.
/// </summary>
public enum BlockMapping  {UPPER,MID,LOWER};
