/*
 * A multi-line text editor with a line-number gutter, exposing its text through the InputText
 * dependency property. Typing copies the txtBox text into InputText. A new InputText value is
 * copied back into txtBox only when it differs, which stops the two updates from feeding each
 * other. TextBox_TextChanged rebuilds the gutter from the line count, and the gutter's caret
 * follows the editor's. A fixed hint describes the WRITE and SLEEP line format the text is meant
 * to hold.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.Controls
{
    /// <summary>
    /// TextboxWithNo.xaml 的交互逻辑
    /// </summary>
    public partial class TextboxWithNo : UserControl
    {
        public string InputText 
        {
            // A null or empty stored value is read back as string.Empty, so callers never receive
            // null.
            get 
            {
                string text = (string)GetValue(InputTextProperty);
                if(string.IsNullOrEmpty(text))
                {
                    return string.Empty;
                }
                return text;
            }
            set
            {
                SetValue(InputTextProperty, value);
            }
        }

        // Using a DependencyProperty as the backing store for InputText.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty InputTextProperty =
            DependencyProperty.Register("InputText", typeof(string), typeof(TextboxWithNo), new PropertyMetadata("", OnInputTextChanged));

        /// <summary>
        /// Runs on every change of InputText, including changes from bindings, and turns null into
        /// an empty string.
        /// </summary>
        private static void OnInputTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextboxWithNo ctrl = (TextboxWithNo)d;
            string text = (string)e.NewValue ?? string.Empty;
            // Writing identical text is skipped because it would raise TextChanged and set
            // InputText again. The null check covers changes made before txtBox exists.
            if (ctrl.txtBox != null && ctrl.txtBox.Text != text)
            {
                ctrl.txtBox.Text = text;
            }
        }
        public TextboxWithNo()
        {
            InitializeComponent();
            txtTip.Text = "按行写入,支持 WRITE 和 SLEEP \r\n" +
                "WRITE格式为: WRITE 地址 值 // 中间以空格拆分, 地址支持16进制(0x开头)以及P组参数写法, 值仅支持short\r\n" +
                "SLEEP格式为: SLEEP 值 // 中间以空格拆分,值为毫秒数\r\n" +
                "\r\n" +
                "例如:\r\n" +
                "WRITE 0x0001 1\r\n" +
                "SLEEP 10\r\n" +
                "WRITE P1-03 2";
            // Pushes each edit into InputText; OnInputTextChanged then finds equal text and leaves
            // txtBox alone.
            txtBox.TextChanged += (s, e) =>
            {
                InputText = txtBox.Text;
            };
        }
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox box = sender as TextBox;
            string itemContent = String.Empty;
            // Writes one number per line, capped at 2000 lines. For example, three lines give
            // "1\n2\n3\n".
            for (int i = 0; i < box.LineCount && i < 2000; i++)
            {
                itemContent = itemContent + (i + 1) + "\n";
            }
            txtBlock.Text = itemContent;
        }
        private void TextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            TextBox box = sender as TextBox;
            // Copies the editor's caret index onto the gutter text box; the index counts
            // characters in the editor's text.
            txtBlock.CaretIndex = box.CaretIndex;
        }
    }
}
