/*
 * Static helpers shared by the UI code. They cover number rounding, writing values into WinForms
 * controls and reading them back, combo boxes filled with ItemStruct name/value pairs, placing a
 * combo over a DataGridView cell, embedding a form in a panel, message boxes, and file and
 * directory utilities. SetUIControl and GetUIControl use one encoding per control type, such as 0
 * or 1 for a CheckBox and the index for a plain combo, so a value read back can be written again.
 * Combo lookups by value go through GetComboxName and CheckObjectEqual, which tolerate surrounding
 * spaces and numeric type differences. The message helpers pass through Invoke, which hands work
 * from background threads to the first open form.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

using SFCModule.Utility;

namespace CommonLib
{
    public partial class Utility
    {
        #region 精度
        /// <summary>
        /// 获取精确位数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static double GetAccurateVal(double value)
        {
            // The number of decimals kept follows the magnitude. Values of 1 and up keep three
            // decimals, and values below 1 keep three plus the count of leading decimal zeros.
            // Example: 1234.5678 has exponent 3 and rounds to 1234.568. 0.00123456 has exponent
            // -3, gets 6 decimals and rounds to 0.001235.
            double num = Math.Floor(Math.Log10(Math.Abs(value)));
            if (num > 0)
            {
                num = 3;
            }
            else
            {
                num = Math.Abs(num) + 3;
            }
            // This check comes after the exponent step, so zero, NaN and infinity have already
            // produced a non-finite exponent; NaN and infinity are returned as 0 here before that
            // exponent is used.
            if (double.IsInfinity(value) || double.IsNaN(value))
            {
                return 0;
            }
            // Values whose size is below 1e-6 have exponent -7 or less, which gives 10 or more
            // decimals, and they are returned unrounded. Example: 5e-7 has exponent -7, so num is
            // 10.
            if (num >= 10)
            {
                return value;
            }
            else
            {
                return Math.Round(value, (int)num);
            }
        }
        #endregion


        #region 数值型组件赋值


        /// <summary>
        /// 设置NumericUpDown的值
        /// </summary>
        /// <param name="num"></param>
        /// <param name="val"></param>
        private static void SetNumericUpDown(NumericUpDown num, int val)
        {
            // Out-of-range values are clamped to the control's limits, because assigning outside
            // Minimum..Maximum throws. Example: limits 0..100 with 150 gives 100.
            if (val < num.Minimum)
            {
                num.Value = num.Minimum;
            }
            else if (val > num.Maximum)
            {
                num.Value = num.Maximum;
            }
            else
            {
                num.Value = val;
            }


        }

        /// <summary>
        /// 设置NumericUpDown的值
        /// </summary>
        /// <param name="num"></param>
        /// <param name="val"></param>

        private static void SetNumericUpDown(NumericUpDown num, float val)
        {
            // Widened to double, so the range checks live in one place.
            SetNumericUpDown(num, (double)val);
        }

        /// <summary>
        /// 设置NumericUpDown的值
        /// </summary>
        /// <param name="num"></param>
        /// <param name="val"></param>

        private static void SetNumericUpDown(NumericUpDown num, double val)
        {
            // The comparisons run in double before the cast to decimal, so a value past either
            // limit is clamped rather than converted.
            if (val < (double)num.Minimum)
            {
                num.Value = num.Minimum;
            }
            else if (val > (double)num.Maximum)
            {
                num.Value = num.Maximum;
            }
            else
            {
                num.Value = (decimal)val;
            }


        }

        #endregion
        #region 下拉组件赋值


        #region 赋值

        /// <summary>
        /// 初始化下拉框
        /// </summary>
        /// <param name="comb"></param>
        /// <param name="lst"></param>
        public static void InitCombox<T>(ComboBox comb, IEnumerable<T> lst)
        {
            // Existing items are cleared first, so the combo holds exactly the given sequence, in
            // order.
            comb.Items.Clear();
            foreach (var item in lst)
            {
                comb.Items.Add(item);
            }
        }

        /// <summary>
        /// 初始化下拉框
        /// </summary>
        /// <param name="comb"></param>
        /// <param name="arrName"></param>
        public static void InitCombox(ComboBox comb, string[] arrName, int[] arrVal)
        {
            // Items are appended without clearing. Names and values pair by position, and the loop
            // runs over arrVal, so arrName needs at least as many entries.
            for (int i = 0; i < arrVal.Length; i++)
            {
                ItemStruct item = new ItemStruct();
                item.Name = arrName[i];
                item.Value = arrVal[i];
                comb.Items.Add(item);
            }
        }

        /// <summary>
        /// 初始化下拉框
        /// </summary>
        /// <param name="comb"></param>
        /// <param name="arrName"></param>

        public static void InitCombox(ComboBox comb, string[] arrName)
        {
            // The values are the positions, so ["Off", "On"] becomes Off=0 and On=1.
            int[] arrVal = new int[arrName.Length];
            for (int i = 0; i < arrVal.Length; i++)
            {
                arrVal[i] = i;
            }

            InitCombox(comb, arrName, arrVal);

        }

        /// <summary>
        /// 设置下拉框值 
        /// </summary>
        /// <param name="comb"></param>
        /// <param name="index"></param>
        private static void SetCombox(ComboBox comb, int index)
        {
            // Any index outside the item range selects the first item, which requires the list to
            // be non-empty.
            if (index < 0)
            {
                comb.SelectedIndex = 0;
            }
            else if (index >= comb.Items.Count)
            {
                comb.SelectedIndex = 0;
            }
            else
            {
                comb.SelectedIndex = index;
            }
        }
        #endregion
        /// <summary>
        /// 下拉框选中指定值的项目
        /// </summary>
        /// <param name="cb"></param>
        /// <param name="text"></param>
        public static void SetCombBoxIndex<T>(ComboBox cb, Func<T, bool> func)
        {
            // Selects the first item the predicate accepts. Without a match, the selection stays
            // as it was. Every item is cast to T, so the list must hold only T.
            for (int i = 0; i < cb.Items.Count; i++)
            {
                var iteType = ((T)cb.Items[i]);
                if (func.Invoke(iteType))
                {
                    cb.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// 根据下拉选项的值获取选项名称
        /// </summary>
        /// <param name="cb"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public static string GetCombBoxItemName(ComboBox cb, int val)
        {
            for (int i = 0; i < cb.Items.Count; i++)
            {
                // Each Value is parsed from its text to int before comparing, so values stored as
                // int or as numeric strings both match. Returns "" when nothing matches.
                if (int.Parse(((ItemStruct)cb.Items[i]).Value.ToString()) == val)
                    return ((ItemStruct)cb.Items[i]).Name;
            }
            return "";
        }
        /// <summary>
        /// 根据下拉选项的值获取选项名称
        /// </summary>
        /// <param name="cb"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public static string GetCombBoxItemName(ComboBox cb, string val)
        {
            for (int i = 0; i < cb.Items.Count; i++)
            {
                // Object Equals against a string matches only a Value that is itself a string with
                // the same text. An int Value such as 2 does not equal "2".
                if (((ItemStruct)cb.Items[i]).Value.Equals(val))
                    return ((ItemStruct)cb.Items[i]).Name;
            }
            return "";
        }
        /// <summary>
        /// 根据下拉选项的名称获取选项值
        /// </summary>
        /// <param name="cb"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static int GetCombBoxItemValue(ComboBox cb, string name)
        {
            for (int i = 0; i < cb.Items.Count; i++)
            {
                // The name must match exactly, including case, and the first match wins. A missing
                // name throws with a translated message.
                if (((ItemStruct)cb.Items[i]).Name.Equals(name))
                    return int.Parse(((ItemStruct)cb.Items[i]).Value.ToString());
            }
            throw new Exception(Lang.Tr("没有找到") + name);
        }
        #endregion
        #region 控件批量赋值
        /// <summary>
        /// 给指定控件赋值
        /// </summary>
        /// <param name="c"></param>
        /// <param name="val"></param>
        public static void SetUIControl(Control c, float val)
        {
            SetUIControl(c, (double)val);
        }

        /// <summary>
        /// 给指定控件赋值
        /// </summary>
        /// <param name="c"></param>
        /// <param name="val"></param>
        public static void SetUIControl(Control c, double val)
        {
            // Only NumericUpDown (clamped) and TextBox accept a double. Any other control throws.
            if (c is NumericUpDown)
            {
                SetNumericUpDown(c as NumericUpDown, val);
            }
            else if (c is TextBox)
            {
                (c as TextBox).Text = val.ToString();
            }
            else
            {
                throw new Exception(Lang.Tr("未实现的控件赋值"));
            }

        }
        /// <summary>
        /// 给指定控件赋值
        /// </summary>
        /// <param name="c"></param>
        /// <param name="val"></param>
        public static void SetUIControl(Control c, int val)
        {


            if (c is ComboBox)
            {

                var cb = c as ComboBox;

                // The kind of list is judged from the first item alone, so the combo must not be
                // empty. ItemStruct lists select by option value. Other lists treat val as an
                // index, with SetCombox falling back to the first item.
                if (cb.Items[0] is ItemStruct)
                {
                    // Both sides are compared as text, so an item value of 3 or "3" matches val 3.
                    SetCombBoxIndex<ItemStruct>(cb, it => { return it.Value.ToString().Equals(val.ToString()); });
                }
                else
                {
                    SetCombox(c as ComboBox, val);
                }
                return;
            }

            if (c is NumericUpDown)
            {
                SetNumericUpDown(c as NumericUpDown, val);
                return;
            }
            // A CheckBox is checked for any non-zero value.
            if (c is CheckBox)
            {
                (c as CheckBox).Checked = val != 0;
                return;
            }
            if (c is TextBox)
            {
                (c as TextBox).Text = val.ToString();
                return;
            }
            // A TrackBar gets the value without the clamping that NumericUpDown gets.
            if (c is TrackBar)
            {
                (c as TrackBar).Value = val;
                return;
            }
            throw new Exception(Lang.Tr("未实现的控件赋值"));
        }

        #endregion

        #region 控件批量取值
        /// <summary>
        /// 获取UI控件的值
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static string GetUIControl(Control c)
        {
            // Returns, as strings, the same encodings that SetUIControl(int) accepts.
            if (c is ComboBox)
            {
                ComboBox cb = c as ComboBox;
                if (cb.Items[0] is ItemStruct)
                {
                    // For ItemStruct lists, the Value of the selected item is returned. With no
                    // selection (index -1), the first item's Value is used. Other lists return the
                    // raw index, which is "-1" when nothing is selected.
                    return ((ItemStruct)cb.Items[cb.SelectedIndex > 0 ? cb.SelectedIndex : 0]).Value.ToString();
                }
                else
                {
                    return cb.SelectedIndex.ToString();
                }
            }
            if (c is NumericUpDown)
                return (c as NumericUpDown).Value.ToString();
            // A CheckBox reads as "1" or "0". A TrackBar has no branch here and falls through to
            // the exception.
            if (c is CheckBox)
            {
                if ((c as CheckBox).Checked)
                {
                    return "1";
                }
                return "0";
            }
            if (c is TextBox)

                return (c as TextBox).Text;

            throw new Exception(Lang.Tr("未实现的控件赋值"));

        }
        #endregion
        #region DataGridView绑定comboBox

        /// <summary>
        /// 在DataGridView中显示组件
        /// </summary>
        /// <param name="DG"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <param name="ctl"></param>
        /// <param name="IsFindVal"></param>
        public static void ShowControlInDG(DataGridView DG, int row, int col, Control ctl, bool IsFindVal)
        {


            // GetCellDisplayRectangle is relative to the grid, so adding the grid's Left and Top
            // gives coordinates in the grid's parent. The control must share that parent to line
            // up. It is inset one pixel and made three pixels narrower than the cell.
            Rectangle Rect = DG.GetCellDisplayRectangle(col, row, true);


            ctl.Left = DG.Left + Rect.Left + 1;
            ctl.Top = DG.Top + Rect.Top + 1;
            ctl.Width = Rect.Width - 3;
            ctl.Visible = true;
            if (IsFindVal && ctl is ComboBox)
            {
                ComboBox c = (ComboBox)ctl;
                // The cell text is compared with each item's ToString. The loop does not stop at a
                // match, so the last match wins, and no match selects the first item.
                int find = 0;

                if (DG[col, row].Value != null)
                {
                    string val = DG[col, row].Value.ToString();
                    for (int i = 0; i < c.Items.Count; i++)
                    {
                        if (val.Equals(c.Items[i].ToString()))
                        {
                            find = i;
                        }
                    }
                }

                c.SelectedIndex = find;
                // Focus moves to the combo, so its KeyDown and LostFocus handlers act on the
                // user's next input.
                c.Focus();
            }
        }

        /// <summary>
        /// 绑定表格中组件
        /// </summary>
        /// <param name="DG"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <param name="ctl"></param>
        public static void BindComboxToDataGridView(DataGridView DG, int row, int col, ComboBox ctl)
        {

            // Binds one fixed cell: starting an edit there opens the combo instead, and closing
            // the list, pressing Enter or losing focus writes into the cell. Handlers are added
            // without removing earlier ones, so each call on the same combo or grid adds another
            // set.
            ctl.Visible = false;
            Action<object, EventArgs> DropDownClosed = (sender, e) =>
            {
                ComboBox cb = sender as ComboBox;
                cb.Visible = false;
                DataGridViewCell cell = cb.Tag as DataGridViewCell;
                // The cell receives the selected item object itself, not its Value.
                cell.Value = cb.SelectedItem;
            };
            //enter 键 确认
            ctl.DropDownClosed += new EventHandler(DropDownClosed);
            ctl.KeyDown += new KeyEventHandler((sender, e) =>
            {

                if (e.KeyCode.Equals(Keys.Enter))
                {
                    DropDownClosed(sender, null);
                    DataGridViewCell cell = (sender as ComboBox).Tag as DataGridViewCell;
                    // After committing, Enter moves the current cell one row down, unless that
                    // cell is in the last row.
                    if (cell.RowIndex + 1 < DG.RowCount)
                        DG.CurrentCell = DG[cell.ColumnIndex, cell.RowIndex + 1];
                }

            });
            ctl.LostFocus += new EventHandler((sender, e) =>
            {
                DropDownClosed(sender, e);
            });
            DG.CellBeginEdit += new DataGridViewCellCancelEventHandler((sender, e) =>
            {

                if (e.ColumnIndex < 0 || e.RowIndex < 0)
                {
                    return;
                }
                // Header cells and every other cell keep normal editing. Cancelling here keeps the
                // text editor from opening under the combo.
                if (e.ColumnIndex == col && e.RowIndex == row)
                {
                    ctl.Tag = DG.CurrentCell;
                    ShowControlInDG(DG, e.RowIndex, e.ColumnIndex, ctl, true);
                    e.Cancel = true;
                }
            });
        }
        #endregion
        #region 窗体操作
        /// <summary>
        /// The startup folder with a trailing backslash, so file names can be appended directly.
        /// </summary>
        public static string Path_App = Application.StartupPath + "\\";
        /// <summary>
        /// 显示Form调整panel
        /// </summary>
        /// <param name="F"></param>
        /// <param name="P"></param>
        /// <param name="PanelResize"></param>
        public static void FormDockToPanel(Form F, Panel P, bool PanelResize)
        {

            F.Location = new Point(0, 0);


            // TopLevel is turned off before Parent is set, because WinForms does not accept a
            // top-level form as a child control.
            F.TopLevel = false;
            F.TopMost = false;
            F.ControlBox = false;
            F.FormBorderStyle = FormBorderStyle.None;
            // With PanelResize true, the panel is sized to the form's client area. With false, the
            // form is sized to the panel's client area.
            F.StartPosition = FormStartPosition.Manual;
            //如果是以Panel为准调窗体
            if (PanelResize)
                P.Size = F.ClientSize;
            //以窗体为准调panel
            else
                F.Size = P.ClientSize;
            F.Parent = P;
            F.Visible = true;
        }

        #endregion
        #region UI互通

        #region 提示消息
        /// <summary>
        /// 提示
        /// </summary>
        /// <param name="Info"></param>
        public static void ShowInfoMsg(string Info)
        {
            // Null or empty text shows nothing. Otherwise the box is shown through Invoke, so
            // background threads can call this.
            if (string.IsNullOrEmpty(Info)) return;
            Invoke(() =>
            {
                MessageBox.Show(Info, Lang.Tr("提示"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            });
        }
        /// <summary>
        /// 错误
        /// </summary>
        /// <param name="Info"></param>
        public static void ShowErrMsg(string Info)
        {
            if (string.IsNullOrEmpty(Info)) return;
            Invoke(() =>
          {
              MessageBox.Show(Info, Lang.Tr("错误"), MessageBoxButtons.OK, MessageBoxIcon.Error);
          });
        }
        /// <summary>
        /// 询问对话框
        /// </summary>
        /// <param name="mStr"></param>
        /// <returns></returns>
        public static DialogResult ShowAskMsg(string mStr)
        {
            // Not routed through Invoke, so it runs on the calling thread and blocks until the
            // user picks OK or Cancel.
            return MessageBox.Show(mStr, Lang.Tr("询问"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
        }

        #endregion
        #region 数值判断
        /// <summary>
        /// 设定值判空
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty(NumericUpDown a)
        {
            // Checks Text rather than Value, because Value always holds a number while the user
            // can clear the text part. When the text is empty, it shows a message and returns
            // true.
            if (string.IsNullOrEmpty(a.Text))
            {
                ShowInfoMsg(Lang.Tr("设定值不能为空，请重新设置！"));
                return true;
            }
            else
            {
                return false;
            }

        }
        /// <summary>
        /// 设定值判空
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty(NumericUpDown a, string msg)
        {
            // The same check with a caller-supplied message. ShowInfoMsg shows nothing when msg is
            // empty.
            if (string.IsNullOrEmpty(a.Text))
            {
                ShowInfoMsg(msg);
                return true;
            }
            else
            {
                return false;
            }

        }
        public static bool IsNullOrEmpty(TextBox a, string msg)
        {
            // The TextBox version: returns true and shows msg only when the text is null or empty.
            if (string.IsNullOrEmpty(a.Text))
            {
                ShowInfoMsg(msg);
                return true;
            }
            else
            {
                return false;
            }

        }
        #endregion
        #endregion
        #region 文件操作
        #region 文件

        public static void WriteAllText(string filePath, string content)
        {
            // An existing file has its read-only flag cleared and is deleted before writing. The
            // flag is then set back, so a file that did not exist stays writable. Text is written
            // with Encoding.Default.
            FileInfo f = new FileInfo(filePath);
            bool readOnlyTag = false;

            if (f.Exists)
            {
                readOnlyTag = f.IsReadOnly;
                f.IsReadOnly = false;
                f.Delete();
            }
            System.IO.File.WriteAllText(filePath, content, Encoding.Default);
            f.IsReadOnly = readOnlyTag;
        }


        public static void GetAllFileNames(string[] InFileNames, List<string> OutFileNames)
        {
            foreach (string file in InFileNames)
            {
                // Null and empty entries are skipped. Anything that is not an existing directory
                // is added as is, even if no such file exists. A directory adds its files first,
                // then recurses into its subdirectories.
                if (file == null || file == "")
                    continue;
                if (!Directory.Exists(file))
                {
                    OutFileNames.Add(file);

                }
                else
                {
                    GetAllFileNames(Directory.GetFiles(file), OutFileNames);
                    GetAllFileNames(Directory.GetDirectories(file), OutFileNames);
                }
            }
        }


        /// <summary>
        /// 获得指定驱动器的剩余空间总大小(单位为B) 
        /// </summary>
        /// <param name="driveName">只需输入代表驱动器的字母即可 （大写）</param>
        public static ulong GetDriveFreeSpace(string driveName)
        {
            ulong freeSpace = 0;
            // Takes a drive letter such as "C". AvailableFreeSpace is the space free to the
            // current user, cast to ulong.
            DriveInfo drive = new DriveInfo(driveName);
            freeSpace = (ulong)drive.AvailableFreeSpace;
            return freeSpace;
        }

        /// <summary>
        /// 获取指定目录的大小 单位 B
        /// </summary>
        /// <param name="dirPath"></param>
        /// <returns></returns>
        public static long GetDirectorySize(string dirPath)
        {
            // A missing directory counts as 0. Otherwise the file lengths in this folder are
            // summed, and each subfolder adds its own total. Example: files of 100 and 50 bytes
            // plus a subfolder holding 30 bytes give 180.
            if (!Directory.Exists(dirPath))
                return 0;
            long len = 0;
            DirectoryInfo di = new DirectoryInfo(dirPath);
            foreach (FileInfo fi in di.GetFiles())
            {
                len += fi.Length;
            }
            DirectoryInfo[] dis = di.GetDirectories();
            if (dis.Length > 0)
            {
                for (int i = 0; i < dis.Length; i++)
                {
                    len += GetDirectorySize(dis[i].FullName);
                }
            }
            return len;
        }

        /// <summary>
        /// 删除指定目录下的文件
        /// </summary>
        /// <param name="directory"></param>
        public static void DeleteAllFiles(string directory)
        {
            // Only files directly in the folder are removed, not subfolders. Inside Utility, the
            // name File binds to the nested Utility.File class, so this calls its Delete, which
            // clears read-only flags first.
            string[] files = Directory.GetFiles(directory);
            foreach (var item in files)
            {
                File.Delete(item);
            }
        }
        #endregion
        #endregion
        #region 字符串操作
        private static List<string> CompareList(string s)
        {
            var list = new List<string>();
            // Splits a name into runs of letters and underscores and runs of digits. Any other
            // character only separates runs. Example: "Axis_2-10" gives ["Axis_", "2", "10"].
            MatchCollection mc = Regex.Matches(s, "([a-zA-Z_]+|[0-9]+)");

            foreach (Match item in mc)
            {
                list.Add(item.Value);
            }
            return list;
        }
        /// <summary>
        /// Natural-order comparison for use as a sort delegate. Runs are compared pairwise, digit
        /// runs as numbers and others as strings, and the first difference decides. Example:
        /// "file9" vs "file10" compares 9 with 10 and returns a negative value, so file9 sorts
        /// first. When all shared runs are equal, the name with fewer runs sorts first.
        /// </summary>
        public static int CompareNameDelegate(string a, string b)
        {
            var aList = CompareList(a);
            var bList = CompareList(b);
            var minCount = Math.Min(aList.Count, bList.Count);
            for (int i = 0; i < minCount; i++)
            {
                int a1, b1;
                int res;
                // Both runs must parse as int for a numeric comparison. A digit run too long for
                // int falls back to string comparison.
                if (int.TryParse(aList[i], out a1) && int.TryParse(bList[i], out b1))
                {
                    res = a1.CompareTo(b1);
                }
                else
                {
                    // String.CompareTo uses the current culture's ordering.
                    res = aList[i].CompareTo(bList[i]); ;
                }

                if (res != 0)
                {
                    return res;
                }


            }
            return aList.Count.CompareTo(bList.Count);
        }




        /// <summary>
        /// Invoke、跨线程调用
        /// </summary>
        /// <param name="act"></param>
        public static void Invoke(MethodInvoker act)
        {
            // On a background thread, such as a thread-pool thread, act is handed to the first
            // open form's thread with the synchronous Control.Invoke, so at least one form must be
            // open. Any other thread runs act directly.
            if (Thread.CurrentThread.IsBackground)
            {
                Form mForm = Application.OpenForms[0];
                mForm.Invoke(new EventHandler((Object o, EventArgs e) =>
                {
                    act();

                }));
            }
            else
            {
                act();
            }


        }

        public static object GetSelectCombVal(ComboBox comb)
        {
            // Returns the ItemStruct Value of the selected item, the selected index for other item
            // types, or 0 when nothing is selected.
            if (comb.SelectedIndex != -1)
            {
                if (comb.Items[comb.SelectedIndex] is ItemStruct)
                {
                    return ((ItemStruct)comb.Items[comb.SelectedIndex]).Value;
                }
                return comb.SelectedIndex;
            }
            return 0;
        }

        /// <summary>
        /// 在下拉框中根据值查找名称
        /// </summary>
        /// <param name="comb"></param>
        /// <param name="o"></param>
        /// <returns></returns>
        public static string GetComboxName(ComboBox comb, object o)
        {
            // Every item is cast to ItemStruct. Returns the name of the first item whose Value
            // matches o, or null when none match, which lets InitDG fall back to the raw value.
            for (int i = 0; i < comb.Items.Count; i++)
            {
                ItemStruct lst = (ItemStruct)comb.Items[i];
                //判断val是不是相等
                if (CheckObjectEqual(lst.Value, o))
                {
                    return lst.Name;
                }
            }
            return null;
        }
        /// <summary>
        /// 检查2个object实例是否相等 （忽略前后空格）
        /// </summary>
        /// <param name="o1"></param>
        /// <param name="o2"></param>
        /// <returns></returns>
        private static bool CheckObjectEqual(object o1, object o2)
        {
            // When o2 is a string, only the trimmed text is compared, and the method returns
            // there. So " 3 " matches 3, but "3.0" does not, because the numeric step is never
            // reached.
            if (o2.GetType().ToString() == "System.String")
            {
                if (o1.ToString().Trim() == o2.ToString().Trim())
                {
                    return true;
                }
                return false;
            }
            else
            {
                #region 非空距比较
                // For a non-string o2, Equals is tried first. If it fails, both values are parsed
                // as doubles, so int 5 and double 5.0 compare equal. A parse failure is swallowed
                // and counts as not equal.
                if (o1.Equals(o2))
                {
                    return true;
                }
                #endregion
            }
            try
            {
                double d1 = double.Parse(o1.ToString());
                double d2 = double.Parse(o2.ToString());
                if (d1 == d2)
                {
                    return true;
                }
            }
            catch (Exception)
            {

            }
            return false;
        }


        #endregion
        #region 文件及文件夹
        /// <summary>
        /// Nested helper class. Within Utility the name File refers to it, so System.IO.File is
        /// written out in full wherever the framework class is meant.
        /// </summary>
        public static class File
        {
            #region 文件

            /// <summary>
            /// A path that does not exist reports false rather than throwing.
            /// </summary>
            public static bool IsReadOnly(string path)
            {
                if (System.IO.File.Exists(path))
                {
                    FileInfo f = new FileInfo(path);
                    return f.IsReadOnly;
                }
                return false;
            }

            public static void RemoveReadOnly(string path)
            {
                if (System.IO.File.Exists(path))
                {
                    FileInfo f = new FileInfo(path);
                    if (f.IsReadOnly)
                    {
                        f.IsReadOnly = false;
                    }
                }
            }


            /// <summary>
            /// 删除指定目录下所有文件后缀名为extName的文件
            /// extName 不包含 '.'
            /// </summary>
            /// <param name="targetDir"></param>
            /// <param name="extName"></param>
            public static void DeleteAll(string targetDir, string extName)
            {
                // GetAllFiles lists only files directly inside targetDir, so subfolders are not
                // searched. Each match has its read-only flag cleared before deletion. extName is
                // compared without its dot and ignoring case, and "*" matches every file.
                List<string> lst = new List<string>();
                GetAllFiles(new string[] { targetDir }, lst, extName);
                foreach (var item in lst)
                {
                    FileInfo f = new FileInfo(item);
                    if (f.IsReadOnly)
                    {
                        f.IsReadOnly = false;
                    }
                    System.IO.File.Delete(f.FullName);
                }
            }

            /// <summary>
            /// 删除文件
            /// </summary>
            /// <param name="targetDir"></param>
            /// <param name="isRecursion">是否含子包</param>
            public static void DeleteAll(string targetDir, bool isRecursion)
            {
                // Deletes through Delete, which clears read-only flags. The folders themselves are
                // left in place.
                ForEach(targetDir, isRecursion, fileName =>
                {
                    Delete(fileName);
                });
            }

            /// <summary>
            /// 查找指定目录下
            /// </summary>
            /// <param name="targetDir"></param>
            /// <param name="isRecursion"></param>
            /// <param name="func"></param>
            /// <returns></returns>
            public static string Find(string targetDir, bool isRecursion, Func<string, bool> func)
            {
                // Searches depth-first: the files of this folder are tested before any subfolder,
                // and the first path the predicate accepts is returned. "" means no match.
                foreach (var item in System.IO.Directory.GetFiles(targetDir))
                {
                    if (func(item))
                        return item;
                }
                if (isRecursion)
                {

                    foreach (var item in System.IO.Directory.GetDirectories(targetDir))
                    {
                        var rest = Find(item, isRecursion, func);
                        if (!rest.Equals(string.Empty))
                            return rest;
                    }
                }
                return "";

            }


            /// <summary>
            /// 遍历文件，
            /// </summary>
            /// <param name="targetDir"></param>
            /// <param name="isRecursion"></param>
            /// <param name="act"></param>
            public static void ForEach(string targetDir, bool isRecursion, Action<string> act)
            {
                // Calls act for each file in this folder, then, when isRecursion is set, for each
                // subfolder in turn. Folders themselves are never passed to act.
                foreach (var item in System.IO.Directory.GetFiles(targetDir))
                {
                    act(item);
                }
                if (isRecursion)
                {

                    foreach (var item in System.IO.Directory.GetDirectories(targetDir))
                    {
                        ForEach(item, isRecursion, act);
                    }
                }
            }


            /// <summary>
            /// 获取指定目录下所有指定扩展名的文件 
            /// ExtendName 要求不带'.'标识符
            /// </summary>
            /// <param name="InFileNames"></param>
            /// <param name="OutFileNames"></param>
            /// <param name="ExtendName"></param>
            public static void GetAllFiles(string[] InFileNames, List<string> OutFileNames, string ExtendName)
            {
                // Null and empty entries are skipped. A directory contributes only its own files,
                // because the recursive call receives files, not subfolders. Example: ExtendName
                // "txt" accepts "Log.TXT", since ".TXT" loses its dot and both sides are lowered.
                // A file with no extension matches only when ExtendName is "*".
                foreach (string file in InFileNames)
                {
                    if (file == null || file == "")
                        continue;
                    //是不是文件夹
                    if (!Directory.Exists(file))
                    {
                        if (System.IO.File.Exists(file))
                        {
                            if (ExtendName == "*")
                            {
                                OutFileNames.Add(file);
                            }
                            else
                            {
                                string ext = Path.GetExtension(file);
                                if (ext.Length > 0 && ext.Substring(1).ToLower() == ExtendName.ToLower())
                                {
                                    OutFileNames.Add(file);
                                }
                            }
                        }
                    }
                    else
                    {
                        string[] fileNames = Directory.GetFiles(file);
                        GetAllFiles(fileNames, OutFileNames, ExtendName);
                    }
                }
            }

            #endregion
            #region 文件夹
            /// <summary>
            /// 删除以及所有子文件
            /// </summary>
            /// <param name="targetDir"></param>
            public static void DeleteDirecory(string targetDir)
            {
                // Files are deleted first with their read-only flags cleared, so the recursive
                // Directory.Delete that follows is not stopped by read-only files.
                Utility.File.DeleteAll(targetDir, true);
                Directory.Delete(targetDir, true);
            }



            public static void Delete(string FilePath)
            {
                // A missing file is ignored. A read-only file is made writable first, so Delete
                // can remove it.
                FileInfo f = new FileInfo(FilePath);
                if (f.Exists)
                {
                    if (f.IsReadOnly)
                    {
                        f.IsReadOnly = false;
                    }
                    f.Delete();
                }
            }


            #endregion
        }
        #endregion


    }
}
