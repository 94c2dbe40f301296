/*
 * Loads the motor catalogue and looks up torque-frequency curves for a step-driver motor.
 * ReadFromXml fills StepDriveMotorInfos and MomentFrequencies from the delegates on Comm, but only
 * for the step-driver tool type. It then rebuilds Motors from the motor XML entry in
 * ServoProject.ParaLibZip. IsExistData does not read this instance's lists. It searches
 * MotorInformation.MotorInfos.MomentFrequencies by motor name, driver and voltage, and hands back
 * the matching point list.
 */
namespace MotorSelection.Definition.Class
{
    using MotorSelection.Definition.Enum;
    using Servo.Project;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using Servo.BaseTool;
    using Servo.BaseTool.Tools;
    using System.Linq;

    /// <summary>
    /// 所有电机的信息
    /// </summary>
    public class AllMotorInfo
    {
        /// <summary>
        /// 电机列表
        /// </summary>
        public List<MotorInfo> Motors = new List<MotorInfo>();

        /// <summary>
        /// 步进驱动的电机
        /// </summary>
        public List<StepDriveMotorInfo> StepDriveMotorInfos;

        /// <summary>
        /// 扭矩-频率
        /// </summary>
        public List<MotorMomentFrequency> MomentFrequencies;


        /// <summary>
        /// 读取电机信息
        /// </summary>
        public void ReadFromXml(MotorSelectionToolType toolType)
        {
            // Both step-driver lists are replaced only when the tool type is StepDriver and the
            // matching delegate is set. Otherwise they keep what they held before, which is null
            // on a new instance.
            if (toolType == MotorSelectionToolType.StepDriver && Comm.GetStepDriveMotorInfoFunc != null)
            {
                StepDriveMotorInfos = Comm.GetStepDriveMotorInfoFunc.Invoke();
            }
            if (toolType == MotorSelectionToolType.StepDriver && Comm.GetMotorMomentFrequencyFunc != null)
            {
                MomentFrequencies = Comm.GetMotorMomentFrequencyFunc.Invoke();
            }
            
            // Motors is emptied before the entry is checked. A missing or empty entry therefore
            // leaves an empty list, not the previous catalogue.
            Motors.Clear();
            var entry = ServoProject.ParaLibZip.GetEntry(ConstValue.MotorInfosXml);
            // 电机信息
            if (entry != null && entry.Length > 0)
            {
                using (var stream = entry.Open())
                {
                    var motorInfo = XmlHelper.LoadXml<AllMotorInfo>(stream);
                    if (motorInfo != null)
                    {
                        // Duplicates are detected by MotorName alone. If the XML lists two motors
                        // with one name, only the first is added, even when their other data
                        // differ.
                        motorInfo.Motors.ForEach(data =>
                        {
                            // 相同的数据不要读进去,如果有不相同的先保存下来
                            if (Motors.FindIndex(mo => mo.MotorName == data.MotorName) != -1)
                            {
                                return;
                            }

                            Motors.Add(data);
                        });
                    }
                }
            }
        }

        /// <summary>
        /// 是否有此条数据
        /// </summary>
        /// <param name="motorInfo"></param>
        /// <param name="dataList"></param>
        /// <returns></returns>
        public bool IsExistData(StepDriveMotorInfo motorInfo, out List<MomentFrequencyData> dataList)
        {
            // On every false return dataList stays this new empty list, so callers always get a
            // non-null list.
            dataList = new List<MomentFrequencyData>();
            // The motor must appear in an entry's MotorList. That entry must also hold an
            // adaptation model whose driver matches on both DriveSerial and StepDriver. The first
            // such entry is used even if later ones also match.
            var index = MotorInformation.MotorInfos.MomentFrequencies.FindIndex(item =>
                    item.MotorList.Contains(motorInfo.MotorName) &&
                    item.AdaptationModel.Exists(tmp => tmp.StepDriver.DriveSerial == motorInfo.StepDrive.DriveSerial &&
                                                             tmp.StepDriver.StepDriver == motorInfo.StepDrive.StepDriver));
            if (index == -1)
            {
                return false;
            }

            var matchData = MotorInformation.MotorInfos.MomentFrequencies[index];
            index = matchData.AdaptationModel.FindIndex(item =>
                    item.StepDriver.DriveSerial == motorInfo.StepDrive.DriveSerial &&
                    item.StepDriver.StepDriver == motorInfo.StepDrive.StepDriver);
            if (index == -1)
            {
                return false;
            }

            var model = matchData.AdaptationModel[index];
            // Voltage must equal TypicalVoltage exactly. On success dataList is the stored list
            // object itself, so changes made by the caller alter the data held in
            // MotorInformation.MotorInfos.
            index = model.Info.FindIndex(item => item.TypicalVoltage == motorInfo.Voltage);
            if (index == -1)
            {
                return false;
            }

            dataList = model.Info[index].MomentFrequencyList;
            return true;
        }
    }
}
