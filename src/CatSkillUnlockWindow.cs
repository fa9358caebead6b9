using UnityEngine; public class CatSkillUnlockWindow : MonoBehaviour {  }
