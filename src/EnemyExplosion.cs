/*
 * Shows an enemy block's destruction: a copy of the block's sprite bounces to twice its size,
 * spins to a random angle, rises along positionYCurve and fades out, while a particle system uses
 * the block's particle material. Create is static and pulls from one pool shared by all instances,
 * cloning a lazily found original when no inactive entry exists. Setting the sprite scale before
 * SetActive(true) lets OnEnable, on a reused effect, start its tweens from the block's sprite
 * scale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// エネミーブロック消滅エフェクト
/// </summary>
public class EnemyExplosion : MonoBehaviour
{
    public static EnemyExplosion original;

	public UISprite sprite;
	public ParticleSystem particle;
	private readonly Vector2 goalScale = new Vector2(2f, 2f);
	/// <summary>
	/// Falls at 1 per second, so from 5 it takes 15 s to reach -10 and be deactivated.
	/// </summary>
	private float alpha = 5f;
	
    public AnimationCurve positionYCurve; // 位置変化カーブ
    private float timer;

	private const float alphaMoveSpeed = 1f;

    public static List<EnemyExplosion> effectList = new List<EnemyExplosion>();

	// Use this for initialization
	void Start () {
	
	}

    void OnEnable()
    {
		alpha = 5f;
        timer = 0f;
        sprite.transform.localPosition = Vector3.zero;
        sprite.transform.localEulerAngles = Vector3.zero;
        Hashtable ht = new Hashtable();
        ht.Add("scale", new Vector3(sprite.transform.localScale.x * goalScale.x, sprite.transform.localScale.y * goalScale.y, sprite.transform.localScale.z));
        ht.Add("islocal", true);
        ht.Add("easetype", iTween.EaseType.easeOutBounce);
        ht.Add("time", 0.3f);
        iTween.ScaleTo(sprite.gameObject, ht);
        ht = new Hashtable();
        // Integer Random.Range excludes its upper bound, giving a whole-degree target from -180 to
        // 179.
        ht.Add("z", Random.Range(-180, 180));
        ht.Add("islocal", true);
        ht.Add("easetype", iTween.EaseType.easeOutBack);
        ht.Add("time", 0.3f);
		iTween.RotateTo(sprite.gameObject, ht);
    }

	// Update is called once per frame
	void Update () {

        /// エフェクト削除
        if (alpha <= -10f)
        {
            gameObject.SetActive(false);
        }

        timer += Time.deltaTime;
        // The curve value is scaled by 800, so a curve value of 0.5 places the sprite 400 units
        // above the effect's origin.
        sprite.transform.localPosition = (Vector3.up * positionYCurve.Evaluate(timer)) * 800f;
		
		alpha -= alphaMoveSpeed * Time.deltaTime;
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
	}

    void OnDestroy()
    {
        effectList.Remove(this);
    }

    public static void Create(Block block)
    {
        if (original == null)
        {
            // Cached on first use; if no EnemyExplosion object or asset is found, indexing [0]
            // throws.
            original = FindObjectsOfTypeIncludingAssets(typeof(EnemyExplosion))[0] as EnemyExplosion;
        }

        EnemyExplosion effect = null;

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
            effect = Instantiate(original) as EnemyExplosion;
            effectList.Add(effect);
        }

        /// 設定
        effect.transform.parent = block.transform.parent;
        effect.transform.localScale = original.transform.localScale;
        effect.transform.position = block.transform.position;
        effect.transform.localPosition += Vector3.back * 10f;

        effect.sprite.spriteName = block.sprite.spriteName;
        effect.sprite.transform.localScale = block.sprite.transform.localScale;

        effect.particle.GetComponent<Renderer>().material = block.particle.GetComponent<Renderer>().material;

        effect.gameObject.SetActive(true);

        SoundManager.PlaySE("EnemyExplosion", true);
    }

}
