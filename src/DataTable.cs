// 供 DataTableAni 使用的表格，功能都在 DataTable2 中
public class DataTable : DataTable2
{
}
