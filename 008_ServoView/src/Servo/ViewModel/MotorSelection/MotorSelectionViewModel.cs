/*
 * Keeps an ordered chain of motor parts for the current project and the editable grid rows for
 * whichever part is selected. SelectedImages holds the project's parts, normally followed by one
 * add placeholder. Parts holds the grid rows built by ChoosePic for the entry at
 * SelectedImageIndex. Init loads the chain from MotorProject.CurProject. New, Del, Cut, Copy and
 * Insert edit it, with CheckAllowLink keeping rotary and linear parts joined in a valid order.
 * Grid edits come back through the static MotorGridInfos.ValueChanged event, and SetPartInfos
 * writes the chain back to the project without the placeholder.
 */
using MotorSelection;
using MotorSelection.Definition.Class;
using MotorSelection.Definition.Enum;
using Servo.ViewModel;
using ServoView;
using ServoView.View.MotorSelection;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using System.Windows;
using System.Windows.Input;
using System.Text.RegularExpressions;
using System.Linq;
using System.Globalization;
using CommunityToolkit.Mvvm.Input;
using Servo.BaseTool;

namespace Servo.ViewModel.MotorSelection
{
    public class MotorSelectionViewModel : BaseViewModel
    {
        #region 使用变量
        /// <summary>
        /// Placeholder tile at the end of the chain; selecting it through CheckSelected opens New.
        /// It is built once in the constructor with the add images.
        /// </summary>
        private PartInfo _addPart = null;
        /// <summary>
        /// Set by Copy (the selected object) or Cut (the removed object); Insert clones it each
        /// time, so one copy can be inserted repeatedly.
        /// </summary>
        private PartInfo _copyedPart = null;
        /// <summary>
        /// Localized suffix appended after an operation-specific prefix in the link error messages
        /// of Del, Cut and Insert.
        /// </summary>
        private string _errInfo = LanguageManager.Instance.GetResoucesString("无法进行连结");
        /// <summary>
        /// -1 means nothing is selected; New and GetAllowType treat it the same as selecting the
        /// placeholder.
        /// </summary>
        private int _selImageIndex = -1;
        #endregion

        #region 属性成员
        public ObservableCollection<PartInfo> SelectedImages { get; set; } = new();
        public ObservableCollection<MotorGridInfos> Parts { get; set; } = new();

        /// <summary>
        /// New writes _selImageIndex directly and raises the notification itself, while the other
        /// methods go through this setter.
        /// </summary>
        public int SelectedImageIndex
        {
            get { return _selImageIndex; }
            set
            {
                _selImageIndex = value;
                RaisePropertyChanged("SelectedImageIndex");
            }
        }
        #endregion

        #region 构造 & 建构
        /// <summary>
        /// 建构
        /// </summary>
        public MotorSelectionViewModel()
        {
            _addPart = new();
            _addPart.PicFilePath = MotorUtility.GetBrush(MotorUtility.AddImage);
            _addPart.PicSelectedFilePath = MotorUtility.GetBrush(MotorUtility.AddOnImage);

            Init();

            // The event is static, so this handler reacts to any MotorGridInfos row. ChoosePic
            // turns SetEvent off while it rebuilds rows, so building the grid does not re-enter
            // here. A change to the remark row is stored in the part's Comment. Every change then
            // recalculates the selected part and rebuilds the grid, so the read-only computed rows
            // show the new values.
            MotorGridInfos.ValueChanged += (s, e) => {
                // 必須使用UI Dispatcher進行計算，否則會使ItemsControl出現錯誤
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (s is not MotorGridInfos motorGrid)
                    {
                        return;
                    }

                    if (motorGrid.Name == LanguageManager.Instance.GetResoucesString("备注"))
                    {
                        SelectedImages[SelectedImageIndex].Component.Comment = motorGrid.Value;
                    }

                    SelectedImages[SelectedImageIndex].CalculationFormula();

                    ChoosePic();
                });
            };
        }
        #endregion

        #region 命令 & 事件處理

        #region NewCommand 命令
        // 新規按下
        public ICommand NewCommand => new RelayCommand(New);
        #endregion

        #region DelCommand 命令
        /// <summary>
        /// 刪除
        /// </summary>
        public ICommand DelCommand => new RelayCommand(Del);
        #endregion

        #region CutCommand 命令
        /// <summary>
        /// 剪下
        /// </summary>
        public ICommand CutCommand => new RelayCommand(Cut);
        #endregion

        #region CopyCommand 命令
        /// <summary>
        /// 複製
        /// </summary>
        public ICommand CopyCommand => new RelayCommand(Copy);
        #endregion

        #region InsertCommand 命令
        /// <summary>
        /// 插入
        /// </summary>
        public ICommand InsertCommand => new RelayCommand(Insert);
        #endregion
        #endregion

        #region 公開函式
        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // Picture paths and Calculation are refreshed from the DataInteraction.PartsInfoList
            // entry at each part's Component.Num, and the project's own PartInfo objects are then
            // added.
            SelectedImages.Clear();

            MotorProject.CurProject.PartInfos.ForEach(x => {
                x.PicFilePath = DataInteraction.PartsInfoList[x.Component.Num].PicFilePath;
                x.PicSelectedFilePath = DataInteraction.PartsInfoList[x.Component.Num].PicSelectedFilePath;
                x.Calculation = DataInteraction.PartsInfoList[x.Component.Num].Calculation;
                SelectedImages.Add(x);
            });

            // The placeholder is added for up to 20 parts. For example, 20 parts give 21 entries,
            // and 15 parts give 16.
            if (SelectedImages.Count < 21)//最多连结20个部件
            {
                SelectedImages.Add(_addPart);
            }

            RaisePropertyChanged("SelectedImages");
        }

        /// <summary>
        /// 確認選取以及新規
        /// </summary>
        public void CheckSelected()
        {
            // Selecting the last entry, normally the placeholder, starts New instead of showing
            // its grid.
            if (SelectedImageIndex == SelectedImages.Count - 1)
            {
                New();
                return;
            }

            ChoosePic();
        }
        #endregion

        #region 私有函式
        private void New()
        {
            // 21 entries means 20 parts plus the placeholder.
            if (SelectedImages.Count == 21)//最多连结20个部件
            {
                MotorUtility.ShowInfoMsg(LanguageManager.Instance.GetResoucesString("部件连结已达到最大20个部件，无法添加"));
                return;
            }

            // The dialog offers only the types GetAllowType allows after the current position.
            ComponentSelection sel = new(GetAllowType());
            if (sel.ShowDialogWithOwner() == true && sel.SelectedInfo != null)
            {
                PartInfo p = sel.SelectedInfo.DeepClone();
                // ChangeName gives the new part the next free number among parts with the same
                // Component.Num.
                ChangeName(p);
                // New parts go right after the selected part, or just before the add placeholder
                // when no real part is selected, and selection moves to the new part.
                int index = _selImageIndex == -1 || _selImageIndex >= SelectedImages.Count - 1 ? SelectedImages.Count - 2 : _selImageIndex;
                // Example: with three parts plus the placeholder (Count 4) and nothing selected,
                // index is 2, so the part goes to position 3 and the placeholder moves to 4.
                SelectedImages.Insert(index + 1, p);
                RaisePropertyChanged("SelectedImages");
                _selImageIndex = index + 1;
                RaisePropertyChanged("SelectedImageIndex");
                ChoosePic();
                MotorProject.IsChange = true;
            }
        }

        private void Del()
        {
            // Index 0 (the first part) and the placeholder cannot be deleted.
            if (SelectedImageIndex < 1 || SelectedImageIndex >= SelectedImages.Count - 1)
            {
                return;
            }

            // Removing the last real part needs no check, because only the placeholder follows it.
            if (SelectedImageIndex != SelectedImages.Count - 2)//刪除非最後一個連結時，需檢測是否需要給行參數
            {
                // The part before the removed one must accept the part after it, and index 0
                // counts as Rotate here. For example, deleting a part between a LinearLoad and a
                // Rotate is refused, since CheckAllowLink(LinearLoad, Rotate) is false.
                PartType lastType = SelectedImageIndex - 1 == 0 ? PartType.Rotate : SelectedImages[SelectedImageIndex - 1].Component.Type;
                PartType nextType = SelectedImages[SelectedImageIndex + 1].Component.Type;
                if (!CheckAllowLink(lastType, nextType))
                {
                    MotorUtility.ShowErrMsg(LanguageManager.Instance.GetResoucesString("删除后，") + _errInfo);
                    return;
                }
            }

            SelectedImages.RemoveAt(SelectedImageIndex);
            RaisePropertyChanged("SelectedImages");
            // Selection moves to the previous part. For example, deleting index 3 selects 2, and
            // deleting the last real part selects the new last real part.
            SelectedImageIndex = SelectedImageIndex < 1 || SelectedImageIndex >= SelectedImages.Count - 1 ? SelectedImages.Count - 2 : SelectedImageIndex - 1;
            ChoosePic();
            MotorProject.IsChange = true;
        }

        private void Cut()
        {
            if (SelectedImageIndex < 1 || SelectedImageIndex >= SelectedImages.Count - 1)
            {
                return;
            }

            if (SelectedImageIndex != SelectedImages.Count - 2)//剪下非最後一個連結時，需檢測是否需要給行參數
            {
                PartType lastType = SelectedImageIndex - 1 == 0 ? PartType.Rotate : SelectedImages[SelectedImageIndex - 1].Component.Type;
                PartType nextType = SelectedImages[SelectedImageIndex + 1].Component.Type;
                if (!CheckAllowLink(lastType, nextType))
                {
                    MotorUtility.ShowErrMsg(LanguageManager.Instance.GetResoucesString("剪切后，") + _errInfo);
                    return;
                }
            }

            // The removed object itself is kept for Insert, so cutting and inserting moves that
            // part.
            _copyedPart = SelectedImages[SelectedImageIndex];
            SelectedImages.RemoveAt(SelectedImageIndex);
            RaisePropertyChanged("SelectedImages");
            SelectedImageIndex = SelectedImageIndex < 1 || SelectedImageIndex >= SelectedImages.Count - 1 ? SelectedImages.Count - 2 : SelectedImageIndex - 1;
            ChoosePic();
            MotorProject.IsChange = true;
        }

        private void Copy()
        {
            // Unlike Del and Cut, index 0 is accepted, so the first part can be copied but not
            // removed.
            if (SelectedImageIndex < 0 || SelectedImageIndex >= SelectedImages.Count - 1)
            {
                return;
            }

            _copyedPart = SelectedImages[SelectedImageIndex];
        }

        private void Insert()
        {
            if (_copyedPart == null)
            {
                CustomView.Message.Show(LanguageManager.Instance.GetResoucesString("当前无可插入的部件"));
                return;
            }

            if (SelectedImages.Count == 21)//最多连结20个部件
            {
                MotorUtility.ShowInfoMsg(LanguageManager.Instance.GetResoucesString("部件连结已达到最大20个部件，无法添加"));
                return;
            }

            // The copy goes after the selected part, so selecting the placeholder does nothing.
            if (SelectedImageIndex < 0 || SelectedImageIndex >= SelectedImages.Count - 1)
            {
                return;
            }

            PartInfo p = _copyedPart.DeepClone();
            ChangeName(p);

            // After the last real part there is no following part, so only the join from the
            // selected part to the copy is checked.
            if (SelectedImageIndex == SelectedImages.Count - 2)//是插入最後一個連結時，需檢測是否需要給行參數
            {
                PartType type = p.Component.Type;
                PartType nextType = SelectedImages[SelectedImageIndex].Component.Type;
                if (!CheckAllowLink(nextType, type))
                {
                    MotorUtility.ShowErrMsg(LanguageManager.Instance.GetResoucesString("插入后，") + _errInfo);
                    return;
                }
            }
            else
            {
                // Both joins are checked, with index 0 treated as Rotate. For example, inserting a
                // LinearLoad between two Rotate parts fails the first join.
                PartType lastType = SelectedImageIndex == 0 ? PartType.Rotate : SelectedImages[SelectedImageIndex].Component.Type;
                PartType type = p.Component.Type;
                PartType nextType = SelectedImages[SelectedImageIndex + 1].Component.Type;
                if (!CheckAllowLink(lastType, type) || !CheckAllowLink(type, nextType))
                {
                    MotorUtility.ShowErrMsg(LanguageManager.Instance.GetResoucesString("插入后，") + _errInfo);
                    return;
                }
            }

            // No SelectedImages notification is raised here; the collection's own change events
            // cover the insert, and the setter notifies the index.
            SelectedImages.Insert(SelectedImageIndex + 1, p);
            SelectedImageIndex = SelectedImageIndex + 1;
            ChoosePic();
            MotorProject.IsChange = true;
        }

        /// <summary>
        /// 取得可選擇Link種類
        /// </summary>
        /// <returns>可選擇Link種類</returns>
        private List<ItemStruct> GetAllowType()
        {
            List<ItemStruct> allows = new();

            // Same fallback as New, so the allowed types describe what may follow the last real
            // part when nothing or the placeholder is selected.
            int index = _selImageIndex;
            if (index == -1 || index >= SelectedImages.Count - 1)
            {
                index = SelectedImages.Count - 2;
            }
            // A part on the rotary side may be followed by rotary parts. A conversion to linear
            // motion is offered only at the end of the chain, and the linear side likewise offers
            // a conversion to rotary only at the end.
            if (SelectedImages[index].Component.IsRotateType())
            {
                if (index == SelectedImages.Count - 2)//最後一個可接直線運動
                {
                    allows.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("旋转->直线运动"), PartType.RotateToLinear.ToString()));
                }
                allows.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("旋转->旋转"), PartType.Rotate.ToString()));
                allows.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("旋转负载"), PartType.RotateLoad.ToString()));
            }
            else
            {
                if (index == SelectedImages.Count - 2)//最後一個可接旋轉
                {
                    allows.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("直线运动->旋转"), PartType.LinearToRotate.ToString()));
                }
                allows.Add(new ItemStruct(LanguageManager.Instance.GetResoucesString("直线运动负载"), PartType.LinearLoad.ToString()));
            }

            return allows;
        }

        /// <summary>
        /// 選取圖片
        /// </summary>
        public void ChoosePic()
        {
            // There is nothing to show for -1 or an index past the list.
            if (SelectedImageIndex == -1 || SelectedImageIndex >= SelectedImages.Count)
            {
                return;
            }

            PartInfo p = SelectedImages[SelectedImageIndex];
            MotorGridInfos.SetEvent = false; //抑制ValueChange事件上報
            // Rows are built in order: member rows first, then one remark row, then read-only
            // computed rows.
            Parts.Clear();
            for (int i=0; i < p.Component.Members.Count; i++)
            {
                var member = p.Component.Members[i];
                Parts.Add(GenerateGridInfo(member));
            }

            // The remark row is added only when the part has members, so a part without members,
            // such as the placeholder, gets an empty grid.
            if (p.Component.Members.Count > 0 || p.Component.CalcMembers.Count > 0)
            {
                // The stored comment is passed through the resource lookup before display, and a
                // null comment shows as empty text.
                Parts.Add(new MotorGridInfos() { Name = LanguageManager.Instance.GetResoucesString("备注"), Value = p.Component.Comment != null ? LanguageManager.Instance.GetResoucesString(p.Component.Comment) : "", UnitReadOnly = true, IsValueDropDown = false, IsUnitDropDown = false });
            }

            for (int i=0; i < p.Component.CalcMembers.Count; i++)
            {
                var member = p.Component.CalcMembers[i];
                var item = GenerateGridInfo(member);
                item.ValueReadOnly = true;
                Parts.Add(item);
            }

            MotorGridInfos.SetEvent = true;//還原ValueChange事件上報
            RaisePropertyChanged("Parts");
        }

        private MotorGridInfos GenerateGridInfo(PartMember p)
        {
            // For ForceRange, Val is truncated to an index into ForceRangeStructs, so Val 2 shows
            // ForceRangeStructs[2].Name. Other values are rounded to
            // UnitProcess.FractionalPrecision and written with the invariant culture, so the
            // decimal separator is '.'.
            MotorGridInfos item = new()
            {
                Name = p.ShowName,
                Value = p.UnitType != UnitProcess.UnitType.ForceRange ? Math.Round(p.Val, UnitProcess.FractionalPrecision).ToString(CultureInfo.InvariantCulture) : MotorUtility.ForceRangeStructs[(int)p.Val].Name,
                Unit = p.Unit,
                UnitReadOnly = p.UnitType == UnitProcess.UnitType.Unitless,
                UnitType = p.UnitType,
                IsValueDropDown = p.UnitType == UnitProcess.UnitType.Density || p.UnitType == UnitProcess.UnitType.ForceRange,
                Member = p
            };
            if (item.IsValueDropDown)
            {
                List<ItemStruct> list = p.UnitType == UnitProcess.UnitType.Density ? MotorUtility.DensityStructs : MotorUtility.ForceRangeStructs;
                item.SetValues(list);
                // The selected item is matched by its StrValue against the displayed text and is
                // null when nothing matches.
                item.SelValue = list.FirstOrDefault(x => x.StrValue == item.Value);
            }

            if (!item.UnitReadOnly)
            {
                // 單位
                List<Unit> units = UnitProcess.InitNuit(item.UnitType);
                // A unit drop-down is shown only when UnitProcess returns at least one unit.
                // SelUnit is matched by name and may be null.
                if (units.Count > 0)
                {
                    item.SetUnits(units);
                    item.SelUnit = units.FirstOrDefault(x => x.Name == item.Unit);
                    item.IsUnitDropDown = true;
                }
                else
                {
                    item.IsUnitDropDown = false;
                }
            }

            return item;
        }

        /// <summary>
        /// RotateToLinear and LinearLoad end on the linear side, so the next part must be
        /// LinearLoad or LinearToRotate. Every other type ends on the rotary side and needs Rotate,
        /// RotateToLinear or RotateLoad next. For example, (Rotate, LinearLoad) is false and
        /// (RotateToLinear, LinearLoad) is true.
        /// </summary>
        private bool CheckAllowLink(PartType part1, PartType part2)
        {
            switch (part1)
            {
                case PartType.RotateToLinear:
                case PartType.LinearLoad:
                    return part2 == PartType.LinearLoad || part2 == PartType.LinearToRotate;
                default:
                    return part2 == PartType.Rotate || part2 == PartType.RotateToLinear || part2 == PartType.RotateLoad;
            }
        }

        private void ChangeName(PartInfo p)
        {
            // All digits in each same-numbered part's name are joined and parsed, and the largest
            // result is taken. For example, names "Gear1" and "Gear3" give 3, so the new part
            // becomes its name without digits plus "4".
            List<int> max = SelectedImages.Where(o => o.Component.Num == p.Component.Num)//取同類型Link
                                    .ToList().ConvertAll(item => int.Parse(Regex.Replace(item.Component.PartName, @"[^0-9]+", "")));//取最大值
            int m = 0;
            for (int i = 0; i < max.Count; i++)
            {
                if (max[i] > m)
                {
                    m = max[i];
                }
            }
            p.Component.PartName = string.Format("{0}{1}", Regex.Replace(p.Component.PartName, @"[0-9]+", ""), (m + 1).ToString());
        }
        public void SetPartInfos()
        {
            MotorProject.CurProject.PartInfos.Clear();
            // The loop stops before the last entry, the placeholder, so it is not saved. The
            // project list receives the same PartInfo objects shown here.
            for (int i = 0; i < SelectedImages.Count - 1; i++)
            {
                MotorProject.CurProject.PartInfos.Add(SelectedImages[i]);
            }
        }

        #endregion
    }
}
