using System.Windows;
using Servo.BaseTool;
using Servo.ViewModel;
using ServoView.View.BaseControl;

namespace ServoView
{
    /// <summary>
    /// The shell: top menu, left menu, the page docks in the centre and on the right, status bar
    /// at the bottom, all over MainWindowModel.Instance. A file dropped on it is opened.
    /// </summary>
    public partial class MainWindow : CustomWindow
    {
        public MainWindow()
        {
            InitializeComponent();
            ViewHelper.MainWindow = this;
            DataContext = MainWindowModel.Instance;
            InitText();
            LanguageManager.Instance.LanguageChanged += (s, e) => InitText();
            Drop += MainWindow_Drop;
        }

        private void InitText()
        {
            Title = Servo.Resources.Properties.Resources.MainFormTitle + " " + Global.SoftVersion;
        }

        private void MainWindow_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetData(DataFormats.FileDrop) is string[] files && files.Length > 0)
            {
                MainWindowModel.Instance.OpenFile(files[0]);
            }
        }
    }
}
