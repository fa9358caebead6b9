using UnityEngine; public class CircleRotationItem : MonoBehaviour {  }
