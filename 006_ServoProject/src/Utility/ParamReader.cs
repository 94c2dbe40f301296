/*
 * Reads parameter values as numbers or display text from raw register words. When the current
 * project has a definition for the parameter, its bit range, signedness and hex flag are used.
 */
using ServoView;
using System;
using Servo.BaseTool.Enum;
using Servo.BaseTool.Tools;

namespace Servo.Project.Utility;

public static class ParamReader
{
    /// <summary>
    /// 获取double数值
    /// </summary>
    /// <param name="spv"></param>
    /// <returns></returns>

    public static double ReadDoubleVal(ServoParaVal spv)
    {
        var rpi = ProjectManager.Instance.CurrentProject?.GetParamInfo(spv.SerialNumber);
        // With no definition (no project or an unknown serial number), all words are read as one
        // signed value from bit 0, so two words give 32 bits.
        return rpi == null
            ? WordsHelper.Shorts2Double(spv.ShortsValue, 0, spv.ShortsValue.Length * 16, spv.SerialNumber, false)
            : WordsHelper.Shorts2Double(spv.ShortsValue, rpi.StartBit, rpi.BitLength, spv.SerialNumber,
                rpi.IsUnsigned);
    }
    /// <summary>
    /// 获取double数值
    /// </summary>
    /// <param name="rpi"></param>
    /// <returns></returns>

    public static double ReadDoubleVal(RealParaItem rpi)
    {
        // A null item reads as 0.
        return rpi == null
            ? 0
            : WordsHelper.Shorts2Double(rpi.Shorts, rpi.StartBit, rpi.BitLength, rpi.SerialNumber, rpi.IsUnsigned);
    }

    /// <summary>
    /// 获取字符值
    /// </summary>
    /// <param name="spv"></param>
    /// <returns></returns>

    public static string ReadStringVal(ServoParaVal spv)
    {
        var rpi = ProjectManager.Instance.CurrentProject?.GetParamInfo(spv.SerialNumber);
        // The fallback also shows decimal text and never treats the value as a CANopen object.
        return rpi == null
            ? WordsHelper.Shorts2Show(spv.ShortsValue, 0, spv.ShortsValue.Length * 16, spv.SerialNumber, false,
                false, false)
            : WordsHelper.Shorts2Show(spv.ShortsValue, rpi.StartBit, rpi.BitLength, spv.SerialNumber, rpi.IsHex,
                rpi.IsUnsigned, rpi.Type == ParameterType.CanOpen);
    }

    public static string ReadOfflineStringVal(string serialNo)
    {
        var param= ProjectManager.Instance.CurrentProject?.LoadParamBySerialNumber(serialNo);
        // Returns "0" when there is no project or no stored parameter.
        if (param == null)
            return "0";
        return param.ShowValue;
    }
}
