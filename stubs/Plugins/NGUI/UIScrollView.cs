// Replacement for NGUI: UIScrollView, the dragged contents of a clipped panel.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    // Stops a spring that is still moving the panel.
    public void DisableSpring()
    {
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
    }
}
