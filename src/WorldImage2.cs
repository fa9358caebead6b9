/*
 * Plays a second intro sequence. StartWorldImage hides every sprite and places the cats at their
 * start point, then one coroutine fades four animation sprites in, dims the screen with a white
 * overlay, slides the cats diagonally, and fades the panel out before deactivating. Meanwhile
 * Update flips three of the sprites between two frame names every half second. Two coroutines run
 * unawaited alongside the main one.
 */
using UnityEngine;
using System.Collections;

public class WorldImage2 : MonoBehaviour {

	[SerializeField]
	private UIPanel _panel;
	[SerializeField]
	private UISprite _phase1Sprite;
	[SerializeField]
	private UISprite _phase2Sprite;
	[SerializeField]
	private UISprite _phase3Sprite;
	[SerializeField]
	private UISprite _phase4Sprite;
	[SerializeField]
	private UISprite _whiteSprite;
	[SerializeField]
	private GameObject _catsSprite;

	private float count;
	/// <summary>
	/// Separate clock for the panel fade, because UpdateCats is still advancing count when the fade
	/// starts.
	/// </summary>
	private float finishCount;

	/// <summary>
	/// Frame index toggled between 0 and 1; sprite names use idx + 1.
	/// </summary>
	private int idx;
	private const float changeTime = 0.5f;
	private float changeCount;

	private const float phase1Time = 1f;
	private const float phase2Time = 1f;
	private const float phase3Time = 1f;
	private const float phase4Time = 1f;
	private const float whiteTime = 1f;
	private const float catsTime = 3f;
	private const float panelTime = 0.5f;

	private readonly Vector2 startPos = new Vector2(240f, 400f);
	private readonly Vector2 finishPos = new Vector2(-240f, -400f);


	public void StartWorldImage() {
		_phase1Sprite.alpha = 0f;
		_phase2Sprite.alpha = 0f;
		_phase3Sprite.alpha = 0f;
		_phase4Sprite.alpha = 0f;
		_whiteSprite.alpha = 0f;
		_catsSprite.SetActive(false);
		_catsSprite.transform.SetLocalPosition(startPos);

		gameObject.SetActive(true);
		StartCoroutine(UpdateWorldImage());
	}

	/// <summary>
	/// Runs each frame while active, independent of the sequence: every 0.5 s idx flips, so for
	/// example anima1_1 becomes anima1_2 and then back again.
	/// </summary>
	void Update() {
		changeCount += Time.deltaTime;
		if(changeCount >= changeTime) {
			changeCount = 0f;
			idx++;
			if(idx >= 2) {
				idx = 0;
			}
			_phase1Sprite.spriteName = "anima1_" + (idx + 1);
			_phase3Sprite.spriteName = "anima3_" + (idx + 1);
			_phase4Sprite.spriteName = "anima4_" + (idx + 1);
		}
	}

	private IEnumerator UpdateWorldImage() {
		yield return new WaitForSeconds(1.5f);	//ロゴの分だけ待つ

		count = 0f;
		yield return StartCoroutine(UpdatePhase1());

		count = 0f;
		yield return StartCoroutine(UpdatePhase2());
		// Not awaited: the frame swap lands 0.5 s later, while phase 3 is fading in.
		StartCoroutine(UpdatePhase2Sprite());

		count = 0f;
		yield return StartCoroutine(UpdatePhase3());

		count = 0f;
		yield return StartCoroutine(UpdatePhase4());

		yield return new WaitForSeconds(0.5f);	//鈴にふる時間待つ

		count = 0f;
		yield return StartCoroutine(UpdateWhite());

		yield return new WaitForSeconds(0.5f);

		count = 0f;
		_catsSprite.SetActive(true);
		// Not awaited: the cats need 3 s to cross, but the panel fade starts after 2.5 s and runs
		// alongside them.
		StartCoroutine(UpdateCats());

		yield return new WaitForSeconds(2.5f);

		finishCount = 0f;
		yield return StartCoroutine(UpdatePanel());

		// Deactivating the object also stops any coroutine still running on it, such as UpdateCats
		// if it has not finished.
		gameObject.SetActive(false);
	}

	private IEnumerator UpdatePhase1() {
		while(count < phase1Time) {
			count += Time.deltaTime;
			_phase1Sprite.alpha = Mathf.Lerp(0f, 1f, count / phase1Time);
			yield return null;
		}
		_phase1Sprite.alpha = 1f;
	}

	private IEnumerator UpdatePhase2() {
		while(count < phase2Time) {
			count += Time.deltaTime;
			_phase2Sprite.alpha = Mathf.Lerp(0f, 1f, count / phase2Time);
			yield return null;
		}
		_phase2Sprite.alpha = 1f;
	}

	private IEnumerator UpdatePhase2Sprite() {
		yield return new WaitForSeconds(0.5f);	//鈴にふる時間待つ
		_phase2Sprite.spriteName = "anima2_2";
	}

	private IEnumerator UpdatePhase3() {
		while(count < phase3Time) {
			count += Time.deltaTime;
			_phase3Sprite.alpha = Mathf.Lerp(0f, 1f, count / phase3Time);
			yield return null;
		}
		_phase3Sprite.alpha = 1f;
	}

	private IEnumerator UpdatePhase4() {
		while(count < phase4Time) {
			count += Time.deltaTime;
			_phase4Sprite.alpha = Mathf.Lerp(0f, 1f, count / phase4Time);
			yield return null;
		}
		_phase4Sprite.alpha = 1f;
	}

	private IEnumerator UpdateWhite() {
		while(count < whiteTime) {
			count += Time.deltaTime;
			// Stops at partial opacity 160/255, about 0.63, leaving the overlay partly
			// transparent.
			_whiteSprite.alpha = Mathf.Lerp(0f, 160f / 255f, count / whiteTime);
			yield return null;
		}
		_whiteSprite.alpha = 160f / 255f;
	}

	/// <summary>
	/// Moves linearly from (240, 400) to (-240, -400) over 3 s; at 1.5 s the fraction is 0.5 and
	/// the cats are at (0, 0).
	/// </summary>
	private IEnumerator UpdateCats() {
		while(count < catsTime) {
			count += Time.deltaTime;
			_catsSprite.transform.SetLocalPosition(Vector2.Lerp(startPos, finishPos, count / catsTime));
			yield return null;
		}
		_catsSprite.transform.SetLocalPosition(finishPos);
	}

	private IEnumerator UpdatePanel() {
		while(finishCount < panelTime) {
			finishCount += Time.deltaTime;
			_panel.alpha = Mathf.Lerp(1f, 0f, finishCount / panelTime);
			yield return null;
		}
		_panel.alpha = 0f;
	}

}
