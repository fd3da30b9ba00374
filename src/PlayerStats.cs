using UnityEngine;

/// <summary>
/// The player's stats: how far right it has got this level and the best of every level, which is
/// saved when it dies.
/// </summary>
public class PlayerStats : CharacterStats
{
    public int MaxDist;
    public int BestDist;

    private float mStartX;
    private PlayerRecord mRecord = new PlayerRecord();

    private void Start()
    {
        mStartX = transform.position.x;

        ISaveGameData record = mRecord;
        GameStorage.load(ref record);
        BestDist = mRecord.BestDist;
    }

    private void Update()
    {
        if (Health == 0) {
            return;
        }
        MaxDist = System.Math.Max(MaxDist, (int)Mathf.Floor(transform.position.x - mStartX));
        BestDist = System.Math.Max(BestDist, MaxDist);
    }

    /// <summary>
    /// Sent by DeadKinematic.
    /// </summary>
    private void OnDead()
    {
        mRecord.BestDist = BestDist;
        ISaveGameData record = mRecord;
        GameStorage.save(ref record);

        Camera.main.GetComponent<GameDirector>().gameOver();
    }
}
