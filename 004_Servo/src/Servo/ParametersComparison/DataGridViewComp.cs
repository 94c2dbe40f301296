/*
 * A WinForms user control that compares two sets of servo parameter data and lists the parameters
 * that differ. Each combo box picks a source: interface values, drive values, preset values or a
 * .svo file. Picking a source loads it into one of two static data holders, writes a status label
 * and sets a ready flag. The compare button chooses a parameter-definition set, runs the
 * comparison and fills the grid, and export writes the grid to CSV. Because the holders and the
 * last result are static, all instances of this control share them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using ServoProject = Servo.ServoProject;
using DataGridViewEx.DataGridViewEx;
using SFCModule.Utility;
using CommonLib;
using DifParaData = Servo.DifParaData;
using ParaCompareResults = Servo.ParaCompareResults;

namespace Servo.ParametersComparison
{
    public class DataGridViewComp : UserControl
    {
        /// <summary>
        /// Result of the last comparison, or null before any comparison has produced one. Export
        /// refuses to run while it is null.
        /// </summary>
        static ParaCompareResults _compareResults;

        /// <summary>
        /// Left-hand data set. DataSource replaces it through a ref parameter whenever comboBox1
        /// changes.
        /// </summary>
        private static Servo.ParameterConfiguration.SaveSevroPgroupData _mRawData = new Servo.ParameterConfiguration.SaveSevroPgroupData();

        /// <summary>
        /// Right-hand data set. DataSource replaces it through a ref parameter whenever comboBox2
        /// changes.
        /// </summary>
        private static Servo.ParameterConfiguration.SaveSevroPgroupData _mComparaData = new Servo.ParameterConfiguration.SaveSevroPgroupData();

        /// <summary>
        /// Reflects only the most recent load, from either side. A good load on one side after a
        /// failed load on the other still sets it true.
        /// </summary>
        bool _dataState = false;

        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel tableLayoutPanel1;
        private Label label1;
        private Label label2;
        private ComboBox comboBox1;
        private ComboBox comboBox2;
        private Label label3;
        private Label label4;
        private Panel panel1;
        private Button button1;
        private DataGridViewEx.DataGridViewEx.DataGridViewEx dataGridViewEx1;
        private DataGridViewTextBoxColumn Column2;
        private DataGridViewTextBoxColumn Column3;
        private DataGridViewTextBoxColumn Column4;
        private DataGridViewTextBoxColumn Column5;
        private Button btnExport;

        public DataGridViewComp()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it fills combo boxes that InitializeComponent
            // creates.
            InitSampMode();
        }

        #region 初始化
        /// <summary>
        ///  采样方式
        /// </summary>
        void InitSampMode()
        {
            // Both combo boxes get the same four items. Each item's int value is the CompareMode
            // that DataSource switches on.
            ItemStruct[] items =
            {
                new ItemStruct(Lang.Tr("界面值"),(int)CompareMode.INTEFACE),
                new ItemStruct(Lang.Tr("驱动器值"),(int)CompareMode.DRIVE),
                new ItemStruct(Lang.Tr("预设值"),(int)CompareMode.DEFAULT),
                new ItemStruct(Lang.Tr("文件"),(int)CompareMode.FILE),  
            };
            Utility.InitCombox(comboBox1, items);
            Utility.InitCombox(comboBox2, items);
        }
        #endregion

        #region 事件响应
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This header text also becomes the CSV column header in WriteCsv.
            dataGridViewEx1.Columns[2].HeaderText=String.Format("{0}({1})", Lang.Tr("原数据"), comboBox1.Text);
            DataSource(comboBox1, ref _mRawData, label3);
            button1.Focus();
        }

        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            dataGridViewEx1.Columns[3].HeaderText=String.Format("{0}({1})", Lang.Tr("比较"), comboBox2.Text);
            DataSource(comboBox2, ref _mComparaData, label4);
            button1.Focus();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Returns silently if the most recent load, on either side, left no usable data.
            if(!_dataState)
            {
                return;
            }
            // The combo boxes are DropDownList, so empty Text means nothing has been selected yet.
            if(comboBox1.Text==""||comboBox2.Text=="")
            {
                return;
            }
            int index1=Utility.GetCombBoxItemValue(comboBox1,comboBox1.Text);
            int index2=Utility.GetCombBoxItemValue(comboBox2,comboBox2.Text);
            // The compare data supplies the definitions only when the compare side's item value is
            // 3 and the raw side's is not. In every other case the raw data supplies them.
            Servo.ServoPara.AllParameter totaldata = (index1 != 3 && index2 == 3) ? 
                JudgeAllPara(_mComparaData) : JudgeAllPara(_mRawData);
            Comparative(totaldata);
            button1.Focus();
        }
        #endregion

        #region 按钮响应
        private void btnExport_Click(object sender, EventArgs e)
        {
            ExportData();
        }

        #endregion

        #region  与采样相关

        /// <summary>
        /// 根据选择的类型更新对应的数据
        /// </summary>
        void DataSource(ComboBox a, ref Servo.ParameterConfiguration.SaveSevroPgroupData data1, Label x)
        {
            // An item value outside the four cases leaves data unchanged, but the grid below is
            // still cleared.
            int index=Utility.GetCombBoxItemValue(a, a.Text);
            switch(index)
            {
                case (int)CompareMode.INTEFACE:
                    InterfaceVal(ref data1, x);
                    break;
                case (int)CompareMode.DRIVE:
                    DriveVal(ref data1, x);
                    break;
                case (int)CompareMode.DEFAULT:
                    DefaultVal(ref data1, x);
                    break;
                case (int)CompareMode.FILE:
                    FileVal(ref data1, x);
                    break;
            }
            // Clears the grid so rows from a previous pairing are not shown against the new
            // source.
            dataGridViewEx1.Rows.Clear();
        }

        /// <summary>
        /// 选中界面值
        /// </summary>
        void InterfaceVal(ref Servo.ParameterConfiguration.SaveSevroPgroupData data,Control x)
        {
            // Each identity field uses the connected servo's info when it is non-empty or
            // non-zero. Otherwise it falls back to the project's stored data.
            data=new Servo.ParameterConfiguration.SaveSevroPgroupData
            {
                SevroSerial = !string.IsNullOrEmpty(Servo.ServoAndMotorInfo.ServoInformation.SerMotInfo.Servotype) 
                    ? Servo.ServoAndMotorInfo.ServoInformation.SerMotInfo.Servotype 
                    : ServoProject.BackgroundProject.SData.SevroSerial,
                ServoSerialNum = Servo.ServoAndMotorInfo.ServoInformation.SerMotInfo.Servoseries != 0 
                    ? Servo.ServoAndMotorInfo.ServoInformation.SerMotInfo.Servoseries 
                    : ServoProject.BackgroundProject.SData.ServoSerialNum,
                FileVersion = !string.IsNullOrEmpty(Servo.ServoAndMotorInfo.ServoInformation.SerMotInfo.Firmversion) 
                    ? Servo.ServoAndMotorInfo.ServoInformation.SerMotInfo.Firmversion 
                    : ServoProject.BackgroundProject.SData.FileVersion,
                Group = ServoProject.BackgroundProject.CurrentFormData
            };
            // An empty parameter group counts as "no data": the label shows a prompt and the ready
            // flag is cleared.
            if(data.Group.Count!=0)
            {
                x.Text=$"{Lang.Tr("伺服型号：")}{data.SevroSerial} {Lang.Tr("固件版本：")}{data.FileVersion}";
                _dataState=true;
                return;
            }
            x.Text=Lang.Tr("所选对象没有数据，请重新选择！");
            _dataState=false;
        }
        /// <summary>
        /// 选中回读值
        /// </summary>
        void DriveVal(ref Servo.ParameterConfiguration.SaveSevroPgroupData data, Control x)
        {
            // Compare.ProPara may be null, so it is checked before Group is read.
            data=Compare.ProPara;
            if(data!=null&&data.Group.Count!=0)
            {
                x.Text=$"{Lang.Tr("伺服型号：")}{data.SevroSerial} {Lang.Tr("固件版本：")}{data.FileVersion}";
                _dataState=true;
                return;
            }
            x.Text=Lang.Tr("所选对象没有数据，请重新选择！");
            _dataState=false;
        }
        /// <summary>
        /// 选中预设值
        /// </summary>
        void DefaultVal(ref Servo.ParameterConfiguration.SaveSevroPgroupData data, Control x)
        {
            // Built the same way as InterfaceVal, but Group comes from the project's preset
            // parameter data.
            data=new Servo.ParameterConfiguration.SaveSevroPgroupData
            {
                SevroSerial = !string.IsNullOrEmpty(Servo.ServoAndMotorInfo.ServoInformation.SerMotInfo.Servotype) 
                    ? Servo.ServoAndMotorInfo.ServoInformation.SerMotInfo.Servotype 
                    : ServoProject.BackgroundProject.SData.SevroSerial,
                ServoSerialNum = Servo.ServoAndMotorInfo.ServoInformation.SerMotInfo.Servoseries != 0 
                    ? Servo.ServoAndMotorInfo.ServoInformation.SerMotInfo.Servoseries 
                    : ServoProject.BackgroundProject.SData.ServoSerialNum,
                FileVersion = !string.IsNullOrEmpty(Servo.ServoAndMotorInfo.ServoInformation.SerMotInfo.Firmversion) 
                    ? Servo.ServoAndMotorInfo.ServoInformation.SerMotInfo.Firmversion 
                    : ServoProject.BackgroundProject.SData.FileVersion,
                Group=ServoProject.BackgroundProject.DefaultParmsData
            };
            if(data.Group.Count!=0)
            {                
                x.Text=$"{Lang.Tr("伺服型号：")}{data.SevroSerial} {Lang.Tr("固件版本：")}{data.FileVersion}";
                _dataState=true;
                return;
            }
            x.Text=Lang.Tr("所选对象没有数据，请重新选择！");
            _dataState=false;
        }

        /// <summary>
        /// 选中文件
        /// </summary>
        void FileVal(ref Servo.ParameterConfiguration.SaveSevroPgroupData data, Label x)
        {  
            OpenFileDialog pFileDlg=new OpenFileDialog();
            pFileDlg.Filter="SVO|*.svo";
            string filePath;
            // If the dialog is cancelled, data is not reassigned, so the holder keeps its previous
            // contents while the ready flag goes false.
            if(pFileDlg.ShowDialog()==DialogResult.OK)
            {
                filePath = pFileDlg.FileName;
            }
            else
            {
                dataGridViewEx1.Rows.Clear();
                x.Text= string.Empty;
                Utility.ShowInfoMsg(Lang.Tr("没有选择文件！请选择文件"));
                _dataState=false;
                return;
            }
            // ReadZip fills the object through a ref parameter. The cast then yields null if the
            // object is not the expected type.
            object sgd = new Servo.ParameterConfiguration.SaveSevroPgroupData();
            XMLFile.ReadZip(ref sgd, filePath);
            data=sgd as Servo.ParameterConfiguration.SaveSevroPgroupData;
            // A missing FileVersion is treated as an unrecognised file. JudgeAllPara also needs
            // FileVersion to build its definition path.
            if(data==null||string.IsNullOrEmpty(data.FileVersion))
            {
                x.Text="";
                Utility.ShowErrMsg(Lang.Tr("无法识别该文件，请重新选择文件"));
                _dataState=false;
                return;
            }
            // For file sources the status label also shows the chosen path.
            x.Text=$"{Lang.Tr("伺服型号：")}{data.SevroSerial} {Lang.Tr("固件版本：")}{data.FileVersion} {filePath}";
            _dataState=true;
        }
        #endregion

        #region 比较
        /// <summary>
        /// 比较
        /// </summary>
        void Comparative(Servo.ServoPara.AllParameter totaldata)
        {
            // The comparison runs if at least one side has entries. It stops only when both groups
            // are empty.
            if(_mRawData==null||_mComparaData==null)
            {
                return;
            }
            if(_mRawData.Group.Count==0&&_mComparaData.Group.Count==0)
            {
                return;
            }
            // The result is replaced before the grid is cleared. A null result therefore leaves an
            // empty grid and disables export.
            _compareResults = Compare.Comparison_Parameter(_mRawData, _mComparaData, totaldata);
            dataGridViewEx1.Rows.Clear();
            if(_compareResults==null)
            {
                return;
            }
            int count=0;
            foreach(DifParaData data in _compareResults.Group)
            {
                dataGridViewEx1.Rows.Add();
                // Looks up the parameter definition by serial number, which decides hex display
                // and row colour. For example, with IsHex, a RawData of 255 shows as "FF".
                var para=totaldata.FindParam(data.SerialNumber);
                dataGridViewEx1[0,count].Value=data.SerialNumber;
                dataGridViewEx1[1,count].Value=data.Name;
                dataGridViewEx1[2, count].Value = !para.IsHex ? data.RawData.ToString() : data.RawData.ToString("X");
                dataGridViewEx1[3, count].Value = !para.IsHex ? data.ComparaData.ToString() : data.ComparaData.ToString("X");
                // The row colour comes from the parameter definition's own state, not from the
                // size of the difference.
                dataGridViewEx1.Rows[count].DefaultCellStyle.BackColor=para.ChangeStateColor();
                count++;
            }
        }

        /// <summary>
        /// 判断内存中是否有其型号的数据参数数据
        /// </summary>
        static Servo.ServoPara.AllParameter JudgeAllPara(Servo.ParameterConfiguration.SaveSevroPgroupData data)
        {
            // The project's AllParas is used if it has a FileVersion. Otherwise definitions are
            // read from AllPara.xml under a series or model folder and a firmware-version folder.
            Servo.ServoPara.AllParameter server = new Servo.ServoPara.AllParameter();
            if(string.IsNullOrEmpty(ServoProject.BackgroundProject.AllParas.FileVersion))
            {
                // Series 30 maps to "DS3", series 31 to "DS3E", and any other value uses
                // SevroSerial. For example, series 31 with FileVersion "v" gives
                // "DS3E/v/AllPara.xml".
                string s = $@"{(data.ServoSerialNum == 30 ? "DS3" : (data.ServoSerialNum == 31 ? "DS3E" : data.SevroSerial))}/{data.FileVersion}/AllPara.xml";
                server.ReadAllParaXml(s);
            }
            else
            {
                // The freshly constructed instance above is discarded in this branch.
                server = ServoProject.BackgroundProject.AllParas;
            }
            return server;
        }
        #endregion

        #region 导出数据
        /// <summary>
        /// 导出数据按钮
        /// </summary>
        void ExportData()
        {
            if (_compareResults == null)
            {
                Utility.ShowInfoMsg(Lang.Tr("当前无可导出的数据！"));
                return;
            }
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "CSV|*.csv";
            string strTime = DateTime.Now.ToString("yyyyMMddhhmmss");
            // The suggested name is the result's ServoSerial plus a timestamp. The dialog filter
            // supplies the .csv extension.
            sfd.FileName = $"{_compareResults.ServoSerial}_{strTime}";
            if (sfd.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            string path = sfd.FileName;
            WriteCsv(path);
        }

        /// <summary>
        /// 写入csv文件
        /// </summary>
        void WriteCsv(string path)
        {
            // FileMode.Create overwrites an existing file at the chosen path.
            System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Create,System.IO.FileAccess.Write);
            // Writes text in the platform's default encoding.
            System.IO.StreamWriter sw = new System.IO.StreamWriter(fs, Encoding.Default);
            // The file layout is: the servo model line, then the four grid headers, then one
            // comma-joined line per grid row.
            string line = _compareResults.ServoSerial;
            sw.WriteLine(line);
            line=string.Format("{0},{1},{2},{3}",dataGridViewEx1.Columns[0].HeaderText,dataGridViewEx1.Columns[1].HeaderText,
                dataGridViewEx1.Columns[2].HeaderText, dataGridViewEx1.Columns[3].HeaderText);
            sw.WriteLine(line);
            // Reads values from the grid rather than from _compareResults, so hex formatting
            // appears in the file exactly as on screen.
            for (int i = 0; i < dataGridViewEx1.Rows.Count; i++)
            {
                line = string.Format("{0},{1},{2},{3}",
                    dataGridViewEx1[0,i].Value,dataGridViewEx1[1,i].Value,dataGridViewEx1[2,i].Value, dataGridViewEx1[3,i].Value );
                sw.WriteLine(line);
            }

            sw.Close();
        }
        #endregion

        #region 界面布局
        /// <summary>
        /// Standard WinForms dispose: it releases the designer container, then lets the base class
        /// dispose child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. Source labels and combo boxes sit in columns 0–1, status labels in
        /// column 2, and the compare and export buttons in columns 3–4 of row 1. The grid panel
        /// spans all five columns in row 2. Grid columns are read-only, not resizable and not
        /// sortable, and the grid has no user-added rows.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataGridViewComp));
            DataGridViewCellStyle rowsCellStyle = new DataGridViewCellStyle();
            this.label2 = new Label();
            this.label1 = new Label();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.comboBox1 = new ComboBox();
            this.comboBox2 = new ComboBox();
            this.label3 = new Label();
            this.label4 = new Label();
            this.panel1 = new Panel();
            this.dataGridViewEx1 = new DataGridViewEx.DataGridViewEx.DataGridViewEx();
            this.Column2 = new DataGridViewTextBoxColumn();
            this.Column3 = new DataGridViewTextBoxColumn();
            this.Column4 = new DataGridViewTextBoxColumn();
            this.Column5 = new DataGridViewTextBoxColumn();
            this.button1 = new Button();
            this.btnExport = new Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewEx1)).BeginInit();
            this.SuspendLayout();
            // label2
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // label1
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // tableLayoutPanel1
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.comboBox1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.comboBox2, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.label3, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.label4, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.button1, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.btnExport, 4, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // comboBox1
            resources.ApplyResources(this.comboBox1, "comboBox1");
            this.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.SelectedIndexChanged += new EventHandler(this.comboBox1_SelectedIndexChanged);
            // comboBox2
            resources.ApplyResources(this.comboBox2, "comboBox2");
            this.comboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox2.FormattingEnabled = true;
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.SelectedIndexChanged += new EventHandler(this.comboBox2_SelectedIndexChanged);
            // label3
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // label4
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // panel1
            this.tableLayoutPanel1.SetColumnSpan(this.panel1, 5);
            this.panel1.Controls.Add(this.dataGridViewEx1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // dataGridViewEx1
            this.dataGridViewEx1.AllowUserToAddRows = false;
            this.dataGridViewEx1.AllowUserToResizeColumns = false;
            this.dataGridViewEx1.AllowUserToResizeRows = false;
            this.dataGridViewEx1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewEx1.Columns.AddRange(new DataGridViewColumn[] {
                this.Column2,
                this.Column3,
                this.Column4,
                this.Column5});
            resources.ApplyResources(this.dataGridViewEx1, "dataGridViewEx1");
            this.dataGridViewEx1.Name = "dataGridViewEx1";
            this.dataGridViewEx1.RowHeadersVisible = false;
            rowsCellStyle.SelectionBackColor = System.Drawing.SystemColors.GradientActiveCaption;
            rowsCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.dataGridViewEx1.RowsDefaultCellStyle = rowsCellStyle;
            this.dataGridViewEx1.RowTemplate.Height = 23;
            // Column2
            resources.ApplyResources(this.Column2, "Column2");
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            this.Column2.Resizable = DataGridViewTriState.False;
            this.Column2.SortMode = DataGridViewColumnSortMode.NotSortable;
            // Column3
            this.Column3.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.Column3, "Column3");
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            this.Column3.Resizable = DataGridViewTriState.False;
            this.Column3.SortMode = DataGridViewColumnSortMode.NotSortable;
            // Column4
            resources.ApplyResources(this.Column4, "Column4");
            this.Column4.Name = "Column4";
            this.Column4.ReadOnly = true;
            this.Column4.Resizable = DataGridViewTriState.False;
            this.Column4.SortMode = DataGridViewColumnSortMode.NotSortable;
            // Column5
            resources.ApplyResources(this.Column5, "Column5");
            this.Column5.Name = "Column5";
            this.Column5.ReadOnly = true;
            this.Column5.Resizable = DataGridViewTriState.False;
            this.Column5.SortMode = DataGridViewColumnSortMode.NotSortable;
            // button1
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // btnExport
            resources.ApplyResources(this.btnExport, "btnExport");
            this.btnExport.Name = "btnExport";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new EventHandler(this.btnExport_Click);
            // DataGridViewComp
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "DataGridViewComp";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewEx1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
