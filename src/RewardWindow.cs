using UnityEngine;
using Gallon.Sound;
using LitJson;
using Stores;

/// <summary>
/// Has no members and only provides a component type.
/// </summary>
public class RewardWindow : MonoBehaviour
{
}
