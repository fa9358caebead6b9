using UnityEngine;

public class StartManager : MonoBehaviour {
	private int frame;

	// Update is called once per frame
	void Update () {
		frame++;

		// Waits until the second Update and loads the title exactly once; the counter keeps rising
		// afterwards, so 2 is never seen again.
		if(frame == 2){
			AssetBundleLoadManager.LoadSceneToTitle();
		}
	}
}
