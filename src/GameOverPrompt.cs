/*
 * Shows the game-over screen. onGameOver waits StartDelay seconds, then begin hides the UI child,
 * shows the GameOver child, enables child animators, writes distance stats from the Player's
 * PlayerStats into the score text, and turns on the retry swing and the menu buttons. Once UIDelay
 * more seconds have passed, Update sets mCanPrompt.
 */
using UnityEngine;
using TMPro;

public class GameOverPrompt : MonoBehaviour 
{
    public GameObject Player;
    public float StartDelay = 1f;
    public float UIDelay = 1f;

    private float mDelay = 0;
    private bool mEnabled = false;
    private bool mCanPrompt = false;

    public void onGameOver()
    {
        // Invoke calls begin by name, so renaming it breaks this. The delay counts scaled time, so
        // a slowdown stretches it.
        Invoke("begin", StartDelay);
    }

    public void begin()
    {
        switchUI();
        startAnims();
        getStats();
        enableRetryButton();

        mEnabled = true;
    }

    private void switchUI()
    {
        // FindChild looks only at direct children. Missing children are skipped here but not in
        // getStats, which needs GameOver to hold GameOverScore and Retry.
        Transform ui = transform.FindChild("UI");
        if (ui != null)
        {
            ui.gameObject.SetActive(false);
        }

        Transform go = transform.FindChild("GameOver");
        if (go != null)
        {
            go.gameObject.SetActive(true);
        }
    }

    private void startAnims()
    {
        Animator[] anims = GetComponentsInChildren<Animator>();
        foreach(var anim in anims)
        {
            anim.enabled = true;
        }
    }

    private void Update()
    {
        if (mEnabled && !mCanPrompt)
        {
            // Counting stops once mCanPrompt is set.
            mDelay += Time.deltaTime;
            if (mDelay >= UIDelay)
            {
                mCanPrompt = true;
            }
        }
    }

    private void getStats()
    {
        TextMeshPro txt = transform.FindChild("GameOver").FindChild("GameOverScore").GetComponent<TextMeshPro>();
        PlayerStats stats = this.Player.GetComponent<PlayerStats>();
        // With MaxDist 120 and BestDist 300, this gives two lines: "Distance 120M" and "Best
        // 300M".
        txt.text = string.Format("Distance    {0}M\nBest\t      {1}M", stats.MaxDist, stats.BestDist);

        //Retry Swinging Text
        transform.FindChild("GameOver").FindChild("Retry").GetComponent<SwingRotator>().enabled = true;
    }

    private void enableRetryButton()
    {
        GetComponent<MainMenuButtons>().enabled = true;
    }
}
