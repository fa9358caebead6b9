using UnityEngine; public class DressUpWindow : MonoBehaviour {  }
