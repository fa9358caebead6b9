/*
 * Holds inspector-set camera and object references plus a flag; defines no methods.
 */
using UnityEngine;

public class iOSBackground : MonoBehaviour {
    [SerializeField]
    private Camera activeCheckCamera;

    [SerializeField]
    private GameObject activeCheckObject;

    bool titleOkFlag = false;
}
