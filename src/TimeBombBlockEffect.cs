/*
 * Shows a copy of a block sprite that spins, falls, grows and fades when a time-bomb effect fires.
 * The scene instance acts as a template. Create and CreateRestTouch reuse an inactive copy from
 * effectList or clone the template, then place it, set its sprite, start the tweens and play the
 * damage sound. Each copy spins and lowers its alpha in Update until alpha reaches -10, then
 * deactivates itself and can be reused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TimeBombBlockEffect : MonoBehaviour {
	public UISprite sprite;

	private readonly Vector3 goalScale = new Vector3(2.6f, 2.6f, 2.6f);
	private Vector3 goalPos;
	/// <summary>
	/// Alpha drops by 3 per second from 3, so it reaches -10, where Update deactivates the copy,
	/// about 13/3 ≈ 4.3 s after SetTWeen.
	/// </summary>
	private float alpha = 3f;
	private bool tweenStarted;
	private const float alphaMoveSpeed = 3f;

	public List<TimeBombBlockEffect> effectList = new List<TimeBombBlockEffect>();

	// Hides the sprite of the template; a new copy whose tween has already started keeps it shown.
	void Start() {
		if (!tweenStarted) sprite.gameObject.SetActive(false);
	}

	/// <summary>
	/// オブジェクトの初期TWeenセット
	/// </summary>
	private void SetTWeen() {
		// Resetting alpha lets a reused copy run its whole fade again.
		alpha = 3f;
		tweenStarted = true;

		sprite.transform.localPosition = Vector3.zero;
		sprite.transform.localEulerAngles = Vector3.zero;
		sprite.transform.localScale = new Vector3(1f, 1f, 1f);

		Hashtable param = new Hashtable();
		param.Add("scale", goalScale);
		param.Add("islocal", true);
		param.Add("easetype", iTween.EaseType.easeInCirc);
		param.Add("time", 1.5f);
		param.Add("oncompletetarget", gameObject);
		param.Add("oncomplete", "ScaleTweenComplete");
		// The sprite grows to 2.6 times its size over 1.5 s, speeding up as it goes.
		iTween.ScaleTo(sprite.gameObject, param);

		param = new Hashtable();
		// Moves 500 units down and 1 along -z from the local origin over 1 s, overshooting
		// backward first.
		param.Add("position", sprite.transform.localPosition + new Vector3(0, -500f, -1f));
		param.Add("islocal", true);
		param.Add("easetype", iTween.EaseType.easeInBack);
		param.Add("time", 1f);
		param.Add("oncompletetarget", gameObject);
		iTween.MoveTo(sprite.gameObject, param);
	}

	void Update() {
		if (alpha <= -10f) this.gameObject.SetActive(false);

		// The sprite turns two full turns per second.
		sprite.transform.localEulerAngles += Vector3.forward * Time.deltaTime * 360f * 2f;

		alpha -= alphaMoveSpeed * Time.deltaTime;
		sprite.alpha = alpha;
	}

	void OnDestroy() {
		effectList.Remove(this);
	}

	private void ScaleTweenComplete() {
	}

	public void Create(Block block1, Block block2) {
		TimeBombBlockEffect effect = null;

		// The first copy whose object is inactive is reused, and the template is cloned only when
		// none is free. The pool therefore grows to the largest number shown at once.
		for (int j = 0; j < effectList.Count; j++) {
			if (!effectList[j].gameObject.activeSelf) {
				effect = effectList[j];
				break;
			}
		}
		if (effect == null) {
			effect = Instantiate(this) as TimeBombBlockEffect;
			effectList.Add(effect);
		}

		//表示位置の設定、ダブルタップしたブロックと同じ位置に表示
		effect.transform.parent = this.transform.parent;
		effect.transform.localScale = this.transform.localScale;
		effect.transform.position = block1.transform.position;
		// The copy is placed at block1's world position, then pushed 10 units along local -z so it
		// sits at a different depth from the block.
		effect.transform.localPosition += Vector3.back * 10f;

		// The sprite is taken from block2 but shown over block1.
		effect.sprite.spriteName = block2.sprite.spriteName;
		effect.gameObject.SetActive(true);
		effect.sprite.gameObject.SetActive(true);

		effect.goalPos = block2.transform.localPosition;
		effect.SetTWeen();

		SoundManager.PlaySE("Damage", true);
	}

	public void CreateRestTouch(Block block1) {
		TimeBombBlockEffect effect = null;

		for (int j = 0; j < effectList.Count; j++) {
			if (!effectList[j].gameObject.activeSelf) {
				effect = effectList[j];
				break;
			}
		}
		if (effect == null) {
			effect = Instantiate(this) as TimeBombBlockEffect;
			effectList.Add(effect);
		}

		//表示位置の設定、レストタッチボタンと同じ位置に表示
		effect.transform.parent = this.transform.parent;
		effect.transform.localScale = this.transform.localScale;
		effect.transform.position = block1.blockManager.restTouch.transform.position;
		effect.transform.localPosition += Vector3.back * 10f;

		effect.sprite.spriteName = block1.sprite.spriteName;
		effect.gameObject.SetActive(true);
		// The sprite object stays off here, so this path plays the sound and runs the timed fade
		// with nothing visible.
		effect.sprite.gameObject.SetActive(false);

		effect.goalPos = effect.transform.localPosition;
		effect.SetTWeen();

		SoundManager.PlaySE("Damage", true);
	}
}
