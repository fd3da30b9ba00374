/// <summary>
/// What outlives a level: the best distance, saved with GameStorage under a GUID that is the same on
/// every run.
/// </summary>
public class PlayerRecord : ISaveGameData
{
    private string mGUID = "5d0c6a3e-8f2b-4c1e-9a47-2b6e1f3d8c90";

    public int BestDist { get; set; }

    public string getGUID()
    {
        return mGUID;
    }

    public void setGUID(string aGUID)
    {
        mGUID = aGUID;
    }
}
