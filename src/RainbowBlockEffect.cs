/*
 * Shows a rainbow block disappearing: a copy of its sprite grows to 2.6 times its size over 1.5 s,
 * drops 500 units in 1 s, spins and fades before the object is deactivated. Create on a template
 * pools clones in that template's effectList and reuses the first inactive one. Reactivating a
 * clone reruns OnEnable, which resets the sprite and restarts both tweens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// レインボーブロック消滅エフェクト
/// </summary>
public class RainbowBlockEffect : MonoBehaviour
{
    public UISprite sprite;
    private readonly Vector3 goalScale = new Vector3(2.6f, 2.6f, 2.6f);
    private float alpha = 3f;
    private const float alphaMoveSpeed = 3f;
    public List<RainbowBlockEffect> effectList = new List<RainbowBlockEffect>();

    void Start()
    {

    }

    void OnEnable()
    {
        alpha = 3f;
        sprite.transform.localPosition = Vector3.zero;
        sprite.transform.localEulerAngles = Vector3.zero;
        sprite.transform.localScale = new Vector3(1f, 1f, 1f);

        Hashtable ht = new Hashtable();
        ht.Add("scale", goalScale);
        ht.Add("islocal", true);
        ht.Add("easetype", iTween.EaseType.easeInCirc);
        ht.Add("time", 1.5f);
        ht.Add("oncompletetarget", gameObject);
        ht.Add("oncomplete", "ScaleTweenComplete");
        iTween.ScaleTo(sprite.gameObject, ht);
        ht = new Hashtable();
        // Computed after the reset above, so the drop target is always 500 units below and 1 unit
        // along negative z from the effect's origin.
        ht.Add("position", sprite.transform.localPosition + new Vector3(0f, -500f, -1f));
        ht.Add("islocal", true);
        ht.Add("easetype", iTween.EaseType.easeInBack);
        ht.Add("time", 1f);
        ht.Add("oncompletetarget", gameObject);
        iTween.MoveTo(sprite.gameObject, ht);
    }

    // Update is called once per frame
    void Update()
    {

        /// エフェクト削除
        if (alpha <= -10f)
        {
            gameObject.SetActive(false);
        }

        // A constant spin of 720 degrees per second around z.
        sprite.transform.localEulerAngles += Vector3.forward * Time.deltaTime * 360f * 2;

        // From 3 at 3 per second, alpha reaches 0 after 1 s and -10 after about 4.3 s.
        alpha -= alphaMoveSpeed * Time.deltaTime;
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
    }

    void OnDestroy()
    {
        effectList.Remove(this);
    }

    void ScaleTweenComplete()
    {
    }

    public void Create(Block block)
    {
        RainbowBlockEffect effect = null;

        /// 再利用可能なエフェクトを取得
        for (int i = 0; i < effectList.Count; i++)
        {
            if (!effectList[i].gameObject.activeSelf)
            {
                effect = effectList[i];
                break;
            }
        }

        /// 再利用できるエフェクトがなければ作成
        if (effect == null)
        {
            effect = Instantiate(this) as RainbowBlockEffect;
            effectList.Add(effect);
        }

        /// 設定
        effect.transform.parent = transform.parent;
        effect.transform.localScale = transform.localScale;
        effect.transform.position = block.transform.position;
        // Positions the effect on the block in world space, then shifts it 10 units along local
        // negative z.
        effect.transform.localPosition += Vector3.back * 10f;

        effect.sprite.spriteName = block.sprite.spriteName;

        effect.gameObject.SetActive(true);

        SoundManager.PlaySE("Rainbow", true);
    }
}
