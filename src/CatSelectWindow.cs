using UnityEngine; public class CatSelectWindow : MonoBehaviour {  }
