using UnityEngine; public class CollectionItem : MonoBehaviour {  }
