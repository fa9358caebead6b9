// Replacement for NGUI: UIGrid, lays its children out in rows or columns of fixed-size cells.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.Alphabetic;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public bool repositionNow = false;

    void Start() { Reposition(); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    // Places the children cell by cell from the grid's origin: along x then down for Horizontal,
    // down then along x for Vertical, starting a new line after maxPerLine cells (0: one line).
    public void Reposition()
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) children.Add(t);
        }
        if (sorting == Sorting.Alphabetic) children = children.OrderBy(t => t.name, StringComparer.Ordinal).ToList();
        for (int i = 0; i < children.Count; i++)
        {
            int line = maxPerLine > 0 ? i / maxPerLine : 0;
            int cell = maxPerLine > 0 ? i % maxPerLine : i;
            Vector3 pos = children[i].localPosition;
            if (arrangement == Arrangement.Horizontal) { pos.x = cellWidth * cell; pos.y = 0f - cellHeight * line; }
            else { pos.x = cellWidth * line; pos.y = 0f - cellHeight * cell; }
            children[i].localPosition = pos;
        }
    }
}
