/*
 * Plays the harvest animation from a pool of reusable HarvestEffectItem objects. Start hides the
 * template item and adds it to the pool with 99 clones, for 100 in total. SetHarvestEffect
 * launches up to ten idle items along an iTween path toward the box or coin target, or straight
 * upward. Each item then switches itself off in EffectEnd, which returns it to the pool. The
 * static Instance points at the last HarvestEffect that started.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 収穫演出
/// </summary>
public class HarvestEffect : MonoBehaviour
{
    [SerializeField] private HarvestEffectItem itemBase;
    [SerializeField] private GameObject coinObject;
    [SerializeField] private GameObject boxObject;
    [SerializeField] private GameObject debugObject;
    /// <summary>
    /// CreateNum is the number of clones made at start, and HarvestNum is the most items one call
    /// launches.
    /// </summary>
    private const int CreateNum = 99;
    private const int HarvestNum = 10;
    public const float TweenTime = 0.5f;
    public const float NumOnlyTweenTime = 1f;
    private const float DelayTime = 0.05f;

    /// <summary>
    /// These random offsets are scaled by 0.0025 before use, so 30 bends the path by at most ±0.075
    /// world units sideways.
    /// </summary>
    private const float XRand = 30;
    private const float YRand = 0;

    private const float XPosRand = 10;
    private const float YPosRand = 10;

    /// <summary>
    /// Up items rise 50 × 0.0025 = 0.125 world units.
    /// </summary>
    private const float YPosUp = 50;

    [SerializeField] private List<HarvestEffectItem> itemList = new List<HarvestEffectItem>();

    public enum EffectType
    {
        Box,
        Coin,
        Up,
    }

    public static HarvestEffect Instance = null;

    void Start ()
    {
        Instance = this;

        if (itemBase == null)
        {
            return;
        }

        itemBase.gameObject.SetActive(false);

        itemList.Add(itemBase);

        // If itemBase is null, Start returns before this, and the pool stays empty.
        Create(CreateNum);
    }

    public void Create(int createNum)
    {
        HarvestEffectItem item = null;
        for (int i = 0, max = createNum; i < max; ++i)
        {
            item = Instantiate<HarvestEffectItem>(itemBase);
            item.gameObject.SetActive(false);
            // Clones copy the template's parent and local transform, so they start where the
            // template sits.
            item.transform.parent = itemBase.transform.parent;
            item.transform.localScale = itemBase.transform.localScale;
            item.transform.localEulerAngles = itemBase.transform.localEulerAngles;
            item.transform.localPosition = itemBase.transform.localPosition;
            itemList.Add(item);
        }
    }

    public void SetHarvestEffectNumOnly(Vector3 startPos, Vector3 startScl, int dispNum)
    {
        // The number appears on a single rising item with no sprite. numOnly is false here, so the
        // call does not repeat itself.
        SetHarvestEffect(1, iTween.EaseType.linear, iTween.EaseType.easeOutBack, EffectType.Up, startPos, startScl, string.Empty, dispNum, false, null, 0, NumOnlyTweenTime);
    }

    public bool SetHarvestEffect(int num, iTween.EaseType moveEaseType, iTween.EaseType scaleEaseType, EffectType effectType, Vector3 startPos, Vector3 startScl, string spriteName, int dispNum, bool numOnly, Action finishAction = null, int coinNum = 0, float tweenTime = TweenTime, string atlasName = "", UIAtlas uiAtlas = null)
    {
        // num is clamped to 1..10; a request of 25 launches 10 items and 0 launches 1.
        if (num > HarvestNum)
        {
            num = HarvestNum;
        }
        if (num <= 0)
        {
            num = 1;
        }

        GameObject eObj = null;
        switch (effectType)
        {
            case EffectType.Box:
                eObj = boxObject;
                break;
            case EffectType.Coin:
                eObj = coinObject;
                break;
        }

        UIAtlas atlas = null;
        if (uiAtlas != null)
        {
            atlas = uiAtlas;
        }
        else if (atlasName == "Shop")
        {
            atlas = MainManager.instance.atlasList.shopAtlas;
        }
        else if (atlasName == "Shop_2")
        {
            atlas = MainManager.instance.atlasList.shop2Atlas;
        }
        else if (atlasName == "Shop_3")
        {
            atlas = MainManager.instance.atlasList.shop3Atlas;
        }
        else
        {
            atlas = MainManager.instance.atlasList.normalSprite.atlas;
        }

        int cnt = 0;
        for (int i = 0, max = itemList.Count; i < max; ++i)
        {
            // Only inactive items are idle; active ones are still mid-animation.
            if (itemList[i] == null || itemList[i].gameObject.activeSelf == true)
            {
                continue;
            }

            itemList[i].gameObject.transform.position = startPos;
            if (effectType == EffectType.Box || effectType == EffectType.Coin)
            {
                // Box and coin items start up to ±10 local units from startPos, so a burst does
                // not stack on one point.
                itemList[i].gameObject.transform.localPosition += new Vector3(UnityEngine.Random.Range(-XPosRand, XPosRand), UnityEngine.Random.Range(-YPosRand, YPosRand), 0);
            }
            itemList[i].sprite.gameObject.transform.localScale = startScl;
            itemList[i].sprite.atlas = atlas;
            itemList[i].sprite.spriteName = spriteName;
            itemList[i].finishAction = finishAction;
            itemList[i].gameObject.SetActive(true);
            // Only the first item launched in the call shows "+dispNum". With numOnly set, every
            // item hides it and the number is sent up separately afterwards.
            if (numOnly == false && dispNum > 0 && cnt == 0)
            {
                itemList[i].num.gameObject.SetActive(true);
                itemList[i].num.text = "+" + dispNum;
            }
            else
            {
                itemList[i].num.gameObject.SetActive(false);
            }
            var vec3Array = new Vector3[2];
            if (eObj != null)
            {
                // The path bends through the midpoint between start and target, shifted sideways
                // at random.
                vec3Array[0] = (eObj.transform.position + itemList[i].gameObject.transform.position) * 0.5f + new Vector3(UnityEngine.Random.Range(-XRand, XRand) * 0.0025f, UnityEngine.Random.Range(-YRand, YRand) * 0.0025f, 0);
                vec3Array[1] = eObj.transform.position;
            }
            else if (effectType == EffectType.Up)
            {
                var endPos = itemList[i].gameObject.transform.position + new Vector3(0, YPosUp * 0.0025f, 0);
                vec3Array[0] = (endPos + itemList[i].gameObject.transform.position) * 0.5f;
                vec3Array[1] = endPos;
            }
            else
            {
                vec3Array[0] = Vector3.zero;
                vec3Array[1] = Vector3.zero;
            }
            // Each item starts 0.05 s after the previous one, so the tenth waits 0.45 s. EffectEnd
            // runs on the item when its move finishes.
            iTween.MoveTo(itemList[i].gameObject, iTween.Hash("path", vec3Array, "time", tweenTime, "delay", cnt * DelayTime, "easetype", moveEaseType, "oncompletetarget", itemList[i].gameObject, "oncomplete", "EffectEnd"));
            // Scaling ends 0.1 s before the move, reaching full size before arrival.
            iTween.ScaleTo(itemList[i].sprite.gameObject, iTween.Hash("scale", Vector3.one, "islocal", true, "time", tweenTime - 0.1f, "delay", cnt * DelayTime, "easetype", scaleEaseType));
            // Only the first item carries coinNum, so the coin change is applied once per call.
            // finishAction, by contrast, is set on every item.
            if (cnt == 0)
            {
                itemList[i].coinNum = coinNum;
            }
            else
            {
                itemList[i].coinNum = 0;
            }

            ++cnt;
            --num;
            if (num <= 0)
            {
                if (numOnly == true)
                {
                    SetHarvestEffectNumOnly(startPos, startScl, dispNum);
                }
                return true;
            }
        }
        // The pool grows only when no idle item was found at all; the call then retries with ten
        // new items. Whatever the retry does, this call returns false.
        if (cnt == 0)
        {
            Create(HarvestNum);

            SetHarvestEffect(num, moveEaseType, scaleEaseType, effectType, startPos, startScl, spriteName, dispNum, numOnly, finishAction, coinNum, tweenTime, atlasName, uiAtlas);
        }

        return false;
    }
}
