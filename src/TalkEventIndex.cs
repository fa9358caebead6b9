/*
 * References to one dialogue row's face, text and OK button, filled by TalkEvent.
 */
using UnityEngine;

public class TalkEventIndex : MonoBehaviour
{
	public UISprite faceSprite ;
	public UILabel talkLabel ;
	public TouchMessage okButton ;
	
	#region Methods
	void Start()
	{}

	void Update()
	{}
	#endregion
}
