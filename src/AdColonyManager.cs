/*
 * Holds the AdColony app and zone ids as static strings; the button reads ZoneId.
 */
using UnityEngine;

public class AdColonyManager : MonoBehaviour {

    public AdColonyManager()
    {
    }

    public static string AppId = "YOUR_ADCOLONY_APP_ID";
    public static string ZoneId = "YOUR_ADCOLONY_ZONE_ID";

}
