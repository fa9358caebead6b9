/*
 * Component whose Start is empty, so it adds no behaviour.
 */
using UnityEngine;

public class _Cytevel : MonoBehaviour
{
    void Start()
    {
    }
}
