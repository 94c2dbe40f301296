using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using ServoView.View.ControlConfig;

namespace Servo.ViewModel.ControlConfig
{
    /// <summary>
    /// 电流环: torque command filter and torque feed-forward; opens the current command signal
    /// generator, the resonance suppression filters and the current controller.
    /// </summary>
    public class CurrentLoopViewModel : LoopViewModel
    {
        public static CurrentLoopViewModel Instance { get; } = new CurrentLoopViewModel();

        protected override List<string> Addresses => ["P1-03", "P1-12"];

        /// <summary>
        /// 电流指令信号生成器
        /// </summary>
        public ICommand SignalCommand => new RelayCommand(() => new SignalGeneratorForm(false).Show());

        /// <summary>
        /// 共振抑制滤波器
        /// </summary>
        public ICommand FilterCommand => new RelayCommand(() => new ResonanceSuppressionFilterForm().Show());

        /// <summary>
        /// 电流PI控制器
        /// </summary>
        public ICommand ControllerCommand => new RelayCommand(() => new CurrentControllerForm().Show());
    }
}
