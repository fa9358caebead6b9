using UnityEngine; public class DecorationManager : MonoBehaviour {  }
