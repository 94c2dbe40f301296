/*
 * Starts the WPF application: builds a version string and logs it, rebuilds the application's
 * merged resource dictionaries, hooks global exception handlers, loads language and project state,
 * then shows the main window and opens a file passed on the command line. The version comes from
 * the AboutForm section of the setup INI file when its flag is "1", otherwise from fixed literals.
 * One merged dictionary is tagged with CustomID "DefaultTheme", and ChangeResources, driven by the
 * view model's ChangeStyleEvent, overwrites that dictionary's values in place. All three exception
 * hooks log the error and show it through ShowMsg.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Servo.BaseTool;
using Servo.BaseTool.Extended;
using Servo.BaseTool.Tools;
using ServoView;

namespace Servo.Application.Main
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Order matters here. The version is published to Global.SoftVersion before anything else
        /// runs. Exception hooks are attached before the project manager and window are created, so
        /// failures there are reported. The style event is subscribed only after the window exists.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            LogHelper.Info("=============S==========T==========A==========R==========T==========S==========T==========A==========R==========T=============");
            string Ver = string.Empty;
            string Date = string.Empty;
            // Any flag value other than "1", including the "" returned for a missing key, falls
            // back to the fixed version literals.
            if (InIHelper.ReadString("AboutForm", "flag", "", ConstValue.SetupIniFile) == "1")
            {
                Ver = InIHelper.ReadString("AboutForm", "ver", "",ConstValue.SetupIniFile);
                Date = InIHelper.ReadString("AboutForm", "date", "", ConstValue.SetupIniFile);
            }
            else
            {
                DateTime day, time;
                DateTime.TryParse("2025-11-07", out day);
                DateTime.TryParse("10:42:04", out time);
                //以天为单位记录 2000年每到1天++
                int ver3 = (day - new DateTime(2000, 1, 1)).Days;
                //以秒为单位记录 每2秒++
                int ver4 = (time.Hour * 3600 + time.Minute * 60 + time.Second) / 2;
                // The last two parts are the day count from the base date in the code and half the
                // seconds since midnight. For example, a time of 00:01:01 gives 61/2 = 30 by
                // integer division, and a day two days after the base gives 2, so Ver reads
                // 1.0.2.30.
                Ver = "1.0." + ver3 + "." + ver4;
                Date = "2025-11-07 - 10:42:04";
            }
            LogHelper.Info("************Version:" + Ver + "************" + "ComplieTime:" + Date + "************");
            Global.SoftVersion = Ver;

            base.OnStartup(e);
            // Clearing drops any dictionaries merged from App.xaml, so the list below is the whole
            // resource set. Later entries win when keys collide.
            Resources.MergedDictionaries.Clear();

            Resources.MergedDictionaries.Add(new CustomRD { Source = new Uri("pack://application:,,,/MaterialDesignThemes.Wpf;component/Themes/MaterialDesignTheme.Light.xaml") });
            Resources.MergedDictionaries.Add(new CustomRD { Source = new Uri("pack://application:,,,/MaterialDesignThemes.Wpf;component/Themes/MaterialDesignTheme.Defaults.xaml") });
            Resources.MergedDictionaries.Add(new CustomRD { Source = new Uri("pack://application:,,,/MaterialDesignColors;component/Themes/Recommended/Primary/MaterialDesignColor.Grey.xaml") });

            // The CustomID tag is how ChangeResources finds this dictionary again. Because it is
            // added after the MaterialDesign bases, its keys override theirs.
            Resources.MergedDictionaries.Add(new CustomRD { Source = new Uri("pack://application:,,,/Servo.DefaultTheme;component/DefaultTheme.xaml"), CustomID = "DefaultTheme" });

            Resources.MergedDictionaries.Add(new CustomRD { Source = new Uri("pack://application:,,,/ServoView;component/View/Controls/CustomWindow.xaml") });
            Resources.MergedDictionaries.Add(new CustomRD { Source = new Uri("pack://application:,,,/CustomView;component/CustomTip.xaml") });

            Resources.MergedDictionaries.Add(new CustomRD { Source = new Uri("pack://application:,,,/MaterialDesignExtensions;component/Themes/AppBarTemplates.xaml") });
            Resources.MergedDictionaries.Add(new CustomRD { Source = new Uri("pack://application:,,,/MaterialDesignExtensions;component/Themes/AutocompleteTemplates.xaml") });
            Resources.MergedDictionaries.Add(new CustomRD { Source = new Uri("pack://application:,,,/MaterialDesignExtensions;component/Themes/BusyOverlayTemplates.xaml") });
            Resources.MergedDictionaries.Add(new CustomRD { Source = new Uri("pack://application:,,,/MaterialDesignExtensions;component/Themes/GridListTemplates.xaml") });
            Resources.MergedDictionaries.Add(new CustomRD { Source = new Uri("pack://application:,,,/MaterialDesignExtensions;component/Themes/FileSystemControlTemplates.xaml") });
            Resources.MergedDictionaries.Add(new CustomRD { Source = new Uri("pack://application:,,,/MaterialDesignExtensions;component/Themes/FileSystemDialogTemplates.xaml") });
            Resources.MergedDictionaries.Add(new CustomRD { Source = new Uri("pack://application:,,,/MaterialDesignExtensions;component/Themes/MaterialWindowTemplates.xaml") });
            Resources.MergedDictionaries.Add(new CustomRD { Source = new Uri("pack://application:,,,/MaterialDesignExtensions;component/Themes/MessageDialogTemplates.xaml") });
            Resources.MergedDictionaries.Add(new CustomRD { Source = new Uri("pack://application:,,,/MaterialDesignExtensions;component/Themes/OversizedNumberSpinnerTemplate.xaml") });
            Resources.MergedDictionaries.Add(new CustomRD { Source = new Uri("pack://application:,,,/MaterialDesignExtensions;component/Themes/SearchTemplates.xaml") });
            Resources.MergedDictionaries.Add(new CustomRD { Source = new Uri("pack://application:,,,/MaterialDesignExtensions;component/Themes/SideNavigationTemplates.xaml") });
            Resources.MergedDictionaries.Add(new CustomRD { Source = new Uri("pack://application:,,,/MaterialDesignExtensions;component/Themes/StepperTemplates.xaml") });
            Resources.MergedDictionaries.Add(new CustomRD { Source = new Uri("pack://application:,,,/MaterialDesignExtensions;component/Themes/TabControlTemplates.xaml") });
            Resources.MergedDictionaries.Add(new CustomRD { Source = new Uri("pack://application:,,,/MaterialDesignExtensions;component/Themes/TextBoxFileSystemPathTemplates.xaml") });
            Resources.MergedDictionaries.Add(new CustomRD { Source = new Uri("pack://application:,,,/MaterialDesignExtensions;component/Themes/TextBoxSuggestionsTemplates.xaml") });
            Resources.MergedDictionaries.Add(new CustomRD { Source = new Uri("pack://application:,,,/MaterialDesignExtensions;component/Themes/TransitionContentControlTemplates.xaml") });

            this.InitExp();
            this.InitLanguage();

            ServoView.ProjectManager.Instance.Init();

            MainWindow mainWindow = new MainWindow();
            this.MainWindow = mainWindow;
            mainWindow.Show();

            Servo.ViewModel.MainWindowModel.Instance.ChangeStyleEvent += (s, bh) =>
            {
                ChangeResources(bh);
            };

            // Only the first argument is opened as a file, but every argument is logged.
            if (e.Args.Length > 0)
            {
                Servo.BaseTool.LogHelper.Info(string.Join(",", e.Args));
                Servo.ViewModel.MainWindowModel.Instance.OpenFile(e.Args[0]);
            }
            else
            {
                Servo.BaseTool.LogHelper.Info("e.Args is empty");
            }
        }


        /// <summary>
        /// Updates the tagged theme dictionary in place instead of replacing it. "Blue" (an exact,
        /// case-sensitive match) selects the blue theme, and any other value restores the default.
        /// Only keys already present in the live dictionary are overwritten; keys found only in the
        /// new theme are not added. If no tagged dictionary exists, nothing changes.
        /// </summary>
        private void ChangeResources(string style)
        {
            CustomRD ResourceNextDIct;
            if (style == @"Blue")
            {
                ResourceNextDIct = new CustomRD() { Source = new Uri("pack://application:,,,/Servo.DefaultTheme;component/BlueTheme.xaml") };
            }
            else
            {
                ResourceNextDIct = new CustomRD() { Source = new Uri("pack://application:,,,/Servo.DefaultTheme;component/DefaultTheme.xaml") };
            }
            var MyDict = Resources.MergedDictionaries.FirstOrDefault(x => x is CustomRD && (x as CustomRD).CustomID == "DefaultTheme");
            if (MyDict != null)
            {
                foreach (var key in MyDict.Keys)
                {
                    if (ResourceNextDIct.Contains(key))
                    {
                        MyDict[key] = ResourceNextDIct[key];
                    }
                }
                // Removing and reinserting at the same index keeps the dictionary's precedence in
                // the list while making the merged-dictionary collection report a change, so
                // resource lookups pick up the new values.
                var idx = Resources.MergedDictionaries.IndexOf(MyDict);
                Resources.MergedDictionaries.Remove(MyDict);
                Resources.MergedDictionaries.Insert(idx, MyDict);
            }
        }



        private void InitLanguage()
        {
            //加载Language
            LanguageManager.Instance.ForceLanguageChanged();
        }

        private void InitExp()
        {
            //捕捉所有异常
            this.DispatcherUnhandledException += App_DispatcherUnhandledException;
            // This handler only logs and shows the error; it has no means of keeping the process
            // alive.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            LogHelper.Error(e.Exception);
            ShowMsg(e.Exception.Message);
            // Marking the exception handled keeps the dispatcher, and so the application, running
            // after the message is shown.
            e.Handled = true;
        }
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is typed as object rather than Exception, so its ToString text is
            // logged and shown instead of a Message.
            LogHelper.Error(e?.ExceptionObject?.ToString() ?? "");
            ShowMsg(e?.ExceptionObject?.ToString() ?? "");
        }
        private void TaskScheduler_UnobservedTaskException(object sender, System.Threading.Tasks.UnobservedTaskExceptionEventArgs e)
        {
            LogHelper.Error(e.Exception);
            ShowMsg(e.Exception.Message);
            // SetObserved marks the task's exception as handled, so the scheduler does not
            // escalate it further.
            e.SetObserved();
        }

        private void ShowMsg(string msg)
        {
            // Message.Show goes to the UI thread itself when called from another.
            CustomView.Message.Show(msg);
        }
    }
}
