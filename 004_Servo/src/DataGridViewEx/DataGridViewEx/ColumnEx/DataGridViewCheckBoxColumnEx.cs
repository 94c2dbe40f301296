/*
 * Column type whose constructor installs the extended header cell and makes the extended checkbox
 * cell its template, so rows added later get cells that can drive the header's check-all state.
 */
using System.Windows.Forms;

namespace DataGridViewEx.DataGridViewEx.ColumnEx
{
    public class DataGridViewCheckBoxColumnEx : DataGridViewCheckBoxColumn
    {
        //headerCell 作为不能被选中的checkBox
        public DataGridViewCheckBoxColumnHeaderCellEx HeaderCellEx
        {
            get
            {
                return HeaderCell as DataGridViewCheckBoxColumnHeaderCellEx;
            }
        }
        //是否是全选状态  -- 只有存在HeaderCell的时候才可以使用

        public bool IsCheckedAll
        {
            get
            {
                // Both Indeterminate and Unchecked read as false here.
                return HeaderCellEx.CheckedAllState == CheckState.Checked;
            }
        }


        public DataGridViewCheckBoxColumnEx()
            : base()
        {
            //header
            HeaderCell = new DataGridViewCheckBoxColumnHeaderCellEx();
            //cell
            CellTemplate = new DataGridViewCheckBoxCellEx();
        }
    }
}
