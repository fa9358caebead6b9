/*
 * Holds an inspector-set move toggle and target position; defines no methods.
 */
using UnityEngine;

public class iOSMoveObject : MonoBehaviour {
    [SerializeField]
    private bool move = false;

    [SerializeField]
    private Vector3 newPos = Vector3.zero;
}
