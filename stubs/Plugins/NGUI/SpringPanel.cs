// Replacement for NGUI: SpringPanel, the component that springs a scrolled panel into place.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
}
