/*
 * Dialog for choosing serial port settings and the Modbus station number. On load it fills the
 * port, baud rate, parity and stop-bit lists, then selects the values held in the
 * SerialPortsConfig passed to the constructor. The port list is rebuilt when a USB device is
 * inserted or removed. Only a close with OK writes the choices back to that object and to
 * ModbusComm.ZH; Cancel leaves both as they were.
 */
using System;
using System.IO.Ports;
using WeifenLuo.WinFormsUI.Docking;
using System.Windows.Forms;
using System.Collections.Generic;
using CommonLib;
using SFCModule.Utility;

namespace Servo.SerialCommunication
{
    public class SerialPortConfigForm : DockContent
    {
        /// <summary>
        /// Settings object owned by the caller and edited in place on OK; the form does not open or
        /// reconfigure a port itself.
        /// </summary>
        private SerialPortsConfig m_spc;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox combBound;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox combPort;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox combParity;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox combStopBits;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.NumericUpDown numericUpDownZH;
        private System.Windows.Forms.TextBox textBox1;

        public SerialPortConfigForm(SerialPortsConfig spc)
        {
            this.InitializeComponent();
            this.m_spc = spc;
        }

        /// <summary>
        /// Lists the ports the system reports, sorted by name; each item's text and value are both
        /// the port name.
        /// </summary>
        private void InitPorts()
        {
            List<ItemStruct> ports = new List<ItemStruct>();
            string[] names = SerialPort.GetPortNames();
            System.Array.Sort(names);
            foreach (string str in names)
            {
                ports.Add(new ItemStruct(str, str));
            }
            Utility.InitCombox(this.combPort, ports);
        }

        private void InitBoundRate()
        {
            // Each value is the rate in its label, written in hex for most entries: 0x2580 is 9600
            // and 0xf4240, labelled 1M, is 1000000.
            ItemStruct[] infoArray1 = new ItemStruct[] { new ItemStruct("300", 300), new ItemStruct("600", 600), new ItemStruct("1200", 1200), new ItemStruct("2400", 0x960), new ItemStruct("4800", 0x12c0), new ItemStruct("9600", 0x2580), new ItemStruct("19200", 0x4b00), new ItemStruct("38400", 0x9600), new ItemStruct("57600", 0xe100), new ItemStruct("115200", 0x1c200), new ItemStruct("192000", 0x2ee00), new ItemStruct("256000", 0x3e800), new ItemStruct("288000", 0x46500), new ItemStruct("384000", 0x5dc00), new ItemStruct("512000", 0x7d000), new ItemStruct("576000", 0x8ca00), new ItemStruct("768000", 0xbb800), new ItemStruct("1M", 0xf4240), new ItemStruct("2M", 0x1e8480), new ItemStruct("3M", 0x2dc6c0), new ItemStruct("4M", 0x3d0900), new ItemStruct("5M", 0x4c4b40), new ItemStruct("6M", 0x5b8d80) };
            Utility.InitCombox<ItemStruct>(this.combBound, infoArray1);
        }

        private void InitParity()
        {
            // Values 0 to 4 follow the System.IO.Ports.Parity enum (None, Odd, Even, Mark, Space),
            // so they round-trip through the int casts in SetControl and FormClosing.
            ItemStruct[] infoArray1 = new ItemStruct[] { new ItemStruct(Lang.Tr("None（无校验）"), 0), new ItemStruct(Lang.Tr("Odd（奇校验）"), 1), new ItemStruct(Lang.Tr("Even（偶校验）"), 2), new ItemStruct(Lang.Tr("Mark（校验位始终为1）"), 3), new ItemStruct(Lang.Tr("Space（校验位始终为0）"), 4) };
            Utility.InitCombox<ItemStruct>(this.combParity, infoArray1);
        }

        private void InitStopBits()
        {
            // Values follow the StopBits enum, where One is 1, Two 2, and OnePointFive 3, so "1.5"
            // maps to 3. None (0) is not offered: a serial port refuses it.
            ItemStruct[] infoArray1 = new ItemStruct[] { new ItemStruct("1", 1), new ItemStruct("2", 2), new ItemStruct("1.5", 3) };
            Utility.InitCombox<ItemStruct>(this.combStopBits, infoArray1);
        }

        private void Init()
        {
            this.InitPorts();
            this.InitBoundRate();
            this.InitParity();
            this.InitStopBits();
        }

        private void SetControl()
        {
            this.combPort.Text = this.m_spc.PortName;
            Utility.SetUIControl(this.combBound, (int)this.m_spc.BaudRate);
            Utility.SetUIControl(this.combParity, (int)this.m_spc.Parity);
            Utility.SetUIControl(this.combStopBits, (int)this.m_spc.StopBits);
            // Shows the station number ModbusComm is using now; it is not stored in the settings
            // object.
            this.numericUpDownZH.Value = ElbeLia.ModbusComm.ZH;
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Init must come first, because SetControl selects among the items it adds.
            this.Init();
            this.SetControl();
        }

        protected override void WndProc(ref Message m)
        {
            // CommonLib's helper inspects each window message, and on a device insert or removal
            // the port list is rebuilt before the message goes on to the base handler.
            CommonLib.USB_Insert_Remove_Event.Do(m, delegate (bool insert)
            {
                this.InitPorts();
            });
            base.WndProc(ref m);
        }

        private void SerialPortConfigForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close; only DialogResult.OK, set by the OK button or Enter, copies the
            // choices back.
            if (base.DialogResult == DialogResult.OK)
            {
                if (this.combPort.SelectedIndex == -1)
                {
                    // Cancelling the close keeps the dialog open with nothing written back until a
                    // port is chosen.
                    e.Cancel = true;
                    return;
                }
                this.m_spc.PortName = Utility.GetUIControl(this.combPort);
                // Selected values come back as strings and are parsed, so each list must hold
                // numeric values.
                this.m_spc.BaudRate = int.Parse(Utility.GetUIControl(this.combBound));
                this.m_spc.Parity = int.Parse(Utility.GetUIControl(this.combParity));
                // Data bits are not offered in the dialog and are always set to 8.
                this.m_spc.DataBits = 8;
                this.m_spc.StopBits = int.Parse(Utility.GetUIControl(this.combStopBits));
                // The frame builders read ZH each time they build a request, so the new station
                // number applies from the next request.
                ElbeLia.ModbusComm.ZH = (byte)numericUpDownZH.Value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a two-column table with labels on the left and inputs on the right, and
        /// the OK and Cancel panel spanning the last row; text, sizes and positions come from the
        /// form's resources. OK and Cancel set the DialogResult that FormClosing reads, and
        /// AcceptButton and CancelButton tie them to Enter and Esc.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SerialPortConfigForm));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.combBound = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.combPort = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.combParity = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.combStopBits = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.numericUpDownZH = new System.Windows.Forms.NumericUpDown();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownZH)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // combBound
            // 
            resources.ApplyResources(this.combBound, "combBound");
            this.combBound.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combBound.FormattingEnabled = true;
            this.combBound.Name = "combBound";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // combPort
            // 
            resources.ApplyResources(this.combPort, "combPort");
            this.combPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combPort.FormattingEnabled = true;
            this.combPort.Name = "combPort";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // combParity
            // 
            resources.ApplyResources(this.combParity, "combParity");
            this.combParity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combParity.FormattingEnabled = true;
            this.combParity.Name = "combParity";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // combStopBits
            // 
            resources.ApplyResources(this.combStopBits, "combStopBits");
            this.combStopBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combStopBits.FormattingEnabled = true;
            this.combStopBits.Name = "combStopBits";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label6, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.label4, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.combStopBits, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.label5, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.combPort, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label3, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.combParity, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.combBound, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDownZH, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.textBox1, 1, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panel1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.panel1, 2);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Controls.Add(this.btnCancel);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // numericUpDownZH
            // 
            resources.ApplyResources(this.numericUpDownZH, "numericUpDownZH");
            this.numericUpDownZH.Name = "numericUpDownZH";
            this.numericUpDownZH.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // textBox1
            // 
            this.textBox1.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            // 
            // SerialPortConfigForm
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SerialPortConfigForm";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SerialPortConfigForm_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownZH)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
