/*
 * Builds the parameter menu tree from the current project's parameter groups and keeps it current.
 * The tree is built once in the constructor and again on every ParamMenuLoaded event, each time
 * replacing the contents of RootNodes. A language change asks each root node to refresh. SetNode
 * turns a group into a TreeNode recursively, so one call per root group yields that group's whole
 * subtree.
 */
using CommunityToolkit.Mvvm.Messaging;

using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.Project.Utility;

using ServoView;
using ServoView.ViewModel.Base;

using System.Collections.ObjectModel;


namespace Servo.ViewModel.ParamConfig
{
    public class ParamConfigViewModel : BaseViewModel
    {
        public ParamConfigViewModel()
        {
            //获取根节点信息
            InitMenu();
            // Rebuilds the tree whenever the menu is reloaded; because this handler is a lambda,
            // it cannot later be removed.
            ServoEvents.ParamMenuLoaded += (s, e) => InitMenu();

            LanguageManager.Instance.LanguageChanged += (s, e) =>
            {
                if (RootNodes?.Count > 0)
                    foreach (var node in RootNodes)
                        node.Refresh();
            };
        }

        /// <summary>
        /// 参数根节点信息
        /// </summary>
        public ObservableCollection<TreeNode> RootNodes { get; set; } = [];

        /// <summary>
        /// 参数菜单
        /// </summary>
        private int _menuIndex = 0;
        public int MenuIndex
        {
            get { return _menuIndex; }
            set
            {
                _menuIndex = value;
                SelParams();
            }
        }

        /// <summary>
        /// 初始化节点信息和参数
        /// </summary>        
        protected virtual void InitMenu()
        {

            // With no project or no groups the method returns before Clear, so the previous tree
            // stays shown.
            if (ProjectManager.Instance.CurrentProject?.Params.AllGroupParas == null) return;
            RootNodes.Clear();
            foreach (var items in ProjectManager.Instance.CurrentProject.Params.AllGroupParas)
            {
                var treeNode = SetNode(items);
                if (treeNode != null)
                    RootNodes.Add(treeNode);
            }
            RaisePropertyChanged(nameof(RootNodes));
        }

        protected TreeNode SetNode(ParamGroupNode param)
        {
            // Returning null drops this group and its whole subtree, since both callers skip null
            // results.
            if (param.Name == "CANOpenconfigurationparameters")
                return null;

            var rootNode = new TreeNode(param.Name);
            // Any node whose name contains P0, at any depth, starts selected.
            if (param.Name.Contains("P0")) rootNode.IsSelected = true;

            if (param.Childs?.Count > 0)
            {
                rootNode.Children = [];
                foreach (var items in param.Childs)
                {
                    var node = SetNode(items);
                    if (node != null) rootNode.Children.Add(node);
                }
            }

            if (param.Items?.Count > 0) rootNode.Items = param.Items;
            return rootNode;
        }

        /// <summary>
        /// 显示哪个子类的参数
        /// </summary>
        private void SelParams()
        {

        }
    }
}
