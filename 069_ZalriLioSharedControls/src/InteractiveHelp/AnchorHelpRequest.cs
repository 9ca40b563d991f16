/*
 * A help request tied to a WinForms control. Setting the control records its client area in screen
 * coordinates, and the request also carries an image and a background colour chosen at
 * construction. Callers raise the two events through DoHelpFormClosed and DoExceptionThrown.
 * Formatting of the help text is left entirely to the base request.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Shared.Controls.Events;

namespace ZalriLio.Shared.Controls.InteractiveHelp
{
    public class AnchorHelpRequest : FormattingHelpRequest
    {
        private readonly Image m_Image;
        private readonly Color m_BackColor;
        private bool m_LongLivedForm;
        /// <summary>
        /// Snapshot taken when Control is assigned; it is not refreshed if the control later moves,
        /// but ControlScreenRectangle can overwrite it.
        /// </summary>
        private Rectangle m_ClientRectangle;
        private Control m_Control;

        /// <summary>
        /// Raised with a Size through DoHelpFormClosed.
        /// </summary>
        public event EventHandler<EventArg<Size>> HelpFormClosed;
        public event EventHandler<EventArg<Exception>> ExceptionThrown;

        public AnchorHelpRequest(IHelpSource helpSource, string requestedID, Control control, Image image)
            : this(helpSource, requestedID, control, image, InteractiveHelpAnchor.DefaultFormBackgroundColor)
        {
        }

        public AnchorHelpRequest(IHelpSource helpSource, string requestedID, Control control, Image image, Color backColor)
            : base(helpSource, requestedID)
        {
            Control = control;
            m_Image = image;
            m_BackColor = backColor;
        }

        public Control Control
        {
            get { return m_Control; }
            set
            {
                // Dereferences the value first, so assigning null, including from the constructor,
                // throws before any field changes.
                var rect = value.ClientRectangle;
                // Client coordinates become screen coordinates: a client rectangle (0,0,100,20)
                // whose client origin sits at screen point (300,200) is stored as
                // (300,200,100,20).
                m_ClientRectangle = value.RectangleToScreen(rect);
                m_Control = value;
            }
        }

        public Image Image
        {
            get { return m_Image; }
        }

        public Color BackColor
        {
            get { return m_BackColor; }
        }

        public bool LongLivedForm
        {
            get { return m_LongLivedForm; }
            set { m_LongLivedForm = value; }
        }

        public virtual Rectangle ControlScreenRectangle
        {
            get { return m_ClientRectangle; }
            set { m_ClientRectangle = value; }
        }

        public void DoHelpFormClosed(Size size)
        {
            // Copying the delegate first means a handler that unsubscribes after the null check
            // cannot turn the invocation into a null call.
            var temp = HelpFormClosed;
            if (temp != null) temp(this, new EventArg<Size>(size));
        }

        public void DoExceptionThrown(Exception exception)
        {
            var temp = ExceptionThrown;
            if (temp != null) temp(this, new EventArg<Exception>(exception));
        }

        internal override FormattedHelp GetFormattedHelp()
        {
            return base.GetFormattedHelp();
        }
    }
}
