/*
 * Password dialog backed by DeveloperLoginViewModel. OK, or Enter in the password box, asks the
 * view model to check the password; a match closes the window with DialogResult true, and a
 * mismatch leaves it open. Cancel closes the window with false. The btn0 button appears only when
 * the current authority levels include Top; it asks the view model to leave the mode and then
 * hides itself.
 */
using CustomView;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.BaseTool.Extended;
using ServoView.ViewModel.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ServoView.View.Controls
{
    /// <summary>
    /// DeveloperLogin.xaml 的交互逻辑
    /// </summary>
    public partial class DeveloperLogin : Window
    {
        public DeveloperLogin()
        {
            InitializeComponent();
            DataContext = new DeveloperLoginViewModel();
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            btn0.Visibility = ProjectManager.Instance.AuthorityLevel.Contains(AuthorityType.Top) ? Visibility.Visible : Visibility.Collapsed;
            // Focus goes to the password box so the user can type at once.
            this.Pwd.Focus();
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            btn1.Content = Servo.Resources.Properties.Resources.TxtOK;
            btn2.Content = Servo.Resources.Properties.Resources.TxtCancl;
        }

        /// <summary>
        /// 确定按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is DeveloperLoginViewModel model)
            {
                // A wrong password leaves the dialog open, and no message is shown from here.
                if (model.CheckPwd(Pwd.Password))
                {
                    // Setting DialogResult throws InvalidOperationException unless the window was
                    // opened with ShowDialog.
                    DialogResult = true;
                    Close();
                }
            }
        }

        /// <summary>
        /// 取消按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
        private void ExitMode_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is DeveloperLoginViewModel model)
            {
                model.ExitMode();
                // The button hides right away while the dialog itself stays open.
                btn0.Visibility = Visibility.Collapsed;
                Message.Show(Servo.Resources.Properties.Resources.HasExited);
            }
        }
        /// <summary>
        /// Pwd回车按键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Pwd_KeyDown(object sender, KeyEventArgs e)
        {
            //如果按下来的是Enter
            if (e.Key == Key.Enter)
            {
                // Passing null is harmless because OK_Click uses neither of its arguments.
                OK_Click(null, null);
            }
        }
    }
}
