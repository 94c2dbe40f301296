 /*
  * Pairs a display name with an int or string value for a combo-box entry. The two constructors
  * set Value, and IntValue and StrValue read it back with fallbacks instead of throwing.
  */
 namespace MotorSelection.Definition.Class
{
    /// <summary>
    /// combox的选项类型
    /// </summary>
    public struct ItemStruct
    {
        /// <summary>
        /// 选项名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 选项值
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// 选项值得转化
        /// </summary>
        public int IntValue
        {
            get
            {
                if (Value == null)
                {
                    return 0;
                }

                // Only a boxed int converts. A string such as "5", or any other type, yields 0,
                // the same as null, so a result of 0 cannot tell a real zero from a missing value.
                if (!(Value is int))
                {
                    return 0;
                }

                return (int)Value;
            }
        }

        /// <summary>
        /// 选项值得转化
        /// </summary>
        public string StrValue
        {
            get
            {
                if (Value == null)
                {
                    return string.Empty;
                }

                // A boxed int comes back as its text, so an item built with an int still has a
                // usable StrValue.
                return Value.ToString();
            }
        }

        /// <summary>
        ///  Intial Struct
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="val">value</param>
        public ItemStruct(string name, int val)
        {
            Name = name;
            Value = val;
        }

        /// <summary>
        /// Intial Struct
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="val">value</param>
        public ItemStruct(string name, string val)
        {
            Name = name;
            Value = val;
        }

        public override string ToString()
        {
            // A list control that shows items through ToString displays the name. A null Name
            // becomes blank instead of failing.
            return Name ?? string.Empty;
        }
    }
}
