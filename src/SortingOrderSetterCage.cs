/*
 * Gives every child SpriteRenderer the same sorting order, which StationaryMove computes from this
 * object's position in the parent's space. On each enable, a coroutine retries every frame until
 * an order is returned, applies it and stops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SortingOrderSetterCage : MonoBehaviour
{
    [SerializeField]
    private List<SpriteRenderer> spriteRenderers;

    [SerializeField]
    private Transform parent;
    void Reset()
    {
        SetSpriteRenderer();
    }

    [ContextMenu("SetSpriteRenderer")]
    void SetSpriteRenderer()
    {
        // Includes inactive children; Reset and the context-menu entry rebuild the list in the
        // editor.
        this.spriteRenderers = new List<SpriteRenderer>(this.GetComponentsInChildren<SpriteRenderer>(true));
    }

    void OnEnable()
    {
        if(this.spriteRenderers == null || this.spriteRenderers.Count == 0)
        {
            this.spriteRenderers = new List<SpriteRenderer>(this.GetComponentsInChildren<SpriteRenderer>(true));
        }
        if (this.spriteRenderers != null && this.spriteRenderers.Count > 0)
        {
            this.StartCoroutine(this.SetOrder());

        }
    }
    IEnumerator SetOrder()
    {
        for (; ; )
        {       
            var pos = this.parent.InverseTransformPoint(this.transform.position);
            int y = 0;
            int order = 0;
            if (StationaryMove.GetSortingOrder(pos, out order, out y))
            {
                for(int i = 0, count = this.spriteRenderers.Count; i < count; ++i)
                {
                    this.spriteRenderers[i].sortingOrder = order;
                }
                // The order is applied only once, so later moves leave it unchanged until the
                // object is enabled again.
                yield break;
            }
            yield return null;
        }
    }
}
