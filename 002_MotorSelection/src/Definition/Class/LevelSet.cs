/*
 * Holds one named numeric limit used to filter results. ValueChanged is static, so one handler
 * list serves every instance. Setting either Name or Val raises it with the changed instance as
 * sender, even when the new value equals the old one.
 */
namespace MotorSelection.Definition.Class
{
    using System;

    /// <summary>
    /// 范围设置
    /// </summary>
    public class LevelSet
    {
        /// <summary>
        /// 值变化事件
        /// </summary>
        public static EventHandler ValueChanged;

        private string _name;
        private double _val;

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 数值
        /// </summary>
        public double Val
        {
            get { return _val; }
            set
            {
                _val = value;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
