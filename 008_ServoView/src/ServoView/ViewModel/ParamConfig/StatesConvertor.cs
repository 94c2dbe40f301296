using System.Globalization;
using System.Windows.Data;
using Servo.BaseTool;

namespace ServoView.ViewModel.ParamConfig
{
    /// <summary>
    /// 修改生效方式: (IsReadOnly, ChangeState) to the text telling when a changed parameter takes
    /// effect. ChangeState: 0 RP, 1 static, 2 RST, 3 RPRST.
    /// </summary>
    public class StatesConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 2)
                return string.Empty;
            if (values[0] is bool isReadOnly && isReadOnly)
                return LanguageManager.Instance.GetResoucesString("只读");
            var state = values[1] is int i ? i : 1;
            string text = state switch
            {
                0 => "运行时修改立即生效",
                2 => "重新上电生效",
                3 => "运行时修改，重新上电生效",
                _ => "停机时修改",
            };
            return LanguageManager.Instance.GetResoucesString(text);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
