/*
 * Chooses the atlas and sprite name for one map background from its number, and every frame shows
 * an extra sprite only on stages that are nonzero multiples of 16.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// マップひとつの処理
/// </summary>
public class StageSelectMapBg : MonoBehaviour {
    
    private static int SpriteChangeNum = 9;

    public int bgNo;
    public int stageNo;
    public string bgName;
    public UISprite sprite;
    public UISprite stageOneSprite;
    public List<UIAtlas> mapAtlasList = new List<UIAtlas>();

    public void SetSprite() {
        if (this.mapAtlasList.Count > 0) {
            // Numbers 0 to 8 use the first atlas and 9 upward the second, so the second atlas is
            // needed once bgNo reaches 9; bgNo 3 gives the sprite name bgName followed by "3".
            if (this.bgNo < SpriteChangeNum) {
                this.sprite.atlas = this.mapAtlasList[0];
            } else {
                this.sprite.atlas = this.mapAtlasList[1];
            }
            this.sprite.spriteName = bgName + bgNo;
        }
    }

    private void Update(){
        if(this.stageOneSprite != null){
            this.stageOneSprite.gameObject.SetActive(this.stageNo != 0 && this.stageNo % 16 == 0);
        }
    }
}
