using UnityEngine; public class DustManager : MonoBehaviour {  }
