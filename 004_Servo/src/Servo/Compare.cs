/*
 * Finds servo parameters whose values differ between two sets and reports each one with its name
 * and both values. Comparison_Parameter first checks that two saved groups come from matching
 * drives. CompareDalWri sorts the values about to be written and compares the stored ProPara group
 * against them. Both rely on Comparison. Parameterless constructors and XmlArrayItem let
 * XmlSerializer handle the result types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Servo.ServoPara;
using Servo.ParameterConfiguration;
using System.Xml.Serialization;
using CommonLib;
using SFCModule;

namespace Servo
{
    public class DifParaData
    {
         public string SerialNumber;
         public string Name; 
         /// <summary>
         /// Holds the value from the first (raw) set, while ComparaData holds the value from the
         /// second set for the same serial.
         /// </summary>
         public int RawData;
         public int ComparaData;
         public DifParaData() { }
         public DifParaData(string serialnumber,string name,int rawdata, int comparadata) { SerialNumber = serialnumber; Name = name; RawData = rawdata; ComparaData = comparadata; }
    }
    public class ParaCompareResults {
        public string ServoSerial;
        public string MotoSerial;
        [XmlArrayItem(typeof(DifParaData))]
        public List<DifParaData> Group = new List<DifParaData>();
        public ParaCompareResults() { }
         
    }
    public class Compare
    {
        /// <summary>
        /// Reference group for CompareDalWri, which dereferences it, so it must be assigned before
        /// that method runs.
        /// </summary>
        public static SaveSevroPgroupData ProPara;
        //写驱动器时候比较
        public static ParaCompareResults CompareDalWri(List<ServoParaVal> paraChange)
        {
            ParaCompareResults pre = new ParaCompareResults();
            #region 插入排序法排序参数
            // Insertion sort reorders the caller's list in place; only strictly greater elements
            // are shifted, so entries that compare equal keep their relative order.
            for (int i = 1; i < paraChange.Count; i++)
            {
                ServoParaVal item = paraChange[i];
                int j = i - 1;
                while (j >= 0 && CommonLib.Utility.CompareNameDelegate(paraChange[j].SerialNumber, item.SerialNumber) > 0)
                {
                    paraChange[j + 1] = paraChange[j];
                    j--;
                }
                paraChange[j + 1] = item;
            }
            #endregion 插入排序法排序参数
            pre.Group = Comparison(ProPara.Group, paraChange, ServoProject.BackgroundProject.AllParas);
            return pre;
        }
        /// <summary>
        /// 参数对比
        /// </summary>
        /// <param name="rawdata"></param>
        /// <param name="comdata"></param>
        /// <returns></returns>
        public static ParaCompareResults Comparison_Parameter(SaveSevroPgroupData rawdata, SaveSevroPgroupData comdata, AllParameter totaldata)
        {
            ParaCompareResults compareresults = new ParaCompareResults();
            // Rejection happens only when both the model field and the serial number field differ;
            // if either one matches, the comparison goes ahead.
            if (rawdata.SevroSerial != comdata.SevroSerial && rawdata.ServoSerialNum != comdata.ServoSerialNum)
            {
                CommonLib.Utility.ShowInfoMsg(SFCModule.Utility.Lang.Tr("两者驱动器的机型不一致!"));
                return null;
            }
            else {
                compareresults.ServoSerial = rawdata.SevroSerial;
                compareresults.Group = Comparison(rawdata.Group, comdata.Group, totaldata);         
                // Callers get null both on a model mismatch and when nothing differs, each time
                // after a message has been shown.
                if (compareresults.Group.Count != 0)
                {
                    return compareresults;
                }
                else
                {
                    CommonLib.Utility.ShowInfoMsg(SFCModule.Utility.Lang.Tr("两者参数相同！"));
                    return null;
                }
            }
        }

        private  static List<DifParaData> Comparison(System.Collections.Generic.IEnumerable<ServoParaVal> rawdata, System.Collections.Generic.List<ServoParaVal> comdata,AllParameter totaldata)
        {
            List<DifParaData> difval = new List<DifParaData>();
            foreach (ServoParaVal pv in rawdata)
            {
                foreach (ServoParaVal pvmo in comdata)
                {
                    // Only serials present in both sets are compared, and those starting with PF
                    // or containing P0-33 are skipped; a serial shorter than two characters makes
                    // Substring throw.
                    if (pv.SerialNumber == pvmo.SerialNumber
                        && pv.Value != pvmo.Value
                        && pv.SerialNumber.Substring(0, 2) != "PF"
                        && pvmo.SerialNumber.Substring (0,2)!= "PF"
                        && !pv.SerialNumber.Contains("P0-33"))
                    {
                        difval.Add(new DifParaData(pv.SerialNumber, totaldata.FindParam(pv.SerialNumber).Name,pv.Value,pvmo.Value));
                        // Stops at the first matching pair, so the results follow rawdata's order
                        // with at most one entry per raw item.
                        break; 
                    }
                }
            }
            return difval;
        }
    }
}
