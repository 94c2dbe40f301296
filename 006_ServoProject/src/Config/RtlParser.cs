/*
 * Reads a sectioned text measurement file into an RTLModel. ConvertRtl first turns the file into a
 * two-level dictionary (block name to key to value). Init then pulls each field out by block and
 * key through FindModel and parses numbers, dates and the deviation rows. Absent keys come back as
 * empty strings, so most fields fall back to empty, zero or default values. GetRTLModel turns
 * three-number environment lines into RtlEnvData, and RtlData holds one deviation row.
 */
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.BaseTool.Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Servo.Project.Config
{


    public class RTLModel
    {
        /// <summary>
        /// 文件类型
        /// </summary>
        public string FileType { get; set; }
        /// <summary>
        /// 所有者
        /// </summary>
        public string Owner { get; set; }
        /// <summary>
        /// 版本序列号
        /// </summary>
        public string VersionNo { get; set; }

        /// <summary>
        /// 目标类型
        /// </summary>
        public string TarFileType { get; set; }

        /// <summary>
        /// 目标值个数
        /// </summary>
        public uint TargetCount { get; set; }

        /// <summary>
        /// 目标值
        /// </summary>
        public List<double> Targets { get;set; }
        /// <summary>
        /// 步进
        /// </summary>
        public double SingleTarget
        {
            // Spacing between the first two targets: Targets 0, 10, 20 give 10. With fewer than
            // two targets it is 0.
            get
            {
                if (Targets.Count > 1)
                {
                    return Targets[1] - Targets[0];
                }
                else
                {
                    return 0;
                }

            }
        }
        /// <summary>
        /// Flag值
        /// </summary>
        public List<int> Flags { get; set; }

        /// <summary>
        /// 设备名称
        /// </summary>
        public string Machine { get; set; }
        /// <summary>
        /// 序列号
        /// </summary>
        public string SerialNo { get; set; }
        /// <summary>
        /// 时间
        /// </summary>
        public DateTime Date { get; set; }
        /// <summary>
        /// 人名？
        /// </summary>
        public string By { get; set; }
         /// <summary>
         /// 轴
         /// </summary>
        public string Axis { get; set; }
        /// <summary>
        /// 位置
        /// </summary>
        public string Location { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// Run Count
        /// </summary>
        public int RunCount { get; set; }

        /// <summary>
        /// 数据
        /// </summary>
        public List<RtlData> Datas { get; set; }

        /// <summary>
        /// 空气温度
        /// </summary>
        public RtlEnvData AirTemp { get; set; }
        /// <summary>
        /// 空气压力
        /// </summary>
        public RtlEnvData AirPress { get; set; }
        /// <summary>
        /// 空气湿度
        /// </summary>
        public RtlEnvData AirHumid { get; set; }
        /// <summary>
        /// 材料温度1
        /// </summary>
        public RtlEnvData MatTemp1 { get;set; }
        /// <summary>
        /// 材料温度2
        /// </summary>
        public RtlEnvData MatTemp2 { get; set; }
        /// <summary>
        /// 材料温度3
        /// </summary>
        public RtlEnvData MatTemp3 { get; set; }
        /// <summary>
        /// 环境因子
        /// </summary>
        public RtlEnvData EnvFactor { get; set; }

        /// <summary>
        ///  膨胀系数
        /// </summary>
        public RtlEnvData ExpCoeff { get; set; }

        /// <summary>
        /// 日期时间
        /// </summary>
        public (DateTime, DateTime) EnvDateTime { get; set; }

        /// <summary>
        /// 最 终数据比
        /// </summary>
        public (int,int) FinalData { get; set; }

         /// <summary>
         /// Returns null only when the file does not exist; otherwise builds the model in a fixed
         /// order from the parsed blocks. The Parse calls for counts, deviation rows and Final Data
         /// throw on malformed text, and nothing in this method catches them.
         /// </summary>
         public static RTLModel Init(string filePath)
        {
            if(!File.Exists(filePath))
            {
                return null;
            }
            Dictionary<string, Dictionary<string, string>> contentDic = ConvertRtl(filePath);

            RTLModel model = new RTLModel();

            model.FileType = FindModel(contentDic, "HEADER", "File type");
            model.Owner = FindModel(contentDic, "HEADER", "Owner");
            model.VersionNo = FindModel(contentDic, "HEADER", "Version no");
            model.TarFileType = FindModel(contentDic, "TARGET DATA", "Filetype");
            var targetCount = FindModel(contentDic, "TARGET DATA", "Target-count");
            // A blank or missing Target-count becomes 0; non-numeric text throws from uint.Parse.
            model.TargetCount = (uint)(!string.IsNullOrWhiteSpace(targetCount) ? uint.Parse(targetCount) : 0);

            model.Targets = new List<double>();
            string targets = FindModel(contentDic, "TARGET DATA", "Targets");
            // The value may span several lines, and each continuation is appended as a space, the
            // text and a newline, so the last token can carry a newline. For example, "0 10 20"
            // followed by a line "30 40" ends in the token "40\n", and Trim removes the newline
            // before parsing.
            foreach(var targetValue in targets.Split(' '))
            {
                if(!string.IsNullOrWhiteSpace(targetValue))
                {
                    model.Targets.Add(double.Parse(targetValue.Trim()));
                }
            }

            model.Machine = FindModel(contentDic, "USER-TEXT", "Machine");
            model.SerialNo = FindModel(contentDic, "USER-TEXT", "Serial No");
            string dateStr = FindModel(contentDic, "USER-TEXT", "Date");
            // An absent or unparseable Date falls back to today's date instead of DateTime's
            // default.
            if(!string.IsNullOrWhiteSpace(dateStr) && DateTime.TryParse(dateStr,out DateTime dateTime))
            {
                model.Date = dateTime;
            }
            else
            {
                model.Date = DateTime.Today;
            }
            model.By = FindModel(contentDic, "USER-TEXT", "By");
            model.Axis = FindModel(contentDic, "USER-TEXT", "Axis");
            model.Location = FindModel(contentDic, "USER-TEXT", "Location");
            model.Title = FindModel(contentDic, "USER-TEXT", "Title");


            // This field has no fallback: a missing Run-count yields an empty string and int.Parse
            // throws.
            model.RunCount = int.Parse(FindModel(contentDic, "RUNS", "Run-count"));

            model.Datas = new List<RtlData>();
            // Deviation rows arrive as continuation lines of the Run Target Data key, one row per
            // newline. A row counts only with exactly three tokens (run, target number, value): "1
            // 3 -0.25" gives Run 1, Target 3, Data -0.25. Reading stops at the first row whose run
            // exceeds 1, so every row after it is ignored.
            foreach (var data in FindModel(contentDic, "DEVIATIONS", "Run Target Data").Split("\n"))
            {
                if(!string.IsNullOrWhiteSpace(data))
                {
                    var trimData = data.Split(' ').Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
                    if(trimData.Count==3)
                    {
                        RtlData rtlData=new RtlData();
                        rtlData.Run = int.Parse(trimData[0]);
                        rtlData.Target = int.Parse(trimData[1]);
                        rtlData.Data = double.Parse(trimData[2]);
                        // 只读取第一次的有效数据：
                        if (rtlData.Run > 1) break;
                        model.Datas.Add(rtlData);
                    }
                }
            }

            // 环境数据
            model.AirTemp = GetRTLModel(FindModel(contentDic, "ENVIRONMENT", "Air temp"));
            model.AirPress = GetRTLModel(FindModel(contentDic, "ENVIRONMENT", "Air press"));
            model.AirHumid = GetRTLModel(FindModel(contentDic, "ENVIRONMENT", "Air humid"));
            model.MatTemp1 = GetRTLModel(FindModel(contentDic, "ENVIRONMENT", "Mat temp 1"));
            model.MatTemp2 = GetRTLModel(FindModel(contentDic, "ENVIRONMENT", "Mat temp 2"));
            model.MatTemp3 = GetRTLModel(FindModel(contentDic, "ENVIRONMENT", "Mat temp 3"));
            model.EnvFactor = GetRTLModel(FindModel(contentDic, "ENVIRONMENT", "Env factor"));
            model.ExpCoeff = GetRTLModel(FindModel(contentDic, "ENVIRONMENT", "Exp coeff"));
            
            // Date Time is expected as two quoted strings. Splitting on the quote mark and
            // dropping blank pieces leaves their contents, so "start" "end" yields start and end.
            // Any other count leaves EnvDateTime at its default, and an unparseable piece becomes
            // DateTime.MinValue.
            var listStrs = FindModel(contentDic,"USER-TEXT","Date Time").Split('"').Where(x=> !string.IsNullOrWhiteSpace(x)).ToList();
            if(listStrs.Count==2)
            {
                DateTime.TryParse(listStrs[0], out DateTime timeStart);
                DateTime.TryParse(listStrs[1], out DateTime timeEnd);

                model.EnvDateTime =(timeStart, timeEnd) ;
            }

            // Final Data needs exactly two integer tokens. Any other count leaves FinalData at (0,
            // 0), while non-integer tokens throw.
            var finalDataArr = FindModel(contentDic, "USER-TEXT", "Final Data").Split(' ').Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
            if(finalDataArr.Count==2)
            {
                model.FinalData = (int.Parse(finalDataArr[0]), int.Parse(finalDataArr[1]));
            }

            return model;
        }

        /// <summary>
        /// Returns an empty string, never null, for a missing block or key, so callers can Split or
        /// test the result without a null check.
        /// </summary>
        private static string FindModel(Dictionary<string, Dictionary<string, string>> dic, string title, string content)
        {
            if (!dic.ContainsKey(title)) return string.Empty;
            if (!dic[title].ContainsKey(content)) return string.Empty;

            return dic[title][content];
        }

        /// <summary>
        /// Splits on single spaces and accepts exactly three parts: "20.5 20.7 3" gives 20.5, 20.7
        /// and 3. Doubled spaces, an empty string or any other part count leave all three values at
        /// zero, while non-numeric parts throw.
        /// </summary>
        private static RtlEnvData GetRTLModel(string val)
        {
            RtlEnvData rtlModel = new RtlEnvData();
            var whiteSpace = val.Split(' ');
            if(whiteSpace.Length==3)
            {
                rtlModel.Data1 = double.Parse(whiteSpace[0]);
                rtlModel.Data2 = double.Parse(whiteSpace[1]);
                rtlModel.Data3 = int.Parse(whiteSpace[2]);
            }
            return rtlModel;
        }


        /// <summary>
        /// /rtl转字典形式
        /// 每个block都是一个字典模式，在文件中认为  名称：：  是一个新block,以最后一个为结尾
        /// 如果key中还有':',那么以第一个为主如  Absolute Encoder Actual Pos:25 : These value is encoded by AFC 25bit ，此时key = Absolute Encoder Actual Pos,value=25 : These value is encoded by AFC 25bit 
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> ConvertRtl(string p)
        {
            Dictionary<string, Dictionary<string, string>> dic = new Dictionary<string, Dictionary<string, string>>();


            using (TextReader reader = new StreamReader(p))
            {

            // An empty file throws at this Trim. A key line before any block header also throws,
            // because it looks up dic[tempBlockkey] directly.
            var temp = reader.ReadLine().Trim();//读取一行

            string tempBlockkey = string.Empty;
            Dictionary<string, string> tempCacheDic = null;
            string tempCacheKey = string.Empty;
            while (temp != null) 
            {
                temp = temp.Trim();
                // The "::" test runs before the ":" test because a header line also contains a
                // colon. A repeated header reuses its existing dictionary, so keys from both
                // occurrences merge into one block.
                if(temp.EndsWith("::"))
                {
                    string key = temp.Substring(0, temp.Length - 2).Trim();
                    if(!dic.ContainsKey(key))
                    {
                        dic.Add(key, new Dictionary<string, string>());
                    }
                    tempBlockkey = key;
                }
                else if(temp.Contains(":"))
                {
                    // Splits at the first colon only, and a repeated key in the same block keeps
                    // the last value.
                    Dictionary<string, string> curDic = dic[tempBlockkey];
                    int index = temp.IndexOf(":");
                    string key = temp.Substring(0, index).Trim();
                    string value = temp.Substring(index + 1).Trim();
                    if(!curDic.ContainsKey(key))
                    {
                        curDic.Add(key, value);
                    }
                    else
                    {
                        curDic[key] = value;
                    }
                    // 保存缓存，防止value是多行值
                    tempCacheDic = curDic;
                    tempCacheKey = key;
                }
                else if(!string.IsNullOrWhiteSpace(temp))
                {
                    // A non-blank line without a colon extends the last key's value. Headers do
                    // not reset this cache, so text right after a header still extends the
                    // previous block's last key, and a continuation line containing a colon is
                    // read as a new key instead.
                    tempCacheDic[tempCacheKey] += " " + temp + "\n";
                }

                temp = reader.ReadLine();
            }
            }

            return dic;
        }
    }

    /// <summary>
    /// One deviation row; Init fills Run, Target and Data.
    /// </summary>
    public class RtlData
    {
        public int Run { get; set; }
        public int Target { get; set; }
        public double TargetValue { get; set; }
        public double Data { get; set; }
    }

    /// <summary>
    /// The three values of one environment line in file order: two doubles, then an integer.
    /// </summary>
    public class RtlEnvData
    {
        public double Data1 { get; set; }
        public double Data2 { get; set; }
        public int Data3 { get; set; }
    }
}
