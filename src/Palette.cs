using UnityEngine;

public class Palette : MonoBehaviour {
	public UISprite check;
	public int mode;
	public static int SelectMode;

	// Use this for initialization
	void Start () {
		// Every palette sets the same static, so the selection starts at mode 1 whichever Start
		// runs last.
		SelectMode = 1;
	}
	
	// Update is called once per frame
	void Update () {
		if (SelectMode == mode) {
			check.gameObject.SetActive (true);
		} else {
			check.gameObject.SetActive (false);
		}
	}

	void OnClick () {
		SelectMode = mode;
	}
}
