/*
 * Window that lists the machine's Ethernet network interfaces by name and description. After it
 * closes, the user's choice is in the public SelectedNet field. _allNets holds the interfaces in
 * the same order as the list rows, so a selected row index maps directly to an interface. OK and a
 * double-click both take the selected row. Cancel leaves SelectedNet null. Texts are localized and
 * refreshed on language changes.
 */
using CustomView;
using Servo.BaseTool;
using Servo.Resources.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Input;

namespace ServoView.View.SerialConnConfig
{
    /// <summary>
    /// NetScanView.xaml 的交互逻辑
    /// </summary>
    public partial class NetScanView : Window
    {
        public NetScanView()
        {
            InitializeComponent();
            // If no Ethernet card is found, LoadNets shows a message and closes the window, once it
            // has loaded, with SelectedNet null.
            LoadNets();
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object sender, EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            this.Title = Servo.Resources.Properties.Resources.EtherCatConfig;

            col1.Header = Servo.Resources.Properties.Resources.Name;
            col2.Header = Servo.Resources.Properties.Resources.Description;

            btnOK.Content = Servo.Resources.Properties.Resources.TxtOK;
            btnCancel.Content = Servo.Resources.Properties.Resources.TxtCancl;
        }

        private void LoadNets()
        {
            _allNets = GetAllNetCard();
            // GetAllNetCard filters out every adapter that is not Ethernet, so a machine without a
            // wired adapter reaches this branch with an empty list.
            if (_allNets == null || _allNets.Count == 0)
            {
                Message.Show (LanguageManager.Instance.GetResoucesString ("获取网卡信息失败"));
                Loaded += (s, args) => btnCancel_Click(null, null);
                return; 
            }
            
            // One NetScanInfo row is built per interface, in _allNets order. btnOK_Click relies on
            // that order when it indexes _allNets with the list's SelectedIndex.
            var showlist = new List<NetScanInfo>();
            foreach (var item in _allNets)
            {
                showlist.Add(new NetScanInfo()
                {
                    Name = item.Name,
                    Describe = item.Description
                });
            }
            lstView.ItemsSource = showlist;
        }

        List<NetworkInterface> _allNets;

        internal List<NetworkInterface> GetAllNetCard()
        {
            NetworkInterface[] nets = NetworkInterface.GetAllNetworkInterfaces();
            List<NetworkInterface> ethernetNics = new List<NetworkInterface>();

            foreach (var net in nets)
            {
                // Only adapters reported as NetworkInterfaceType.Ethernet are kept. Wireless,
                // loopback and other types are skipped, and the order returned by
                // GetAllNetworkInterfaces is preserved.
                if (net.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                {
                    ethernetNics.Add(net);
                }
            }
            return ethernetNics;
        }

        public NetworkInterface SelectedNet;

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            var index = lstView.SelectedIndex;
            // SelectedIndex is -1 when no row is selected, so pressing OK without a selection ends
            // like cancel, with SelectedNet null.
            if (index < 0 || index >= _allNets.Count)
            {
                SelectedNet = null;
            }
            else
            { 
                SelectedNet = _allNets[index];
            }
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            SelectedNet = null;
            Close();
        }

        private void lstView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click on the list acts as OK and takes whichever row is selected at that
            // moment.
            btnOK_Click(null, null);
        }
    }

    /// <summary>
    /// List row item whose Name and Describe are copied from an interface's Name and Description.
    /// </summary>
    internal class NetScanInfo
    {
        public string Name { get; set; }
        public string Describe { get; set; }
    }
}
