using UnityEngine; public class CatEffectAnimalItem : MonoBehaviour {  }
