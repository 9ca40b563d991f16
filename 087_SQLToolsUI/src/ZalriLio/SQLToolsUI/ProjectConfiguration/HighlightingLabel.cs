/*
 * A Label that draws a rounded highlight behind its text while a linked DevExpress CheckEdit is
 * checked, and checks that CheckEdit when the label is clicked. The link is made through
 * AssociatedRadioButton, whose CheckedChanged event keeps the highlight flag in step. Highlight
 * can also set the flag directly. OnPaint fills and outlines the rounded shape first, then lets
 * the base Label draw the text on top.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ZalriLio.SQLToolsUI.ApplicationHandling;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
    public class HighlightingLabel : Label
    {
        private CheckEdit m_associatedRadioButton = null;

        /// <summary>
        /// Drives painting. It is set either by Highlight or by the associated CheckEdit's checked
        /// state, whichever changed last.
        /// </summary>
        private bool m_individuallyHighlighted = false;
        private bool m_swapHands = false;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public HighlightingLabel()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            Click += new EventHandler(HighlightingLabel_Click);
            UseCompatibleTextRendering = true;
        }

        private void HighlightingLabel_Click(object sender, EventArgs e)
        {
            // Relies on AssociatedRadioButton having been set. Checking the button raises
            // CheckedChanged, which turns the highlight on through
            // AssociatedRadioButton_CheckedChanged.
            m_associatedRadioButton.Checked = true;
        }

        public bool IsLeftHandControl
        {
            get
            {
                return m_swapHands;
            }
            set
            {
                m_swapHands = value;
                // Each set adds 10 pixels to one side and keeps earlier additions. Starting from
                // zero padding, setting true gives right 10; setting false afterwards gives left
                // 10, with right still 10.
                Padding = m_swapHands
                    ? new Padding(Padding.Left, Padding.Top, Padding.Right + 10, Padding.Bottom)
                    : new Padding(Padding.Left + 10, Padding.Top, Padding.Right, Padding.Bottom);
                Refresh();
            }
        }

        public bool Highlight
        {
            get
            {
                return m_individuallyHighlighted;
            }
            set
            {
                // Repainting only on a real change avoids needless invalidations when the same
                // value is assigned repeatedly.
                if (value != m_individuallyHighlighted)
                {
                    m_individuallyHighlighted = value;
                    Invalidate();
                }
            }

        }

        public CheckEdit AssociatedRadioButton
        {
            get
            {
                return m_associatedRadioButton;
            }
            set
            {
                // Detaching from the old CheckEdit first stops a replaced button from still
                // toggling this label. Assigning null detaches without attaching anything.
                if (m_associatedRadioButton != null)
                {
                    m_associatedRadioButton.CheckedChanged -=
                        new EventHandler(AssociatedRadioButton_CheckedChanged);
                }
                m_associatedRadioButton = value;
                if (m_associatedRadioButton != null)
                {
                    m_associatedRadioButton.CheckedChanged +=
                        new EventHandler(AssociatedRadioButton_CheckedChanged);
                }
            }
        }

        private void AssociatedRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            m_individuallyHighlighted = m_associatedRadioButton.Checked;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            Rectangle clip = pevent.ClipRectangle;

            pevent.Graphics.SetClip(clip);

            // Calculate rectangle for border and background
            Rectangle itemArea = new Rectangle(new Point(0, 0), Size);
            // Insets the shape 3 pixels left and right and 2 pixels top and bottom. A 100x30 label
            // gets a 94x26 area at (3,2), which is passed to RoundedRectangle.Create with 7.
            itemArea.Inflate(-3, -2);

            // Get rounded rectangle shape
            using (System.Drawing.Drawing2D.GraphicsPath rectPath =
                RoundedRectangle.Create(itemArea, 7))


            // Fill background and draw border when highlighted
            if (m_individuallyHighlighted)
            {
                using (Brush brush = new SolidBrush(ApplicationConfiguration.Colors.HighlightColor))
                {
                    pevent.Graphics.FillPath(brush, rectPath);
                }
                // When the label has focus, the outline is a thin dashed WindowText line instead
                // of the plain ActiveBorder line.
                if (Focused)
                {
                    using (Pen pen = new Pen(SystemColors.WindowText))
                    {
                        pen.Width = (float)0.1;
                        pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                        pevent.Graphics.DrawPath(pen, rectPath);
                    }
                }
                else
                {
                    using (Pen pen = new Pen(SystemColors.ActiveBorder))
                    {
                        pevent.Graphics.DrawPath(pen, rectPath);
                    }
                }
            }

            // The clip is cleared before the base Label draws its text on the same Graphics.
            pevent.Graphics.ResetClip();

            // Let base method to the painting
            base.OnPaint(pevent);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        }
        #endregion
    }
}
