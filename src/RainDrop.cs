using UnityEngine;

/// <summary>
/// Holds one drop's sprite and the fall speed that Rain assigns.
/// </summary>
public class RainDrop : MonoBehaviour
{
	public UISprite sprite;
	public float speed;	//下に落ちるスピード
}
