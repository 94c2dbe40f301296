/*
 * Offers fixed language and style choices. Each choice's Value string is a culture name or a style
 * name, and setting Language or Style passes that string on to MainWindowModel.
 */
using System.Collections.ObjectModel;
using Servo.BaseTool;
using Servo.Project.Utility;

namespace Servo.ViewModel.CommonConfig
{
    /// <summary>
    /// 偏好设置: language and colour theme, applied at once through the main window model.
    /// </summary>
    public class PreferenceViewModel : BaseViewModel
    {
        private ItemStruct _language;
        private ItemStruct _style;

        public ObservableCollection<ItemStruct> Languages { get; } = new ObservableCollection<ItemStruct>
        {
            new ItemStruct("中文", "zh-CN"),
            new ItemStruct("English", "en-US"),
        };

        public ObservableCollection<ItemStruct> Styles { get; } = new ObservableCollection<ItemStruct>
        {
            new ItemStruct("Default", "Default"),
            new ItemStruct("Blue", "Blue"),
        };

        public PreferenceViewModel()
        {
            // The starting language follows LanguageManager: IsCn selects the zh-CN entry and any
            // other state selects English. The style always starts at Default. These fields are
            // set directly, so nothing is applied when the object is built.
            _language = LanguageManager.Instance.IsCn ? Languages[0] : Languages[1];
            _style = Styles[0];
        }

        public ItemStruct Language
        {
            get => _language;
            set
            {
                // A null selection is stored and announced but not applied, so the language in
                // effect does not change.
                _language = value;
                RaisePropertyChanged(nameof(Language));
                if (value != null)
                    MainWindowModel.Instance.ChangeLanguage(value.Value as string);
            }
        }

        public ItemStruct Style
        {
            get => _style;
            set
            {
                _style = value;
                RaisePropertyChanged(nameof(Style));
                if (value != null)
                    MainWindowModel.Instance.ChangeStyle(value.Value as string);
            }
        }
    }
}
