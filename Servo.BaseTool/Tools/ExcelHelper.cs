using System;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Servo.BaseTool.Tools
{
    public static class ExcelHelper
    {
        /// <summary>
        /// Writes the table to an Excel file (.xls, else .xlsx): a header row of the column names,
        /// then one row per data row. With isNumber, cells whose text is a number are written as
        /// numbers.
        /// </summary>
        public static void Export(DataTable table, string fileName, bool isNumber = false)
        {
            IWorkbook book = Path.GetExtension(fileName).Equals(".xls", StringComparison.OrdinalIgnoreCase)
                ? new HSSFWorkbook()
                : new XSSFWorkbook();
            var sheet = book.CreateSheet(string.IsNullOrEmpty(table.TableName) ? "Sheet1" : table.TableName);
            var header = sheet.CreateRow(0);
            for (int c = 0; c < table.Columns.Count; c++)
                header.CreateCell(c).SetCellValue(table.Columns[c].ColumnName);
            for (int r = 0; r < table.Rows.Count; r++)
            {
                var row = sheet.CreateRow(r + 1);
                for (int c = 0; c < table.Columns.Count; c++)
                {
                    var text = table.Rows[r][c]?.ToString() ?? string.Empty;
                    var cell = row.CreateCell(c);
                    if (isNumber && double.TryParse(text, out var number))
                        cell.SetCellValue(number);
                    else
                        cell.SetCellValue(text);
                }
            }
            using var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
            book.Write(fs);
        }
    }
}
