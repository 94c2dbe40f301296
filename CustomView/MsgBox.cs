using System.Windows;
using System.Windows.Controls;

namespace CustomView
{
    /// <summary>
    /// 带勾选框的提示窗口
    /// </summary>
    public class MsgBox : Window
    {
        private readonly CheckBox _chk;

        public MsgBox(string text, string chkText, bool isChecked)
        {
            Message.AsDialog(this);

            var body = new StackPanel { Margin = new Thickness(16) };
            body.Children.Add(new TextBlock { Text = text ?? "", TextWrapping = TextWrapping.Wrap });
            var bottom = new DockPanel { Margin = new Thickness(0, 16, 0, 0) };
            var ok = new Button { Content = "OK", MinWidth = 80, IsDefault = true, IsCancel = true };
            ok.Click += (s, e) => Close();
            DockPanel.SetDock(ok, Dock.Right);
            bottom.Children.Add(ok);
            _chk = new CheckBox { Content = chkText, IsChecked = isChecked, VerticalAlignment = VerticalAlignment.Center };
            bottom.Children.Add(_chk);
            body.Children.Add(bottom);
            Content = body;
        }

        /// <summary>
        /// 模态显示，返回勾选框的状态
        /// </summary>
        public bool ShowBox()
        {
            ShowDialog();
            return _chk.IsChecked == true;
        }
    }
}
