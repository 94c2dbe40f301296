/*
 * Keeps static tables that map each selection-filter enum value to its display text, and turns
 * them into ItemStruct lists of text and integer value, or turns a stored integer back into its
 * text. Init must run before any Get method, because every Get indexes the dictionaries directly
 * and a missing key throws KeyNotFoundException. Text passed through Lang.Tr is fixed when Init
 * runs, so calling Init again rebuilds all tables with the language then active. Both list getters
 * with a reorder step move the highest-valued entry to the front, while the others keep enum value
 * order.
 */
namespace MotorSelection
{
	using System.Collections.Generic;

	using MotorSelection.Definition.Class;
	using MotorSelection.Definition.Enum;

	using static MotorSelection.Definition.Enum.Brake;
	using static MotorSelection.Definition.Enum.CableInterfaceType;
	using static MotorSelection.Definition.Enum.EncoderType;
	using static MotorSelection.Definition.Enum.Flange;
	using static MotorSelection.Definition.Enum.InertiaType;
	using static MotorSelection.Definition.Enum.MotorSerial;
	using static MotorSelection.Definition.Enum.OilSeal;
	using static MotorSelection.Definition.Enum.StepDriveType;
	using static MotorSelection.Definition.Enum.StepDriverFlange;
	using static MotorSelection.Definition.Enum.StepDriverMotorType;
	using static MotorSelection.Definition.Enum.UseTypicalVoltage;
	using static MotorSelection.Definition.Enum.UseVoltage;
	using static MotorSelection.Definition.Enum.ZPhaseSignal;

	/// <summary>
	/// 电机信息
	/// </summary>
	public class MotorInformation
	{
		/// <summary>
		/// 所有电机配置信息
		/// </summary>
		public static AllMotorInfo MotorInfos = new();

		#region 键值对

		/// <summary>
		/// 电机系列
		/// </summary>
		private static readonly Dictionary<MotorSerial, string> DicMotorSerial = new();

		/// <summary>
		/// 惯量型
		/// </summary>
		private static readonly Dictionary<InertiaType, string> DicInertiaType = new();

		/// <summary>
		/// 法兰
		/// </summary>
		private static readonly Dictionary<Flange, string> DicFlange = new();

		/// <summary>
		/// 使用电压
		/// </summary>
		private static readonly Dictionary<UseVoltage, string> DicUseVoltage = new();

		/// <summary>
		/// 编码器类型
		/// </summary>
		private static readonly Dictionary<EncoderType, string> DicEncoderType = new();

		/// <summary>
		/// 抱闸
		/// </summary>
		private static readonly Dictionary<Brake, string> DicBrake = new();

		/// <summary>
		/// 油封
		/// </summary>
		private static readonly Dictionary<OilSeal, string> DicOilSeal = new();

		/// <summary>
		/// 线缆接口类型
		/// </summary>
		private static readonly Dictionary<CableInterfaceType, string> DicCableInterfaceType = new();


		/// <summary>
		/// 步进电机选取类型
		/// </summary>
		private static readonly Dictionary<StepDriverMotorType, string> DicStepDriverMotorType = new();

		/// <summary>
		/// 步进电机选取机座号
		/// </summary>
		private static readonly Dictionary<StepDriverFlange, string> DicStepDriverFlange = new();


		/// <summary>
		/// 步进驱动类型
		/// </summary>
		private static readonly Dictionary<StepDriveType, string> DicStepDriveType = new();

		/// <summary>
		/// 步进驱动额定母线电压
		/// </summary>
		private static readonly Dictionary<UseTypicalVoltage, string> DicUseTypicalVoltage = new();


		/// <summary>
		/// Z相信号
		/// </summary>
		private static readonly Dictionary<ZPhaseSignal, string> DicZPhaseSignal = new();

		#endregion

		/// <summary>
		/// Each table is filled on its own, so the order of these calls does not matter, but every
		/// table needs its call here or its Get methods throw.
		/// </summary>
		public static void Init()
		{
			InitMotorSerial();
			InitInertiaType();
			InitFlange();
			InitUseVoltage();
			InitEncoderType();
			InitBrake();
			InitOilSeal();
			InitCableInterfaceType();

			InitStepDriverMotorType();
			InitStepDriverFlange();
			InitStepDriveType();
			InitUseTypicalVoltage();
			InitZPhaseSignal();
		}


		#region 初始化

		/// <summary>
		/// 初始化电机系列
		/// </summary>
		private static void InitMotorSerial()
		{
			// Dictionary.Add throws on a duplicate key, so without this Clear a second call to
			// Init would fail on the first Add.
			DicMotorSerial.Clear();
			// Only the "All" label is translated; series codes stay literal.
			DicMotorSerial.Add(MotorSerial.All, Lang.Tr("全部"));
			DicMotorSerial.Add(Ms, "MS");
			DicMotorSerial.Add(Ms5, "MS5");
			DicMotorSerial.Add(Ms6, "MS6");
			DicMotorSerial.Add(MF, "MF");
		}

		/// <summary>
		/// 获取电机系列
		/// </summary>
		/// <returns></returns>
		public static List<ItemStruct> GetMotorSerial()
		{
			var items = new List<ItemStruct>();
			// Enum.GetValues returns members sorted by underlying value, so the list follows the
			// numeric order, not the Add order above; every enum member must have an entry or the
			// indexer throws.
			foreach (MotorSerial motorSerial in System.Enum.GetValues(typeof(MotorSerial)))
			{
				// The integer cast becomes the item's value, which the int overload below casts
				// back to look up the same text.
				items.Add(new ItemStruct(DicMotorSerial[motorSerial], (int)motorSerial));
			}

			return items;
		}

		/// <summary>
		/// 获取电机系列
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public static string GetMotorSerial(int val)
		{
			// The cast accepts any int, so a value with no entry passes here and then throws
			// KeyNotFoundException on the lookup.
			var motorSerial = (MotorSerial)val;
			return DicMotorSerial[motorSerial];
		}


		/// <summary>
		/// 初始化惯量型
		/// </summary>
		private static void InitInertiaType()
		{
			DicInertiaType.Clear();
			DicInertiaType.Add(InertiaType.All, Lang.Tr("全部"));
			DicInertiaType.Add(LowInertia, Lang.Tr("低惯量"));
			DicInertiaType.Add(MediumInertia, Lang.Tr("中惯量"));
			DicInertiaType.Add(HighInertia, Lang.Tr("高惯量"));
			// This entry shows "--" and is not translated.
			DicInertiaType.Add(Special, "--");
		}

		/// <summary>
		/// 获取惯量型
		/// </summary>
		/// <returns></returns>
		public static List<ItemStruct> GetInertiaType()
		{
			var items = new List<ItemStruct>();
			// As with the series list, order follows the enum's numeric values and every member
			// needs a text entry.
			foreach (InertiaType inertia in System.Enum.GetValues(typeof(InertiaType)))
			{
				items.Add(new ItemStruct(DicInertiaType[inertia], (int)inertia));
			}

			return items;
		}

		/// <summary>
		/// 获取惯量型
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public static string GetInertiaType(int val)
		{
			// An undefined integer throws on the lookup rather than returning a default.
			var inertia = (InertiaType)val;
			return DicInertiaType[inertia];
		}


		/// <summary>
		/// 初始化法兰
		/// </summary>
		private static void InitFlange()
		{
			DicFlange.Clear();
			DicFlange.Add(Flange.All, Lang.Tr("全部"));
			// Flange sizes are literal codes and are not translated.
			DicFlange.Add(St40, "40ST");
			// St60 is qualified because StepDriverFlange also has St60 and both enums are imported
			// statically, so the bare name would be ambiguous.
			DicFlange.Add(Flange.St60, "60ST");
			DicFlange.Add(St80, "80ST");
			DicFlange.Add(St90, "90ST");
			DicFlange.Add(St100, "100ST");
			DicFlange.Add(St110, "110ST");
			DicFlange.Add(St130, "130ST");
			DicFlange.Add(St180, "180ST");
			DicFlange.Add(St200, "200ST");
			DicFlange.Add(St220, "220ST");
			DicFlange.Add(St265, "265ST");
		}

		/// <summary>
		/// 获取法兰
		/// </summary>
		/// <returns></returns>
		public static List<ItemStruct> GetFlange()
		{
			var items = new List<ItemStruct>();
			// Every Flange member needs an entry here, otherwise building the list throws.
			foreach (Flange flange in System.Enum.GetValues(typeof(Flange)))
			{
				items.Add(new ItemStruct(DicFlange[flange], (int)flange));
			}

			return items;
		}


		/// <summary>
		/// 初始化使用电压
		/// </summary>
		private static void InitUseVoltage()
		{
			DicUseVoltage.Clear();
			DicUseVoltage.Add(UseVoltage.All, Lang.Tr("全部"));
			// These voltage labels are literal and not translated.
			DicUseVoltage.Add(Standard, "220V");
			DicUseVoltage.Add(ThreePhase, "380V");
			DicUseVoltage.Add(LowTension, "48V");
		}

		/// <summary>
		/// 获取使用电压
		/// </summary>
		/// <returns></returns>
		public static List<ItemStruct> GetUseVoltage()
		{
			var items = new List<ItemStruct>();
			// The items are first collected in ascending enum value order.
			foreach (UseVoltage useVoltage in System.Enum.GetValues(typeof(UseVoltage)))
			{
				items.Add(new ItemStruct(DicUseVoltage[useVoltage], (int)useVoltage));
			}

			// Moves the last item, the member with the highest value, to index 0 and keeps the
			// rest in order; sorted items A, B, C, D become D, A, B, C.
			var temp = items[^1]; items.RemoveAt(items.Count - 1); items.Insert(0, temp);

			return items;
		}

		public static string GetUseVoltage(int val)
		{
			// Unlike the list, this lookup does not depend on the reorder, only on the key.
			var useVoltage = (UseVoltage)val;
			return DicUseVoltage[useVoltage];
		}


		/// <summary>
		/// 初始化编码器类型
		/// </summary>
		private static void InitEncoderType()
		{
			DicEncoderType.Clear();
			DicEncoderType.Add(EncoderType.All, Lang.Tr("全部"));
			// Encoder names go through Lang.Tr, so each needs a translation entry to show in
			// another language.
			DicEncoderType.Add(SingleCircl17MagneticEncoder, Lang.Tr("单圈17位磁编"));
			DicEncoderType.Add(MultCircl17MagneticEncoder, Lang.Tr("多圈17位磁编"));
			DicEncoderType.Add(MultCircl17LightEncoder, Lang.Tr("多圈17位光编"));
			DicEncoderType.Add(MultCircl23LightEncoder, Lang.Tr("多圈23位光编"));
			DicEncoderType.Add(SingleMultiturn19MagneticEncoder, Lang.Tr("单多圈一体19位磁编"));
		}

		/// <summary>
		/// 获取编码器类型
		/// </summary>
		/// <returns></returns>
		public static List<ItemStruct> GetEncoderType()
		{
			var items = new List<ItemStruct>();
			foreach (EncoderType encoderType in System.Enum.GetValues(typeof(EncoderType)))
			{
				items.Add(new ItemStruct(DicEncoderType[encoderType], (int)encoderType));
			}

			// Same rotation as the voltage list: sorted items A, B, C, D become D, A, B, C, so the
			// highest-valued member is offered first.
			var temp = items[^1]; items.RemoveAt(items.Count - 1); items.Insert(0, temp);

			return items;
		}

		public static string GetEncoderType(int val)
		{
			var encoderType = (EncoderType)val;
			return DicEncoderType[encoderType];
		}

		/// <summary>
		/// 初始化抱闸
		/// </summary>
		private static void InitBrake()
		{
			DicBrake.Clear();
			// Only these two keys are added, with no "All" entry, so GetBrake works only while
			// these are the enum's only members.
			DicBrake.Add(Brake.No, Lang.Tr("无"));
			DicBrake.Add(Brake.Exist, Lang.Tr("有"));
		}

		/// <summary>
		/// 获取抱闸
		/// </summary>
		/// <returns></returns>
		public static List<ItemStruct> GetBrake()
		{
			var items = new List<ItemStruct>();
			foreach (Brake brake in System.Enum.GetValues(typeof(Brake)))
			{
				// Each member is looked up by key, so any extra Brake member would throw here.
				items.Add(new ItemStruct(DicBrake[brake], (int)brake));
			}

			return items;
		}

		public static string GetBrake(int val)
		{
			var brake = (Brake)val;
			return DicBrake[brake];
		}


		/// <summary>
		/// 初始化油封
		/// </summary>
		private static void InitOilSeal()
		{
			DicOilSeal.Clear();
			// Same two-key table as the brake table, with no "All" entry.
			DicOilSeal.Add(OilSeal.No, Lang.Tr("无"));
			DicOilSeal.Add(OilSeal.Exist, Lang.Tr("有"));
		}

		/// <summary>
		/// 获取油封
		/// </summary>
		/// <returns></returns>
		public static List<ItemStruct> GetOilSeal()
		{
			var items = new List<ItemStruct>();
			foreach (OilSeal oilSeal in System.Enum.GetValues(typeof(OilSeal)))
			{
				items.Add(new ItemStruct(DicOilSeal[oilSeal], (int)oilSeal));
			}

			return items;
		}

		public static string GetOilSeal(int val)
		{
			var oilSeal = (OilSeal)val;
			return DicOilSeal[oilSeal];
		}


		/// <summary>
		/// 初始化线缆接口类型
		/// </summary>
		private static void InitCableInterfaceType()
		{
			DicCableInterfaceType.Clear();
			DicCableInterfaceType.Add(CableInterfaceType.All, Lang.Tr("全部"));
			// Connector labels are translated; the "All" entry above follows the same rule.
			DicCableInterfaceType.Add(Amp, Lang.Tr("安普插头"));
			DicCableInterfaceType.Add(Aviation, Lang.Tr("航空插头"));
			DicCableInterfaceType.Add(Connector, Lang.Tr("连接件"));
		}

		/// <summary>
		/// 获取线缆接口类型
		/// </summary>
		/// <returns></returns>
		public static List<ItemStruct> GetCableInterfaceType()
		{
			var items = new List<ItemStruct>();
			foreach (CableInterfaceType cableInterfaceType in System.Enum.GetValues(typeof(CableInterfaceType)))
			{
				items.Add(new ItemStruct(DicCableInterfaceType[cableInterfaceType], (int)cableInterfaceType));
			}

			return items;
		}

		public static string GetCableInterfaceType(int val)
		{
			var cableInterfaceType = (CableInterfaceType)val;
			return DicCableInterfaceType[cableInterfaceType];
		}


		/// <summary>
		/// 初始化驱动器选取电机型
		/// </summary>
		private static void InitStepDriverMotorType()
		{
			DicStepDriverMotorType.Clear();
			DicStepDriverMotorType.Add(StepDriverMotorType.All, Lang.Tr("全部"));
			// The MP3 code is kept literal.
			DicStepDriverMotorType.Add(MP3, "MP3");
		}

		/// <summary>
		/// 获取驱动器选取电机型
		/// </summary>
		/// <returns></returns>
		public static List<ItemStruct> GetStepDriverMotorType()
		{
			var items = new List<ItemStruct>();
			foreach (StepDriverMotorType stepDriverMotorType in System.Enum.GetValues(typeof(StepDriverMotorType)))
			{
				items.Add(new ItemStruct(DicStepDriverMotorType[stepDriverMotorType], (int)stepDriverMotorType));
			}

			return items;
		}

		public static string GetStepDriverMotorType(int val)
		{
			var stepDriverType = (StepDriverMotorType)val;
			// An integer that is not a key throws KeyNotFoundException.
			return DicStepDriverMotorType[stepDriverType];
		}


		/// <summary>
		/// 初始化驱动器选取机座号
		/// </summary>
		private static void InitStepDriverFlange()
		{
			DicStepDriverFlange.Clear();
			DicStepDriverFlange.Add(StepDriverFlange.All, Lang.Tr("全部"));
			DicStepDriverFlange.Add(St42, "42ST");
			DicStepDriverFlange.Add(St57, "57ST");
			// Qualified for the same reason as Flange.St60: both enums have a member of this name.
			DicStepDriverFlange.Add(StepDriverFlange.St60, "60ST");
			DicStepDriverFlange.Add(St86, "86ST");
		}

		/// <summary>
		/// 获取驱动器选取机座号
		/// </summary>
		/// <returns></returns>
		public static List<ItemStruct> GetStepDriverFlange()
		{
			var items = new List<ItemStruct>();
			foreach (StepDriverFlange stepDriverFlange in System.Enum.GetValues(typeof(StepDriverFlange)))
			{
				items.Add(new ItemStruct(DicStepDriverFlange[stepDriverFlange], (int)stepDriverFlange));
			}

			return items;
		}

		public static string GetStepDriverFlange(int val)
		{
			// Only keys added in InitStepDriverFlange resolve.
			var flange = (StepDriverFlange)val;
			return DicStepDriverFlange[flange];
		}


		/// <summary>
		/// 初始化驱动类型
		/// </summary>
		private static void InitStepDriveType()
		{
			DicStepDriveType.Clear();
			DicStepDriveType.Add(StepDriveType.All, Lang.Tr("全部"));
			// Drive type names are all translated.
			DicStepDriveType.Add(OpenLoop, Lang.Tr("开环"));
			DicStepDriveType.Add(CloseLoop, Lang.Tr("闭环"));
			DicStepDriveType.Add(Bus, Lang.Tr("总线"));
		}

		/// <summary>
		/// 获取驱动类型
		/// </summary>
		/// <returns></returns>
		public static List<ItemStruct> GetStepDriveType()
		{
			var items = new List<ItemStruct>();
			foreach (StepDriveType stepDriveType in System.Enum.GetValues(typeof(StepDriveType)))
			{
				items.Add(new ItemStruct(DicStepDriveType[stepDriveType], (int)stepDriveType));
			}

			return items;
		}

		public static string GetStepDriveType(int val)
		{
			var stepDriveType = (StepDriveType)val;
			return DicStepDriveType[stepDriveType];
		}


		/// <summary>
		/// 初始化驱动额定母线电压
		/// </summary>
		private static void InitUseTypicalVoltage()
		{
			DicUseTypicalVoltage.Clear();
			DicUseTypicalVoltage.Add(UseTypicalVoltage.All, Lang.Tr("全部"));
			// Voltage labels keep the enum member names as literal text.
			DicUseTypicalVoltage.Add(V24, "V24");
			DicUseTypicalVoltage.Add(V36, "V36");
			DicUseTypicalVoltage.Add(V48, "V48");
			DicUseTypicalVoltage.Add(V60, "V60");
			DicUseTypicalVoltage.Add(V70, "V70");
		}

		/// <summary>
		/// 获取驱动额定母线电压
		/// </summary>
		/// <returns></returns>
		public static List<ItemStruct> GetUseTypicalVoltage()
		{
			var items = new List<ItemStruct>();
			foreach (UseTypicalVoltage useTypicalVoltage in System.Enum.GetValues(typeof(UseTypicalVoltage)))
			{
				items.Add(new ItemStruct(DicUseTypicalVoltage[useTypicalVoltage], (int)useTypicalVoltage));
			}

			return items;
		}

		public static string GetUseTypicalVoltage(int val)
		{
			var useTypicalVoltage = (UseTypicalVoltage)val;
			return DicUseTypicalVoltage[useTypicalVoltage];
		}

		/// <summary>
		/// 初始化Z相信号
		/// </summary>
		private static void InitZPhaseSignal()
		{
			DicZPhaseSignal.Clear();
			// Two keys only, like the brake table.
			DicZPhaseSignal.Add(ZPhaseSignal.No, Lang.Tr("无"));
			DicZPhaseSignal.Add(ZPhaseSignal.Exist, Lang.Tr("有"));
		}

		/// <summary>
		/// 获取Z相信号
		/// </summary>
		/// <returns></returns>
		public static List<ItemStruct> GetZPhaseSignal()
		{
			var items = new List<ItemStruct>();
			foreach (ZPhaseSignal zPhaseSignal in System.Enum.GetValues(typeof(ZPhaseSignal)))
			{
				// Every ZPhaseSignal member must be one of the two keys above.
				items.Add(new ItemStruct(DicZPhaseSignal[zPhaseSignal], (int)zPhaseSignal));
			}

			return items;
		}

		public static string GetZPhaseSignal(int val)
		{
			var zPhaseSignal = (ZPhaseSignal)val;
			return DicZPhaseSignal[zPhaseSignal];
		}

		#endregion
	}
}
