using UnityEngine; public class UnlockManager : MonoBehaviour {  }
