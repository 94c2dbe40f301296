/*
 * Freezable that holds one Visibility value in the Data dependency property, which defaults to
 * Collapsed. Because it is a Freezable, it can be declared as a resource while a binding on Data
 * can still resolve a data context.
 */
using System.Windows;

namespace ServoView.View.SerialConnConfig
{
    public class VisibilityBindingProxy: Freezable
    {
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(Visibility), typeof(VisibilityBindingProxy), new PropertyMetadata(Visibility.Collapsed));

        protected override Freezable CreateInstanceCore()
        {
            return new VisibilityBindingProxy();
        }

        public System.Windows.Visibility Data
        {
            get { return (System.Windows.Visibility)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
    }
}
