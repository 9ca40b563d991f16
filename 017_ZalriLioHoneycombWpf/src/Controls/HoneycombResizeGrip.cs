/*
 * A resize grip control that, whenever it moves in the tree, unregisters itself from the dialog
 * window it last found and then registers with the nearest HoneycombDialogWindow ancestor, if
 * there is one.
 */
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using ZalriLio.Honeycomb.Wpf.Windows;

namespace ZalriLio.Honeycomb.Wpf.Controls
{
    public class HoneycombResizeGrip : Control
    {
        private HoneycombDialogWindow m_Parent;

        static HoneycombResizeGrip()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof (HoneycombResizeGrip),
                new FrameworkPropertyMetadata(typeof (HoneycombResizeGrip)));
        }

        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            // Clearing first stops the old window from keeping a grip that has left it.
            if (m_Parent != null)
                m_Parent.ClearResizeThumb(this);

            m_Parent = this.TryFindParent<HoneycombDialogWindow>();

            if (m_Parent != null)
                m_Parent.SetResizeThumb(this);

            base.OnVisualParentChanged(oldParent);
        }
    }
}
