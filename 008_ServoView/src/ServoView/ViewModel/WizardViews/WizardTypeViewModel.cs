/*
 * Holds three independent check flags for a wizard choice page, each raising its own change
 * notice. Check2 starts true and the other two false, and nothing here keeps them mutually
 * exclusive.
 */
using Servo.ViewModel;

namespace ServoView.ViewModel.WizardViews
{
    public class WizardTypeViewModel : BaseViewModel
    {
        private bool _chk1;
        public bool Check1
        {
            get { return _chk1; }
            set { _chk1 = value; RaisePropertyChanged("Check1"); }
        }
        private bool _chk2=true;
        public bool Check2
        {
            get { return _chk2; }
            set { _chk2 = value; RaisePropertyChanged("Check2"); }
        }
        private bool _chk3;
        public bool Check3
        {
            get { return _chk3; }
            set { _chk3 = value; RaisePropertyChanged("Check3"); }
        }


    }
}
