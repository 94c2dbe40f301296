/*
 * Turns a servo status into the message text and color shown to the user. The alarm table is
 * loaded into a static AllServoAlarm shared by all instances. For the Error status it reads two
 * alarm words from the drive and looks up each code in that table, so InitAlamInfo must run first,
 * since AlarmLists is null until then.
 */
using System;
using System.Drawing;
using System.Text;
using SFCModule.Utility;
namespace Servo
{
    /// <summary>
    ///     伺服状态
    /// </summary>
    internal class ServoStatusManagement
    {
        private static readonly Alarm.AllServoAlarm Allarm = new Alarm.AllServoAlarm();

        public string Content = "";
        public bool IsScroll;
        public bool IsTimeOut;
        public Color ShowColor = Color.Red;

        public void InitAlamInfo()
        {
            Allarm.ReadFromXml();
        }

        /// <summary>
        /// Init leaves Content and ShowColor as they were, and a value outside the enum throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void ServoMeg(ServoAndMotorInfo.ServoStatus servoState)
        {
            switch (servoState)
            {
                case ServoAndMotorInfo.ServoStatus.Rse:
                    ShowColor = Color.Red;
                    Content = Lang.Tr("伺服需要重新上电");
                    break;
                case ServoAndMotorInfo.ServoStatus.Idle:
                    ShowColor = Color.Green;
                    Content = Lang.Tr("伺服处于bb状态");
                    break;
                case ServoAndMotorInfo.ServoStatus.Run:
                    ShowColor = Color.Green;
                    Content = Lang.Tr("伺服处于run状态");
                    break;
                case ServoAndMotorInfo.ServoStatus.PowerOff:
                    ShowColor = Color.Red;
                    Content = Lang.Tr("伺服掉电");
                    break;
                case ServoAndMotorInfo.ServoStatus.Error:
                    ShowColor = Color.Red;
                    Content = ShowServoError();
                    break;
                case ServoAndMotorInfo.ServoStatus.UnComm:
                    ShowColor = Color.Red;
                    Content = Lang.Tr("伺服未连接");
                    break;
                case ServoAndMotorInfo.ServoStatus.Pot:
                    ShowColor = Color.Red;
                    Content = Lang.Tr("伺服处于P-OT状态");
                    break;
                case ServoAndMotorInfo.ServoStatus.Not:
                    ShowColor = Color.Red;
                    Content = Lang.Tr("伺服处于N-OT状态");
                    break;
                case ServoAndMotorInfo.ServoStatus.Init:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("servoState", servoState, null);
            }
        }

        private static string ShowServoError()
        {
            var réponse = string.Empty;
            // Reads two words from 0x1100: the first is formatted with prefix E and the second
            // with prefix A. A zero word means nothing to report.
            var readData = new short[2];
            ElbeLia.ModbusComm.ReadWords(0x1100, readData);
            for (var i = 0; i < 2; i++)
            {
                if (readData[i] == 0)
                {
                    continue;
                }
                // Only the low 12 bits are used, padded to three digits: 0x2015 gives 0x015 = 21,
                // so the code is E-021.
                var errorReg = string.Format("{0}-{1:D3}", (i == 0) ? "E" : "A", readData[i] & 0xfff);
                foreach (var item in Allarm.AlarmLists)
                {
                    if (errorReg != item.ErrorCode)
                    {
                        continue;
                    }
                    var builder = new StringBuilder();
                    builder.Append(errorReg);
                    builder.Append("：");
                    // Every matching entry is appended with no separator. The English description
                    // is used whenever Lang.Nation is not zh-CHS, and the result is empty if no
                    // code matches.
                    builder.Append(Lang.Nation == "zh-CHS" ? item.ErrorDescription : item.ErrorDescription_En);
                    réponse += builder.ToString();
                }
            }
            return réponse;
        }
    }
}
