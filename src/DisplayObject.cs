/*
 * Wraps one popup window and keeps its UIPanels on consecutive depths from baseDepth, which the
 * container sets. The panel list is taken at construction, inactive panels included, and refreshed
 * by UpdateDepths. The depth queries skip panels destroyed since then.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// 弹出窗口：窗口的显示和其 UIPanel 的深度
/// </summary>
public class DisplayObject
{
    private GameObject window;
    private UIPanel[] panels;

    /// <summary>
    /// 窗口的起始深度，由 DisplayObjectContainer 设置
    /// </summary>
    internal int baseDepth;

    public DisplayObject(GameObject window)
    {
        this.window = window;
        panels = window.GetComponentsInChildren<UIPanel>(true);
    }

    public bool Visiable
    {
        set
        {
            NGUITools.SetActive(window, value);
        }
    }

    /// <summary>
    /// 最低的面板深度，没有面板时为起始深度
    /// </summary>
    public int MinDepth
    {
        get
        {
            int[] depths = Depths();
            return depths.Length > 0 ? depths.Min() : baseDepth;
        }
    }

    /// <summary>
    /// 最高的面板深度，没有面板时为起始深度
    /// </summary>
    internal int MaxDepth
    {
        get
        {
            int[] depths = Depths();
            return depths.Length > 0 ? depths.Max() : baseDepth;
        }
    }

    /// <summary>
    /// 重新读取窗口的面板，按当前深度顺序从起始深度起依次排列；新加入的面板排在已有面板之上
    /// </summary>
    public void UpdateDepths()
    {
        UIPanel[] known = panels;
        panels = window.GetComponentsInChildren<UIPanel>(true);
        // Panels already known sort first, each group by its old depth. For example, known depths
        // 5 and 9 plus one new panel, with baseDepth 20, become 20, 21 and 22.
        UIPanel[] sorted = panels.OrderBy(p => !known.Contains(p)).ThenBy(p => p.depth).ToArray();
        for (int i = 0; i < sorted.Length; i++)
        {
            sorted[i].depth = baseDepth + i;
        }
    }

    private int[] Depths()
    {
        return panels.Where(p => p != null).Select(p => p.depth).ToArray();
    }
}
