/*
 * Popup shown beside the selection that raises Clicked on a left mouse press. It exposes an
 * Expanded flag, which the controller sets while the actions list is open. Explicit interface
 * members forward the interface's offsets, IsOpen and Closed to the underlying Popup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.Views
{
    public partial class ActionsListCtrlHintPopup : IActionsListCtrlHintPopup
    {
        /// <summary>
        /// Defaults to false, so a new hint starts collapsed.
        /// </summary>
        public static readonly DependencyProperty ExpandedProperty =
            DependencyProperty.Register("Expanded", typeof(bool), typeof(ActionsListCtrlHintPopup),
                new PropertyMetadata(false));

        public ActionsListCtrlHintPopup()
        {
            InitializeComponent();
        }

        public bool Expanded
        {
            get => (bool) GetValue(ExpandedProperty);
            set => SetValue(ExpandedProperty, value);
        }

        public event Action Clicked;

        public void ForceRefresh()
        {
            // ReSharper disable once EmptyLambda
            Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() => { }));
        }

        public bool IsMouseOver()
        {
            var child = (FrameworkElement) Child;
            var position = Mouse.GetPosition(child);
            // Bounds are inclusive and measured relative to the popup's child, so a point exactly
            // on the child's edge counts as over it.
            return position.X >= 0
                   && position.Y >= 0
                   && position.X <= child.ActualWidth
                   && position.Y <= child.ActualHeight;
        }

        public double GetActualHeight()
        {
            return ((FrameworkElement) Child).ActualHeight;
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Clicked?.Invoke();
        }

        #region CtrlHintPopup methods exposed by the interface

        event EventHandler IActionsListCtrlHintPopup.Closed
        {
            add => Closed += value;
            remove => Closed -= value;
        }

        double IActionsListCtrlHintPopup.HorizontalOffset
        {
            get => HorizontalOffset;
            set => HorizontalOffset = value;
        }

        double IActionsListCtrlHintPopup.VerticalOffset
        {
            get => VerticalOffset;
            set => VerticalOffset = value;
        }

        bool IActionsListCtrlHintPopup.IsOpen
        {
            get => IsOpen;
            set => IsOpen = value;
        }

        #endregion
    }
}
