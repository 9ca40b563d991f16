using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    /// <summary>
    /// The add-in's "?" help anchor (the Honeycomb anchor, help text by ResourceName), which can sit
    /// just after the control it explains: set AssociatedControl and it follows that control's right
    /// edge, vertically centred on it, as the control moves or resizes.
    /// </summary>
    public class InteractiveHelpAnchor : ZalriLio.Honeycomb.Winforms.InteractiveHelp.InteractiveHelpAnchor
    {
        private Control m_AssociatedControl;

        public Control AssociatedControl
        {
            get { return m_AssociatedControl; }
            set
            {
                if (m_AssociatedControl != null)
                {
                    m_AssociatedControl.LocationChanged -= AssociatedControl_Moved;
                    m_AssociatedControl.SizeChanged -= AssociatedControl_Moved;
                }
                m_AssociatedControl = value;
                if (m_AssociatedControl != null)
                {
                    m_AssociatedControl.LocationChanged += AssociatedControl_Moved;
                    m_AssociatedControl.SizeChanged += AssociatedControl_Moved;
                    FollowAssociatedControl();
                }
            }
        }

        private void AssociatedControl_Moved(object sender, EventArgs e)
        {
            FollowAssociatedControl();
        }

        private void FollowAssociatedControl()
        {
            Location = new Point(m_AssociatedControl.Right + Margin.Left,
                m_AssociatedControl.Top + (m_AssociatedControl.Height - Height) / 2);
        }
    }
}
