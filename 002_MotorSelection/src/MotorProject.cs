namespace MotorSelection;
using MotorSelection.Definition.Class;
using MotorSelection.Definition.Enum;

/// <summary>
/// 电机项目
/// </summary>
public class MotorProject
{
	/// <summary>
	/// 当前选型类型
	/// </summary>
	public static MotorSelectionToolType Type;

	/// <summary>
	/// 当前项目
	/// </summary>
	public static Project CurProject;

	/// <summary>
	/// 当前项目是否修改
	/// </summary>
	public static bool IsChange;
}
