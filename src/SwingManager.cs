/*
 * Swing furniture built on FurnitureManager: Start runs the base Init and then sets the sprites.
 * ChangeSprite also names the roof sprite "swing_<itemNo>_2".
 */
using UnityEngine;

/// <summary>
/// ブランコ
/// </summary>
public class SwingManager : FurnitureManager
{
    public UISprite roof;

	//透明度用
	public UISprite useHideSprite;
    private float sePlayTime = 0f;

	// Use this for initialization
	void Start () {
        Init();
        this.ChangeSprite(itemNo);
    }
	
    private void Update()
    {
        if (stationaryMove == null || stationaryMove.cageManager == null)
        {
            return;
        }
        // 猫が乗ってたら
        if (stationaryMove.cageManager.CheckSwingCat())
        {
            // While the cage reports a cat on the swing, sePlayTime grows and wraps to zero after
            // passing one second.
            if (sePlayTime > 1f)
            {
                sePlayTime = 0f;
            }

            sePlayTime += Time.deltaTime;
        }
    }

    public void Reset() {
    }

    public void End() {
		this.transform.localScale = Vector3.one;
	}

    public void ChangeSprite(int itemNo)
    {
        base.ChangeSprite(itemNo);
        roof.spriteName = "swing_" + itemNo + "_2";
    }
}
