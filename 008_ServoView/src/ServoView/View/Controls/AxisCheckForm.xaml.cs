/*
 * A dialog that shows one checkbox per given slave address, all checked to start with. On OK it
 * gathers the checked addresses into SelectedSlave and returns DialogResult true, but stays open
 * with a message if none is checked. Its button and select-all texts are set again whenever the
 * language changes.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Servo.BaseTool;
using Servo.Resources.Properties;
using CustomView;

namespace ServoView.View.Controls;

public partial class AxisCheckForm : Window
{
    /// <summary>
    /// This holds the caller's list itself, not a copy, and it is read only when Loaded fires.
    /// </summary>
    readonly List<byte> _slaveAdds;

    /// <summary>
    /// This is filled only by OK_Click, so read it after the dialog returns true.
    /// </summary>
    public List<byte> SelectedSlave = new List<byte>();
    public AxisCheckForm(List<byte> slaveAdds)
    {
        InitializeComponent();
        _slaveAdds = slaveAdds;
        Loaded += AxisCheckForm_Loaded;
        InitText();
        LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
    }

    private void Instance_LanguageChanged(object? sender, System.EventArgs e)
    {
        InitText();
    }

    void InitText()
    {
        chk1.Content = LanguageManager.Instance.GetResoucesString("全选");
        btn1.Content = Servo.Resources.Properties.Resources.TxtOK;
        btn2.Content = Servo.Resources.Properties.Resources.TxtCancl;
    }

    private void AxisCheckForm_Loaded(object sender, RoutedEventArgs e)
    {
        // Loaded can fire more than once, and clearing first stops the checkboxes from being added
        // twice.
        lst.Items.Clear();
        _slaveAdds.ForEach(x =>
        {
            var item = lst.Items;
            // The label is one-based, so address 0 shows as "Axis-1". Tag keeps the raw byte for
            // GetChecked.
            var chk = new CheckBox()
            {
                Content = $"Axis-{x + 1}",
                IsChecked = true,
                Tag = x,
            };
            item.Add(chk);
        });
    }

    public void SetDescription(string text)
    {
        lbl.Content = text;
    }

    void GetChecked()
    {
        SelectedSlave.Clear();
        for (int i = 0; i < lst.Items.Count; i++)
        {
            // Tag was set from a byte in the list, so the byte pattern matches every checkbox
            // built in Loaded.
            if (lst.Items[i] is CheckBox chk &&
                chk.IsChecked == true &&
                chk.Tag is byte slaveAdd)
            {
                SelectedSlave.Add(slaveAdd);
            }
        }
    }
    private void OK_Click(object sender, RoutedEventArgs e)
    {
        GetChecked();
        // An empty selection returns before DialogResult is set, which keeps the dialog open.
        if (SelectedSlave.Count == 0)
        {
            Message.Show(LanguageManager.Instance.GetResoucesString("站号至少需要选择一个"));
            return;
        }
        DialogResult = true;
        Close();
    }

    private void Cancel_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        Close();
    }
}
