/*
 * Plays a short burst over a block whose type changes: a sprite that shrinks from double size with
 * a random spin and fades, plus particles using the block's material. Create takes an inactive
 * copy from the static effectList or clones the static original, places it over the block and
 * activates it. OnEnable then resets the sprite and starts the tweens, and Update fades the copy
 * and deactivates it at -10. CheckActive reports whether any pooled copy is still showing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TypeChangeEffect : MonoBehaviour {
	public static TypeChangeEffect original;
	public UISprite sprite;
	public ParticleSystem particle;

	private readonly Vector2 goalScale = new Vector2(2f, 2f);
	private float alpha = 5f;
	/// <summary>
	/// Alpha drops from 5 to -10 at 15 per second, so each burst lasts (5 + 10) / 15 = 1 s.
	/// </summary>
	private const float alphaMoveSpeed = 15f;

	public static List<TypeChangeEffect> effectList = new List<TypeChangeEffect>();

	void Start() {
	}

	/// <summary>
	/// 座標とサイズの初期化、アニメーションセットを行います
	/// </summary>
	private void OnEnable() {
		alpha = 5f;

		sprite.transform.localPosition = Vector3.zero;
		sprite.transform.localEulerAngles = Vector3.zero;
		sprite.transform.localScale = new Vector3(1f, 1f, 1f);

		Hashtable param = new Hashtable();
		// ScaleFrom starts the sprite at twice its size and shrinks it back to 1.
		param.Add("scale", new Vector3(sprite.transform.localScale.x * goalScale.x, sprite.transform.localScale.y * goalScale.y, sprite.transform.localScale.z));
		param.Add("islocal", true);
		param.Add("easetype", iTween.EaseType.easeInCirc);
		param.Add("time", 0.3f);
		iTween.ScaleFrom(sprite.gameObject, param);

		param = new Hashtable();
		// The integer overload of Random.Range excludes its maximum, so the start angle is between
		// -180 and 179 degrees.
		param.Add("z", Random.Range(-180, 180));
		param.Add("islocal", true);
		param.Add("easetype", iTween.EaseType.easeOutCirc);
		param.Add("time", 0.3f);
		iTween.RotateFrom(sprite.gameObject, param);
	}

	void OnDestroy() {
		effectList.Remove(this);
	}

	void Update() {
		if (alpha <= -10f) this.gameObject.SetActive(false);

		alpha -= alphaMoveSpeed * Time.deltaTime;
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
	}

	public static void Create(Block block) {
		if (original == null) {
			// On the first call, the first TypeChangeEffect found, assets included, becomes the
			// source for clones.
			original = FindObjectsOfTypeIncludingAssets(typeof(TypeChangeEffect))[0] as TypeChangeEffect;
		}

		//エフェクト使用したいブロックのスプライト名リストの取得
		List<string> spriteNames = block.blockManager.blockAttributeList[block.changeType].spriteNames;

		//スプライトリストに何も設定されていないブロックの場合は生成しない
		if (spriteNames.Count <= 0) return;

		TypeChangeEffect effect = null;

		//消滅中のエフェクト取得
		for (int j = 0; j < effectList.Count; j++) {
			// A destroyed entry compares equal to null, so the whole list is dropped and a fresh
			// copy is cloned below.
			if (effectList[j] == null) {
				effectList.Clear();
				break;
			}

			if (!effectList[j].gameObject.activeSelf) {
				effect = effectList[j];
				break;
			}
		}
		//消滅中のエフェクトがなければ生成
		if (effect == null) {
			effect = Instantiate(original) as TypeChangeEffect;
			effectList.Add(effect);
		}

		//表示位置の設定
		effect.transform.parent = block.transform.parent;
		effect.transform.localScale = original.transform.localScale;

		effect.transform.position = block.transform.position;
		effect.transform.localPosition += Vector3.back * 10f;

		//スプライト、パーティクル設定
		effect.sprite.spriteName = spriteNames[spriteNames.Count > 3 ? block.blockColor : 0];

		effect.sprite.transform.localScale = block.sprite.transform.localScale;
		effect.particle.GetComponent<Renderer>().material = block.particle.GetComponent<Renderer>().material;

		// Activating the copy runs OnEnable, which restarts the fade and tweens for reused copies
		// too.
		effect.gameObject.SetActive(true);
	}

	//エフェクトが発生中か
	public static bool CheckActive() {
		for (int j = 0, jlen = effectList.Count; j < jlen; j++) {
			// A copy counts while it is active, including while it is still fading out.
			if(effectList[j].gameObject.activeSelf) return true;
		}
		return false;
	}
}
