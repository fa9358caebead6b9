/*
 * Handles a click on this object. A use limit can block the click; otherwise the click is recorded
 * for polling through GetClick. Then either a scene loads, or messages go to the listed objects
 * followed by an optional sound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TouchUtility : MonoBehaviour
{
	#region ## Delegate, Enum ##
	#endregion

	#region ## Subclass ##
	[System.Serializable]
	public class SendGameObject
	{
		public GameObject gameObject;
		public string methodName = "OnClick";

		public SendGameObject( GameObject gameObject, string methodName )
		{
			this.gameObject = gameObject;
			this.methodName = methodName;
		}
	}
	#endregion

	#region ## Member variable ##
	public int index;
	public string name;

	/// <summary>
	/// -1 means unlimited, and a positive value counts down once per click. For example, 2 allows
	/// two clicks, after which 0 blocks the rest.
	/// </summary>
	public int limit = -1;

	public SceneManager2.Scene scene;

	private bool isClick;

	public SendGameObject[] sendGameObject = new SendGameObject[]{new SendGameObject(null,"OnClick")};

	public bool playSound = true;
	#endregion

	#region ## Method ##
	public bool GetClick()
	{
		// Reading clears the flag, so each click is reported only once.
		bool ret = isClick;

		isClick = false;

		return ret;
	}

	void OnClick()
	{
		if (limit == 0)
		{
			return;
		}

		if (limit > 0)
		{
			limit--;
		}

		isClick = true;

		if (scene != SceneManager2.Scene.NONE)
		{
			// Returning here means no messages are sent and no sound plays when a scene is set.
			SceneManager2.instance.Load(scene.ToString());
			return;
		}
		else
		{
			if (sendGameObject != null && sendGameObject != null)
			{
				for (int i = 0; i < sendGameObject.Length; i++)
				{
					if (sendGameObject[i] != null && sendGameObject[i].gameObject && !string.IsNullOrEmpty(sendGameObject[i].methodName)) 
					{
						// This component itself is passed as the parameter, so receivers can read
						// its index and name.
						sendGameObject[i].gameObject.SendMessage(sendGameObject[i].methodName, this, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}

		if (playSound == true)
		{
			SoundManager.PlaySE("TouchSound");
		}
	}

	void Awake()
	{
		isClick = false;

		// An empty name defaults to the GameObject's name.
		if (string.IsNullOrEmpty(name))
		{
			name = gameObject.name;
		}
	}
	#endregion
}
