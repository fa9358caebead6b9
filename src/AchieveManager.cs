using UnityEngine; public class AchieveManager : MonoBehaviour { public class Achieve {} public enum AchieveType { PlayTime } }
