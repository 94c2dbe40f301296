/*
 * Builds the left navigation menu of grouped pages and keeps it in step with the connected device.
 * On Loaded, InitMenu creates an ItemMenu per group, each holding SubItems that wrap a page
 * control, and adds a UserControlMenuItem for several of these groups to the Menu panel. The
 * control then registers itself in ViewHelper and subscribes to device changes. InternalInit
 * pushes the current project's linear-motor flag and authority level to every menu item whenever
 * the device changes or RefreshMenus is called. VirtualClick lets other code select a page by
 * name: it switches the center document and marks the matching entry in its group.
 */
using MaterialDesignThemes.Wpf;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.Project;
using Servo.ViewModel;
using ServoView.View.ParamConfig;
using ServoView.View.CommonConfig;
using ServoView.View.ErrConfig;
using ServoView.View.HarmoniousConfig;
using ServoView.View.WizardViews;
using ServoView.View.ControlConfig;
using ServoView.View.ParamDataConfig;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ServoView.ViewModel;
using ServoView.View.MonitorConfig;
using ServoView.View.EtherCATConfig;
using ServoView.View.MotionConfig;
using ServoView.View.OscillogramConfig;
namespace ServoView.View
{
    /// <summary>
    /// LeftMenu.xaml 的交互逻辑
    /// </summary>
    public partial class LeftMenu : UserControl
    {
        private UserControl _defControl;




        /// <summary>
        /// Setup is deferred to Loaded; the constructor only builds the XAML and hooks that event.
        /// </summary>
        public LeftMenu()
        {
            InitializeComponent();
            this.Loaded += LeftMenu_Loaded;
        }

        private void LeftMenu_Loaded(object sender, RoutedEventArgs e)
        {
            // In the XAML designer nothing is built or subscribed, so the designer neither creates
            // every page control nor attaches to the static LanguageManager and ServoEvents.
            if (DesignerProperties.GetIsInDesignMode(this)) return;
            // InitMenu runs before the DeviceChanged subscription, so the menu items already exist
            // when the first device change arrives.
            InitMenu();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            // Publishes this instance so other views can reach VirtualClick and RefreshMenus
            // through ViewHelper.
            ViewHelper.LeftMenu = this;
            // ServoEvents is static, so this subscription keeps the control referenced for as long
            // as the handler stays attached.
            ServoEvents.DeviceChanged += InternalInit;
        }

        /// <summary>
        /// Reads the device state and user level and hands them to each menu item. Sender and e are
        /// ignored, which lets RefreshMenus pass nulls.
        /// </summary>
        private void InternalInit(object sender, System.EventArgs e)
        {
            // With no current project or no DeviceInfo the chain yields null, and the == true
            // comparison turns that into false, so the menus are set up for a non-linear motor.
            bool isLine = ProjectManager.Instance.CurrentProject?.DeviceInfo?.IsLinerMotor == true;
            // Both values are captured before the dispatch, on whatever thread raised the event.
            var level=ProjectManager.Instance.AuthorityLevel;
            // Invoke is synchronous: the raising thread waits until every menu item is updated on
            // the UI thread, which owns Menu.Children. When Application.Current is null nothing
            // runs.
            Application.Current?.Dispatcher.Invoke(() => 
            {
                foreach (var item in Menu.Children)
                {
                    // Children that are not a UserControlMenuItem are skipped.
                    if (item is UserControlMenuItem userControlMenuItem)
                    {
                        userControlMenuItem.InternalInit(isLine, level);
                    }
                }
            });
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
        }

        /// <summary>
        /// 添加菜单
        /// </summary>
        private void InitMenu()
        {
            _defControl = new ServoView.View.ParamConfig.CommConfig();

            // Every page control in every group is constructed here, once, when the menu loads,
            // not when the page is first opened. Entries are named with nameof on the resource
            // properties, so each name is the resource key, not the translated text.
            ServoView.ViewModel.ItemMenu paramConfig = new ViewModel.ItemMenu(nameof(Servo.Resources.Properties.Resources.ParamMenuConfig), new List<ServoView.ViewModel.SubItem>()
            {
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.ParamConfigAll), new ParamConfigAll()),
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.DriveInfo), new ParamConfig.DriveInfo()),
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.MotorInfo), new ParamConfig.MotorInfo()),
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.IdentifyMenuConfig), new ParamConfig.IdentifyPage2(),true),
                
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.ThermalProtectionConfig), new ParamConfig.ThermalProtectionConfig(),true),
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.LimitConfig), new ParamConfig.LimitConfig()),
                
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.DigitIOConfig), new ParamConfig.DigitIOConfig()),
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.VirtualIOConfig), new ParamConfig.VirtualIOConfig()),
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.FastControlConfig), new ParamConfig.FastControl()),
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.PrecisionCompConfig), new ParamConfig.PrecisionCompConfig(),true),
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.CoiledRW), new ParamConfig.CoiledRW(),false,8),
		        new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.SyncGantryBetaConfig), new ParamConfig.SyncGantryBetaConfig(), false, 2)
            },  PackIconKind.Gear);
            ItemMenu errConfig = new ViewModel.ItemMenu(nameof(Servo.Resources.Properties.Resources.ErrMenuConfig), new List<ServoView.ViewModel.SubItem>()
            {
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.ErrAlarmConfig), new ServoView.View.ErrConfig.ErrAlarmConfig()),
              
            },  PackIconKind.Error);
            ItemMenu monitorConfig = new ViewModel.ItemMenu(nameof(Servo.Resources.Properties.Resources.MonitorMenuConfig), new List<ServoView.ViewModel.SubItem>()
            {
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.MonitorPanel), new ServoView.View.MonitorConfig.MonitorPanel()),
            },  PackIconKind.Monitor);
            ItemMenu controlConfig = new ViewModel.ItemMenu(nameof(Servo.Resources.Properties.Resources.ControlMenuConfig), new List<ServoView.ViewModel.SubItem>()
            {
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.PositionLoopConfig), new ServoView.View.ControlConfig.PositionLoopConfig()),
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.SpeedLoopConfig), new ServoView.View.ControlConfig.SpeedLoopConfig()),
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.CurrentLoopConfig), new ServoView.View.ControlConfig.CurrentLoopConfig()),
            },  PackIconKind.Move);
            ItemMenu motionConfig = new ViewModel.ItemMenu(nameof(Servo.Resources.Properties.Resources.MotionMenuConfig), new List<ServoView.ViewModel.SubItem>()
            {
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.Dotting), new ServoView.View.MotionConfig.Dotting()),
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.ReturnZero), new ServoView.View.MotionConfig.ReturnZero(),true),
            },  PackIconKind.Adjust);
            ItemMenu oscillogramConfig = new ViewModel.ItemMenu(nameof(Servo.Resources.Properties.Resources.OscillogramMenuConfig), new List<ServoView.ViewModel.SubItem>()
            {
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.ConOscillogramConfig), new ServoView.View.OscillogramConfig.ConOscillogramConfig()),
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.ConOscillSingleConfig), new ServoView.View.OscillogramConfig.ConOscillSingleConfig())
            },  PackIconKind.AreaChart);
            ItemMenu harmoniousConfig = new ViewModel.ItemMenu(nameof(Servo.Resources.Properties.Resources.HarmoniousMenuConfig), new List<ServoView.ViewModel.SubItem>()
            {
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.InertiaIdentifyConfig), new ServoView.View.HarmoniousConfig.InertiaIdentifyConfig()),
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.RigidSelectConfig), new ServoView.View.HarmoniousConfig.RigidSelectConfig()),
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.MechanicalPropertieConfig), new ServoView.View.HarmoniousConfig.MechanicalPropertieConfig()),
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.ResonateRestrainConfig), new ServoView.View.HarmoniousConfig.ResonateRestrainConfig()),
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.ExpertMode), new ServoView.View.HarmoniousConfig.ExpertMode()),
				new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.CurveAnalysis), new ServoView.View.OscillogramConfig.CurveAnalysis(),false,4),

            },  PackIconKind.Harmonious);
            ItemMenu commonConfig = new ViewModel.ItemMenu(nameof(Servo.Resources.Properties.Resources.CommonMenuConfig), new List<ServoView.ViewModel.SubItem>()
            {
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.PreferenceConfig), new ServoView.View.CommonConfig.PreferenceConfig()),
            },  PackIconKind.CommonView);
            ItemMenu paramDataConfig = new ViewModel.ItemMenu(nameof(Servo.Resources.Properties.Resources.ParamDataMenuConfig), new List<ServoView.ViewModel.SubItem>()
            {
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.BackUpConfig), new ServoView.View.ParamDataConfig.BackUpConfig()),
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.RecoveryConfig), new ServoView.View.ParamDataConfig.RecoveryConfig()),
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.DataTransConfig), new ServoView.View.ParamDataConfig.DataTransConfig())
            }, PackIconKind.Restore);
            ItemMenu etherCatConfig = new ViewModel.ItemMenu(nameof(Servo.Resources.Properties.Resources.EtherCATMenuConfig), new List<ServoView.ViewModel.SubItem>()
            {
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.NetWorkConfig), new ServoView.View.EtherCATConfig.NetWorkConfig())
            },  PackIconKind.NetworkUpload);
            ItemMenu wizardItem = new ViewModel.ItemMenu(nameof(Servo.Resources.Properties.Resources.WizardConfigMenuConfig), new List<ServoView.ViewModel.SubItem>()
            {
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.WizardDrive), new ServoView.View.WizardViews.WizardDrive()),
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.WizardHarmonious), new ServoView.View.WizardViews.WizardHarmonious()),
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.WizardAutoTune), new ServoView.View.WizardViews.WizardAutoTune()),
                new ViewModel.SubItem(nameof(Servo.Resources.Properties.Resources.WizardApplication), new ServoView.View.WizardViews.WizardApplication()),
            }, PackIconKind.Wizard);
            // The order of these Add calls is the order of Menu.Children, which VirtualClick scans
            // from front to back.
            Menu.Children.Add(new View.UserControlMenuItem(wizardItem));
            Menu.Children.Add(new View.UserControlMenuItem(paramConfig));
            Menu.Children.Add(new View.UserControlMenuItem(controlConfig)); 
            Menu.Children.Add(new View.UserControlMenuItem(motionConfig));
            Menu.Children.Add(new View.UserControlMenuItem(oscillogramConfig));
            Menu.Children.Add(new View.UserControlMenuItem(harmoniousConfig));

        }
        internal void LoadDefaultView()
        {
            
        }
        /// <summary>
        /// 左侧符合名称的menu触发切换页面
        /// </summary>
        internal void VirtualClick(string menuName,bool check=true)
        {
            // This is a post-increment loop: the condition compares the old index and the body
            // sees the new one. With three children, -1<2 gives index 0, 0<2 gives 1, 1<2 gives 2,
            // then 2<2 fails, so indexes 0 to 2 are visited. With no children the first test,
            // -1<-1, fails at once.
            int index = -1;
            while (index++ < Menu.Children.Count - 1)
            {
                if (Menu.Children[index] is UserControlMenuItem subMenuItem)
                {
                    if (subMenuItem != null)
                    {
                        // The group's ItemMenu is read from the item's DataContext; an entry with
                        // any other DataContext is passed over.
                        if (subMenuItem.DataContext is ServoView.ViewModel.ItemMenu useritem)
                        {
                            if (useritem.Items?.Count != 0)
                            {
                                // The match is an exact, case-sensitive string comparison on Name,
                                // and only the first SubItem with that name in this group is used.
                                var toElement = useritem.Items.FirstOrDefault(x => x.Name == menuName);
                                // The loop does not stop on a hit, so if several groups hold the
                                // name, each one is switched to and marked in turn.
                                if (toElement != null)
                                {
                                    // When ViewHelper.CenterDoc is null the page is not switched,
                                    // but the menu entry below is still marked.
                                    ViewHelper.CenterDoc?.SwitchScreen(toElement, check);
                                    // SetIndex gets the position within this group's own list, for
                                    // example 2 for the third SubItem, not an index across all
                                    // groups.
                                    subMenuItem.SetIndex(useritem.Items.IndexOf(toElement));
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 刷新左侧菜单
        /// </summary>
        internal void RefreshMenus()
        {
            // Applies the current linear-motor flag and authority level at once, on the same path
            // as a DeviceChanged event, with a null sender and null args.
            InternalInit(null,null);
        }
    }
}
