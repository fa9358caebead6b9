using UnityEngine;

/// <summary>
/// Holds the two labels of one record row; it has no behaviour of its own and only exposes them for
/// a caller to fill in.
/// </summary>
public class RecordIndex : MonoBehaviour
{
	public UILabel titleText;
	public UILabel valueText;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
