// Stand-in for the DataGridViewNumericUpDownElements sample library (a NumericUpDown column
// for DataGridView) that the tuning forms' designers use; no package serves it. Cells hold a
// decimal edited with a NumericUpDown.
using System;
using System.Windows.Forms;

namespace DataGridViewNumericUpDownElements
{
    public class DataGridViewNumericUpDownColumn : DataGridViewColumn
    {
        public DataGridViewNumericUpDownColumn()
            : base(new DataGridViewNumericUpDownCell())
        {
        }
    }

    public class DataGridViewNumericUpDownCell : DataGridViewTextBoxCell
    {
        public DataGridViewNumericUpDownCell()
        {
            Style.Format = "N0";
        }

        public override Type EditType => typeof(DataGridViewNumericUpDownEditingControl);

        public override Type ValueType => typeof(decimal);

        public override object DefaultNewRowValue => 0m;

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            var control = (DataGridViewNumericUpDownEditingControl)DataGridView.EditingControl;
            // The editor's range here is the whole decimal range, and neither cell nor column
            // offers Minimum, Maximum, Increment or DecimalPlaces; in the sample library these are
            // settable per column and cell, with a default range of 0 to 100.
            control.Minimum = decimal.MinValue;
            control.Maximum = decimal.MaxValue;
            var value = GetValue(rowIndex);
            control.Value = value == null ? 0m : Convert.ToDecimal(value);
        }
    }

    public class DataGridViewNumericUpDownEditingControl : NumericUpDown, IDataGridViewEditingControl
    {
        public DataGridView EditingControlDataGridView { get; set; }
        public int EditingControlRowIndex { get; set; }
        public bool EditingControlValueChanged { get; set; }
        public Cursor EditingPanelCursor => Cursors.Default;
        public bool RepositionEditingControlOnValueChange => false;

        public object EditingControlFormattedValue
        {
            get => Value.ToString();
            set => Value = Convert.ToDecimal(value);
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context) => Value.ToString();

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            Font = dataGridViewCellStyle.Font;
            ForeColor = dataGridViewCellStyle.ForeColor;
            BackColor = dataGridViewCellStyle.BackColor;
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                    return true;
                default:
                    return !dataGridViewWantsInputKey;
            }
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            if (selectAll) Select(0, Text.Length);
        }

        protected override void OnValueChanged(EventArgs eventargs)
        {
            EditingControlValueChanged = true;
            EditingControlDataGridView?.NotifyCurrentCellDirty(true);
            base.OnValueChanged(eventargs);
        }
    }
}
