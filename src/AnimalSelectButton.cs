using UnityEngine; public class AnimalSelectButton : MonoBehaviour {  }
