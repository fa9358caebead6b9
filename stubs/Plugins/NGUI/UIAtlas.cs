// Replacement for NGUI: UIAtlas, a sprite sheet that sprites refer to (identity and name only; the art is not here).
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
