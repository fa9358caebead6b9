using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// 名前入力
/// </summary>
public class InputName : MonoBehaviour {

	/// <summary>
	/// テキスト
	/// </summary>
	public UILabel textMesh;

	/// <summary>
	/// ラベル
	/// </summary>
	public UILabel uiLabel;

	/// <summary>
	/// 初期化処理
	/// </summary>
	void Start() {
		
	}

	void Update () {

		// 入力欄更新
		UpdateInput();
	}

	/// <summary>
	/// 入力欄更新
	/// </summary>
	private void UpdateInput() {
		// Copied every frame so the displayed text keeps following the label as it changes.
		textMesh.text = uiLabel.text;
	}

}
