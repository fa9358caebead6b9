/*
 * Static Open raises the open flag on the last-awakened instance's message window, and the button
 * loads the AssetBundleLoad scene.
 */
using UnityEngine;

using CF;

public class UpdateWindow : MonoBehaviour {

	[SerializeField]
	private MessageWindow window;

	private static UpdateWindow instance = null;

	private void Awake() {
		instance = this;
	}

	public static void Open() {
		if(instance != null) {
			instance.window.openFlag = true;
		}
	}

	public void ClickButton() {
		SceneManager2.instance.Load("AssetBundleLoad");
	}

}
