// Replacement for NGUI: UIDragScrollView, forwards drags on its object to a scroll view.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
}
