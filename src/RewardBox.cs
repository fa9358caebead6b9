using UnityEngine;
using Gallon.Sound;
using Stores;
/// <summary>
/// Has no members and only provides a component type.
/// </summary>
public class RewardBox : MonoBehaviour {
}
