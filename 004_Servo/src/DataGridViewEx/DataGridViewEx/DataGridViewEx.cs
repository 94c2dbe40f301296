/*
 * Grid that keeps a checkbox column's header in step with its cells. A cell click calls
 * OnCheckBoxCellCheckedChange, which rescans the whole column and sets the header to Checked,
 * Unchecked or Indeterminate. OnCheckAllCheckedChange goes the other way and pushes one check-all
 * value down to every row.
 */
using System;
using System.Windows.Forms;
using DataGridViewEx.DataGridViewEx.ColumnEx;

namespace DataGridViewEx.DataGridViewEx
{
    public class DataGridViewEx : DataGridView
    {
        public DataGridViewEx()
            : base()
        {
        }
        //cell 值改变将check值改变
        internal void OnCheckBoxCellCheckedChange(int columnIndex, int rowIndex, bool value)
        {
            var isHaveNoCheckedCell = false;   //是否存在不是打勾状态的   -- 如果不存在，则可以是打勾状态、如果存在则应该取消打勾
            var isHaveCheckedCell = false;    //是否存在打勾状态的  -- 和上面的配合使用
            foreach (DataGridViewRow row in Rows)
            {
                var cell = row.Cells[columnIndex] as DataGridViewCheckBoxCellEx;
                // The first row whose cell in this column is not the extended type ends the
                // method, and the header is left as it was.
                if (cell == null) return;   //如果该列不是checkbox直接退出
                isHaveCheckedCell |= cell.Checked;       //进行或运算
                isHaveNoCheckedCell |= !cell.Checked;
            }
            DataGridViewCheckBoxColumnHeaderCellEx header = Columns[columnIndex].HeaderCell as DataGridViewCheckBoxColumnHeaderCellEx;
            if (header == null)
            {
                return;
            }
            var orignColumnHeaderCheckedValue = header.CheckedAllState;
            if (isHaveCheckedCell)
            {
                // If both flags are true the column is mixed: rows true, false give Indeterminate
                // and rows true, true give Checked, while no checked rows, including no rows at
                // all, give Unchecked.
                header.CheckedAllState = isHaveNoCheckedCell ? CheckState.Indeterminate : CheckState.Checked;
            }
            else
            {
                header.CheckedAllState = CheckState.Unchecked;
            }
            if (orignColumnHeaderCheckedValue != header.CheckedAllState)
            {
                // The column is repainted only when the state actually changed, so the header box
                // is redrawn.
                InvalidateColumn(columnIndex);
            }

        }
        //Header check cell change
        internal void OnCheckAllCheckedChange(int columnIndex, bool isCheckedAll)
        {
            foreach (DataGridViewRow row in Rows)
            {
                // Any pending edit is committed first, so EditedFormattedValue reflects the
                // committed state.
                EndEdit();
                var cell = row.Cells[columnIndex] as DataGridViewCheckBoxCellEx;

                var originValue = Convert.ToBoolean(cell.EditedFormattedValue);
                if (originValue != isCheckedAll)
                {
                    // Read-only cells keep their value, so afterwards the header state may not
                    // match every cell.
                    if (!cell.ReadOnly)
                    {
                        cell.Value = isCheckedAll;
                    }
                }
            }

        }

    }
}
