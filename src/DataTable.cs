// 供 DataTableAni 使用的表格，功能都在 DataTable2 中
public class DataTable : DataTable2
{
    /// <summary>
    /// 最后一页不满时数组尾部为 null，只为非 null 的数据建项
    /// </summary>
    public new object[] dataProvider
    {
        get { return base.dataProvider; }
        set { base.dataProvider = value != null ? System.Array.FindAll(value, d => d != null) : null; }
    }

    // 滚动视图的拖动回调归 DataTableAni：排列时不换成 DataTable2 自己的
    public override void Reposition()
    {
        UIScrollView sw = NGUITools.FindInParents<UIScrollView>(gameObject);
        UIScrollView.OnDragNotification started = sw != null ? sw.onDragStarted : null;
        UIScrollView.OnDragNotification finished = sw != null ? sw.onDragFinished : null;
        base.Reposition();
        if (sw != null)
        {
            sw.onDragStarted = started;
            sw.onDragFinished = finished;
        }
    }

    // 面板由 DataTableAni 移动：重新显示时不像 DataTable2 那样把面板滚回起始行
    void OnEnable()
    {
    }
}
