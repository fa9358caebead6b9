/*
 * Declares an empty MonoBehaviour; it imports LitJson but defines no members or behaviour.
 */
using UnityEngine;
using LitJson;

public class RewardWindow : MonoBehaviour
{
}
