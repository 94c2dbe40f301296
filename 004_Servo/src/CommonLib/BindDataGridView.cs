/*
 * Binds a WinForms DataGridView to a data model that the caller reaches only through the callbacks
 * registered in InitFuncs, so the grid holds no data of its own. InitDG pulls row and column
 * counts, headers and every cell value through those callbacks. Typed edits, the shared drop-down
 * combo and the add, delete, up and down buttons push changes back through the setter, add and
 * delete callbacks, then call InitDG again so the grid is redrawn from the model. The constructor
 * wires the grid and toolbar events, but nothing can be shown until InitFuncs has supplied the
 * callbacks.
 */
using SFCModule.Utility;
using System;
using System.Windows.Forms;

namespace CommonLib
{
    public class BindDataGridView
    {
        /// <summary>
        /// The grid being driven. The cell callbacks below take (row, column), while the grid
        /// indexer takes [column, row], so the calls here swap the order.
        /// </summary>
        DataGridView _DG;
        /// <summary>
        /// Optional shared combo. The constructor hides and wires it, and it is moved over a cell
        /// only when that cell needs a drop-down.
        /// </summary>
        ComboBox _cmb;

        Func<int> _getRowCount = null;
        Func<int, string> _getRowHeaderText = null;

        Func<int> _getColCount = null;
        Func<int, string> _getColHeaderText = null;

        /// <summary>
        /// Read and write one cell of the model as a string, by row and column. Drop-down cells
        /// pass the numeric option value, not the name that is shown.
        /// </summary>
        Func<int, int, string> _getValue = null;
        Action<int, int, string> _setValue = null;

        /// <summary>
        /// Returns the combo to use for a cell, or null for a plain text cell. A non-null result
        /// makes that cell a drop-down.
        /// </summary>
        Func<int, int, ComboBox> _getComboxItems = null;

        Action<int> _delete = null;
        Action _add = null;
        /// <summary>
        /// Validates a typed value before it is written. Returning false leaves the model
        /// unchanged.
        /// </summary>
        Func<int, int, string, bool> _checkFunc = null;

        /// <summary>
        /// Returns false to block editing of a cell. When this callback is null, every cell can be
        /// edited.
        /// </summary>
        Func<int, int, bool> _enableEdit = null;

        public DataGridView DG
        {
            get { return _DG; }
        }
        public ComboBox Cmb
        {
            get { return _cmb; }
        }
        /// <summary>
        /// Null toolbar buttons are skipped, and a null combo leaves drop-down handling unwired.
        /// The Delete key on the grid still reaches the delete callback.
        /// </summary>
        public BindDataGridView(DataGridView dg, ComboBox cmb, ToolStripButton toolBtnAdd, ToolStripButton toolBtnDelete, ToolStripButton toolBtnUp, ToolStripButton toolBtnDown)
        {
            _DG = dg;
            _cmb = cmb;
            InitCombbox(cmb);

            #region 绑定datagridview
            _DG.CellBeginEdit += new DataGridViewCellCancelEventHandler(DG_CellBeginEdit); //combbox不应在cell begin  combbox可以等待用户选择后再写值  
            _DG.CellEndEdit += new DataGridViewCellEventHandler(DG_CellEndEdit);
            _DG.KeyDown += new KeyEventHandler(DG_KeyDown);
            _DG.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(DG_EditingControlShowing);
            #endregion

            #region 绑定工具栏按钮
            if (toolBtnAdd != null)
            {
                toolBtnAdd.Click += new EventHandler(toolBtnAdd_Click);
            }
            if (toolBtnDelete != null)
            {
                toolBtnDelete.Click += new EventHandler(toolBtnDelete_Click);
            }
            if (toolBtnUp != null)
            {
                toolBtnUp.Click += new EventHandler(toolBtnUp_Click);
            }
            if (toolBtnDown != null)
            {
                toolBtnDown.Click += new EventHandler(toolBtnDown_Click);
            }

            #endregion
        }

        /// <summary>
        /// 初始化comb 事件
        /// </summary>
        /// <param name="cmb"></param>
        void InitCombbox(ComboBox cmb)
        {
            if (cmb == null)
            {
                return;
            }
            cmb.Visible = false;

            // Handlers are removed before they are added, so calling this again on the same combo
            // does not subscribe them twice.
            cmb.DropDownClosed -= new System.EventHandler(cmb_DropDownClosed);
            cmb.KeyDown -= new KeyEventHandler(cmb_KeyDown);
            cmb.LostFocus -= new EventHandler(cmb_LostFocus);

            cmb.DropDownClosed += new System.EventHandler(cmb_DropDownClosed);
            cmb.KeyDown += new KeyEventHandler(cmb_KeyDown);
            cmb.LostFocus += new EventHandler(cmb_LostFocus);
        }

        /// <summary>
        /// Losing focus commits the selection the same way as closing the list, so clicking
        /// elsewhere keeps the choice.
        /// </summary>
        void cmb_LostFocus(object sender, EventArgs e)
        {
            cmb_DropDownClosed(sender, e);
        }

        /// <summary>
        /// cmb下拉关闭事件 避免重复触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        bool isCombClosing = false;
        /// <summary>
        /// isCombClosing is set while the body runs. A nested call, for example LostFocus raised
        /// when the combo is hidden, then returns at once instead of writing the value twice.
        /// </summary>
        void cmb_DropDownClosed(object sender, EventArgs e)
        {
            if (isCombClosing)
                return;

            isCombClosing = true;
            ComboBox combBox = sender as ComboBox;
            combBox.Visible = false;
            // The Tag holds the cell set in DG_CellBeginEdit. The grid shows the option's display
            // text, while the model receives the option's numeric value.
            DataGridViewCell cell = combBox.Tag as DataGridViewCell;
            cell.Value = combBox.Text;
            //获取当前选项的值
            int val = int.Parse(Utility.GetSelectCombVal(combBox).ToString());
            if (_setValue == null)
            {
                isCombClosing = false;
                return;
            }

            _setValue(cell.RowIndex, cell.ColumnIndex, val.ToString());

            isCombClosing = false;
        }

        void cmb_KeyDown(object sender, KeyEventArgs e)
        {
            //enter 键 确认
            if (e.KeyCode.Equals(Keys.Enter))
            {
                // Enter commits through the same path with null arguments. It then moves the
                // current cell one row down, unless that cell is in the last row.
                cmb_DropDownClosed(sender, null);
                DataGridViewCell cell = (sender as ComboBox).Tag as DataGridViewCell;
                if (cell.RowIndex + 1 < _DG.RowCount)
                    _DG.CurrentCell = _DG[cell.ColumnIndex, cell.RowIndex + 1];
            }
        }

        /// <summary>
        /// 设置指定函数
        /// </summary>
        /// <param name="getCount"></param>
        /// <param name="getRowHeaderText"></param>
        /// <param name="getText"></param>
        /// <param name="setValue"></param>
        public void InitFuncs(Func<int> getRowCount, Func<int, string> getRowHeaderText,
            Func<int> getColCount, Func<int, string> getColHeaderText,
            Func<int, int, string> getValue, Action<int, int, string> setValue,
             Func<int, int, ComboBox> getComboxItems, Action<int> delete, Action add, Func<int, int, string, bool> checkFunc, Func<int, int, bool> enableEdit)
        {
            // Only the count, header, combo and edit-permission callbacks are null-checked before
            // use, and setValue only on the drop-down path. getValue, setValue, delete, add and
            // checkFunc are called directly when their action happens, so they must be supplied
            // for those actions.
            _getRowCount = getRowCount;
            _getRowHeaderText = getRowHeaderText;
            _getColCount = getColCount;
            _getColHeaderText = getColHeaderText;
            _getValue = getValue;
            _setValue = setValue;
            _getComboxItems = getComboxItems;

            _delete = delete;
            _add = add;
            _checkFunc = checkFunc;

            _enableEdit = enableEdit;

        }

        #region 编辑状态 设置为大写
        void DG_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Drop-down cells cancel their edit in DG_CellBeginEdit, so the editor shown here
            // comes from a text cell, and the direct cast relies on that. Typed text is forced to
            // upper case.
            DataGridViewTextBoxEditingControl txt = (DataGridViewTextBoxEditingControl)e.Control;
            txt.CharacterCasing = CharacterCasing.Upper;
        }
        #endregion

        #region 工具栏
        void toolBtnDelete_Click(object sender, EventArgs e)
        {
            // Nothing is removed while a cell is in edit mode or when no cell is current. The
            // whole current row is passed to the delete callback.
            if (!_DG.IsCurrentCellInEditMode && _DG.CurrentCell != null)
            {
                _delete(_DG.CurrentCell.RowIndex);
                InitDG();
            }
        }

        void toolBtnAdd_Click(object sender, EventArgs e)
        {
            // Adds through the model and then redraws. Where the new row appears is up to the
            // callback.
            _add();
            InitDG();
        }

        /// <summary>
        /// 填充行列 表头
        /// </summary>
        void InitDG_Row_Col()
        {
            // Counts are assigned only when they differ from the grid's counts. Headers are
            // rewritten for every row and column on each call.
            if (_getRowCount != null)
            {
                int newRowCount = _getRowCount();
                if (_DG.RowCount != newRowCount)
                {
                    _DG.RowCount = newRowCount;
                }
                if (_getRowHeaderText != null)
                {
                    for (int i = 0; i < _DG.RowCount; i++)
                    {
                        _DG.Rows[i].HeaderCell.Value = _getRowHeaderText(i);
                    }
                }
            }


            if (_getColCount != null)
            {
                int newColcount = _getColCount();
                if (_DG.ColumnCount != newColcount)
                {
                    _DG.ColumnCount = newColcount;

                }
                if (_getColHeaderText != null)
                {
                    for (int j = 0; j < _DG.ColumnCount; j++)
                    {
                        _DG.Columns[j].HeaderCell.Value = _getColHeaderText(j);
                    }
                }
            }




        }
        /// <summary>
        /// 给Dg赋值
        /// </summary>
        public void InitDG()
        {
            // The current cell is saved before the counts change, because resizing can move or
            // clear it. Example: with 5 rows and row 4 current, deleting a row leaves 4 rows, so
            // row 4 no longer exists and the selection is not restored.
            int saveRow = 0, saveCol = 0;
            if (_DG.CurrentCell != null)
            {
                saveRow = _DG.CurrentCell.RowIndex;
                saveCol = _DG.CurrentCell.ColumnIndex;
            }

            //先填充行与列
            InitDG_Row_Col();



            for (int i = 0; i < _DG.RowCount; i++)
            {
                for (int j = 0; j < _DG.ColumnCount; j++)
                {
                    ComboBox comb = null;
                    //初始化comboBox
                    if (_getComboxItems != null)
                    {
                        // The combo callback is asked for every cell, so which cells are
                        // drop-downs can change from row to row.
                        comb = _getComboxItems(i, j);
                    }
                    if (comb != null)
                    {
                        // For drop-down cells, the model value is replaced by the matching option
                        // name. When nothing matches, GetComboxName returns null and the raw value
                        // is shown. Example: value "2" with options 1 "Low" and 2 "High" shows
                        // "High".
                        string val = _getValue(i, j);
                        _DG[j, i].Value = Utility.GetComboxName(comb, val) ?? val;
                    }
                    else
                    {
                        _DG[j, i].Value = _getValue(i, j);
                    }


                }
            }

            //恢复选择
            if (saveRow < _DG.RowCount && saveCol < _DG.ColumnCount)
            {
                // The selection is restored only when both row and column still exist.
                _DG.CurrentCell = _DG[saveCol, saveRow];
            }
        }

        void DG_KeyDown(object sender, KeyEventArgs e)
        {
            // The Delete key reuses the toolbar delete path, even when no delete button was passed
            // to the constructor.
            if (e.KeyCode == Keys.Delete)
            {
                toolBtnDelete_Click(null, null);
            }
        }
        void DG_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // The edit-permission check runs whether or not there is a drop-down callback.
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
            {
                return;
            }

            // Permission is checked before the drop-down lookup, so a blocked cell never opens the
            // combo.
            if (_enableEdit != null && !_enableEdit(e.RowIndex, e.ColumnIndex))
            {
                e.Cancel = true;
                return;
            }

            if (_getComboxItems == null)
            {
                return;
            }

            ComboBox I = _getComboxItems(e.RowIndex, e.ColumnIndex);
            if (I != null)
            {
                // The combo records its target cell in Tag for the close handlers. Cancelling the
                // edit stops the text editor from opening under the combo.
                I.Tag = _DG.CurrentCell;
                //共用一个combbox
                Utility.ShowControlInDG(_DG, e.RowIndex, e.ColumnIndex, I, true);
                e.Cancel = true;
            }

        }

        void DG_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            string val;
            // A null or empty cell is treated as "0".
            if (_DG[e.ColumnIndex, e.RowIndex].Value == null
                || _DG[e.ColumnIndex, e.RowIndex].Value.ToString() == "")
            {
                val = "0";
            }
            else
            {
                val = _DG[e.ColumnIndex, e.RowIndex].Value.ToString();
            }

            // checkFunc decides whether the value reaches the model. InitDG then redraws from the
            // model either way, so a rejected entry is replaced by the stored value.
            if (_checkFunc(e.RowIndex, e.ColumnIndex, val))
            {
                _setValue(e.RowIndex, e.ColumnIndex, val);
            }
            //强制刷新Dg
            InitDG();
        }

        void toolBtnUp_Click(object sender, EventArgs e)
        {
            if (_DG.CurrentCell == null)
            {
                return;
            }
            int row = _DG.CurrentCell.RowIndex;
            if (row > 0)
            {
                // Each column is swapped through the model callbacks, using the grid's column
                // count. After InitDG restores the old position, the current cell moves to the row
                // above in the same column. Example: row 3 swaps with row 2, and row 2 becomes
                // current.
                for (int i = 0; i < _DG.ColumnCount; i++)
                {
                    string saveVal = _getValue(row, i);

                    _setValue(row, i, _getValue(row - 1, i));
                    _setValue(row - 1, i, saveVal);
                }
                InitDG();

                _DG.CurrentCell = _DG[_DG.CurrentCell.ColumnIndex, row - 1];

            }
        }

        void toolBtnDown_Click(object sender, EventArgs e)
        {
            if (_DG.CurrentCell == null)
            {
                return;
            }
            int row = _DG.CurrentCell.RowIndex;
            // Moving down is allowed only when a row exists below. The row is swapped with the
            // next one cell by cell, and the selection follows it.
            if (row < _DG.RowCount - 1)
            {
                for (int i = 0; i < _DG.ColumnCount; i++)
                {
                    string saveVal = _getValue(row, i);

                    _setValue(row, i, _getValue(row + 1, i));
                    _setValue(row + 1, i, saveVal);
                }
                InitDG();
                _DG.CurrentCell = _DG[_DG.CurrentCell.ColumnIndex, row + 1];

            }
        }
        #endregion
    }
}
