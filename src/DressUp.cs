using UnityEngine; public class DressUp : MonoBehaviour { public enum Type { head, face, clothes, Max } }
