/*
 * Plays the release animation for a destroyed block and calls the block type's start and finish
 * hooks around it. Create is static and uses one shared pool. It lazily finds an original to
 * clone, reuses the first inactive effect, stores the flower flag and the target block, and fires
 * the start hook. Only then does it activate the object, so OnEnable can read those fields. Flower
 * blocks shrink and spin to nothing and then show particles, while other blocks tilt, lift and
 * fade. iTween calls TweenEnd when the last tween of either branch completes, and TweenEnd fires
 * the finish hook.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ブロック破壊エフェクト
/// </summary>
public class ReleaseEffect : MonoBehaviour
{
    public static ReleaseEffect original;

    public UISprite sprite;
    public ParticleSystem particle;
    private readonly Vector2 goalScale = new Vector2(1f, 1f);
    private float alpha = 2f;
    private const float alphaMoveSpeed = 6f;
    private bool flower;
    /// <summary>
    /// The block being released; its sprite scale and its type's hooks are read through it.
    /// </summary>
    private Block target;

    public static List<ReleaseEffect> effectList = new List<ReleaseEffect>();
    // Use this for initialization
    void Start()
    {

    }

    void OnEnable()
    {
        alpha = 2f;
        sprite.transform.localPosition = Vector3.zero;
        sprite.transform.localEulerAngles = Vector3.zero;
        // Without a target the sprite falls back to unit scale.
        sprite.transform.localScale = target != null ? target.sprite.transform.localScale : new Vector3(1f, 1f, 1f);

        if (flower)
        {
            // Flower sprites are forced to opaque white and Update leaves their color alone, so
            // they vanish by shrinking rather than fading.
            sprite.color = Color.white;
            Hashtable ht = new Hashtable();
            ht.Add("scale", new Vector3(0f, 0f, 0f));
            ht.Add("islocal", true);
            ht.Add("easetype", iTween.EaseType.easeInBack);
            ht.Add("time", 0.3f);
            ht.Add("oncomplete", "TweenEnd");
            ht.Add("oncompletetarget", gameObject);
            iTween.ScaleTo(sprite.gameObject, ht);
            ht = new Hashtable();
            ht.Add("rotation", new Vector3(0f, 0f, 360f));
            ht.Add("islocal", true);
            ht.Add("easetype", iTween.EaseType.easeInCirc);
            ht.Add("time", 0.3f);
            iTween.RotateTo(sprite.gameObject, ht);
        }
        else
        {
            Hashtable ht = new Hashtable();
            // With goalScale at 1 by 1, this target equals the current scale, so the tween leaves
            // the size unchanged.
            ht.Add("scale", new Vector3(sprite.transform.localScale.x * goalScale.x, sprite.transform.localScale.y * goalScale.y, sprite.transform.localScale.z));
            ht.Add("islocal", true);
            ht.Add("easetype", iTween.EaseType.easeOutBounce);
            ht.Add("time", 0.3f);
            iTween.ScaleTo(sprite.gameObject, ht);
            ht = new Hashtable();
            // Integer Random.Range excludes the maximum, giving a tilt from -90 to 89 degrees.
            ht.Add("rotation", new Vector3(0f, 0f, Random.Range(-90, 90)));
            ht.Add("islocal", true);
            ht.Add("easetype", iTween.EaseType.easeInCirc);
            ht.Add("time", 0.3f);
            iTween.RotateTo(sprite.gameObject, ht);
            ht = new Hashtable();
            ht.Add("position", new Vector3(0f, 10f, -1f));
            ht.Add("islocal", true);
            ht.Add("easetype", iTween.EaseType.easeOutBack);
            ht.Add("time", 0.7f);
            ht.Add("oncomplete", "TweenEnd");
            ht.Add("oncompletetarget", gameObject);
            iTween.MoveTo(sprite.gameObject, ht);
        }
    }

    void TweenEnd()
    {
        // The finish hook is optional per block type and is skipped when unset.
        if (target != null && target.blockManager.blockAttributeList[target.type].releaseTweenFinishMethodListBlock != null)
        {
            target.blockManager.blockAttributeList[target.type].releaseTweenFinishMethodListBlock(target);
        }

        if (flower)
        {
            // Particles were hidden by Create for flowers and appear only once the shrink ends.
            particle.gameObject.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {

        /// エフェクト削除
        if (alpha <= -10f)
        {
            gameObject.SetActive(false);
        }

        // From 2 at 6 per second, alpha reaches -10 after 2 s, when the effect is deactivated.
        alpha -= alphaMoveSpeed * Time.deltaTime;
        if (!flower)
        {
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
        }
    }

    public static void Create(Block block)
    {
        if (original == null)
        {
            original = FindObjectsOfTypeIncludingAssets(typeof(ReleaseEffect))[0] as ReleaseEffect;
        }

        ReleaseEffect effect = null;

        /// 再利用可能なエフェクトを取得
        for (int i = 0; i < effectList.Count; i++)
        {
            // A destroyed entry reads as null; the shared pool is cleared and a new clone is made.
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
            effect = Instantiate(original) as ReleaseEffect;
            effectList.Add(effect);
        }

        /// 設定
        effect.flower = block.type == BlockType.FlowerA || block.type == BlockType.FlowerB || block.type == BlockType.FlowerC;
        effect.target = block;

        if (effect.target != null && effect.target.blockManager.blockAttributeList[effect.target.type].releaseTweenStartMethodListBlock != null)
        {
            effect.target.blockManager.blockAttributeList[effect.target.type].releaseTweenStartMethodListBlock(effect.target);
        }

        if (effect.flower)
        {
            effect.particle.gameObject.SetActive(false);
        }

        effect.transform.parent = block.transform.parent;
        effect.transform.localScale = original.transform.localScale;
        effect.transform.position = block.transform.position;
        // Offset of 3 units along local negative z, smaller than the 10 used by the other effects.
        effect.transform.localPosition += Vector3.back * 3f;

        effect.sprite.spriteName = block.sprite.spriteName;
        effect.sprite.transform.localScale = block.sprite.transform.localScale;

        effect.particle.GetComponent<Renderer>().material = block.particle.GetComponent<Renderer>().material;

        effect.gameObject.SetActive(true);
    }
}
