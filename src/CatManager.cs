using UnityEngine; public class CatManager : MonoBehaviour { public enum MotionType { None } }
