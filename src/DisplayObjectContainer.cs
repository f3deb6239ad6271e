/*
 * Stacks popup windows in the order they are added. Each window starts one above the highest panel
 * depth of those already present, and the first starts at ParentIndex.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 弹出层：按加入顺序叠放窗口，后加入的窗口深度更高
/// </summary>
public class DisplayObjectContainer
{
    public float colliderZ;

    /// <summary>
    /// 第一个窗口的起始深度
    /// </summary>
    public int ParentIndex { get; set; }

    private List<DisplayObject> children = new List<DisplayObject>();

    /// <summary>
    /// 加入窗口（已在其中则移到最上层）
    /// </summary>
    public DisplayObject AddChild(DisplayObject child)
    {
        // Removing first lets a re-added window move to the top and keeps its own depths out of
        // the maximum.
        children.Remove(child);
        child.baseDepth = children.Count > 0 ? GetMaxPanelDepth() + 1 : ParentIndex;
        children.Add(child);
        child.UpdateDepths();
        return child;
    }

    /// <summary>
    /// dispose 未使用（调用处都传 false）
    /// </summary>
    public void RemoveChild(DisplayObject child, bool dispose)
    {
        children.Remove(child);
    }

    /// <summary>
    /// 剩余窗口的最高面板深度，没有窗口时为 0
    /// </summary>
    public int GetMaxPanelDepth()
    {
        return children.Count > 0 ? children.Max(c => c.MaxDepth) : 0;
    }
}
