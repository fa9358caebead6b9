/*
 * Tints changeSprite by its fillAmount. changeColorList is read as ascending changenum thresholds,
 * and the colour blends in a straight line between the two entries around the fill. Below the
 * first threshold the first colour is used, and above the last the last colour. An empty list
 * leaves the colour as it is.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteCollorChangeFill : MonoBehaviour
{
    public UISprite changeSprite;//変化させる画像
    [System.Serializable]
    public class ChangeColorList
    {
        public Color color;
        public float changenum;
    }

    public List<ChangeColorList> changeColorList;

    void Start()
    {
    }

    void Update()
    {
        for (int i = 0; i < changeColorList.Count; i++)
        {
            // Once the fill is above an entry, the loop either finishes here or moves on while the
            // next threshold is also below the fill.
            if(changeColorList[i].changenum < changeSprite.fillAmount)
            {
                if(i == changeColorList.Count-1)
                {
                    changeSprite.color = changeColorList[i].color;
                    return;
                }
                if (changeColorList[i+1].changenum == changeSprite.fillAmount)
                {
                    changeSprite.color = changeColorList[i + 1].color;
                    return;
                }
                if (changeColorList[i+1].changenum > changeSprite.fillAmount)
                {
                    float differenceNum = Mathf.Abs(changeColorList[i].changenum - changeColorList[i + 1].changenum);
                    float differenceRColor = (changeColorList[i + 1].color.r - changeColorList[i].color.r) * ((changeColorList[i + 1].changenum - changeSprite.fillAmount)/ (changeColorList[i + 1].changenum - changeColorList[i].changenum));
                    float differenceGColor = (changeColorList[i + 1].color.g - changeColorList[i].color.g) * ((changeColorList[i + 1].changenum - changeSprite.fillAmount) / (changeColorList[i + 1].changenum - changeColorList[i].changenum));
                    float differenceBColor = (changeColorList[i + 1].color.b - changeColorList[i].color.b) * ((changeColorList[i+1].changenum - changeSprite.fillAmount) / (changeColorList[i+1].changenum - changeColorList[i].changenum));
                    // With alpha 0 here, the result keeps the upper colour's alpha. Example: 0.2
                    // red, 0.6 green, fill 0.4 gives ratio 0.5 and a colour of (0.5, 0.5, 0).
                    Color changeResidualNumColor = new Color(differenceRColor, differenceGColor, differenceBColor, 0);
                    changeSprite.color = changeColorList[i + 1].color - changeResidualNumColor;
                    return;
                }
            }
            else
            {
                changeSprite.color = changeColorList[i].color;
                // A fill at or below the first threshold takes the first colour and stops.
                if(i == 0)
                {
                    return;
                }
            }
        }
    }
}
