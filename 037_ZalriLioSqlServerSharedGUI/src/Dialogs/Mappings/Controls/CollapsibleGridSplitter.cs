/*
 * A GridSplitter whose row directly below can be folded to zero height and brought back to its
 * last height. Class handlers registered once for every GridSplitter pass drag start, move and end
 * to the matching instance, which works out IsCollapsed from that row's height. Setting
 * IsCollapsed from outside resizes the row instead. A shared flag keeps these two paths from
 * triggering each other, and the last height is stored between a collapse and a restore.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Mappings.Controls
{
    // A GridSplitter that can collapse the row directly beneath it to 0 height
    // and restore it to its previous height again.
    //
    // When the row is dragged down to (nearly) nothing, IsCollapsed becomes true.
    // Setting IsCollapsed collapses or restores that row.
    //
    internal class CollapsibleGridSplitter : GridSplitter
    {
        #region ctor.

        static CollapsibleGridSplitter()
        {
            // The handlers are registered on GridSplitter, so they run for plain splitters too;
            // the callbacks below ignore any sender that is not a CollapsibleGridSplitter.
            EventManager.RegisterClassHandler(typeof(GridSplitter), Thumb.DragStartedEvent, new DragStartedEventHandler(OnDragStartedCallback));
            EventManager.RegisterClassHandler(typeof(GridSplitter), Thumb.DragDeltaEvent, new DragDeltaEventHandler(OnDragDeltaCallback));
            EventManager.RegisterClassHandler(typeof(GridSplitter), DragCompletedEvent, new DragCompletedEventHandler(OnDragCompletedCallback));
        }

        #endregion

        #region public interface
        #region DependencyProperty: IsCollapsed

        public static readonly DependencyProperty IsCollapsedProperty = DependencyProperty.Register("IsCollapsed", typeof(bool), typeof(CollapsibleGridSplitter), new PropertyMetadata(false, IsCollapsedCallback));

        public bool IsCollapsed
        {
            get
            {
                return (bool)this.GetValue(IsCollapsedProperty);
            }
            set
            {
                this.SetValue(IsCollapsedProperty, value);
            }
        }
        #endregion
        #endregion

        #region private implementation

        #region Property callbacks

        private static void IsCollapsedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs ea)
        {
            var collapsibleSplitter = dependencyObject as CollapsibleGridSplitter;
            if (collapsibleSplitter != null) collapsibleSplitter.OnIsCollapsedChanged();
        }

        #endregion

        #region Event callbacks

        private static void OnDragCompletedCallback(object sender, DragCompletedEventArgs e)
        {
            var splitter = sender as CollapsibleGridSplitter;
            if (splitter != null) { splitter.OnDragCompleted(e); }
        }

        private static void OnDragDeltaCallback(object sender, DragDeltaEventArgs e)
        {
            var splitter = sender as CollapsibleGridSplitter;
            if (splitter != null) { splitter.OnDragDelta(e); }
        }

        private static void OnDragStartedCallback(object sender, DragStartedEventArgs e)
        {
            var splitter = sender as CollapsibleGridSplitter;
            if (splitter != null) { splitter.OnDragStarted(e); }
        }

        #endregion

        #region drag handling

        private void OnDragCompleted(DragCompletedEventArgs ea)
        {
            UpdateIsCollapsed(true);
        }

        private void OnDragDelta(DragDeltaEventArgs ea)
        {
            UpdateIsCollapsed(false);
        }

        private void OnDragStarted(DragStartedEventArgs ea)
        {
            UpdateIsCollapsed(true);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Derives IsCollapsed from the row's current height, with no row changed. A height under 1
        /// in pixels or stars, such as 0.4 px or 0.5*, counts as collapsed. Any other height,
        /// including Auto, counts as expanded. Drag start and end pass true to store the height,
        /// while drag moves pass false.
        /// </summary>
        private void UpdateIsCollapsed(bool updateLength)
        {
            RowDefinition rowDefinition;
            // A true result means there is no row to resize, so nothing is changed.
            if (TryGetRowToResize(out rowDefinition)) return;

            try
            {
                // Setting IsCollapsed below calls OnIsCollapsedChanged, which returns at once
                // while this is set and so leaves the dragged height as it is.
                m_IsUpdating = true;
                if (rowDefinition.Height.GridUnitType == GridUnitType.Pixel)
                {
                    if (Math.Abs(rowDefinition.Height.Value) < 1.0)
                    {
                        IsCollapsed = true;
                        return;
                    }
                }

                if (rowDefinition.Height.GridUnitType == GridUnitType.Star)
                {
                    if (Math.Abs(rowDefinition.Height.Value) < 1.0)
                    {
                        IsCollapsed = true;
                        // Returning before UpdateExpandedLength keeps the height stored before the
                        // collapse, so a later restore can use it.
                        return;
                    }
                }
                if (updateLength)
                    UpdateExpandedLength(rowDefinition);
                IsCollapsed = false;
            }
            finally
            {
                m_IsUpdating = false;
            }
        }

        /// <summary>
        /// Applies an IsCollapsed change made from outside a drag. For example, a row with
        /// ActualHeight 120 is stored as 120 px and set to 0; setting false later makes it 120 px
        /// again.
        /// </summary>
        private void OnIsCollapsedChanged()
        {
            if (m_IsUpdating) return;
            RowDefinition rowDefinition;
            if (TryGetRowToResize(out rowDefinition)) return;

            if (IsCollapsed)
            {
                UpdateExpandedLength(rowDefinition);
                rowDefinition.Height = new GridLength(0, GridUnitType.Pixel);
                return;
            }

            rowDefinition.Height = m_ExpandedLength;
        }

        /// <summary>
        /// Stores the rendered height as a fixed pixel length. A row with no rendered height yet
        /// falls back to 1*.
        /// </summary>
        private void UpdateExpandedLength(RowDefinition rowDefinition)
        {
            if (rowDefinition.ActualHeight > 0)
            {
                m_ExpandedLength = new GridLength(rowDefinition.ActualHeight, GridUnitType.Pixel);
            }
            else
            {
                m_ExpandedLength = new GridLength(1, GridUnitType.Star);
            }
        }

        /// <summary>
        /// Returns true when there is no row to resize and false when one is found. The row is the
        /// one after the splitter's own, so a splitter in row 3 of a 4-row grid gets index 4 and
        /// finds no row.
        /// </summary>
        private bool TryGetRowToResize(out RowDefinition rowDefinition)
        {
            var grid = Parent as Grid;
            if (grid == null)
            {
                rowDefinition = null;
                return true;
            }

            int splitterRow = Grid.GetRow(this) + 1;
            if (splitterRow >= grid.RowDefinitions.Count)
            {
                rowDefinition = null;
                return true;
            }

            rowDefinition = grid.RowDefinitions[splitterRow];
            return false;
        }

        #endregion

        #region private fields

        /// <summary>
        /// Height the row returns to when IsCollapsed is set to false.
        /// </summary>
        private GridLength m_ExpandedLength;
        private bool m_IsUpdating; // Flag to avoid recursive callback calls

        #endregion

        #endregion
    }
}
