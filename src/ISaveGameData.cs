/// <summary>
/// Implementers expose a string GUID through one getter and one setter.
/// </summary>
public interface ISaveGameData
{
	string getGUID();
	void setGUID(string aGUID);
}
