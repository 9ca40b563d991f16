/*
 * Code-behind for the hint popup. It raises Clicked on a left button press, exposes an Expanded
 * dependency property, reports its content's height and a mouse hit test for positioning, and can
 * block until the dispatcher has caught up.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.Views
{
    /// <summary>
    /// Interaction logic for ActionsListCtrlHintPopup.xaml
    /// </summary>
    public partial class ActionsListCtrlHintPopup : IActionsListCtrlHintPopup
    {
        public static readonly DependencyProperty ExpandedProperty = DependencyProperty.Register("Expanded", typeof(bool), typeof(ActionsListCtrlHintPopup), new PropertyMetadata(false));
        
        public event Action Clicked;

        public bool Expanded
        {
            get => (bool) GetValue(ExpandedProperty);
            set => SetValue(ExpandedProperty, value);
        }

        public ActionsListCtrlHintPopup()
        {
            InitializeComponent();
        }

        public void ForceRefresh()
        {
            // A synchronous Invoke of an empty delegate at ApplicationIdle priority returns only
            // after the dispatcher has processed pending work of higher priority, so an Expanded
            // change is applied before the caller continues.
            Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(delegate { }));
        }

        public bool IsMouseOver()
        {
            var ctrlHintPopup = (FrameworkElement)Child;
            var ctrlHintPopupPosition = Mouse.GetPosition(ctrlHintPopup);
            // The position is relative to the child, so a point within 0..ActualWidth and
            // 0..ActualHeight, edges included, counts as over the popup.
            return ctrlHintPopupPosition.X >= 0 && 
                   ctrlHintPopupPosition.Y >= 0 &&
                   ctrlHintPopupPosition.X <= ctrlHintPopup.ActualWidth &&
                   ctrlHintPopupPosition.Y <= ctrlHintPopup.ActualHeight;
        }

        public double GetActualHeight()
        {
            // Uses the child's height; the positioner adds it to the vertical offset to place the
            // list underneath.
            return ((FrameworkElement)Child).ActualHeight;
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Clicked != null)
            {
                Clicked();
            }
        }
    }
}
