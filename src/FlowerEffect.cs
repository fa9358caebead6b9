/*
 * Animates a flower effect that starts at one block's position, shows another block's sprite,
 * grows, drops, spins and fades. Create runs on a template whose own sprite is hidden in Start,
 * and pools clones in that template's effectList. Unlike the effects driven by OnEnable, the
 * tweens here start only when Create calls SetTWeen after activation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// フラワーブロック消滅エフェクト
/// </summary>
public class FlowerEffect : MonoBehaviour
{
    public UISprite sprite;
    private readonly Vector3 goalScale = new Vector3(2.6f, 2.6f, 2.6f);
    private float alpha = 3f;
    private const float alphaMoveSpeed = 3f;
    private Vector3 goalPos;
    private bool isClone;

    public List<FlowerEffect> effectList = new List<FlowerEffect>();

    void Start()
    {
        // Start runs after Create has returned, so a clone already has isClone set and keeps its
        // sprite; only the template hides its own.
        if (!isClone)
        {
            sprite.gameObject.SetActive(false);
        }
    }

    void SetTWeen()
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
        // The target is computed after the position was reset to zero, so the sprite drops 500
        // units and moves 1 unit along negative z.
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

        // Spins 720 degrees per second around z regardless of the tweens.
        sprite.transform.localEulerAngles += Vector3.forward * Time.deltaTime * 360f * 2;

        // From 3 at 3 per second, alpha reaches -10 after about 4.3 s.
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

    public void Create(Block block1, Block block2)
    {
        FlowerEffect effect = null;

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
            effect = Instantiate(this) as FlowerEffect;
            effect.isClone = true;
            effectList.Add(effect);
        }

        /// 設定
        effect.transform.parent = transform.parent;
        effect.transform.localScale = transform.localScale;
        effect.transform.position = block1.transform.position;
        effect.transform.localPosition += Vector3.back * 10f;

        effect.sprite.spriteName = block2.sprite.spriteName;

        effect.gameObject.SetActive(true);

        // The clone copies the template's state, including a sprite that Start may have hidden, so
        // it is shown again before the tweens restart.
        effect.sprite.gameObject.SetActive(true);
        effect.goalPos = block2.transform.localPosition;
        effect.SetTWeen();

        SoundManager.PlaySE("Damage", true);
    }
}
