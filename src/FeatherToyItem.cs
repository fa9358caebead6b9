using UnityEngine;

/// <summary>
/// 猫じゃらし本体. While it is held the room's camera does not move (FeatherToyManager moves the
/// toy with the finger).
/// </summary>
public class FeatherToyItem : MonoBehaviour
{
	/// <summary>
	/// NGUI press.
	/// </summary>
	public void OnPress(bool isDown)
	{
		if (isDown)
		{
			if (!FeatherToyManager.IsUse)
			{
				return;
			}
			FeatherToyManager.IsPress = true;
			TouchMove.OtherCatch = true;
		}
		else if (FeatherToyManager.IsPress)
		{
			FeatherToyManager.IsPress = false;
			TouchMove.OtherCatch = false;
		}
	}

	/// <summary>
	/// カメラを動けるように戻す.
	/// </summary>
	public void ResetCameraMove()
	{
		TouchMove.OtherCatch = false;
	}
}
