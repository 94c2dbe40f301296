/*
 * A window base class whose left-button press anywhere it is not already handled starts a window
 * drag, and which adds two dependency properties, Menu and NewBackGround, that XAML can set, style
 * or bind.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace ServoView.View.BaseControl;

public class CustomWindow : Window
{
    public CustomWindow()
    {
        MouseLeftButtonDown += (s, e) =>
        {
            // DragMove throws when the left button is not down, so the current button state is
            // checked again before calling it.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        };
        AllowDrop = true;
    }

    /// <summary>
    /// The default is an empty string, so reading Menu before it is set gives "" rather than null.
    /// </summary>
    public static readonly DependencyProperty MenuProperty =
        DependencyProperty.Register(nameof(Menu), typeof(object), typeof(CustomWindow), new PropertyMetadata(""));

    public object Menu
    {
        get { return GetValue(MenuProperty); }
        set { SetValue(MenuProperty, value); }
    }

    public static readonly DependencyProperty NewBackGroundProperty =
        DependencyProperty.Register(nameof(NewBackGround), typeof(Brush), typeof(CustomWindow), new PropertyMetadata(Brushes.Transparent));

    public Brush NewBackGround
    {
        get { return (Brush)GetValue(NewBackGroundProperty); }
        set { SetValue(NewBackGroundProperty, value); }
    }

}
