/*
 * A motor-information control that shows a localized parameter table and action buttons, with a
 * MotorInfoViewModel as its DataContext. One inner element, _rotate, binds to the shared
 * WizardConnectViewModel instead. The model's event wiring follows the control's Loaded and
 * Unloaded events, while the base-class InitEvents calls the model's Init. A global
 * CenterSizeChanged event resizes grid1 to follow the center area. OriginSearchConfig is a
 * separate control that only loads its XAML.
 */
using CustomView;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Extended;
using Servo.Project.Utility;
using Servo.Resources.Properties;
using Servo.ViewModel;
using Servo.ViewModel.ParamConfig;
using ServoView.ViewModel.WizardViews;
using System.Windows;
using System.Windows.Controls;
using static CustomView.MsgBox;
using Rect = System.Windows.Rect;
using Size = System.Windows.Size;
namespace ServoView.View.ParamConfig
{
	/// <summary>
	/// MotorInfo.xaml 的交互逻辑
	/// </summary>
	public partial class MotorInfo : BaseUserCtrl
	{
		private Servo.ViewModel.ParamConfig.MotorInfoViewModel _model = null!;
		/// <summary>
		/// Read-only access to the same view model instance that serves as the DataContext.
		/// </summary>
		public Servo.ViewModel.ParamConfig.MotorInfoViewModel Model { get => _model; }
		public MotorInfo()
		{
            InitializeComponent();
            _model = new Servo.ViewModel.ParamConfig.MotorInfoViewModel();
			this.DataContext = _model;
			// Bindings under _rotate resolve against the singleton wizard view model, not _model.
			this._rotate.DataContext = WizardConnectViewModel.Instance;
			Loaded += MotorInfo_Loaded;
			Unloaded += MotorInfo_Unloaded;
			InitText();
			LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            ServoEvents.CenterSizeChanged += Dock_SizeChanged;
		}

        private void Dock_SizeChanged(object? sender, SizeEventArgs e)
        {
            // The resize is queued on the application dispatcher, so it runs later on the UI
            // thread whatever thread raised the event; for example, a HeightValue of 800 gives
            // grid1 a height of 670.
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate {
                this.grid1.SafeHeight(e.HeightValue-130);
            }));
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            InitText();
		}
		private void InitText()
        {
			this.row1.Header = Servo.Resources.Properties.Resources.SerialNo;
			this.row2.Header = Servo.Resources.Properties.Resources.Name;
			this.row3.Header = Servo.Resources.Properties.Resources.SettedValue;
			this.row4.Header = Servo.Resources.Properties.Resources.Unit;
			// lbl1 gets ":" appended after lookup, while lbl2's key already ends in a colon, so
			// nothing is added to it.
			this.lbl1.Content = LanguageManager.Instance.GetResoucesString("电机类型") + ":";
			this.lbl2.Content = LanguageManager.Instance.GetResoucesString("型号：");
			this.btn1.Content = LanguageManager.Instance.GetResoucesString("定义新电机");
			this.btn2.Content = Servo.Resources.Properties.Resources.SaveToDB;
			this.btn3.Content = LanguageManager.Instance.GetResoucesString("从驱动器读取");
			this.btn4.Content = LanguageManager.Instance.GetResoucesString("写入驱动器");
			this.btn5.Content = LanguageManager.Instance.GetResoucesString("删除型号");
			this.btn6.Content = LanguageManager.Instance.GetResoucesString("电机辨识");
            this.btnE1.Content = Servo.Resources.Properties.Resources.Export;
            this.btnE2.Content = Servo.Resources.Properties.Resources.Import;
		}
        private void MotorInfo_Loaded(object sender, RoutedEventArgs e)
        {
			// Model events are wired each time the control enters the visual tree and unwired when
			// it leaves.
			_model.InitEvents();
		}

		private void MotorInfo_Unloaded(object sender, RoutedEventArgs e)
		{
            _model.DisposeEvents();
		}
		public override void InitEvents()
		{
			// This calls Init, not the model's InitEvents; the event wiring comes from the Loaded
			// handler.
			_model.Init();

		}

		public override void DisposeEvents()
		{
			// Unloaded and this override both call the model's DisposeEvents, so it can run more
			// than once.
			_model.DisposeEvents();

        }

        public override void DisposeDatas()
		{
			DisposeEvents();
		}

		public override bool ClosingCheckData()
		{
			// Closing is never blocked by this page.
			return true;
		}
	}

	public partial class OriginSearchConfig : BaseUserCtrl
    {
        public OriginSearchConfig()
        {
            InitializeComponent();
        }
    }
}
