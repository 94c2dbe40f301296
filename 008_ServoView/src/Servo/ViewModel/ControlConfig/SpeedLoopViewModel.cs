using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using ServoView.View.ControlConfig;

namespace Servo.ViewModel.ControlConfig
{
    /// <summary>
    /// 速度环: speed loop gains and integral times of both gain sets, torque feed-forward.
    /// </summary>
    public class SpeedLoopViewModel : LoopViewModel
    {
        public static SpeedLoopViewModel Instance { get; } = new SpeedLoopViewModel();

        protected override List<string> Addresses => ["P1-00", "P1-01", "P1-05", "P1-06", "P1-12"];

        /// <summary>
        /// 速度指令信号生成器
        /// </summary>
        public ICommand SignalCommand => new RelayCommand(() => new SignalGeneratorForm(true).Show());
    }
}
