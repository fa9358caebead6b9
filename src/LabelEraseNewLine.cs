/*
 * Strips every newline from this object's UILabel each frame, including text set later.
 */
using UnityEngine;

public class LabelEraseNewLine : MonoBehaviour {

	private	UILabel	label;
	private	string	text;

	void Start () {
		label = gameObject.GetComponent<UILabel>();
	}

	void Update () {

		if( label == null )
		{
			return;
		}

		label.text = label.text.Replace("\n",string.Empty);

	}
}
