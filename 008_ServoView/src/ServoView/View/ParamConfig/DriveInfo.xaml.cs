/*
 * Re-binds the view on each language change: DataContext is set to null and then to the shared
 * MainConnectViewModel.Instance, so every binding reads its source again and shows text in the new
 * language.
 */
using Microsoft.Win32;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Extended;
using Servo.Project;
using Servo.Resources.Properties;
using Servo.ViewModel;
using Servo.ViewModel.ParamConfig;
using ServoView.View.CustomDefines;
using ServoView.ViewModel;
using System;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// DriveInfo.xaml 的交互逻辑
    /// </summary>
    public partial class DriveInfo : BaseUserCtrl
    {
        public DriveInfo()
        {
            InitializeComponent();

            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object sender, EventArgs e)
        {
            // 触发绑定动的属性变更
            this.DataContext = null;
            // This also replaces any earlier DataContext with the singleton, so the view is tied
            // to MainConnectViewModel after the first language change.
            this.DataContext = MainConnectViewModel.Instance;
        }
    }
}
