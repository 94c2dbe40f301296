/*
 * Extends the inertia identification view model with travel-limit access and a
 * manual-configuration flag. After its base InitData, it also reinitialises the form. It raises
 * TabFinished with 0 after ConfirmCircle or Return, and with 1 after SelftuningModeOne, in each
 * case once the base step has run.
 */
using System;
using Servo.BaseTool.Events;

namespace Servo.ViewModel.HarmoniousConfig
{
    public class InertiaIdentifyAutoViewModel : InertiaIdentifyViewModel
    {
        public EventHandler<IntEventArgs> TabFinished;

        /// <summary>
        /// Read-only view of the base's _initManualConfig field.
        /// </summary>
        public bool IsManualConfig => _initManualConfig;

        public long PN
        {
            get { return _pn; }
            set { _pn = value; }
        }
        public long PP
        {
            get { return _pp; }
            set { _pp = value;}
        }
        public override void InitData()
        {
            base.InitData();
            InitFormShow();
        }
        protected override void ConfirmCircle()
        {
            base.ConfirmCircle();
            TabFinished?.Invoke(this, new IntEventArgs(0));
        }

        protected override void Return()
        {
            base.Return();
            TabFinished?.Invoke(this, new IntEventArgs(0));
        }

        protected override void SelftuningModeOne()
        {
            base.SelftuningModeOne();
            TabFinished?.Invoke(this, new IntEventArgs(1));
        }
    }
}
