using System;

namespace CommonLib
{
    /// <summary>
    /// 下拉框选项：显示名称与对应的值
    /// </summary>
    [Serializable]
    public class ItemStruct
    {
        public string Name { get; set; }

        public object Value { get; set; }

        public ItemStruct()
        {
        }

        public ItemStruct(string name, int val)
        {
            Name = name;
            Value = val;
        }

        public ItemStruct(string name, string val)
        {
            Name = name;
            Value = val;
        }

        // ComboBox shows the item by ToString, and callers compare ComboBox.Text with Name.
        public override string ToString()
        {
            return Name;
        }

        // Items compare by name and value (combo boxes' Contains/Remove/IndexOf with fresh items).
        public override bool Equals(object obj)
        {
            var other = obj as ItemStruct;
            return other != null && Name == other.Name && Equals(Value, other.Value);
        }

        public override int GetHashCode()
        {
            return (Name ?? "").GetHashCode();
        }
    }

    public delegate void Action();

    public delegate void Action<in T1, in T2>(T1 arg1, T2 arg2);
}
