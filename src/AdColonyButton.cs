/*
 * Plays a rewarded AdColony video for the configured zone if one is available, and otherwise only
 * logs that none is.
 */
using UnityEngine;
using UnityEngine.UI;


public class AdColonyButton : MonoBehaviour
{
    public AdColonyButton()
    {
    }

    public static void PlayAVideo()
    {
        if (AdColony.IsV4VCAvailable(AdColonyManager.ZoneId))
        {
            AdColony.ShowV4VC(false, AdColonyManager.ZoneId);
        }
        else
        {
            Debug.Log("Video Not Available");
        }
    }
}
