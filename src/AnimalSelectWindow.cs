using UnityEngine; public class AnimalSelectWindow : MonoBehaviour {  }
