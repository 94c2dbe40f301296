/*
 * Shows the items of an ItemsControl as one row of equal-width text cells, numbered from 1 and
 * coloured by where they stand against CurrentIndex. Each item gets a new TextBlock container.
 * PrepareContainerForItemOverride sets a container's text and colours when it is created. Refresh
 * restyles every existing container when CurrentIndex changes, when the items change or when the
 * container generator changes status. Both paths use SetState for the colours.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace CustomView
{
    /// <summary>
    /// 步骤条：横向列出各步骤，突出当前步骤
    /// </summary>
    public class StepBar : ItemsControl
    {
        /// <summary>
        /// Any change of the index restyles the existing containers at once; the default 0 marks
        /// the first step as current.
        /// </summary>
        public static readonly DependencyProperty CurrentIndexProperty = DependencyProperty.Register(
            nameof(CurrentIndex), typeof(int), typeof(StepBar), new PropertyMetadata(0, (d, e) => ((StepBar)d).Refresh()));

        public int CurrentIndex
        {
            get => (int)GetValue(CurrentIndexProperty);
            set => SetValue(CurrentIndexProperty, value);
        }

        public StepBar()
        {
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(UniformGrid)));
            // Rows is fixed at 1, so the grid puts every step in one row and gives each the same
            // width.
            ItemsPanel.VisualTree.SetValue(UniformGrid.RowsProperty, 1);
            // Containers may not exist yet when the index or the items change, so restyling again
            // on each generator status change reaches the ones created later.
            ItemContainerGenerator.StatusChanged += (s, e) => Refresh();
        }

        /// <summary>
        /// Returning false gives every item, even one that is already an element, its own
        /// TextBlock, so the cast in PrepareContainerForItemOverride always holds.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item) => false;

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TextBlock { TextAlignment = TextAlignment.Center, TextTrimming = TextTrimming.CharacterEllipsis, Padding = new Thickness(4, 6, 4, 6) };
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            var tb = (TextBlock)element;
            int index = ItemContainerGenerator.IndexFromContainer(tb);
            // If the generator does not map this container yet, the item's position is used
            // instead; with duplicate items IndexOf gives the position of the first one.
            if (index < 0) index = Items.IndexOf(item);
            // The third item "Wire" is shown as "3. Wire".
            tb.Text = (index + 1) + ". " + item;
            SetState(tb, index);
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            Refresh();
        }

        private void Refresh()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                // Items without a realised container are skipped; they are styled when their
                // container is prepared.
                if (ItemContainerGenerator.ContainerFromIndex(i) is TextBlock tb)
                    SetState(tb, i);
            }
        }

        private void SetState(TextBlock tb, int index)
        {
            bool current = index == CurrentIndex;
            tb.FontWeight = current ? FontWeights.Bold : FontWeights.Normal;
            tb.Foreground = current ? Brushes.White : Brushes.Black;
            // With CurrentIndex 2, steps 0 and 1 get LightSteelBlue, step 2 SteelBlue with white
            // bold text, and steps 3 onward Gainsboro.
            tb.Background = current ? Brushes.SteelBlue : index < CurrentIndex ? Brushes.LightSteelBlue : Brushes.Gainsboro;
        }
    }
}
