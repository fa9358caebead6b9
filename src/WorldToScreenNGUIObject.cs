using UnityEngine; public class WorldToScreenNGUIObject : MonoBehaviour {  }
