/*
 * On enable, sets every listed child sprite's sorting order from the object's height below its
 * parent, so lower objects draw in front.
 */
using UnityEngine;

public class SortingOrderSetter : MonoBehaviour
{
    [SerializeField]
    SpriteRenderer[] spriteRenderers;

    public Transform parent;

    [System.NonSerialized]
    public int sortingOrder = 0;

    void Reset()
    {
        spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);
    }

    void OnEnable()
    {
        if (spriteRenderers == null || spriteRenderers.Length == 0)
            spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);

        if (spriteRenderers != null)
        {
            Vector3 localPoint = parent.InverseTransformPoint(transform.position);

            // Integer division truncates: a local y of -253.6 gives 254 / 10 = 25, while a y of 15
            // gives -15 / 10 = -1.
            sortingOrder = Mathf.RoundToInt(-localPoint.y) / 10;

            for (int i = 0, n = spriteRenderers.Length; i < n; i++)
            {
                if (spriteRenderers[i] == null)
                    continue;
            spriteRenderers[i].sortingOrder = sortingOrder;
        }
        }
    }
}
