/*
 * Sets a combo box popup's border thickness and scroll padding each time the popup opens,
 * depending on whether it appears above or below the combo box. The border, scroll viewer and
 * combo box are supplied through dependency properties. The popup comes from the associated object
 * during setup, and cleanup removes the Opened handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ZalriLio.Honeycomb.Wpf.Helpers;

namespace ZalriLio.Honeycomb.Wpf.Behaviours
{
    internal class CorrectThicknessOnPopupOpenBehaviour : BehaviorBase<Popup>
    {
        public Border Border
        {
            get { return (Border) GetValue(BorderProperty); }
            set { SetValue(BorderProperty, value); }
        }

        public ScrollViewer ScrollViewer
        {
            get { return (ScrollViewer) GetValue(ScrollViewerProperty); }
            set { SetValue(ScrollViewerProperty, value); }
        }

        public ComboBox ComboBox
        {
            get { return (ComboBox) GetValue(ComboBoxProperty); }
            set { SetValue(ComboBoxProperty, value); }
        }

        private Popup _popup;

        protected override void OnSetup()
        {
            _popup = AssociatedObject;
            _popup.Opened += OnOpened;
        }

        protected override void OnCleanup()
        {
            // This guard makes cleanup do nothing when no popup has been stored.
            if (_popup == null) return;
            _popup.Opened -= OnOpened;
            _popup = null;
        }

        private void OnOpened(object sender, System.EventArgs eventArgs)
        {
            // Border, ScrollViewer and ComboBox must all be set before the popup opens, because
            // they are used here without null checks.
            var comboScreenTopPosition = ComboBox.PointToScreen(new Point(0, 0));
            var popupScreenTopPosition = PopupHelpers.GetTopPosition(AssociatedObject);
            // This compares screen Y coordinates. For example, a combo box top at 400 and a popup
            // top at 250 mean the popup opened upward.
            if (popupScreenTopPosition < comboScreenTopPosition.Y)
            {
                // When the popup opens upward, its bottom edge meets the combo box, so that edge
                // gets zero thickness.
                var thickness = new Thickness(1, 1, 1, 0);
                Border.BorderThickness = thickness;
                ScrollViewer.Padding = thickness;
            }
            else
            {
                // When the popup opens downward, its top edge meets the combo box instead, so the
                // top is dropped.
                var thickness = new Thickness(1, 0, 1, 1);
                Border.BorderThickness = thickness;
                ScrollViewer.Padding = thickness;
            }
        }

        /// <summary>
        /// These are registered with null defaults and no callbacks. Their values are read only
        /// when Opened fires, so a change takes effect at the next opening.
        /// </summary>
        public static readonly DependencyProperty BorderProperty = DependencyProperty.Register(
            "Border", typeof (Border), typeof (CorrectThicknessOnPopupOpenBehaviour), new PropertyMetadata(null));

        public static readonly DependencyProperty ScrollViewerProperty = DependencyProperty.Register(
            "ScrollViewer", typeof (ScrollViewer), typeof (CorrectThicknessOnPopupOpenBehaviour),
            new PropertyMetadata(null));

        public static readonly DependencyProperty ComboBoxProperty = DependencyProperty.Register(
            "ComboBox", typeof (ComboBox), typeof (CorrectThicknessOnPopupOpenBehaviour), new PropertyMetadata(null));
    }
}
