/*
 * Draws a check box glyph in a column header and toggles it with a left click inside the glyph.
 * Paint gets the glyph rectangle from RectangleCommon.GetSmallRectOfRectangle, using the cell
 * bounds and glyph size, and stores it in _checkBoxRect. OnMouseClick then hit-tests that stored
 * rectangle, so clicks cannot register until the header has been painted once. A click flips the
 * state, reports it to an owning DataGridViewEx and repaints the cell.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using DataGridViewEx.DataGridViewEx.CommonEx;

namespace DataGridViewEx.DataGridViewEx.ColumnEx
{
    /// <summary>
    /// 带全选复选框的列头
    /// </summary>
    public class DataGridViewCheckBoxColumnHeaderCellEx : DataGridViewColumnHeaderCell
    {
        private Rectangle _checkBoxRect;

        public CheckState CheckedAllState { get; set; } = CheckState.Unchecked;

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates dataGridViewElementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // Value and formatted value are passed as null, so the base paints background and
            // borders without header text.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, dataGridViewElementState, null, null, errorText, cellStyle, advancedBorderStyle, paintParts);
            var boxSize = CheckBoxRenderer.GetGlyphSize(graphics, CheckBoxState.UncheckedNormal);
            var rect = RectangleCommon.GetSmallRectOfRectangle(cellBounds, boxSize, out _checkBoxRect);
            var state = CheckedAllState == CheckState.Checked ? CheckBoxState.CheckedNormal
                : CheckedAllState == CheckState.Indeterminate ? CheckBoxState.MixedNormal : CheckBoxState.UncheckedNormal;
            CheckBoxRenderer.DrawCheckBox(graphics, rect.Location, state);
        }

        protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && _checkBoxRect.Contains(e.Location))
            {
                // Clicking never produces Indeterminate. From Unchecked or Indeterminate a click
                // goes to Checked, and from Checked it goes to Unchecked.
                CheckedAllState = CheckedAllState == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
                (DataGridView as DataGridViewEx)?.OnCheckAllCheckedChange(e.ColumnIndex, CheckedAllState == CheckState.Checked);
                DataGridView?.InvalidateCell(this);
            }
            base.OnMouseClick(e);
        }
    }
}
