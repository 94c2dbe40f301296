using System.Collections.Generic;
using System.Collections.ObjectModel;
using Servo.ViewModel;

namespace ServoView.ViewModel.Base
{
    /// <summary>
    /// A tree entry: Header is shown, Items are the parameter names of the group, Value tells
    /// leaves apart.
    /// </summary>
    public class TreeNode : BaseViewModel
    {
        private bool _isSelected;

        public TreeNode()
        {
        }

        public TreeNode(string header)
        {
            Header = header;
        }

        public TreeNode(string header, int value)
        {
            Header = header;
            Value = value;
        }

        private string _header;

        /// <summary>
        /// Shown in the current language.
        /// </summary>
        public string Header
        {
            get => Servo.BaseTool.LanguageManager.Instance.GetResoucesString(_header);
            set => _header = value;
        }

        public int Value { get; set; }

        public ObservableCollection<TreeNode> Children { get; set; } = new ObservableCollection<TreeNode>();

        public List<string> Items { get; set; }

        /// <summary>
        /// Shows the headers of this node and its children again (after a language change).
        /// </summary>
        public void Refresh()
        {
            RaisePropertyChanged(nameof(Header));
            if (Children != null)
                foreach (var child in Children)
                    child.Refresh();
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }
    }
}
