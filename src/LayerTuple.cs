/*
 * Serializable struct holding two independent name strings, Name1 and Name2.
 */
using System;
[Serializable]
public struct LayerTuple
{
	public string Name1;
	public string Name2;
}
