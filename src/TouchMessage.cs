/*
 * Reacts to touch callbacks. A click sends the configured messages, then loads either the current
 * scene again or a named scene, and plays a sound. While a touch is held, a second list fires each
 * time stationaryTime seconds of unscaled time pass, and releasing the touch resets that count.
 * Both lists go through ExecuteSendMessage, which can activate hidden targets first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TouchMessage : MonoBehaviour
{
	#region ## Constant ##
	#endregion

	#region ## Delegate, Enum ##
	#endregion

	#region ## Subclass ##
	[System.Serializable]
	public class SendObject
	{
		public GameObject	sendObject;
		public string		methodName;
		public string		stringParam;

		public SendObject(GameObject sendObject, string methodName, string stringParam)
		{
			this.sendObject = sendObject;
			this.methodName = methodName;
			this.stringParam = stringParam;
		}

		public SendObject() { }
	}
	#endregion

	#region ## Member variable ##
	public List<SendObject> sendObjects;

	public string nextSceneName;

	public bool nextSceneSame;

	[SerializeField]
	private bool onStationaryFlag;

	[SerializeField]
	private float stationaryTime = 1.0f;

	private float stationaryCount;

	public List<SendObject> stationarySendObjects;

	public bool sendObjectActivate = true;

	public bool playSound = true;

	public bool onClickFlag = true;
	#endregion

	#region ## Method ##
	#region unity method
	void Start()
	{
		
	}

	void Update()
	{
		

	}
	#endregion
	void OnClick()
	{
		// This flag only gates OnClick. OnClickExecute can still be called directly.
		if (onClickFlag == false) return;

		OnClickExecute();
	}

	public void OnClickExecute()
	{
		ExecuteSendMessage(sendObjects);

		// Reloading the current scene takes precedence over nextSceneName when both are set.
		if( nextSceneSame == true )
		{
		
			SceneManager2.instance.Load(SceneManager.GetActiveScene().name);
		}
		else if( string.IsNullOrEmpty(nextSceneName)  != true )
		{
		
			SceneManager2.instance.Load(nextSceneName);
		}

		if (playSound == true)
		{
			SoundManager.PlaySE("TouchSound");
		}
	}


	private void ExecuteSendMessage( List<SendObject> sendObjectList )
	{
		for (int i_list = 0; i_list < sendObjectList.Count; i_list++)
		{
			if (sendObjectList[i_list].sendObject != null)
			{
				if (sendObjectActivate && sendObjectList[i_list].sendObject.activeSelf == false)
				{
					sendObjectList[i_list].sendObject.SetActive(true);
				}

				try
				{
					// Each target gets its own stringParam. Any exception thrown here is
					// swallowed, so the loop moves on to the next entry.
					sendObjectList[i_list].sendObject.SendMessage(sendObjectList[i_list].methodName, sendObjectList[i_list].stringParam, SendMessageOptions.DontRequireReceiver);
				}
				catch { }
			}
		}
	}
	
	void TouchEventDown()
	{
		StationaryMove.TouchMessage = true;
	}
	
	void TouchEventStationary()
	{
		if( onStationaryFlag == false )
		{
			return;
		}
		
		// Unscaled time keeps counting while Time.timeScale is 0. For example, with stationaryTime
		// at 1, a 2.5 second hold fires the list twice.
		stationaryCount += Time.unscaledDeltaTime;
		if (stationaryCount >= stationaryTime)
		{
			// Resetting to 0 lets a continued hold fire again after each full interval.
			stationaryCount = 0;

			ExecuteSendMessage(stationarySendObjects);
		}
	}
	
	void TouchEventUp()
	{
		// Lifting the touch discards partial hold time, so the next hold starts from zero.
		stationaryCount = 0;
	}
	#endregion
}
