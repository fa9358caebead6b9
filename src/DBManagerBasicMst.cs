using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;
using LitJson;

public class DBManagerBasicMst : MonoBehaviour {

	/// <summary>
	/// Static, so it survives the destroyed duplicates and every scene load; it is never reset, so
	/// only the first instance ever kept lives on.
	/// </summary>
	private static bool objCreated = false;

	// This function is called when the instance is loaded the first time
	void Awake() {
		if (!objCreated) {
			DontDestroyOnLoad(gameObject);
			objCreated = true;
		}else{
			// Destroys any later copy, such as the one placed again when the starting scene
			// reloads.
			Destroy(gameObject);
		}
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {	}

	void OnApplicationQuit() {

	}


}
