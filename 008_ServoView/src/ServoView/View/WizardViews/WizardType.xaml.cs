/*
 * Wizard page that lets the user pick one of three modes by clicking borders tagged "1", "2" or
 * "3". The click handler sets exactly one of Check1–Check3 on its own WizardTypeViewModel and
 * raises ModeChanged with the matching number, so the host learns which mode was chosen.
 */
using Servo.BaseTool.Events;
using ServoView.ViewModel.WizardViews;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ServoView.View.WizardViews
{
    /// <summary>
    /// WizardType.xaml 的交互逻辑
    /// </summary>
    public partial class WizardType : BaseUserCtrl
    {
        WizardTypeViewModel _model;

        /// <summary>
        /// A public delegate field, not an event. Subscribers receive 1, 2 or 3, matching the
        /// clicked border's Tag.
        /// </summary>
        public EventHandler<IntEventArgs> ModeChanged;

        public WizardType()
        {
            InitializeComponent();
            _model = new WizardTypeViewModel();
            DataContext = _model;
        }

        private void bd1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Border bd = sender as Border;
            if(bd !=null)
            {
                // The Tag is compared as a string. Any other tag leaves the checks unchanged and
                // raises nothing.
                if (bd.Tag.ToString() == "1")
                {
                   _model.Check1 = true;
                        _model.Check2 = false;
                        _model.Check3 = false;
                        ModeChanged?.Invoke(this, new IntEventArgs(1));
                    }
                    if (bd.Tag.ToString() == "2")
                    {
                        _model.Check1 = false;
                        _model.Check2 = true;
                        _model.Check3 = false;
                        ModeChanged?.Invoke(this, new IntEventArgs(2));
                    }
                    if (bd.Tag.ToString() == "3")
                    {
                        _model.Check1 = false;
                        _model.Check2 = false;
                        _model.Check3 = true;
                        ModeChanged?.Invoke(this, new IntEventArgs(3));
                    }
            }
            
        }
    }
}
