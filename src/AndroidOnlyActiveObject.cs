using UnityEngine;

/// <summary>
/// Androidでのみ有効化
/// </summary>
public class AndroidOnlyActiveObject : MonoBehaviour
{
}

/// <summary>
/// Android限定
/// </summary>
public class AndroidOnlyObject : MonoBehaviour
{
}
