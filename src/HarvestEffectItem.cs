/*
 * Is one pooled harvest item, deactivated when its iTween path completes.
 */
using UnityEngine;
using System;

/// <summary>
/// 収穫演出アイテム
/// </summary>
public class HarvestEffectItem : MonoBehaviour
{
    public UISprite sprite;

    public UILabel num;

    public Action finishAction;

    public int coinNum;

    public void EffectEnd()
    {
        this.gameObject.SetActive(false);

        if (finishAction != null)
        {
            finishAction();
            // The action is cleared so a reused item does not fire it again.
            finishAction = null;
        }

        if (coinNum > 0)
        {
            // The amount is passed negated.
            CityHeader.AddMinusCoin(-coinNum);
        }
    }

}
