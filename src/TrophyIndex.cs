using UnityEngine;

/// <summary>
/// Holds the title label and trophy sprite of one trophy row; a caller fills them in, as nothing
/// here sets them.
/// </summary>
public class TrophyIndex : MonoBehaviour
{
	public UILabel titleText;
	public UISprite trophy;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
