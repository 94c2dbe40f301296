/*
 * Shared helpers for the selection screens: indicator image paths, rating texts, threshold checks,
 * message boxes, XML deep copy and fixed option lists. GetImage maps a ratio to the OK, alarm or
 * error image, with a default threshold of 0.80 when MotorProject.Type is LinearMomentum and 0.85
 * otherwise, and the description texts print the same 80 or 85 percent. Image paths are built once
 * from PathPicture when the class is initialized, so assigning PathPicture later does not change
 * them.
 */
namespace MotorSelection;

using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;

using CustomView;

using MotorSelection.Definition.Class;
using MotorSelection.Definition.Enum;

using Servo.BaseTool;
using Servo.Resources.Properties;

/// <summary>
/// 当前型号图片
/// </summary>
public static class MotorUtility
{
	/// <summary>
	/// 选型输出数据（输出界面）
	/// </summary>
	/// <param name="arg1"></param>
	/// <param name="arg2"></param>
	public delegate void Action<T1, T2>(T1 arg1, T2 arg2);

	/// <summary>
	/// 选型输出数据（输出界面）
	/// </summary>
	public delegate void Action<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);

	/// <summary>
	/// 委托类型
	/// </summary>
	public delegate void Action();

	/// <summary>
	/// 委托类型
	/// </summary>
	/// <returns></returns>
	public delegate TResult Func<TResult>();

	/// <summary>
	/// 委托类型
	/// </summary>
	/// <param name="arg"></param>
	/// <returns></returns>
	public delegate TResult Func<T, TResult>(T arg);

	/// <summary>
	/// Static initializers run in text order, so this field must stay above the image paths that
	/// read it.
	/// </summary>
	public static string PathPicture = ConstValue.PathPicture;

	internal static string OkImage = $@"{PathPicture}\OK.png";

	internal static string AlarmImage = $@"{PathPicture}\Alarm.png";

	internal static string ErrImage = $@"{PathPicture}\Err.png";

	/// <summary>
	/// 减谐波代用品使用
	/// </summary>
	public static string AddImage = $@"{PathPicture}\Add.png";

	/// <summary>
	/// 减谐波代用品使用
	/// </summary>
	public static string AddOnImage = $@"{PathPicture}\Add-on.png";

	/// <summary>
	/// An expression body is evaluated on every read, so the text follows the current
	/// Lang.IsChinese.
	/// </summary>
	public static string ImageDescription1 =>
		Lang.IsChinese
			? "电机轴的负载惯量和转子惯量的比值。\r\n推荐惯量比为判定基准。判定基准以下用○，超过判定基准用△。"
			: "The ratio of the load inertia of the motor shaft to the rotor inertia. \r\nRecommended inertia ratio is the criterion. Use ○ for the following criteria and exceed △ for the criteria.";

	public static string ImageDescription2 =>
		Lang.IsChinese
			? "额定转速以下用○，超过额定转速但在容许最高转速以下用△，超过最高转速用×表示。"
			: "Use ○ below the rated speed, △ above the rated speed but below the allowable maximum speed, and × if it exceeds the maximum speed.";

	public static string ImageDescription3
	{
		get
		{
			// The percentage matches the default GetImage threshold: 80 for LinearMomentum and 85
			// for every other type.
			string str = MotorProject.Type == MotorSelectionToolType.LinearMomentum ? "80" : "85";
			return string.Format(Lang.IsChinese
				? "将平均负载和额定转矩的比列以％表示。\r\n判定基准是{0}%以下为○，超过{0}%未超过100%的为△，超过100%的为×。"
				: "The ratio of average load to rated torque is expressed in %. \r\nThe judgment criterion is ○ below {0}%, △ over {0}% but not over 100%, and × over 100%.",
				str);
		}
	}

	public static string ImageDescription4
	{
		get
		{
			string str = MotorProject.Type == MotorSelectionToolType.LinearMomentum ? "80" : "85";
			return string.Format(Lang.IsChinese
				? "将摩擦转矩和额定转矩的比例以％表示。\r\n判定基准是{0}%以下为○，超过{0}%未超过100%为△，超过100%为×。"
				: "The ratio of friction torque and rated torque is expressed in %. \r\nThe judgment criterion is ○ below {0}%, △ over {0}% and △ over 100%, and × over 100%.",
				str);
		}
	}

	public static string ImageDescription5
	{
		get
		{
			string str = MotorProject.Type == MotorSelectionToolType.LinearMomentum ? "80" : "85";
			return string.Format(Lang.IsChinese
				? "将最大转矩和允许最大转矩的比例以％表示。\r\n判定基准是{0}%以下为○，超过{0}%未超过100%为△，超过100%为×。"
				: "The ratio of the maximum torque to the allowable maximum torque is expressed in %. \r\nThe judgment criterion is ○ below {0}%, △ over {0}% and △ over 100%, and × over 100%.",
				str);
		}
	}

	public static string ImageDescription6
	{
		get
		{
			string str = MotorProject.Type == MotorSelectionToolType.LinearMomentum ? "80" : "85";
			return string.Format(Lang.IsChinese
				? "将停止保持转矩和额定转矩的比例以％表示。\r\n判定基准是{0}%以下为○，超过{0}%未超过100%为△，超过100%为×。"
				: "The ratio of stop holding torque to rated torque is expressed in %. \r\nThe judgment criterion is ○ below {0}%, △ over {0}% and △ over 100%, and × over 100%.",
				str);
		}
	}

	/// <summary>
	/// 打开图片
	/// </summary>
	/// <param name="path"></param>
	/// <returns></returns>
	public static ImageSource GetBrush(string path)
	{
		// UriKind.Absolute makes a relative path throw UriFormatException, so callers must pass
		// full paths such as the image fields above.
		return new System.Windows.Media.Imaging.BitmapImage(new Uri(path, UriKind.Absolute));
	}

	/// <summary>
	/// 获取相应图片
	/// </summary>
	/// <param name="data"></param>
	/// <param name="type"></param>
	/// <returns></returns>
	public static string GetImage(this double data, MotorSelectionToolType type)
	{
		// Three bands: up to the rate is OK, above it up to 1 is alarm, and above 1 is error. With
		// LinearMomentum, 0.82 gives alarm, while with another type it is under 0.85 and gives OK.
		// NaN fails both tests and gives the error image.
		double rate = type == MotorSelectionToolType.LinearMomentum ? 80.0 / 100 : 85.0 / 100;

		if (data <= rate)
			return OkImage;
		if (data > rate && data <= 1)
			return AlarmImage;

		return ErrImage;
	}

	/// <summary>
	/// 获取相应图片
	/// </summary>
	/// <param name="data"></param>
	/// <param name="rate"></param>
	/// <param name="max"></param>
	/// <returns></returns>
	public static string GetImage(this double data, double rate, double max)
	{
		// The caller supplies both limits; if rate is not below max, no value falls in the alarm
		// band.
		if (data <= rate)
			return OkImage;
		if (data > rate && data <= max)
			return AlarmImage;

		return ErrImage;
	}

	/// <summary>
	/// 获取相应图片
	/// </summary>
	/// <param name="data"></param>
	/// <param name="rate"></param>
	/// <returns></returns>
	public static string GetImage(this double data, double rate)
	{
		// Two states only: this overload never returns the error image.
		if (data <= rate)
			return OkImage;

		return AlarmImage;
	}

	/// <summary>
	/// 按当前选型类型获取相应图片
	/// </summary>
	public static string GetImage(this double data)
	{
		// Reads MotorProject.Type at call time, so the result follows the currently selected tool
		// type.
		return GetImage(data, MotorProject.Type);
	}

	/// <summary>
	/// 显示提示消息
	/// </summary>
	public static void ShowInfoMsg(string info)
	{
		// A null or empty message shows no box at all.
		if (string.IsNullOrEmpty(info)) return;
		Message.Show(info, Resources.TipInfo, MessageBoxButton.OK, MessageBoxImage.Information);
	}

	/// <summary>
	/// 显示错误消息
	/// </summary>
	public static void ShowErrMsg(string info)
	{
		if (string.IsNullOrEmpty(info)) return;
		Message.Show(info, Servo.Resources.Properties.Resources.Errortip, MessageBoxButton.OK, MessageBoxImage.Error);
	}

	/// <summary>
	/// 显示询问消息
	/// </summary>
	/// <param name="mStr"></param>
	/// <returns></returns>
	public static bool? ShowAskMsg(string mStr)
	{
		// The title is looked up through the resource string "询问" rather than a Resources
		// property.
		return Message.Show(mStr, LanguageManager.Instance.GetResoucesString("询问"), MessageBoxButton.OKCancel, MessageBoxImage.Question);
	}

	internal static bool? ShowPromptCancelMsg(string mStr)
	{
		return Message.Show(mStr, Resources.TipInfo, MessageBoxButton.OKCancel, MessageBoxImage.Question);
	}


	/// <summary>
	/// Copies by serializing to XML and reading back, so only what XmlSerializer handles, public
	/// read/write members of types with a public parameterless constructor, is carried into the new
	/// object.
	/// </summary>
	internal static T DeepCopyByXml<T>(T obj)
	{
		object? retval;
		using (MemoryStream ms = new MemoryStream())
		{
			XmlSerializer xml = new XmlSerializer(typeof(T));
			xml.Serialize(ms, obj);
			// Serialize leaves the stream at its end, and without rewinding Deserialize would find
			// no data.
			ms.Seek(0, SeekOrigin.Begin);
			retval = xml.Deserialize(ms);
			ms.Close();
		}

		return (T)retval;
	}


	/// <summary>
	/// 密度
	/// </summary>
	public static readonly List<ItemStruct> DensityStructs = new()
	{
		new ItemStruct($"{LanguageManager.Instance.GetResoucesString("铁")} 7.9g/cm^3", "7.9"),
		new ItemStruct($"{LanguageManager.Instance.GetResoucesString("铝")} 2.8g/cm^3", "2.8"),
		new ItemStruct($"{LanguageManager.Instance.GetResoucesString("黄铜")} 8.5g/cm^3", "8.5"),
	};

	/// <summary>
	/// 力范围
	/// </summary>
	public static readonly List<ItemStruct> ForceRangeStructs = new()
	{
		new ItemStruct(LanguageManager.Instance.GetResoucesString("全部"), 0),
		new ItemStruct(LanguageManager.Instance.GetResoucesString("区间"), 1),
	};
}
