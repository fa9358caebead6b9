/*
 * Stretches a line-release effect horizontally from a block's position while fading it, then
 * deactivates it. Create on a template pools clones in that template's effectList, and
 * reactivation reruns OnEnable. The stretch is applied to the effect's own transform, not the
 * sprite.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ブロック破壊エフェクト
/// </summary>
public class LineReleaseEffect : MonoBehaviour
{
    public UISprite sprite;
    private float scaleX = 0.01f;
    private float scaleMoveX = 0;
    private float alpha = 2f;
    private const float scaleMoveSpeed = 10f;
    private const float alphaMoveSpeed = 3f;

    public List<LineReleaseEffect> effectList = new List<LineReleaseEffect>();

    void Start()
    {

    }

    void OnEnable()
    {
        alpha = 2f;
        sprite.transform.localPosition = Vector3.zero;
        sprite.transform.localEulerAngles = Vector3.zero;
        sprite.transform.localScale = new Vector3(1f, 1f, 1f);

        // Restarts the stretch from near zero width so a reused effect does not keep its previous
        // size.
        scaleX = 0.0001f;
        scaleMoveX = 0f;
        transform.localScale = new Vector3(scaleX, 1f, 1f);
    }

    // Update is called once per frame
    void Update()
    {

        /// エフェクト削除
        if (alpha <= -10f)
        {
            gameObject.SetActive(false);
        }

        // Growth accelerates and depends on frame rate: at 60 fps scaleMoveX gains about 0.167 per
        // frame, so scaleX is about 0.167 after one frame and 0.5 after two.
        scaleMoveX += scaleMoveSpeed * Time.deltaTime;
        scaleX += scaleMoveX;
        transform.localScale = new Vector3(scaleX, 1f, 1f);

        // From 2 at 3 per second, alpha reaches -10 after 4 s.
        alpha -= alphaMoveSpeed * Time.deltaTime;
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
    }

    void OnDestroy()
    {
        effectList.Remove(this);
    }

    public void Create(Block block)
    {
        LineReleaseEffect effect = null;

        /// 再利用可能なエフェクトを取得
        for (int i = 0; i < effectList.Count; i++)
        {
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
            effect = Instantiate(this) as LineReleaseEffect;
            effectList.Add(effect);
        }

        /// 設定
        effect.transform.parent = transform.parent;
        effect.transform.localScale = transform.localScale;
        effect.transform.position = block.transform.position;
        // Reuses the constant 10 as the z offset, placing the effect 10 units along local negative
        // z from the block.
        effect.transform.localPosition += Vector3.back * scaleMoveSpeed;

        effect.gameObject.SetActive(true);

        SoundManager.PlaySE("LineRelease", true);
    }
}
