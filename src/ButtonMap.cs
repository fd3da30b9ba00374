/// <summary>
/// Four values: PUNCH, KICK, SPECIAL and THROW, numbered zero to three.
/// </summary>
public enum ButtonMap { PUNCH, KICK, SPECIAL, THROW };
