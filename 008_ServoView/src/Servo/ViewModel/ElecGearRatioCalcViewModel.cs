/*
 * Computes electronic gear ratio options for one of three mechanisms and one of four encoder
 * resolutions, and shows them as numbered rows in DgRows. TreeViewSelect loads a mechanism's
 * defaults into the bound properties, and the setters of the calculation inputs clear DgRows so
 * old results are not left beside new inputs. Calc reduces the inputs to a fraction with
 * FractionalFormPulse and MaximumCommonDivisor, then scales that fraction by the encoder count.
 * ConfigGroupVals keeps the rows whose values pass range checks, and RefreshDg numbers and shows
 * them.
 */
using CommunityToolkit.Mvvm.Input;
using CustomView;
using Servo.BaseTool;
using Servo.ViewModel.Base;
using ServoView.ViewModel.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;


namespace Servo.ViewModel
{
    public class ElecGearRatioCalcViewModel : BaseViewModel
    {
        /// <summary>
        /// Filled with four labels in the constructor; ResolutionIndex selects among them, and Calc
        /// maps indices 0 to 3 to encoder counts.
        /// </summary>
        public ObservableCollection<string> Resolutions { set; get; } = new ObservableCollection<string>();
        /// <summary>
        /// Plain auto property, so the ResolutionIndex setter raises its change notification by
        /// hand after assigning it.
        /// </summary>
        public Visibility RowsVisible { get; set; }

        private string _tipName1;

        public string TipName1
        {
            get { return _tipName1; }
            set { _tipName1 = value;RaisePropertyChanged("TipName1"); }
        }

        private string _tipName2;

        public string TipName2
        {
            get { return _tipName2; }
            set { _tipName2 = value;RaisePropertyChanged("TipName2"); }
        }

        private string _tipUnit;

        public string TipUnit
        {
            get { return _tipUnit; }
            set { _tipUnit = value; RaisePropertyChanged("TipUnit"); }
        }
        private int _specMax;

        public int SpecMax
        {
            get { return _specMax; }
            set { _specMax = value;RaisePropertyChanged("SpecMax"); }
        }
        private int _specMin;

        public int SpecMin
        {
            get { return _specMin; }
            set { _specMin = value;RaisePropertyChanged("SpecMin"); }
        }
        private int _specValue = 6;

        public int SpecValue
        {
            get { return _specValue; }
            // Clearing the rows on every change means a shown result belongs to the current inputs
            // until Calc runs again.
            set { _specValue = value;RaisePropertyChanged("SpecValue"); DgRows.Clear(); }
        }
        private int _deceRatMolValue = 1;

        public int DeceRatMolValue
        {
            get { return _deceRatMolValue; }
            set { _deceRatMolValue = value; RaisePropertyChanged("DeceRatMolValue"); DgRows.Clear(); }
        }
        private int _deceRatDenValue = 1;

        public int DeceRatDenValue
        {
            get { return _deceRatDenValue; }
            set { _deceRatDenValue = value; RaisePropertyChanged("DeceRatDenValue"); DgRows.Clear(); }
        }

        private double _commUnitMax;

        public double CommUnitMax
        {
            get { return _commUnitMax; }
            set { _commUnitMax = value;RaisePropertyChanged("CommUnitMax"); }
        }
        private double _commUnitMin;

        public double CommUnitMin
        {
            get { return _commUnitMin; }
            set { _commUnitMin = value;RaisePropertyChanged("CommUnitMin"); }
        }
        private double _commUnitValue = 0.001;

        public double CommUnitValue
        {
            get { return _commUnitValue; }
            // Rounds to the current mechanism's _places; with _places 1, a value of 0.123 is
            // stored as 0.1.
            set { _commUnitValue = Math.Round(value,_places);RaisePropertyChanged("CommUnitValue"); DgRows.Clear(); }
        }
        private double _commonUnitIncre;

        public double CommonUnitIncre
        {
            get { return _commonUnitIncre; }
            set { _commonUnitIncre = value;RaisePropertyChanged("CommonUnitIncre"); }
        }
        /// <summary>
        /// Set to 0, 1 or 2 by the Init methods; Calc passes true for the belt-and-pulley factor
        /// only when it is 2.
        /// </summary>
        private int _currentNodeIndex;
        int _resolutionIndex;

        public int ResolutionIndex
        {
            get { return _resolutionIndex; }
            // Index 3 collapses RowsVisible, and Calc also leaves out the last pair for that
            // index, so no third row is ever built for it.
            set { _resolutionIndex = value;RaisePropertyChanged("ResolutionIndex");DgRows.Clear(); RowsVisible = _resolutionIndex == 3 ? Visibility.Collapsed : Visibility.Visible; RaisePropertyChanged("RowsVisible"); }
        }

        ObservableCollection<DGRow> _dgRows = new();

        public ObservableCollection<DGRow> DgRows
        {
            get { return _dgRows; }
            set { _dgRows = value;RaisePropertyChanged("DgRows"); }
        }

        public ObservableCollection<TreeNode> LeftNodes { set; get; } = new ObservableCollection<TreeNode>();
        /// <summary>
        /// Decimal places used by the CommUnitValue setter; each Init method sets it before
        /// assigning CommUnitValue.
        /// </summary>
        private int _places;

        /// <summary>
        /// Builds the mechanism tree with the first child selected and the four resolutions, then
        /// loads the index 0 defaults through TreeViewSelect(0).
        /// </summary>
        public ElecGearRatioCalcViewModel()
        {
            TreeNode node1 = new TreeNode(LanguageManager.Instance.GetResoucesString("机械结构"));
            node1.Children.Add(new TreeNode(LanguageManager.Instance.GetResoucesString("滚珠丝杠"), 0) { IsSelected = true });
            node1.Children.Add(new TreeNode(LanguageManager.Instance.GetResoucesString("圆台"), 1));
            node1.Children.Add(new TreeNode(LanguageManager.Instance.GetResoucesString("皮带+滑轮"), 2));
            LeftNodes.Add(node1);
            RaisePropertyChanged("LeftNodes");

            Resolutions.Clear();
            Resolutions.Add(LanguageManager.Instance.GetResoucesString("17位"));
            Resolutions.Add(LanguageManager.Instance.GetResoucesString("19位"));
            Resolutions.Add(LanguageManager.Instance.GetResoucesString("23位"));
            Resolutions.Add(LanguageManager.Instance.GetResoucesString("2500线"));
            RaisePropertyChanged("Resolutions");
            ResolutionIndex = 0;
            TreeViewSelect(0);
        }

        public ICommand CalcCommand => new RelayCommand(Calc);

        /// <summary>
        /// Values other than 0, 1 and 2 leave every setting unchanged.
        /// </summary>
        public void TreeViewSelect(int value)
        {
            switch (value)
            {
                case 0:
                    InitScrew();
                    break;
                case 1:
                    InitRoundTable();
                    break;
                case 2:
                    InitBeltPulley();
                    break;
            }
        }

        void InitScrew()
        {
            TipName1 = LanguageManager.Instance.GetResoucesString("滚珠丝杠节距：");
            TipUnit = "mm";
            TipName2 = LanguageManager.Instance.GetResoucesString("机械减速比：");
            CommUnitMax = 100;
            CommUnitMin = 0.001;
            CommonUnitIncre = 0.001;
            // Must come before CommUnitValue: with the previous mechanism's 1 place still active,
            // 0.001 would round to 0.
            _places = 3;
            CommUnitValue = 0.001;
            SpecMax = int.MaxValue - 1;
            SpecValue = 6;
            DeceRatMolValue = 1;
            DeceRatDenValue = 1;
            _currentNodeIndex = 0;
        }

        void InitRoundTable()
        {
            TipName1 = LanguageManager.Instance.GetResoucesString("1 圈旋转角：");
            TipUnit = LanguageManager.Instance.GetResoucesString("度");
            TipName2 = LanguageManager.Instance.GetResoucesString("减速比：");
            CommUnitMax = 360;
            CommUnitMin = 0.1;
            CommonUnitIncre = 0.1;
            // Set before CommUnitValue so 0.1 is rounded to one place.
            _places = 1;
            CommUnitValue = 0.1;
            SpecMax = 360;
            SpecValue = 360;
            DeceRatMolValue = 3;
            DeceRatDenValue = 1;
            _currentNodeIndex = 1;
        }

        void InitBeltPulley()
        {
            TipName1 = LanguageManager.Instance.GetResoucesString("滑轮直径：");
            TipUnit = "mm";
            TipName2 = LanguageManager.Instance.GetResoucesString("减速比：");
            CommUnitMax = 100;
            CommUnitMin = 0.01;
            CommonUnitIncre = 0.01;
            // Set before CommUnitValue so 0.02 keeps both decimals.
            _places = 2;
            CommUnitValue = 0.02;
            SpecMax = int.MaxValue - 1;
            SpecValue = 100;
            DeceRatMolValue = 2;
            DeceRatDenValue = 1;
            _currentNodeIndex = 2;
        }

        /// <summary>
        /// Worked case with the screw defaults at index 0: the pulse fraction is 6000/1, the gcd of
        /// 131072 and 6000 is 16, so num is 8192 and den is 375. vals becomes [6000, 8192, 375,
        /// 8192, 375] and yields three rows.
        /// </summary>
        void Calc()
        {
            // The four counts are 131072, 524288, 8388608 and 10000.
            var res = ResolutionIndex == 0 ? Math.Pow(2, 17) : ResolutionIndex == 1 ? Math.Pow(2, 19) : ResolutionIndex == 2 ? Math.Pow(2, 23) : 2500 * 4;

            List<double> vals = new();
            var tempPulse = FractionalFormPulse(SpecValue, DeceRatDenValue, DeceRatMolValue, CommUnitValue, _currentNodeIndex == 2);
            // vals[0] is the reduced fraction as a decimal; ConfigGroupVals shows it only when it
            // is a positive whole number.
            vals.Add((double)tempPulse[0] / tempPulse[1]);
            // Reduces encoder count times the fraction's denominator against its numerator.
            var greate = MaximumCommonDivisor(new() { (long)res * tempPulse[1], tempPulse[0] });
            var num = (int)res * tempPulse[1] / greate;
            var den = tempPulse[0] / greate;
            // A num or den above 65535 stores zeros, which makes ConfigGroupVals drop the second
            // row. The unclamped pair is still added below for the third row.
            var overflow = num > 65535 || den > 65535;
            vals.Add(overflow ? 0 : num);
            vals.Add(overflow ? 0 : den);
            // Index 3 leaves vals with three entries, so ConfigGroupVals builds no third row.
            if (ResolutionIndex != 3)
            {
                vals.Add(num);
                vals.Add(den);
            }
            RefreshDg(ConfigGroupVals(vals));
        }
        /// <summary>
        /// 换算脉冲
        /// </summary>
        /// <param name="specification">1圈脉冲</param>
        /// <param name="deceRatDen">分母</param>
        /// <param name="deceRatMol">分子</param>
        /// <param name="commUnit">通用单位</param>
        /// <param name="isBeltPulley">是否皮带放滑轮</param>
        List<long> FractionalFormPulse(int specification, int deceRatDen, int deceRatMol, double commUnit, bool isBeltPulley)
        {
            List<long> res = new();
            // Multiplies by 1000 so a command unit with up to three decimals becomes an integer.
            // Example: 6 mm at 0.001 mm gives 6000*1 / (1*1) = 6000 units per turn. These are long
            // products.
            var tempSpec = (long)specification * 1000 * deceRatDen;
            var tempComm = (long)deceRatMol * (long)Math.Round(commUnit * 1000);
            // Multiplies the ratio by 314/100. With the belt defaults (100, 1, 2, 0.02) this gives
            // 31,400,000 over 4,000, which reduces to 7850/1.
            if (isBeltPulley)
            {
                tempSpec *= 314;
                tempComm *= 100;
            }
            res.Add(tempSpec);
            res.Add(tempComm);
            // If commUnit rounds to 0, tempComm is 0, the gcd is tempSpec, and the pair becomes
            // [1, 0].
            var greate = MaximumCommonDivisor(res);
            res[0] = res[0] / greate;
            res[1] = res[1] / greate;
            return res;
        }
        /// <summary>
        /// Runs Euclid's algorithm on the first two entries only, after ordering them so the larger
        /// is divided first.
        /// </summary>
        long MaximumCommonDivisor(List<long> num)
        {
            long max = num[0];
            long min = num[1];
            if (max < min)
            {
                var temp = max;
                max = min;
                min = temp;
            }
            long y = max, z = min;
            while (z != 0)
            {
                var t = y % z;
                y = z;
                z = t;
            }
            //如果最大公因数小于1，则写死为1
            return y >= 1 ? y : 1;
        }

        /// <summary>
        /// Each row comes from one check on vals. The first row holds a whole pulse value, the
        /// second the 16-bit-limited pair, and the third the larger-range pair. Row values that are
        /// not used are filled with 0 or 1.
        /// </summary>
        List<DGRow> ConfigGroupVals(List<double> vals)
        {
            List<DGRow> source = new();
            // The difference is never negative, so the test means vals[0] has no fractional part:
            // 6000 passes and 7850.5 would not.
            if (Math.Abs(vals[0] - (int)vals[0]) <= 0 && vals[0] > 0)
            {
                source.Add(new(vals[0], 1, 1, 1, 1));
            }

            // Both values must lie in 1 to 65535; the zeros Calc writes on overflow fail the
            // greater-than-zero tests.
            if (vals[1] <= 65535 && vals[2] <= 65535 && vals[1] > 0 && vals[2] > 0)
            {
                source.Add(new(0, vals[1], vals[2], 1, 1));
            }

            // Present only when Calc added the fourth and fifth values, and each must lie between
            // 1 and 655,360,000.
            if (vals.Count > 3 && vals[3] <= 655.36 * 1e6 && vals[4] <= 655.36 * 1e6 && vals[3] >= 1 && vals[4] >= 1)
            {
                source.Add(new(0, 0, 0, vals[3], vals[4]));
            }
            return source;
        }
        /// <summary>
        /// An empty list shows a message asking the user to check the configuration and leaves the
        /// grid empty. Otherwise IDs run from 1 in list order.
        /// </summary>
        void RefreshDg(List<DGRow> vals)
        {
            DgRows.Clear();
            if (vals.Count == 0)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("请检查配置是否正确"));
                return;
            }
            int id = 1;
            vals.ForEach(x =>
            {
                x.ID = id++;
                DgRows.Add(x);
            });
        }
    }

    /// <summary>
    /// One result row; the constructor rounds all five columns to two decimals, and RefreshDg
    /// assigns ID afterwards.
    /// </summary>
    public class DGRow
    {
        public int ID { get; set; }
        public double Column1 { get; set; }
        public double Column2 { get; set; }
        public double Column3 { get; set; }
        public double Column4 { get; set; }
        public double Column5 { get; set; }
        public DGRow(double column1, double column2, double column3, double column4, double column5)
        {
            Column1 = Math.Round(column1, 2);
            Column2 = Math.Round(column2, 2);
            Column3 = Math.Round(column3, 2);
            Column4 = Math.Round(column4, 2);
            Column5 = Math.Round(column5, 2);
        }
    }
}
