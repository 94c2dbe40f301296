/*
 * Shows the parameters that the current project reports as modified, all of them pre-selected, and
 * writes the selected ones to the drive on OK. UpdateItems loads the list, OK checks and writes it
 * and then reloads, and CheckAll sets every row at once. CloseEvent asks the owning window to
 * close once nothing is left to write. A project state change only re-raises Items and does not
 * reload the list.
 */
using CommunityToolkit.Mvvm.Input;
using Servo.ViewModel;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Servo.Resources.Properties;
using System.Windows;
using CustomView;
using Servo.BaseTool;
using Servo.Project.Utility;

namespace ServoView.ViewModel.ParamConfig
{
    public class CompareWriteViewModel : BaseViewModel
    {
        /// <summary>
        /// Raised in two cases: on OK with an empty list, and after a successful write that leaves
        /// no modified parameters.
        /// </summary>
        public EventHandler<EventArgs>? CloseEvent;

        public ObservableCollection<CompareWirteEntity>? Items { get; set; }

        public string? SelectedServo { get; set; }

        public CompareWriteViewModel()
        {
            // Expects CurrentStation to be set, since it is read without a null check.
            SelectedServo = MainWindowModel.Instance.CurrentStation.ShowValue;
            RaisePropertyChanged(nameof(SelectedServo));

            UpdateItems();

            ServoEvents.PrjStatesChanged += Update;
        }

        void UpdateItems()
        {
            if (ProjectManager.Instance.CurrentProject != null)
            {
                var list = ProjectManager.Instance.CurrentProject.LoadModifiedParams();
                // Every loaded row starts selected, so a plain OK writes all modified parameters.
                list.ForEach(x => { x.IsChecked = true; });
                Items = new ObservableCollection<CompareWirteEntity>(list);
            }
            RaisePropertyChanged(nameof(Items));
        }

        void Update(object? sender, Servo.BaseTool.Events.PrjStatesEventArgs e)
        {
            RaisePropertyChanged(nameof(Items));
        }

        public ICommand OKCommand => new RelayCommand(OK);

        void OK()
        {
            // Items stays null when no project is open.
            if (Items == null || Items.Count == 0)
            {
                this.CloseEvent?.Invoke(this, new EventArgs());
                return;
            }

            // This is a deferred query, so Count, FirstOrDefault and WriteInfos each re-filter
            // Items by the current IsChecked values.
            var writeItems = Items.Where(x => x.IsChecked);
            if (writeItems.Count() == 0)
            {
                CustomView.Message.Show(Servo.Resources.Properties.Resources.PleaseSelectData);
                return;
            }

            // Guard for PA-47: its new value must not exceed ten times the drive's PE-21 value.
            // With PE-21 at 300, 3000 passes and 3001 is refused. A value that does not parse as
            // an integer skips the check and is written.
            var currentItem = writeItems.FirstOrDefault(x => x.SerialNumber == "PA-47");
            int currentValue = 0;
            if (currentItem != null)
            {
                var destPowerValue = ProjectManager.Instance.CurrentProject.ReadParam(new ServoParaVal("PE-21"));
                if (int.TryParse(currentItem.ModifiedValueShow, out currentValue) && (currentValue > (destPowerValue.Value * 10)))
                {
                    CustomView.Message.Show(LanguageManager.Instance.GetResoucesString($"最大电流需要小于驱动器最大电流, 驱动器最大电流(PE-21):{destPowerValue.Value} (0.01A)"));
                    return;
                }
            }

            var isWriteOk = ProjectManager.Instance.CurrentProject?.WriteInfos(writeItems);
            // Reloads the list so that written parameters drop out; the reload happens whether or
            // not the write succeeded.
            UpdateItems();
            if (isWriteOk == true)
            {
                CustomView.Message.Show(Servo.Resources.Properties.Resources.WriteDataSuccess);
                if (Items.Count == 0)
                {
                    this.CloseEvent?.Invoke(this, new EventArgs());
                }
            }
        }

        public void CheckAll(bool isCheck)
        {
            if (Items == null || Items.Count == 0)
            {
                return;
            }
            foreach (var item in Items)
            {
                item.IsChecked = isCheck;
            }
            // Wraps the same items in a new collection and raises Items, so bound views re-read
            // every row's IsChecked.
            Items = new ObservableCollection<CompareWirteEntity>(Items);
            RaisePropertyChanged(nameof(Items));
        }
    }
}
