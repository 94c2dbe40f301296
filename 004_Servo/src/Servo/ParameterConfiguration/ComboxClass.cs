using System;

namespace Servo.ParameterConfiguration
{
    /// <summary>
    /// Event data sent by TreeViewClick; listeners read NodeTag to learn what was picked.
    /// </summary>
    public class ComboxClass: EventArgs
    {
        /// <summary>
        /// 组节点的Tag对象
        /// </summary>
        public object NodeTag;
        /// <summary>
        /// 选中的序列值
        /// </summary>
        public string SelectSeriNumber;
    }
}
