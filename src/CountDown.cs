/*
 * Shows a countdown digit over a back sprite whose fill drains by elapsed seconds, so each digit
 * lasts about one second. When the fill runs out it refills, the digit drops by one, and on
 * reaching zero each listed message is sent to its target. Draining pauses while frontObject is
 * active, or after CountDownStop clears the flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class CountDown : MonoBehaviour {
	public UISprite backSprite;
	public UISprite numberSprite;

	public int numberStart;
	int numberCurrent;

	public GameObject frontObject;

	private bool countDownFlag = true;

	public List<SendObject> sendObjects;

	[System.Serializable]
	public class SendObject {
		public GameObject sendObject;
		public string methodName;
		public string stringParam;
	}

	void Awake () {
	}

	void OnEnable () {
		Init ();
	}

	public void Init () {
		if (!gameObject.activeSelf)
			gameObject.SetActive (true);

		// Enabling the object always restarts the count from numberStart with a full fill.
		numberCurrent = numberStart;
		numberSprite.spriteName = "num_" + numberCurrent;
		countDownFlag = true;
		backSprite.fillAmount = 1f;
	}

	public void End () {
		if (gameObject.activeSelf)
			gameObject.SetActive (false);
	}

	void Update () {
		if (frontObject != null) {
			if (!frontObject.activeSelf && countDownFlag) {
				backSprite.fillAmount -= Time.deltaTime;
			}
		} else {
			if (countDownFlag) {
				backSprite.fillAmount -= Time.deltaTime;
			}
		}

		if (backSprite.fillAmount <= 0f) {
			backSprite.fillAmount = 1f;
			numberCurrent--;
			numberSprite.spriteName = "num_" + numberCurrent;
			if (numberCurrent == 0) {
				for (int i = 0; i < sendObjects.Count; i++) {
					if (sendObjects[i].sendObject != null) {
						// DontRequireReceiver lets a target without the named method be skipped
						// silently instead of raising an error.
						sendObjects[i].sendObject.SendMessage (sendObjects[i].methodName, sendObjects[i].stringParam, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}
	}

	void CountDownStop () {
		countDownFlag = false;
	}
}
