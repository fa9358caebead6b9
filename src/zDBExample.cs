/*
 * Lays out four buttons stacked 60 pixels apart with a message area below them; Awake and OnGUI
 * have empty bodies, so nothing is drawn.
 */
using UnityEngine;

public class ZDBExample : MonoBehaviour {

    private readonly Rect Button1Rect = new Rect(10, 10, 200, 40);
    private readonly Rect Button2Rect = new Rect(10, 70, 200, 40);
    private readonly Rect Button3Rect = new Rect(10, 130, 200, 40);
    private readonly Rect Button4Rect = new Rect(10, 190, 200, 40);

    private string DisplayMsg = string.Empty;
    private readonly Rect DisplayRect = new Rect(10, 250, 350, 120);

    void Awake()
    {
    }

    void OnGUI()
    {
    }
}
