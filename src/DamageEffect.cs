/*
 * Plays a squash-and-bounce damage flash over a block, then fades it out and deactivates it.
 * Create is called on a template instance, which pools its clones in its own effectList and reuses
 * the first inactive one. Reactivating a pooled clone reruns OnEnable, which resets the sprite and
 * starts a 0.3-second bounce from a 1.4 by 0.6 stretch back to its current scale. Update then
 * lowers alpha each frame until it reaches -10.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ブロック破壊エフェクト
/// </summary>
public class DamageEffect : MonoBehaviour
{
    public UISprite sprite;
    private readonly Vector2 goalScale = new Vector2(1.4f, 0.6f);
    /// <summary>
    /// Starts above 1 and falls at 6 per second: from 2 it reaches 0 after about 0.33 s and -10
    /// after 2 s, when Update deactivates the object.
    /// </summary>
    private float alpha = 2f;
    private const float alphaMoveSpeed = 6f;

    public List<DamageEffect> effectList = new List<DamageEffect>();

	// Use this for initialization
	void Start () {
	
	}

    void OnEnable()
    {
        alpha = 2f;
        sprite.transform.localPosition = Vector3.zero;
        sprite.transform.localEulerAngles = Vector3.zero;
        Hashtable ht = new Hashtable();
        ht.Add("scale", new Vector3(sprite.transform.localScale.x * goalScale.x, sprite.transform.localScale.y * goalScale.y, sprite.transform.localScale.z));
        ht.Add("islocal", true);
        ht.Add("easetype", iTween.EaseType.easeOutBounce);
        ht.Add("time", 0.3f);
        ht.Add("oncompletetarget", gameObject);
        ht.Add("oncomplete", "ScaleTweenComplete");
        iTween.ScaleFrom(sprite.gameObject, ht);
    }

	// Update is called once per frame
	void Update () {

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
        DamageEffect effect = null;

        /// 再利用可能なエフェクトを取得
        for (int i = 0; i < effectList.Count; i++)
        {
            // A destroyed entry compares equal to null; the whole pool is then forgotten and a
            // fresh clone is made below.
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
            effect = Instantiate(this) as DamageEffect;
            effectList.Add(effect);
        }

        /// 設定
        effect.transform.parent = transform.parent;
        effect.transform.localScale = transform.localScale;
        effect.transform.position = block.transform.position;
        effect.transform.localPosition += Vector3.back * 10f;

        effect.sprite.spriteName = block.sprite.spriteName;
        effect.sprite.transform.localScale = block.sprite.transform.localScale;

        effect.gameObject.SetActive(true);

        SoundManager.PlaySE("Damage", true);
    }
}
