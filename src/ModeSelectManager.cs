/*
 * Hides the confirmation window at start, then sets its open flag after a delay; other handlers
 * load stage select or clear a ranking flag.
 */
using UnityEngine;

public class ModeSelectManager : MonoBehaviour {
	// モード選択ボタン
	public TouchMessage stageButton;

	// デフォルトボタン
	public GameObject defaultButtons;
	// ログイン中のボタン
	public GameObject loginButtons;
	

	// 確認画面
	public MessageWindow window;

	// ウィンドウを開かせるタイマー
	private float openTimer = 0.2f;

	private void Start () {
		//モード選択のボタン初期化
		InitStageButton();

		// ウィンドウ
		window.gameObject.SetActive( false );
	}

	private void Update () {
		// Counts the 0.2-second delay down by frame time until zero.
		if( !window.openFlag ) {
			openTimer -= Time.deltaTime;
			if( openTimer <= 0.0f ) {
				window.openFlag = true;
			}
		}
	}

	private void InitStageButton() {
	}

	private void FacebookLoginFinish() {
		SceneManager2.instance.Load( "StageSelect000" );
	}

	private void SetRankingToTitle(){
		RankingManager.stageSelectToRankingFlag = false;
	}
}
