/*
 * Shares one owner-drawn ToolTip among all registered controls and keeps a dictionary from each
 * control to the ToolTipEx that decides how its tip is drawn. AttachToControl registers a control
 * with custom popup and draw handlers or with plain text, DetachControl removes it, and Show and
 * Hide display or dismiss the tip by hand. When the ToolTip pops up or draws, the static handlers
 * look up the control's entry and delegate to it, falling back to plain single-line rendering.
 * Dictionary access is guarded by one lock.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace ZalriLio.InstallerWizard.UI
{
    static class ToolTipsEx
    {
        static readonly Object s_Lock = new Object();
        static readonly Dictionary<Control, ToolTipEx> s_ControlToolTip = new Dictionary<Control, ToolTipEx>();

        public static Color ForeColour
        {
            get
            {
                lock (s_Lock)
                {
                    return s_ToolTip.ForeColor;
                }
            }
        }
        public static Color BackColour
        {
            get
            {
                lock (s_Lock)
                {
                    return s_ToolTip.BackColor;
                }
            }
        }

        static readonly ToolTip s_ToolTip = new ToolTip();
        static ToolTipsEx()
        {
            s_ToolTip.Popup += ToolTip_Popup;
            s_ToolTip.Draw += ToolTip_Draw;
            // Owner drawing makes the ToolTip raise Draw, which ToolTip_Draw routes to each
            // control's handler.
            s_ToolTip.OwnerDraw = true;
            // Keeps a shown tooltip open for as long as the native delay field allows.
            s_ToolTip.AutoPopDelay = short.MaxValue;
        }
        /// <summary>
        /// Hides the control's tip and unsubscribes both mouse handlers; ToolTip_Popup subscribes
        /// them again on the next popup.
        /// </summary>
        static void Control_MouseLeave(Object sender, EventArgs e)
        {
            var control = sender as Control;
            if (control == null)
            {
                return;
            }
            Hide(control);
            control.MouseLeave -= Control_MouseLeave;
            control.MouseClick -= Control_MouseClick;
        }

        /// <summary>
        /// A click dismisses the tip the same way leaving the control does.
        /// </summary>
        static void Control_MouseClick(Object sender, MouseEventArgs e)
        {
            Control_MouseLeave(sender, e);
        }

        /// <summary>
        /// The lookup runs under the lock but the handler runs outside it; a control with no entry
        /// still gets the mouse handlers that hide its tip.
        /// </summary>
        static void ToolTip_Popup(Object sender, PopupEventArgs e)
        {
            ToolTipEx toolTip;
            lock (s_Lock)
            {
                if (!s_ControlToolTip.TryGetValue(e.AssociatedControl, out toolTip))
                {
                    toolTip = null;
                }
            }
            if (toolTip != null)
            {
                toolTip.OnPopup(e);
            }
            e.AssociatedControl.MouseLeave += Control_MouseLeave;
            e.AssociatedControl.MouseClick += Control_MouseClick;
        }
        static void ToolTip_Draw(Object sender, DrawToolTipEventArgs e)
        {
            ToolTipEx toolTip;
            lock (s_Lock)
            {
                if (!s_ControlToolTip.TryGetValue(e.AssociatedControl, out toolTip))
                {
                    toolTip = null;
                }
            }
            if (toolTip != null)
            {
                toolTip.OnDraw(e);
                return;
            }
            // Fallback rendering: background, border and one line of vertically centred text, with
            // ampersands drawn literally.
            e.DrawBackground();
            e.DrawBorder();
            e.DrawText(TextFormatFlags.HidePrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
        }
        /// <summary>
        /// popup may be null, but draw may not. A single space is set as the tip text so the
        /// ToolTip has non-empty text for the control and raises Popup and Draw, while the draw
        /// handler paints the real content; attaching again replaces the earlier entry.
        /// </summary>
        public static void AttachToControl(Control control, PopupEventHandler popup, DrawToolTipEventHandler draw)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if (draw == null)
            {
                throw new ArgumentNullException("draw");
            }
            var tooltip = new ToolTipEvents();
            tooltip.Popup += popup;
            tooltip.Draw += draw;
            lock (s_Lock)
            {
                s_ControlToolTip[control] = tooltip;
                s_ToolTip.SetToolTip(control, " ");
            }
        }
        /// <summary>
        /// Forwards OnPopup and OnDraw to ordinary events and does nothing when none is attached;
        /// its Text stays the base single space.
        /// </summary>
        sealed class ToolTipEvents : ToolTipEx
        {
            public event PopupEventHandler Popup;
            public override void OnPopup(PopupEventArgs e)
            {
                if (Popup != null)
                {
                    Popup(this, e);
                }
            }
            public event DrawToolTipEventHandler Draw;
            public override void OnDraw(DrawToolTipEventArgs e)
            {
                if (Draw != null)
                {
                    Draw(this, e);
                }
            }
        }
        /// <summary>
        /// Plain-text entry: ignores popup, draws like the fallback path, and its Text is what Show
        /// passes to the ToolTip.
        /// </summary>
        sealed class ToolTipPlain : ToolTipEx
        {
            readonly string m_Text;
            public override string Text
            {
                get { return m_Text; }
            }
            public ToolTipPlain(String text)
            {
                m_Text = text;
            }
            public override void OnPopup(PopupEventArgs e)
            {
            }

            public override void OnDraw(DrawToolTipEventArgs e)
            {
                e.DrawBackground();
                e.DrawBorder();
                e.DrawText(TextFormatFlags.HidePrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
            }
        }

        public static void AttachToControl(Control control, String text)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            lock (s_Lock)
            {
                s_ControlToolTip[control] = new ToolTipPlain(text);
                s_ToolTip.SetToolTip(control, text);
            }
        }

        public static void DetachControl(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            lock (s_Lock)
            {
                s_ControlToolTip.Remove(control);
                // A null tip removes the control from the shared ToolTip as well as from the
                // dictionary.
                s_ToolTip.SetToolTip(control, null);
            }
        }
        /// <summary>
        /// Does nothing for controls never attached. The tip appears 21 pixels below the given
        /// point, in the control's client coordinates, and any exception from showing it is caught
        /// and dropped.
        /// </summary>
        public static void Show(Control control, Point mouseLocation)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            ToolTipEx toolTip;
            lock (s_Lock)
            {
                if (!s_ControlToolTip.TryGetValue(control, out toolTip))
                {
                    return;
                }
            }
            try
            {
                s_ToolTip.Show(toolTip.Text, control, mouseLocation.X, mouseLocation.Y + 21);
            }
            catch (Exception e)
            {
                e.ToString();
            }
        }
        public static void Hide(Control control)
        {
            lock (s_Lock)
            {
                s_ToolTip.Hide(control);
            }
        }
    }
}
