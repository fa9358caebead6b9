/*
 * Plays a timed intro once started. After a 1.5 s delay, one coroutine runs each phase in turn and
 * waits for it to finish. The phases fade sprites in, blink a tap sprite, scale two effect sprites
 * up, and finally fade the whole panel out and deactivate the object. All phases share the count
 * field as their elapsed-time clock, so it is zeroed before each one. Fixed WaitForSeconds pauses
 * sit between some phases.
 */
using UnityEngine;
using System.Collections;

public class WorldImage : MonoBehaviour {

	[SerializeField]
	private UIPanel _panel;
	[SerializeField]
	private UISprite _phase1Sprite;
	[SerializeField]
	private UISprite _phase1CatSprite;
	[SerializeField]
	private UISprite _phase2Sprite;
	[SerializeField]
	private UISprite _phase3Sprite;
	[SerializeField]
	private UISprite _phase3TapSprite;
	[SerializeField]
	private UISprite _phase4Sprite;
	[SerializeField]
	private UISprite _phase4Effect1Sprite;
	[SerializeField]
	private UISprite _phase4Effect2Sprite;
	[SerializeField]
	private UISprite _phase5Sprite;

	/// <summary>
	/// Elapsed seconds within the current phase; every phase coroutine advances it, which is why
	/// UpdateWorldImage resets it before starting each one.
	/// </summary>
	private float count;

	private const float phase1Time = 1f;
	private const float phase1CatTime = 0.75f;
	private const float phase2Time = 1f;
	private const float phase3Time = 1f;
	private const float phase3TapTime = 0.25f;
	/// <summary>
	/// Number of times the tap sprite must turn visible before the blink phase ends.
	/// </summary>
	private const int phase3TapCount = 3;
	private int tapCount;
	private const float phase4Time = 1f;
	private const float phase4EffectTime = 1f;
	private const float phase5Time = 1f;
	private const float panelTime = 1f;

	/// <summary>
	/// Activation comes first because Unity cannot start a coroutine on an inactive object.
	/// </summary>
	public void StartWorldImage() {
		gameObject.SetActive(true);
		StartCoroutine(UpdateWorldImage());
	}

	private IEnumerator UpdateWorldImage() {
		yield return new WaitForSeconds(1.5f);

		count = 0f;
		yield return StartCoroutine(UpdatePhase1());

		count = 0f;
		yield return StartCoroutine(UpdatePhase1Cat());

		yield return new WaitForSeconds(1f);

		count = 0f;
		yield return StartCoroutine(UpdatePhase2());

		yield return new WaitForSeconds(1f);

		count = 0f;
		yield return StartCoroutine(UpdatePhase3());

		count = 0f;
		yield return StartCoroutine(UpdatePhase3Tap());

		yield return new WaitForSeconds(1f);

		count = 0f;
		yield return StartCoroutine(UpdatePhase4());

		count = 0f;
		yield return StartCoroutine(UpdatePhase4Effect());

		yield return new WaitForSeconds(1f);

		count = 0f;
		yield return StartCoroutine(UpdatePhase5());

		yield return new WaitForSeconds(2.5f);	//長辺の長さ1:2からきめた。1.875f/0.75f=2.5

		count = 0f;
		yield return StartCoroutine(UpdatePanel());

		gameObject.SetActive(false);
	}

	/// <summary>
	/// Mathf.Lerp clamps its fraction, so the frame on which count passes the phase time already
	/// gives full alpha; the assignment after the loop sets it even when the loop body never runs.
	/// </summary>
	private IEnumerator UpdatePhase1() {
		while(count < phase1Time) {
			count += Time.deltaTime;
			_phase1Sprite.alpha = Mathf.Lerp(0f, 1f, count / phase1Time);
			yield return null;
		}
		_phase1Sprite.alpha = 1f;
	}

	private IEnumerator UpdatePhase1Cat() {
		while(count < phase1CatTime) {
			count += Time.deltaTime;
			_phase1CatSprite.alpha = Mathf.Lerp(0f, 1f, count / phase1CatTime);
			yield return null;
		}
		_phase1CatSprite.alpha = 1f;
	}

	private IEnumerator UpdatePhase2() {
		while(count < phase2Time) {
			count += Time.deltaTime;
			_phase2Sprite.alpha = Mathf.Lerp(0f, 1f, count / phase2Time);
			yield return null;
		}
		_phase2Sprite.alpha = 1f;
	}

	private IEnumerator UpdatePhase3() {
		while(count < phase3Time) {
			count += Time.deltaTime;
			_phase3Sprite.alpha = Mathf.Lerp(0f, 1f, count / phase3Time);
			yield return null;
		}
		_phase3Sprite.alpha = 1f;
	}

	/// <summary>
	/// Toggles the tap sprite every 0.25 s and counts only the toggles that show it, so the loop
	/// ends right after the third showing and the sprite is left visible; if it starts hidden, it
	/// shows at about 0.25, 0.75 and 1.25 s.
	/// </summary>
	private IEnumerator UpdatePhase3Tap() {
		while(tapCount < phase3TapCount) {
			count += Time.deltaTime;
			if(count >= phase3TapTime) {	//Tapを点滅させる
				_phase3TapSprite.gameObject.SetActive(!_phase3TapSprite.gameObject.activeSelf);
				count = 0f;
				if(_phase3TapSprite.gameObject.activeSelf) {
					tapCount++;
				}
			}
			yield return null;
		}
	}

	private IEnumerator UpdatePhase4() {
		while(count < phase4Time) {
			count += Time.deltaTime;
			_phase4Sprite.alpha = Mathf.Lerp(0f, 1f, count / phase4Time);
			yield return null;
		}
		_phase4Sprite.alpha = 1f;
	}

	/// <summary>
	/// Grows both effect sprites together from scale 0 to 1 over the phase time, passing the same
	/// interpolated value to SetLocalScale.
	/// </summary>
	private IEnumerator UpdatePhase4Effect() {
		while(count < phase4EffectTime) {
			count += Time.deltaTime;
			_phase4Effect1Sprite.transform.SetLocalScale(Mathf.Lerp(0f, 1f, count / phase4EffectTime));
			_phase4Effect2Sprite.transform.SetLocalScale(Mathf.Lerp(0f, 1f, count / phase4EffectTime));
			yield return null;
		}
		_phase4Effect1Sprite.transform.SetLocalScale(1f);
		_phase4Effect2Sprite.transform.SetLocalScale(1f);
	}

	private IEnumerator UpdatePhase5() {
		while(count < phase5Time) {
			count += Time.deltaTime;
			_phase5Sprite.alpha = Mathf.Lerp(0f, 1f, count / phase5Time);
			yield return null;
		}
		_phase5Sprite.alpha = 1f;
	}

	/// <summary>
	/// Fades the whole panel from 1 to 0; the caller deactivates the object once this returns.
	/// </summary>
	private IEnumerator UpdatePanel() {
		while(count < panelTime) {
			count += Time.deltaTime;
			_panel.alpha = Mathf.Lerp(1f, 0f, count / panelTime);
			yield return null;
		}
		_panel.alpha = 0f;
	}

}
