/*
 * Code-behind for a wizard step bound to its own InertiaSetViewModel. The constructor hands the
 * model a step callback and the step count. The language subscription is made in the constructor,
 * re-established on Loaded and dropped on Unloaded. InitEvents and DisposeEvents start and stop
 * the model's data through the base control hooks.
 */
using Servo.BaseTool;
using Servo.ViewModel.HarmoniousConfig;
using System;
using System.Windows.Controls;

namespace ServoView.View.HarmoniousConfig
{
    /// <summary>
    /// InertiaSet.xaml 的交互逻辑
    /// </summary>
    public partial class InertiaSet : BaseUserCtrl
    {
        /// <summary>
        /// Created with the control and set as DataContext, so the type checks in InitEvents and
        /// DisposeEvents find it unless the DataContext is replaced.
        /// </summary>
        private InertiaSetViewModel Model = new InertiaSetViewModel();
        public InertiaSet(Func<int, bool> updateIndex, int maxStep)
        {
            InitializeComponent();
            this.DataContext = Model;
            // Passes the step-navigation callback and the maximum step count to the model, which
            // decides how they are used.
            Model.InitInfo(updateIndex, maxStep);
            InitText();

            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            Loaded += (s, e) =>
            {
                // Removes the handler before adding it so the constructor's subscription is not
                // doubled on the first Loaded.
                LanguageManager.Instance.LanguageChanged -= Instance_LanguageChanged;
                LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
                InitText();
            };
            Unloaded += (s, e) => LanguageManager.Instance.LanguageChanged -= Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            InitText();
        }

        void InitText()
        {
            this.lbl1.Content = LanguageManager.Instance.GetResoucesString("惯量状态：");
            this.lbl2.Content = LanguageManager.Instance.GetResoucesString("最高速度") + ": ";
            this.lbl3.Content = LanguageManager.Instance.GetResoucesString("速度环增益：");
            this.lbl4.Content = LanguageManager.Instance.GetResoucesString("推定结果：");
            this.btnOK.Content = Servo.Resources.Properties.Resources.TxtOK;
            this.btnNext.Content = Servo.Resources.Properties.Resources.NextStep;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stops the selection event from bubbling to enclosing selectors.
            e.Handled = true;
        }

        public override void InitEvents()
        {
            if (this.DataContext is not null && this.DataContext is InertiaSetViewModel model)
                model.InitData();
        }

        public override void DisposeEvents()
        {
            if (this.DataContext is not null && this.DataContext is InertiaSetViewModel model)
                model.DisposeData();
        }

        public override void DisposeDatas()
        {
            // Releases only the model's data; the language handler is removed on Unloaded instead.
            DisposeEvents();
        }
    }
}
