/*
 * Empty MonoBehaviour; Start and Update do nothing.
 */
using UnityEngine;

public class GitTest : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {

    }

}
