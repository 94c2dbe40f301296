/*
 * A user control that lets the user pick a parameter group from a drop-down and browse that
 * group's nested subgroups in a tree. The constructor reads a status value and fills the
 * drop-down. Choosing an entry rebuilds the tree and raises TreeViewClick with that group.
 * Selecting a tree node raises TreeViewClick with the node's tagged group. RefreshUI later
 * switches between showing only the first group (status 1) and all groups (status 0).
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CommonLib;
using Servo.ServoPara;
using SFCModule.Utility;

namespace Servo.ParameterConfiguration
{
    public partial class ComBoxTreeView : UserControl
    {
        
        public ComBoxTreeView()
        {
            InitializeComponent();
            // Only this device type reads P0-00; otherwise m_statusVal stays 0, so every group is
            // listed.
            if (ServoProject.BackgroundProject.IsDs5C())
            {
               m_statusVal = ServoProject.BackgroundProject.PgroupInfo.Find(para => para.SerialNumber == "P0-00").Value;
            }
            
            InitComBox();
        }

        /// <summary>
        /// Scratch list of drop-down entries, passed to Utility.InitCombox and emptied after each
        /// use.
        /// </summary>
        private readonly List<ItemStruct> m_cbxItems =new List<ItemStruct>();
        /// <summary>
        /// Chooses which groups the drop-down offers: 1 shows only the first group, 0 shows all of
        /// them.
        /// </summary>
        private int m_statusVal;
        private List<ParmGroupChildNode> m_groupParas;
        #region ComBox初始化、改变操作

        private void InitComBox()
        {
            // Status 1 narrows the list to AllGroupParas[0] alone.
            if (m_statusVal==1)
            {
                 m_groupParas = new List<ParmGroupChildNode>() { ServoProject.BackgroundProject.AllGroupParas[0] };
            }
            if (m_statusVal==0)
            {
                m_groupParas = ServoProject.BackgroundProject.AllGroupParas;
            }
           

            m_groupParas.ForEach(node =>
                                     {
                                         string name = Lang.Nation == "zh-CHS"
                                                           ? node.Name
                                                           : node.Name_En;
                                         // IndexOf gives the position within m_groupParas. Because
                                         // that list is either all of AllGroupParas or just its
                                         // first element, the value also equals the position in
                                         // AllGroupParas, which
                                         // cmbModelSelect_SelectedIndexChanged relies on.
                                         m_cbxItems.Add(new ItemStruct(name,m_groupParas.IndexOf(node)));
                                     });
            Utility.InitCombox(cmbModeSelect, m_cbxItems);
            m_cbxItems.Clear();
        }

       
        public void SetComBox(int number)
        {
            // Setting SelectedIndex fires SelectedIndexChanged when the index actually changes,
            // which rebuilds the tree and raises TreeViewClick.
            cmbModeSelect.SelectedIndex = number;

        }

        public void RefreshUI(int val)
        {
            // Skips group 0, which always stays in the list. For example, with 4 groups this
            // builds entries for groups 1 to 3 with values 1, 2 and 3, matching what InitComBox
            // assigns.
            var paragroup = ServoProject.BackgroundProject.AllGroupParas.GetRange(1, ServoProject.BackgroundProject.AllGroupParas.Count - 1);

            var items = new List<ItemStruct>();
            int index = 1;
            paragroup.ForEach(node => 
                {
                    var name = Lang.Nation == "zh-CHS"
                                                          ? node.Name
                                                          : node.Name_En;
                        items.Add(new ItemStruct(name,index++));
                    
                });

            items.ForEach(o =>
            {
                // Those entries are removed first, so the add below starts from a list that holds
                // only group 0.
                cmbModeSelect.Items.Remove(o); 
            });
            m_statusVal = val;

            if (m_statusVal== 1)
            {
                items.ForEach(o => 
                {
                    cmbModeSelect.Items.Remove(o);
                });               
            }

            // Only status 0 puts groups 1 and up back into the drop-down.
            if (m_statusVal== 0)
            {
                items.ForEach(o =>
                {
                    cmbModeSelect.Items.Add(o);
                });
             }
            
        }
        #endregion
        #region TreeView操作
        /// <summary>
        /// 初始化TreeView
        /// </summary>
        /// <param name="index">根节点的索引值</param>
        private void InitTreeView(int index)
        {
            tView.Nodes.Clear();
            tView.Focus();
            //生成根节点
            string nodeName = Lang.Nation == "zh-CHS"
                                  ? ServoProject.BackgroundProject.AllGroupParas[index].Name
                                  : ServoProject.BackgroundProject.AllGroupParas[index].Name_En;
            TreeNode rootNode = tView.Nodes.Add(nodeName);
            // The Tag carries the group object so selection handlers can pass it on.
            rootNode.Tag = ServoProject.BackgroundProject.AllGroupParas[index];
            //添加树
            AddNodes(ServoProject.BackgroundProject.AllGroupParas[index], rootNode);

            rootNode.ExpandAll();
        }

        /// <summary>
        /// 添加节点
        /// </summary>
        /// <param name="node"></param>
        /// <param name="cunnentNode"></param>
        private static void AddNodes(ParmGroupChildNode node, TreeNode cunnentNode)
        {

            // Depth-first: a child that is itself a ParmGroupChildNode gets its own children added
            // beneath it, while other children stay leaves.
            foreach (ParmGroupNode group in node.Childs)
            {
                string nodeText = Lang.Nation == "zh-CHS" ? group.Name : group.Name_En;
                var childNode = new TreeNode(nodeText) { Tag = group };
                cunnentNode.Nodes.Add(childNode);
                if (group is ParmGroupChildNode)
                {
                    AddNodes(group as ParmGroupChildNode, childNode);
                }
            }
        }
        #endregion
        #region Events
        private  EventHandler m_treeViewClick;
        /// <summary>
        /// 树节点结点点击事件
        /// </summary>
        public event EventHandler TreeViewClick
        {
            add { m_treeViewClick = (EventHandler) Delegate.Combine(m_treeViewClick, value); }
            remove { m_treeViewClick = (EventHandler) Delegate.Remove(m_treeViewClick, value); }
        }
        #endregion

        private void cmbModelSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The value of the selected entry is used as an index into AllGroupParas.
            var index = Convert.ToInt32(Utility.GetUIControl(cmbModeSelect));
           
            InitTreeView(index);
            if (m_treeViewClick != null)
            {
                // A drop-down change reports the whole group, while a tree selection reports the
                // Tag of the chosen node.
                var args = new ComboxClass { NodeTag = ServoProject.BackgroundProject.AllGroupParas[index] };
                m_treeViewClick(this, args);
            }
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (m_treeViewClick != null)
            {
                var args = new ComboxClass { NodeTag = e.Node.Tag };
                m_treeViewClick(this, args);
            }
        }

        private void ComBoxTreeView_Load(object sender, EventArgs e)
        {
            // Expands the first root node when the tree already holds one at load time.
            if (tView.Nodes.Count > 0)
            {
                var node = tView.Nodes[0];
                node.ExpandAll();
            }
        }
    }
}
