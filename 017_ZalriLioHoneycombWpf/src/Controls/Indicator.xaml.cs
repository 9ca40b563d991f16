/*
 * Shows a selection marker that slides on a canvas to a given vertical position and optional
 * height, and records the item it now marks. The marker's visibility doubles as a first-use flag:
 * the first move places it instantly and makes it visible, and every later move animates it to the
 * target over 200 ms.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ZalriLio.Honeycomb.Wpf.Controls
{
    /// <summary>
    ///     Interaction logic for Indicator.xaml
    /// </summary>
    public partial class Indicator : UserControl
    {
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof (object), typeof (Indicator), new PropertyMetadata(null));

        public Indicator()
        {
            InitializeComponent();

            // Hidden until the first MoveIndicator call, which both shows the marker and marks the
            // control as placed.
            m_SelectedItemHint.Visibility = Visibility.Hidden;
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        private bool HasBeenLoaded
        {
            get { return m_SelectedItemHint.Visibility == Visibility.Visible; }
        }

        public void MoveIndicator(object selectedItem, double yCoordinate, double? height = null)
        {
            // On first use the marker jumps straight into place, so it does not animate from
            // wherever the template put it.
            if (!HasBeenLoaded)
            {
                Canvas.SetTop(m_SelectedItemHint, yCoordinate);
                if (height.HasValue)
                {
                    m_SelectedItemHint.Height = height.Value;
                }
                m_SelectedItemHint.Visibility = Visibility.Visible;
                SelectedItem = selectedItem;
                return;
            }

            var storyboard = new Storyboard();
            // HoldEnd keeps the animated Top and Height after the 200 ms. These animated values
            // take precedence over local values set earlier on the marker.
            var moveIndicator = new DoubleAnimation(yCoordinate, new Duration(TimeSpan.FromMilliseconds(200)),
                FillBehavior.HoldEnd);
            Storyboard.SetTargetProperty(moveIndicator, new PropertyPath("(Canvas.Top)"));
            storyboard.Children.Add(moveIndicator);

            if (height.HasValue)
            {
                AddHeightAnimationToStoryboard(storyboard, height.Value);
            }

            storyboard.Begin(m_SelectedItemHint);
            SelectedItem = selectedItem;
        }

        private void AddHeightAnimationToStoryboard(Storyboard storyboard, double height)
        {
            var resize = new DoubleAnimation(height, new Duration(TimeSpan.FromMilliseconds(200)),
                FillBehavior.HoldEnd);
            Storyboard.SetTargetProperty(resize, new PropertyPath("Height"));
            storyboard.Children.Add(resize);
        }
    }
}
