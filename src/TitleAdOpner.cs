/*
 * Plays the ad controller once, on the first frame the saved stage count is high enough and an ad
 * is loaded.
 */
using Cross.Android.Ad;
using UnityEngine;
using UnityEngine.UI;

public class TitleAdOpner : MonoBehaviour {

    public Cross.Android.Ad.AdController adController;

    public bool play = false;

	void Update () {

        if (adController == null) {
            return;
        }

        // With AdDispStage 5, four stageStars entries are enough.
        if (SaveData.instance.data.stageStars.Count >= DiamondShop.AdDispStage - 1) {
            if (AdManager.IsLoaded) {
                if (play == false) {
                    play = true;
                    adController.Play();
                }
            }
        }
	}
}
