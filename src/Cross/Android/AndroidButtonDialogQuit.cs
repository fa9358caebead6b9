using UnityEngine;

namespace Cross.Android
{
	/// <summary>
	/// The back button opens the device's "quit?" dialog. There is no device here: the dialog is
	/// printed and answered yes, which sends the message Positive to this object.
	/// </summary>
	public class AndroidButtonDialogQuit : MonoBehaviour
	{
		void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				Debug.Log("[dialog] quit? yes");
				gameObject.SendMessage("Positive", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
