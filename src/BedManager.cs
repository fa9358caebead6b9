/*
 * A bed that plays the "FatHouse" sound about once per second while the cage reports a cat
 * sleeping in it. Reset and End start and stop its scale tween.
 */
using UnityEngine;

public class BedManager : FurnitureManager
{
    public TweenScale tweenScale;
    float sePlayTime;

	void Start()
	{
        Init();
        this.ChangeSprite(this.itemNo);
	}

    void Update() {
        if (stationaryMove == null || stationaryMove.cageManager == null)
            return;

        if (stationaryMove.cageManager.CheckBedSleepCat()) {
            // The timer starts at zero, so the first sound waits a full second of sleep. The timer
            // pauses while no cat sleeps.
            if (sePlayTime > 1f) {
                SoundManager.PlaySE("FatHouse");
                sePlayTime = 0;
            }
            sePlayTime += Time.deltaTime;
        }
    }

    public void Reset()
    {
        tweenScale.enabled = true;
        SoundManager.PlaySE("FatHouse");
    }

    public void End()
    {
        this.gameObject.transform.localScale = Vector3.one;
        // Resetting the start scale makes the next Reset begin at normal size.
        tweenScale.from = Vector3.one;
        tweenScale.enabled = false;
    }
}
