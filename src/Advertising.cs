/*
 * Enables the AdMobPlugin component on the scene object named AdBanner when beginGame is called,
 * so the ad banner starts with the game.
 */
using UnityEngine;

public class Advertising : MonoBehaviour {

	void Start () {
	}

    public void beginGame()
    {
        onShowAds();
    }

    private void onShowAds()
    {
        //Show ADS
        Debug.Log("Showing Ad Banner");
        AdMobPlugin adMobBanner = GameObject.Find("AdBanner").GetComponent<AdMobPlugin>();
        adMobBanner.enabled = true;
    }
}
