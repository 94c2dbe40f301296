namespace MotorSelection.Definition.Enum
{
    /// <summary>
    /// 部品类型
    /// </summary>
    public enum PartType
    {
        /// <summary>
        /// 电机（链首）
        /// </summary>
        Motor,

        /// <summary>
        /// 旋转->旋转
        /// </summary>
        Rotate,

        /// <summary>
        /// 旋转->直线运动
        /// </summary>
        RotateToLinear,

        /// <summary>
        /// 直线运动->旋转
        /// </summary>
        LinearToRotate,

        /// <summary>
        /// 旋转负载
        /// </summary>
        RotateLoad,

        /// <summary>
        /// 直线运动负载
        /// </summary>
        LinearLoad,
    }
}
