/*
 * Backs a part-type picker: the constructor fills Items, and every ItemIndex assignment reloads
 * SelectedImages from the picture folder named by that item's StrValue. Each picture entry pairs a
 * normal image with a selected image. Assigning SelectedImageIndex runs ChoosePic, which takes the
 * part number from the picture's file name. ChoosePic then loads that part's component into
 * SelectedPart, PartMenu, PartName and the Parts grid rows. OnOK hands back the chosen picture
 * entry, which carries the copied component.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MotorSelection;
using MotorSelection.Definition.Class;
using MotorSelection.Definition.Enum;
using Servo.BaseTool;

namespace Servo.ViewModel.MotorSelection
{
    /// <summary>
    /// 选型零件下拉菜单
    /// </summary>
    public class ComponentSelectionViewModel : BaseViewModel
    {

        public ObservableCollection<PartInfo> SelectedImages { get; set; } = new ObservableCollection<PartInfo>();
        public ObservableCollection<ItemStruct> Items { get; set; } = new ObservableCollection<ItemStruct>();
        /// <summary>
        /// The setter has no equality check, so assigning the current index again still rebuilds
        /// the picture list and clears the image selection.
        /// </summary>
        public int ItemIndex
        {
            get => _selItemIndex;
            set
            {
                _selItemIndex = value;
                this.RaisePropertyChanged("ItemIndex");
                PartTypeChanged();
            }
        }
        /// <summary>
        /// -1 means no selection; both getters start there until the constructor or the view
        /// assigns an index.
        /// </summary>
        private int _selImageIndex = -1;
        private int _selItemIndex = -1;

        public int SelectedImageIndex
        {
            get => _selImageIndex;
            set
            {
                _selImageIndex = value;
                this.RaisePropertyChanged("SelectedImageIndex");
                ChoosePic();
            }
        }
        public PartInfo SelectedPart { get; set; }
        string _partMenu;
        public string PartMenu
        {
            get => _partMenu;
            set
            {
                _partMenu = value;
                this.RaisePropertyChanged("PartMenu");
            }
        }
        string _partName;
        public string PartName
        {
            get => _partName;
            set
            {
                _partName = value;
                this.RaisePropertyChanged("PartName");
            }
        }

        public ObservableCollection<MotorGridInfos> Parts { get; set; } = new ObservableCollection<MotorGridInfos>();
        public ComponentSelectionViewModel(System.Collections.Generic.List<ItemStruct> items)
        {
            Items.Clear();
            items.ForEach(x =>
            {
                Items.Add(x);
            }
            );
            // Assigning 0 loads the first item's pictures at once. With an empty list,
            // PartTypeChanged returns because 0 >= Count.
            ItemIndex = 0;
        }
        /// <summary>
        /// 选型零件项目更改   更改下拉列表，图片列表，备注内容
        /// </summary>
        private void PartTypeChanged()
        {
            if (ItemIndex < 0 || ItemIndex >= Items.Count)
            {
                return;
            }
            // For an item whose StrValue is "A", this is MotorUtility.PathPicture followed by
            // "\A". GetFiles throws if that folder does not exist.
            DirectoryInfo info = new DirectoryInfo(string.Format("{0}\\{1}", MotorUtility.PathPicture, Items[ItemIndex].StrValue));

            FileInfo[] files = info.GetFiles();
            SelectedImages.Clear();
            // Files are split by whether the name contains "on" anywhere. Those files become the
            // selected images, and the rest become the normal images.
            FileInfo[] first = Array.FindAll(files, (FileInfo f) => { return !f.Name.Contains("on"); });
            FileInfo[] last = Array.FindAll(files, (FileInfo f) => { return f.Name.Contains("on"); });

            // The loop runs over the normal pictures and indexes the "on" set with the same i; a
            // normal picture without a matching "on" file uses itself as the selected picture.
            for (int i = 0; i < first.Length; i++)
            {
                SelectedImages.Add(new PartInfo()
                {
                    PicFilePath = MotorUtility.GetBrush(first[i].FullName),
                    PicSelectedFilePath = MotorUtility.GetBrush(i < last.Length ? last[i].FullName : first[i].FullName)
                });
            }
            // Resetting to -1 makes ChoosePic return immediately, so SelectedPart and Parts keep
            // whatever the previous choice left in them.
            SelectedImageIndex = -1;
        }

        public void ChoosePic()
        {
            if (SelectedImageIndex == -1 || SelectedImageIndex >= SelectedImages.Count)
            {
                return;
            }
            PartInfo selectImage = SelectedImages[SelectedImageIndex];
            // Only the digits of the last "/" segment of the brush's string are kept. For example,
            // ".../part_12.png" gives "12", and "a1_2.png" gives "12" as well. int.Parse below
            // throws when no digit is left.
            string strNum = Regex.Replace(((string)(selectImage.PicFilePath).ToString().Split("/").Last()), "[^0-9]+", "");

            // The same number serves as the index into PartsInfoList and, below, as the Num looked
            // up in PartInfo.Parts.
            SelectedPart = DataInteraction.PartsInfoList[int.Parse(strNum)];

            // Copying the component onto the picture entry and calculating there is what lets OnOK
            // return an entry that carries the part's data and results.
            selectImage.Calculation = SelectedPart.Calculation;
            selectImage.Component = SelectedPart.Component;
            selectImage.CalculationFormula();

            PartMenu = Items[ItemIndex].Name;

            PartName = LanguageManager.Instance.GetResoucesString(DataInteraction.PartInfo.Parts.Find(item => item.Num == int.Parse(strNum)).PartName);

            // The static flag stays false while the rows are rebuilt and is set back to true once
            // every row has been added.
            MotorGridInfos.SetEvent = false;
            Parts.Clear();

            for (int i = 0; i < SelectedPart.Component.Members.Count; i++)
            {
                PartMember member = SelectedPart.Component.Members[i];
                // Angle-range members store an index into MotorUtility.ForceRangeStructs, so the
                // row shows that entry's name. Other values are rounded to FractionalPrecision and
                // formatted with the invariant culture. Members of the 说明 unit type get a
                // read-only unit.
                Parts.Add(new MotorGridInfos()
                {
                    Name = member.ShowName,
                    Value = member.UnitType != UnitProcess.UnitType.角度区 ? Math.Round(member.Val, UnitProcess.FractionalPrecision).ToString(System.Globalization.CultureInfo.InvariantCulture) : MotorUtility.ForceRangeStructs[(int)member.Val].Name,
                    Unit = member.Unit,
                    UnitReadOnly = member.UnitType == UnitProcess.UnitType.说明,
                });

            }
            //添加结果显示到表格并设置
            Parts.Add(new MotorGridInfos()
            {
                Name = LanguageManager.Instance.GetResoucesString("备注"),
                Value = SelectedPart.Component.Comment != null ? LanguageManager.Instance.GetResoucesString(SelectedPart.Component.Comment) : "",
                UnitReadOnly = true,
            });
            // Calculated results follow the comment row, and their values are read-only.
            for (int i = 0; i < SelectedPart.Component.CalcMembers.Count; i++)
            {
                Parts.Add(new MotorGridInfos()
                {
                    Name = SelectedPart.Component.CalcMembers[i].ShowName,
                    Value = Math.Round(SelectedPart.Component.CalcMembers[i].Val, UnitProcess.FractionalPrecision).ToString(),
                    Unit = SelectedPart.Component.CalcMembers[i].Unit,
                    UnitReadOnly = SelectedPart.Component.CalcMembers[i].UnitType == UnitProcess.UnitType.说明,
                    ValueReadOnly = true,
                });
            }
            MotorGridInfos.SetEvent = true;
            // Parts is announced as a whole after all rows are added.
            this.RaisePropertyChanged("Parts");

        }
        /// <summary>
        /// 点击确定   返回零件类型
        /// </summary>
        /// <returns></returns>
        public PartInfo OnOK()
        {
            // Returns null when no picture is selected, including right after a part-type change.
            if (SelectedImageIndex < 0 || SelectedImageIndex >= SelectedImages.Count)
            {
                return null;
            }
            return SelectedImages[SelectedImageIndex];
        }
    }
}
