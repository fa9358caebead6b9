using UnityEngine; public class WheelGame : MonoBehaviour {  }
