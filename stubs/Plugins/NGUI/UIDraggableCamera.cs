// Replacement for NGUI: UIDraggableCamera, a camera that the player drags.
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
}
