using UnityEngine; public class NewsItem : MonoBehaviour {  }
