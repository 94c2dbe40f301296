/*
 * A resizable two-pane parameter view. The left pane's height follows the shared CenterSizeChanged
 * event. The mouse handlers let the user drag the boundary of column colLeft to change its width.
 * Selecting a tree node reloads the ParamViewModel singleton's list and clears its search.
 */
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Extended;
using ServoView.View.Controls;
using ServoView.ViewModel.Base;
using ServoView.ViewModel.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// ParamConfigAll.xaml 的交互逻辑
    /// </summary>
    public partial class ParamConfigAll : BaseUserCtrl
    {
        /// <summary>
        /// Where a press began while the hand cursor was showing; it stays (0,0) until such a press
        /// happens.
        /// </summary>
        private Point pressedPoint;
        /// <summary>
        /// Width of colLeft when the drag started, used as the base for the drag offset and as the
        /// x position of the divider.
        /// </summary>
        private double width = 0;
        public ParamConfigAll()
        {
            InitializeComponent();
            // Subscribes to a static event, so the handler keeps running as long as the event
            // source keeps this control referenced.
            ServoEvents.CenterSizeChanged += Dock_SizeChanged;
        }
        private void Dock_SizeChanged(object? sender, SizeEventArgs e)
        {
            // The size event may come from another thread, so the resize is queued on the UI
            // dispatcher.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                leftView.SafeHeight(e.HeightValue - 20);
            });
        }

        /// <summary>
        /// A drag can only start from a press made while the cursor is the hand shown near the
        /// divider.
        /// </summary>
        private void ParamConfigAll_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.Cursor == Cursors.Hand)
                this.pressedPoint = e.GetPosition(this);
        }
        private void ParamConfigAll_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Stores the dragged width so the next drag starts from the new edge.
            this.width = colLeft.Width.Value;
        }

        /// <summary>
        /// Without the left button down, this records the current width and shows the hand cursor
        /// within 20 px of it. With the button down, it resizes from the press point.
        /// </summary>
        private void ParamConfigAll_MouseMove(object sender, MouseEventArgs e)
        {
            var isPressed = e.LeftButton == MouseButtonState.Pressed;
            if (!isPressed)
            {
                this.width = colLeft.Width.Value;
            }
            if (isPressed)
            {
                if (this.Cursor != Cursors.Hand) return;
                // Ignores drags when no hand-cursor press was recorded, since pressedPoint is
                // still at its default.
                if (this.pressedPoint.X <= 0) return;
                var offset = e.GetPosition(this).X - this.pressedPoint.X;
                // Example: width 200 at press, press at X=205, mouse at X=250 gives offset 45 and
                // a new width of 245; the floor of 1 keeps the width positive on large leftward
                // drags.
                colLeft.Width = new GridLength(Math.Max(this.width + offset, 1));
            }
            else
                if (Math.Abs(e.GetPosition(this).X - width) < 20)
            {
                this.Cursor = Cursors.Hand;
            }
            else
                this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// If the new selection is not a TreeNode, the cast passes null to InitList. The grid is
        /// scrolled back to the top after the list is refilled.
        /// </summary>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeNode? treeNode = e.NewValue as TreeNode;
            ParamViewModel.Instance.InitList(treeNode);
            ParamViewModel.Instance.ClearSearch();
            paramGrid.ResetScorll();
        }
    }
}
