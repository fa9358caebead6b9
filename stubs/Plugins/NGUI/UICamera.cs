// Replacement for NGUI: UICamera, the camera that sends touches to the widgets under them.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    // Whether a widget is under the screen point. Widgets have no colliders or screen rectangles here,
    // so touches never land on the user interface.
    public static bool Raycast(Vector3 inPos) { return false; }
}
