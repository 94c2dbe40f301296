/*
 * Code-behind for a window that takes its title from a localized resource and refreshes it each
 * time LanguageManager raises LanguageChanged. NewProjectViewModel is its data context. The cancel
 * handler sets a false DialogResult and closes the window.
 */
using System.Windows;

namespace ServoView.View.ProjectViews
{
    /// <summary>
    /// NewProject.xaml 的交互逻辑
    /// </summary>
    public partial class NewProject
    {
        public NewProject()
        {
            InitializeComponent();
            InitText();
            Servo.BaseTool.LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            DataContext = new ServoView.ViewModel.ProjectViews.NewProjectViewModel();
        }

        private void Instance_LanguageChanged(object sender, System.EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            this.Title = Servo.Resources.Properties.Resources.MenuNewProject;
        }

        private void Cancl_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
