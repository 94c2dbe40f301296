/*
 * Checkbox cell that flips its own value on a left click inside a small fixed box and ignores the
 * click when its back colour is gray. After the flip it tells the hosting DataGridViewEx, which
 * recomputes the column header's check-all state.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace DataGridViewEx.DataGridViewEx.ColumnEx
{
    public class DataGridViewCheckBoxCellEx : DataGridViewCheckBoxCell
    {
        public bool Checked
        {
            get
            {
                // A null Value converts to false, so a cell that was never set reads as unchecked.
                return Convert.ToBoolean(Value);
            }
            set
            {
                Value = value;
            }
        }

        /// <summary>
        /// 宿主列
        /// </summary>
        internal DataGridViewCheckBoxColumnEx OwningColumnEx
        {
            get
            {
                return OwningColumn as DataGridViewCheckBoxColumnEx;
            }
        }
        /// <summary>
        /// 宿主控件
        /// </summary>
        internal DataGridViewEx DataGridViewEx
        {
            get { return DataGridView as DataGridViewEx; }
        }
        protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            // The box is in cell-relative coordinates and covers x 5 to 19 and y 3 to 16; clicks
            // outside it leave the value alone.
            if(!new Rectangle(5, 3, 15, 14).Contains(e.Location))return;
            if (this.DataGridViewEx[e.ColumnIndex, e.RowIndex].Style.BackColor == Color.Gray) return;
            // The value is set before the grid is notified, so the grid's scan of the column
            // already sees the new state.
            Checked = !Checked;
            //处理  header 是否应该有打勾动作
            DataGridViewEx.OnCheckBoxCellCheckedChange(e.ColumnIndex, e.RowIndex, Checked);
            base.OnMouseClick(e);
        }

    }
}
