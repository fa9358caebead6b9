/*
 * Plays a burst over a block: a copy of its sprite bounces up to three times its size in 0.3 s and
 * fades quickly, after which the object is deactivated for reuse. Create on a template pools
 * clones in that template's effectList. Reactivating a pooled clone reruns OnEnable to reset the
 * sprite and restart the tween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// 3x3ブロック破壊エフェクト
/// </summary>
public class NineReleaseEffect : MonoBehaviour
{
    public UISprite sprite;
    private readonly Vector3 goalScale = new Vector3(3f, 3f, 3f);
    private float alpha = 5f;
    /// <summary>
    /// Also used as the z offset in Create. From 5 at 10 per second, alpha reaches -10 after 1.5 s.
    /// </summary>
    private const float alphaMoveSpeed = 10f;

    public List<NineReleaseEffect> effectList = new List<NineReleaseEffect>();

    void Start()
    {

    }

    void OnEnable()
    {
        alpha = 5f;
        sprite.transform.localPosition = Vector3.zero;
        sprite.transform.localEulerAngles = Vector3.zero;
        // Scale is reset to 1 before the tween, so every run grows from 1 to goalScale instead of
        // from the size left by the previous run.
        sprite.transform.localScale = new Vector3(1f, 1f, 1f);
        Hashtable ht = new Hashtable();
        ht.Add("scale", goalScale);
        ht.Add("islocal", true);
        ht.Add("easetype", iTween.EaseType.easeOutBounce);
        ht.Add("time", 0.3f);
        ht.Add("oncompletetarget", gameObject);
        ht.Add("oncomplete", "ScaleTweenComplete");
        iTween.ScaleTo(sprite.gameObject, ht);
    }

    // Update is called once per frame
    void Update()
    {

        /// エフェクト削除
        if (alpha <= -10f)
        {
            gameObject.SetActive(false);
        }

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
        NineReleaseEffect effect = null;

        /// 再利用可能なエフェクトを取得
        for (int i = 0; i < effectList.Count; i++)
        {
            // A destroyed entry reads as null; the pool is then cleared and a new clone is made.
            if (effectList[i] == null)
            {
                effectList.Clear();
                break;
            }

            if (!effectList[i].gameObject.activeSelf)
            {
                effect = effectList[i];
                break;
            }
        }

        /// 再利用できるエフェクトがなければ作成
        if (effect == null)
        {
            effect = Instantiate(this) as NineReleaseEffect;
            effectList.Add(effect);
        }

        /// 設定
        effect.transform.parent = transform.parent;
        effect.transform.localScale = transform.localScale;
        effect.transform.position = block.transform.position;
        effect.transform.localPosition += Vector3.back * alphaMoveSpeed;

        effect.sprite.spriteName = block.sprite.spriteName;

        effect.gameObject.SetActive(true);

        SoundManager.PlaySE("Bomb");
    }
}
