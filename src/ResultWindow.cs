/*
 * Drives the result screen: InitOpenAnimation hides it and zeroes the logo alpha, and Open
 * reactivates the window and filter, sets the fade flag and restores time scale. Update then sees
 * the flag, clears it, writes the score into the label and opens the inner window.
 */
using UnityEngine;

/// <summary>
/// リザルトのステージの丸とスコアランキングを管理.
/// </summary>
public class ResultWindow : MonoBehaviour {
	// スコア拡大してから拡小
	public Score score;
	public UILabel scoreLabel;

	// ResultLogoのアルファ
	public UISprite resultLogo;

	public bool resultLogoFade = false;

	public bool rankingSendFlag = false;

	public Window window;

	// SetActiveで操作するオブジェクト
	public GameObject Filter;

	// リトライボタン
	public TouchMessage retryButton;
	public UISprite retryLogo;

	private void Awake(){
		InitOpenAnimation();
	}

	private void Start () {
	}

	private void Update () {
		UpdateOpenAnimation();
	}

	/// <summary>
	/// オープンアニメーションの初期化.
	/// </summary>
	public void InitOpenAnimation() {
		// The filter is hidden only when this object was active, so an already inactive window
		// leaves its filter as it is.
		if ( gameObject.activeSelf == true ) {
			gameObject.SetActive( false );
			Filter.gameObject.SetActive( false );
		}

		// ResultLogoをアルファ0に
		resultLogo.alpha	= 0;
		resultLogoFade	= false;

		window.Init();
	}

	/// <summary>
	/// オープンアニメーションの更新.
	/// </summary>
	private void UpdateOpenAnimation() {
		if ( resultLogoFade ) {
			resultLogoFade = false;
			ResultFadeFinish();
		}
	}

	public void Open() {
		// スコアウインドウを出す

		// 同じ処理を何度もやらない
		if ( resultLogoFade ) {
			return;
		}

		// ResultLogoを出す
		resultLogoFade = true;

		// ResultWindowを出す
		if ( gameObject.activeSelf == false ) {
			gameObject.SetActive( true );
		}

		if ( Filter.gameObject.activeSelf == false ) {
			Filter.gameObject.SetActive( true );
		}

		// 一時停止解除
		Time.timeScale = 1.0f;
	}

	/// <summary>
	/// ResultLogo終了.
	/// </summary>
	private void ResultFadeFinish () {
		if( scoreLabel != null ) {
			scoreLabel.text = score.currentValue.ToString();
		}

			window.Open();
	}
}
