/*
 * Hosts an editor for scripts of READ, WRITE and SLEEP lines. The constructor sets up the
 * AvalonEdit box (monospace font, line numbers, keyword colouring from an inline XSHD definition),
 * fills the help text, binds a new CoiledRWViewModel and subscribes to the center-area size event.
 * Each size change splits the reported height evenly between the two scroll viewers, applied
 * through the UI dispatcher.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Servo.BaseTool;
using Servo.BaseTool.Extended;
using ServoView.ViewModel.ParamConfig;
using System.Xml;
using System.IO;
using ICSharpCode.AvalonEdit.Highlighting;
using Servo.BaseTool.Events;
using Servo.ViewModel.ParamConfig;

namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// CoiledRW.xaml 的交互逻辑
    /// </summary>
    public partial class CoiledRW : BaseUserCtrl
    {
        public CoiledRW()
        {
            InitializeComponent();
            // The editor setup touches named controls, so it must run after InitializeComponent
            // has created them.
            InitEditor();
            this.DataContext = new CoiledRWViewModel();
            ServoEvents.CenterSizeChanged += Dock_SizeChanged;
        }

        private void InitEditor()
        {
            this.txtCommand.FontFamily = new System.Windows.Media.FontFamily("Consolas");
            this.txtCommand.FontSize = 12;
            this.txtCommand.ShowLineNumbers = true;
            this.txtCommand.SyntaxHighlighting = LoadCustomSyntaxHighlighting();

            txtTip.Text = "按行写入,支持 WRITE 和 SLEEP \r\nWRITE 格式为: WRITE 地址 值 // 中间以空格拆分, 地址支持16进制(0x开头)以及P组参数写法\r\nREAD  格式为: READ 地址 // 中间以空格拆分, 地址支持16进制(0x开头)以及P组参数写法\r\nSLEEP 格式为: SLEEP 值 // 中间以空格拆分,值为毫秒数\r\n\r\n例如:\r\nWRITE 0x0001 1\r\nREAD 0x0001\r\nSLEEP 10\r\nWRITE P1-03 2\r\nREAD P1-03";
        }

        private IHighlightingDefinition LoadCustomSyntaxHighlighting()
        {
            // Only the three listed casings of each keyword are coloured, so "wRITE" stays plain.
            // A span with no end closes at the end of its line, which colours everything from //
            // onward. The using block disposes the reader once the definition is loaded.
            using (XmlReader reader = XmlReader.Create(new StringReader(@"<SyntaxDefinition name='CustomLanguage' xmlns='http://icsharpcode.net/sharpdevelop/syntaxdefinition/2008'>
            <Color name='Keyword' foreground='Blue' />
            <Color name='Comment' foreground='Green' />
            
            <RuleSet>
                <Keywords color='Keyword'>
                    <Word>Read</Word>
                    <Word>read</Word>
                    <Word>READ</Word>
                    <Word>write</Word>
                    <Word>Write</Word>
                    <Word>WRITE</Word>
                    <Word>Sleep</Word>
                    <Word>sleep</Word>
                    <Word>SLEEP</Word>
                </Keywords>
                
                <Span color='Comment' begin='//' />
               
            </RuleSet>
        </SyntaxDefinition>")))
            {
                return ICSharpCode.AvalonEdit.Highlighting.Xshd.HighlightingLoader.Load(reader, HighlightingManager.Instance);
            }
        }

        private void Dock_SizeChanged(object sender, SizeEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                // Eighty units are reserved for fixed content and the rest is halved. For example,
                // a HeightValue of 680 gives (680 - 80) / 2 = 300 for each viewer.
                var height = (e.HeightValue - 80) / 2;

                scViewer.SafeHeight(height);
                outViewer.SafeHeight(height);
            });
        }
    }
}
