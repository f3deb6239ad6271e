// Replacement for the NGUI library, written from its callers: tables laying their active children out in a grid.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
    /// <summary>Cells per row; 0 puts every child in one row.</summary>
    public int columns;
    /// <summary>Lays the children out on the next Update.</summary>
    public bool repositionNow;

    protected UIPanel mPanel;
    /// <summary>Set once the table has found its panel and made its first layout.</summary>
    protected bool _enable;

    protected virtual void Init()
    {
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
    }

    protected virtual void Start()
    {
        Init();
        Reposition();
        _enable = true;
    }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public virtual void Reposition()
    {
        Layout(transform, columns);
    }

    /// <summary>
    /// Sorts the active children by name and puts each one's top-left corner at its cell's; a column is as
    /// wide as its widest child and a row as high as its highest. A child is measured by its first widget (itself or
    /// below it), or counts as 100x100 without one.
    /// </summary>
    internal static void Layout(Transform t, int columns)
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < t.childCount; i++)
        {
            Transform c = t.GetChild(i);
            if (c.gameObject.activeSelf) list.Add(c);
        }
        list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
        int rows = (list.Count + cols - 1) / cols;
        Vector4[] bounds = new Vector4[list.Count];
        float[] colW = new float[cols];
        float[] rowH = new float[rows];
        for (int i = 0; i < list.Count; i++)
        {
            UIWidget w = list[i].GetComponentInChildren<UIWidget>();
            bounds[i] = new Vector4(-50f, -50f, 50f, 50f);
            if (w != null)
            {
                Vector3 o = list[i].InverseTransformPoint(w.transform.position);
                bounds[i] = w.drawingDimensions + new Vector4(o.x, o.y, o.x, o.y);
            }
            colW[i % cols] = Mathf.Max(colW[i % cols], bounds[i].z - bounds[i].x);
            rowH[i / cols] = Mathf.Max(rowH[i / cols], bounds[i].w - bounds[i].y);
        }
        float y = 0f;
        for (int r = 0; r < rows; r++)
        {
            float x = 0f;
            for (int c = 0; c < cols && r * cols + c < list.Count; c++)
            {
                int i = r * cols + c;
                list[i].localPosition = new Vector3(x - bounds[i].x, y - bounds[i].w, list[i].localPosition.z);
                x += colW[c];
            }
            y -= rowH[r];
        }
    }
}

/// <summary>The old table layout: lays the active children out (sorted by name) when repositionNow is set.</summary>
public class UITable_old : MonoBehaviour
{
    /// <summary>Cells per row; 0 puts every child in one row.</summary>
    public int columns;
    public bool repositionNow;

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            UITable.Layout(transform, columns);
        }
    }
}
