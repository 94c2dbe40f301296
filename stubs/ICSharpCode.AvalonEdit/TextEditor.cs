// Stand-in for ICSharpCode.AvalonEdit.TextEditor (package AvalonEdit, not served): a plain text box
// with line numbers, drawn over a copy of its text coloured by the highlighting definition.
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Highlighting;

[assembly: XmlnsDefinition("http://icsharpcode.net/sharpdevelop/avalonedit", "ICSharpCode.AvalonEdit")]

namespace ICSharpCode.AvalonEdit
{
    public class TextEditor : UserControl
    {
        /// <summary>
        /// Text is a dependency property here that binds two-way by default, unlike AvalonEdit,
        /// where Text is a plain property over the document and cannot be the target of a binding.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(TextEditor),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((TextEditor)d).OnTextChanged()));

        private readonly TextBox _box = new TextBox
        {
            AcceptsReturn = true,
            AcceptsTab = true,
            BorderThickness = new Thickness(0),
            Padding = new Thickness(0),
            Background = Brushes.Transparent,
            Foreground = Brushes.Transparent,
            CaretBrush = Brushes.Black,
        };
        private readonly TextBlock _colored = new TextBlock { Margin = new Thickness(2, 0, 2, 0), IsHitTestVisible = false };
        private readonly TextBlock _lineNumbers = new TextBlock { Margin = new Thickness(2, 0, 6, 0), Foreground = Brushes.Gray, TextAlignment = TextAlignment.Right };
        private IHighlightingDefinition _syntaxHighlighting;

        public TextEditor()
        {
            var text = new Grid();
            text.Children.Add(_colored);
            text.Children.Add(_box);
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.Children.Add(_lineNumbers);
            Grid.SetColumn(text, 1);
            grid.Children.Add(text);
            _lineNumbers.Visibility = Visibility.Collapsed;
            _box.TextChanged += (s, e) => Text = _box.Text;
            Background = Brushes.White;
            Content = new ScrollViewer { Content = grid, HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool ShowLineNumbers
        {
            get => _lineNumbers.Visibility == Visibility.Visible;
            set => _lineNumbers.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        public IHighlightingDefinition SyntaxHighlighting
        {
            get => _syntaxHighlighting;
            set { _syntaxHighlighting = value; Render(); }
        }

        private void OnTextChanged()
        {
            if (_box.Text != (Text ?? ""))
                _box.Text = Text ?? "";
            Render();
        }

        private void Render()
        {
            string text = Text ?? "";
            int lines = text.Count(c => c == '\n') + 1;
            _lineNumbers.Text = string.Join("\n", Enumerable.Range(1, lines));
            _colored.Inlines.Clear();
            // Only a RuleDefinition colours the text in this stub, and any other definition shows
            // it uncoloured, unlike AvalonEdit, which highlights with any definition.
            if (!(_syntaxHighlighting is RuleDefinition def))
            {
                _colored.Inlines.Add(new Run(text));
                return;
            }
            int pos = 0;
            foreach (Match m in def.Regex.Matches(text))
            {
                if (m.Length == 0) continue;
                if (m.Index > pos)
                    _colored.Inlines.Add(new Run(text.Substring(pos, m.Index - pos)));
                var run = new Run(m.Value);
                for (int i = 0; i < def.Rules.Count; i++)
                {
                    if (m.Groups["r" + i].Success)
                    {
                        if (def.Rules[i].Value != null)
                            run.Foreground = def.Rules[i].Value;
                        break;
                    }
                }
                _colored.Inlines.Add(run);
                pos = m.Index + m.Length;
            }
            if (pos < text.Length)
                _colored.Inlines.Add(new Run(text.Substring(pos)));
        }
    }
}
