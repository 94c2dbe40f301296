/*
 * Lets the user set the servo's rigidity level, parameter P0-04, on a chart of bars that grow 5%
 * taller per step and shade from green through orange to red, and shows P2-49 in the up list and
 * P1-00, P1-01, P1-02 and P2-35 in the down list. InitData hooks ParamsLoaded and runs
 * ReLoadParams, which reads P0-04's range and value, then on the UI thread rebuilds both lists,
 * GroupEnabled and the chart. Setting RigidRating writes the level to the servo and redraws.
 * InitEvents and DisposeEvents hook ParamsChanged so changed list parameters are reread.
 */
using CommunityToolkit.Mvvm.Input;
using CustomView;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Tools;
using Servo.Project.Utility;
using ServoView;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Servo.ViewModel.HarmoniousConfig
{
    public class RigidSelectViewModel : BaseViewModel
    {
        #region Instance Field
        private string _tip;
        /// <summary>
        /// Bar and brush count: 41 until ReLoadParams sets it to P0-04's Max minus Min, and reset
        /// to 41 by InternalInit when that is zero or less.
        /// </summary>
        private int _count = 41;
        /// <summary>
        /// While true, a rating change shows the tip first; the dialog's result replaces it, and
        /// InternalInit sets it back to true.
        /// </summary>
        private bool _rigidTipShow = true;
        private int _rigidRating;
        private int _rigidRatingMax;
        private int _rigidRatingMin;
        private bool _isEditable;
        private bool _groupEnabled;
        private ServoParaVal _rigidLevel = new("P0-04");
        private ObservableCollection<RealParaItem> _ups = [];
        private ObservableCollection<RealParaItem> _downs = [];
        /// <summary>
        /// Bar i uses _useGigidColors[i] below RigidRating and _unUseGigidColors[i] otherwise;
        /// InitBrushLists keeps both exactly _count long.
        /// </summary>
        private readonly List<Brush> _useGigidColors = [];
        private readonly List<Brush> _unUseGigidColors = [];
        private ServoParaVal _val = new("P2-49");
        /// <summary>
        /// Only the serial numbers are used; values are read fresh through GetParamsByName.
        /// </summary>
        private List<ServoParaVal> _vals = [new("P1-00"), new("P1-01"), new("P1-02"), new("P2-35"),];
        #endregion

        #region Properties
        /// <summary>
        /// Every assignment, including from a bound control, writes P0-04 through UpdateRigidValue;
        /// code mirroring the device value sets _rigidRating directly instead.
        /// </summary>
        public int RigidRating
        {
            get => this._rigidRating;
            set
            {
                this._rigidRating = value;
                this.RaisePropertyChanged(nameof(this.RigidRating));
                this.UpdateRigidValue();
            }
        }

        public int RigidRatingMax
        {
            get => this._rigidRatingMax;
            set
            {
                this._rigidRatingMax = value;
                this.RaisePropertyChanged(nameof(this.RigidRatingMax));
            }
        }

        public int RigidRatingMin
        {
            get => this._rigidRatingMin;
            set
            {
                this._rigidRatingMin = value;
                this.RaisePropertyChanged(nameof(this.RigidRatingMin));
            }
        }

        public bool GroupEnabled
        {
            get => this._groupEnabled;
            set
            {
                this._groupEnabled = value;
                this.RaisePropertyChanged(nameof(this.GroupEnabled));
            }
        }

        public bool IsEditable
        {
            get => this._isEditable;
            set
            {
                this._isEditable = value;
                this.RaisePropertyChanged(nameof(this.IsEditable));
            }
        }

        public ObservableCollection<RectItem> LineItems { get; set; } = [];

        public ObservableCollection<RealParaItem> UpParameters
        {
            get => this._ups;
            set
            {
                this._ups = value;
                this.RaisePropertyChanged(nameof(this.UpParameters));
            }
        }

        public ObservableCollection<RealParaItem> DownParameters
        {
            get => this._downs;
            set
            {
                this._downs = value;
                this.RaisePropertyChanged(nameof(this.DownParameters));
            }
        }

        /// <summary>
        /// Each read builds a new RelayCommand; both write commands write both lists.
        /// </summary>
        public ICommand WriteUpParamsCommand => new RelayCommand(this.WriteUp);
        public ICommand WriteDownParamsCommand => new RelayCommand(this.WriteDown);
        public ICommand EditEnableCommand => new RelayCommand(this.EditEnable);
        #endregion

        public RigidSelectViewModel()
        {
            this.InitText();
            LanguageManager.Instance.LanguageChanged += this.Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object sender, EventArgs e) => this.InitText();

        /// <summary>
        /// 初始化刚性选定界面的提示文字。
        /// </summary>
        private void InitText()
        {
            this._tip = LanguageManager.Instance.GetResoucesString("刚性等级可实时修改，但停机生效；建议电机不旋转时修改，") + "\r\n" +
                        LanguageManager.Instance.GetResoucesString("防止电机运行中刚性等级设置过大，停机时产生振动。");
        }

        /// <summary>
        /// Serves as the ParamsLoaded handler and as InitData's first load, which passes nulls.
        /// Returns early with no project or a null read, keeping the previous range and count.
        /// Example: Min 1 and Max 20 give a 1 to 20 range and 19 bars.
        /// </summary>
        private void ReLoadParams(object s, EventArgs e)
        {
            if (ProjectManager.Instance.CurrentProject == null) return;

            var param = ProjectManager.Instance.CurrentProject.Read(this._rigidLevel);
            if (param == null) return;
            this.RigidRatingMax = (int)param.Max;
            this.RigidRatingMin = (int)param.Min;
            this._count = (int)param.Max - (int)param.Min;
            // Sets the field and raises the change by hand so the setter's write-back and tip
            // dialog skip a value just read from the servo.
            this._rigidRating = (int)ParamReader.ReadDoubleVal(param);
            this.RaisePropertyChanged(nameof(this.RigidRating));

            // The rebuild touches bound collections, so it runs through the dispatcher; skipped
            // with no Application.
            Application.Current?.Dispatcher.Invoke(this.RefreshParameters);
        }

        /// <summary>
        /// Runs on the UI thread and returns when no serial numbers changed. Rebuilds the up list
        /// if P2-49 changed and the whole down list if any of its serial numbers did, taking the
        /// first result GetParamsByName returns for each.
        /// </summary>
        private void UpdateParams(object sender, ListEventArgs e)
        {
            Application.Current?.Dispatcher.Invoke(() =>
              {
                  if (e == null || e.Values?.Count == 0) return;

                  if (e.Values.Contains(this._val.SerialNumber))
                  {
                      this.UpParameters.Clear();
                      this.UpParameters.Add(ProjectManager.Instance.CurrentProject.GetParamsByName(new() { _val.SerialNumber }, true)[0]);
                      this.RaisePropertyChanged(nameof(this.UpParameters));
                  }
                  if (this.DownParameters.Any(x => e.Values.Contains(x.SerialNumber)))
                  {
                      this.DownParameters.Clear();
                      this._vals.ForEach(x =>
                      {
                          this.DownParameters.Add(
                              ProjectManager.Instance.CurrentProject.GetParamsByName(new() { x.SerialNumber }, true)[0]);
                      });
                      this.RaisePropertyChanged(nameof(this.DownParameters));
                  }
              });
        }

        /// <summary>
        /// InternalInit runs afterwards so the chart is drawn with the default or read range even
        /// when ReLoadParams returned early.
        /// </summary>
        public void InitData()
        {
            ServoEvents.ParamsLoaded += ReLoadParams;
            ReLoadParams(null, null);
            InternalInit();
        }

        /// <summary>
        /// Falls back to 41 bars over 0 to 41 when no positive count is known, re-arms the tip,
        /// leaves edit mode, and builds brushes before InitView indexes them.
        /// </summary>
        private void InternalInit()
        {
            if (this._count <= 0)
            {
                this._count = 41;
                this.RigidRatingMax = 41;
                this.RigidRatingMin = 0;
            }
            this._rigidTipShow = true;
            this.IsEditable = false;
            InitBrushLists();

            this.InitView();
        }

        /// <summary>
        /// Removes only the ParamsLoaded handler; ParamsChanged is removed by DisposeEvents.
        /// </summary>
        public void DisposeData() => ServoEvents.ParamsLoaded -= ReLoadParams;

        /// <summary>
        /// Since l2 cancels midIndex, height is 200 × 1.05^(i − _count): with 41 bars the first is
        /// about 27.1 and the last about 190.5. Needs brush lists built for the current _count.
        /// </summary>
        public void InitView()
        {
            this.LineItems.Clear();
            int midIndex = this._count / 2;
            double l2 = 200 / Math.Pow(1.05, this._count - midIndex);
            int width = 12;
            for (int i = 0; i < this._count; i++)
            {
                Brush brush = i < this.RigidRating ? this._useGigidColors[i] : this._unUseGigidColors[i];
                double height = Math.Pow(1.05, i - midIndex) * l2;
                this.LineItems.Add(new RectItem() { BrushFill = brush, PathRect = new Rect(0, 0, width, height) });
            }
            this.RaisePropertyChanged(nameof(this.LineItems));
        }

        #region Mothed
        /// <summary>
        /// 更新写入刚性值至伺服。
        /// </summary>
        private void UpdateRigidValue()
        {
            if (this._rigidTipShow)
            {
                // The return value becomes the flag, so a false result stops the tip until
                // InternalInit re-arms it.
                this._rigidTipShow = Message.ShowChkTip(this._tip, LanguageManager.Instance.GetResoucesString("继续显示"), true);
            }

            // Writes the level, leaves edit mode and redraws so bars below the new rating take the
            // strong colors.
            this._rigidLevel.SetValue(this.RigidRating);
            ProjectManager.Instance.CurrentProject.WriteSingle(this._rigidLevel, true);
            this.IsEditable = false;
            this.InitView();
        }

        /// <summary>
        /// 初始化渐变颜色。
        /// </summary>
        private void InitBrushLists()
        {
            this._useGigidColors.Clear();
            this._unUseGigidColors.Clear();

            // 定义6种颜色
            System.Windows.Media.Color green = ColorConvertor.MediaColor(System.Drawing.Color.Green);
            System.Windows.Media.Color orange = ColorConvertor.MediaColor(System.Drawing.Color.Orange);
            System.Windows.Media.Color red = ColorConvertor.MediaColor(System.Drawing.Color.Red);
            System.Windows.Media.Color lightGreen = ColorConvertor.MediaColor(System.Drawing.Color.LightGreen);
            System.Windows.Media.Color lightOrange = ColorConvertor.MediaColor(System.Drawing.Color.LightYellow);
            System.Windows.Media.Color lightRed = ColorConvertor.MediaColor(System.Drawing.Color.LightPink);

            // Bars up to midPoint blend by i/midPoint, those above by (i − midPoint)/midPoint; the
            // light list runs light green, light yellow, light pink. Example with 41: midPoint 20,
            // bar 10 is halfway from green to orange, bar 20 orange, bar 40 red; with 40 bars the
            // last stops at 19/20 toward red.
            int midPoint = this._count / 2;

            // 计算绿色到橙色渐变的颜色差值
            int deltaRToCenter = orange.R - green.R;
            int deltaGToCenter = orange.G - green.G;
            int deltaBToCenter = orange.B - green.B;

            // 计算橙色到红色渐变的颜色差值
            int deltaROffCenter = red.R - orange.R;
            int deltaGOffCenter = red.G - orange.G;
            int deltaBOffCenter = red.B - orange.B;

            // 计算浅绿色到浅黄色渐变的颜色差值
            int deltaRToCenter2 = lightOrange.R - lightGreen.R;
            int deltaGToCenter2 = lightOrange.G - lightGreen.G;
            int deltaBToCenter2 = lightOrange.B - lightGreen.B;

            // 计算浅黄色到浅粉色渐变的颜色差值
            int deltaROffCenter2 = lightRed.R - lightOrange.R;
            int deltaGOffCenter2 = lightRed.G - lightOrange.G;
            int deltaBOffCenter2 = lightRed.B - lightOrange.B;

            // 生成颜色画笔并将它们添加到画笔列表中
            for (int i = 0; i < this._count; i++)
            {
                SolidColorBrush brush;
                SolidColorBrush brush2;
                if (i <= midPoint)
                {
                    brush = new(ColorConvertor.MediaFromArgb(
                        green.R + (int)((double)i / midPoint * deltaRToCenter),
                        green.G + (int)((double)i / midPoint * deltaGToCenter),
                        green.B + (int)((double)i / midPoint * deltaBToCenter)
                    ));
                    brush2 = new(ColorConvertor.MediaFromArgb(
                        lightGreen.R + (int)((double)i / midPoint * deltaRToCenter2),
                        lightGreen.G + (int)((double)i / midPoint * deltaGToCenter2),
                        lightGreen.B + (int)((double)i / midPoint * deltaBToCenter2)
                    ));
                }
                else
                {
                    brush = new(ColorConvertor.MediaFromArgb(
                        orange.R + (int)((double)(i - midPoint) / midPoint * deltaROffCenter),
                        orange.G + (int)((double)(i - midPoint) / midPoint * deltaGOffCenter),
                        orange.B + (int)((double)(i - midPoint) / midPoint * deltaBOffCenter)
                    ));

                    brush2 = new(ColorConvertor.MediaFromArgb(
                         lightOrange.R + (int)((double)(i - midPoint) / midPoint * deltaROffCenter2),
                         lightOrange.G + (int)((double)(i - midPoint) / midPoint * deltaGOffCenter2),
                         lightOrange.B + (int)((double)(i - midPoint) / midPoint * deltaBOffCenter2)
                     ));
                }

                this._useGigidColors.Add(brush);
                this._unUseGigidColors.Add(brush2);
            }
        }

        /// <summary>
        /// Only an exact true result proceeds, so Cancel or null writes nothing; then writes the up
        /// list, the down list, and reports success.
        /// </summary>
        private void WriteUp()
        {
            var showMsg = Message.Show(LanguageManager.Instance.GetResoucesString("确认将参数写入伺服？"),
                "", System.Windows.MessageBoxButton.OKCancel);

            if (showMsg != true)
                return;

            ProjectManager.Instance.CurrentProject.WriteParams(this._ups.ToList());
            ProjectManager.Instance.CurrentProject.WriteParams(this._downs.ToList());
            Message.Show(LanguageManager.Instance.GetResoucesString("参数写入成功！"));
        }

        /// <summary>
        /// Same steps as WriteUp, writing both lists.
        /// </summary>
        private void WriteDown()
        {
            var showMsg = Message.Show(LanguageManager.Instance.GetResoucesString("确认将参数写入伺服？"),
                "", System.Windows.MessageBoxButton.OKCancel);

            if (showMsg != true)
                return;

            ProjectManager.Instance.CurrentProject.WriteParams(this._ups.ToList());
            ProjectManager.Instance.CurrentProject.WriteParams(this._downs.ToList());
            Message.Show(LanguageManager.Instance.GetResoucesString("参数写入成功！"));
        }

        /// <summary>
        /// Toggles edit mode; UpdateRigidValue and InternalInit switch it off.
        /// </summary>
        private void EditEnable() => this.IsEditable = !this.IsEditable;

        public void InitEvents()
        {
            ServoEvents.ParamsChanged += this.UpdateParams;
        }

        public void DisposeEvents()
        {
            ServoEvents.ParamsChanged -= this.UpdateParams;
        }

        #endregion

        /// <summary>
        /// Rebuilds both lists from fresh reads, enables the group only when the project is running
        /// with parameters loaded, then redraws through InternalInit.
        /// </summary>
        private void RefreshParameters()
        {// 刷新参数
            this.UpParameters.Clear();
            this.DownParameters.Clear();
            this.UpParameters.Add(ProjectManager.Instance.CurrentProject.GetParamsByName(new() { this._val.SerialNumber }, true)[0]);
            this._vals.ForEach(this.AddDownParameter);
            this.GroupEnabled = ProjectManager.Instance.CurrentProject?.IsRunning == true &&
                ProjectManager.Instance.CurrentProject?.ParamsLoaded == true;
            this.InternalInit();
        }

        private void AddDownParameter(ServoParaVal x)
        {
            this.DownParameters.Add(ProjectManager.Instance.CurrentProject.GetParamsByName(new() { x.SerialNumber }, true)[0]);
        }
    }

    /// <summary>
    /// Fill and size of one chart bar, a rectangle at the origin 12 wide and as tall as InitView
    /// computes.
    /// </summary>
    public class RectItem
    {
        public Brush BrushFill { get; set; }
        public Rect PathRect { get; set; }
    }
}
