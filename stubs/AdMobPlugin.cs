// Stands in for the ad plug-in: enabling it shows the banner, which here is only said. No ad
// service is reached.
using UnityEngine;

public class AdMobPlugin : MonoBehaviour
{
    private void OnEnable()
    {
        Debug.Log("Ad banner shown");
    }
}
