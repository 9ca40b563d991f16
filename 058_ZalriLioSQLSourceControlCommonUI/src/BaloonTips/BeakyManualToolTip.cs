/*
 * Draws a borderless popup shaped as a rectangle with a triangular beak on its top or bottom edge,
 * holding a ToolTipContents control that renders HTML. Every Layout event, and each change to
 * Target, BeakOffset or BeakStyle, runs DoLayout: it asks GetLayout for the outline polygon and
 * the inner content rectangle, paints the outline into the background bitmap and clips the window
 * region to the same polygon. Setting Html resizes the form so the contents can take their
 * preferred size. ShowToolTip and HideToolTip first move to the UI thread, then show or hide the
 * window through native calls. A close click in the contents hides the form and raises
 * UserRequestedClose.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Win32;
using ZalriLio.SQLSourceControl.Engine.Utils;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

namespace ZalriLio.SQLSourceControl.CommonUI.BaloonTips
{
    internal class BeakyManualToolTip : Form
    {
        public enum Style
        {
            UpwardsBeak,
            DownwardsBeak
        }

        public event EventHandler UserRequestedClose;

        /// <summary>
        /// Height of the beak triangle, from its base to its tip; with BeakBaseWidth it gives a 20
        /// by 10 triangle.
        /// </summary>
        private const int BeakLength = 10;
        private const int BeakBaseWidth = 20;

        private static readonly Pen s_BorderPen = SystemPens.ButtonShadow;

        /// <summary>
        /// Inset, on every side, of the contents inside the outline, so the border line stays
        /// visible around them.
        /// </summary>
        private readonly int m_MarginWidth = (int)s_BorderPen.Width;

        /// <summary>
        /// Result of GetLayout: the closed outline polygon, beak included, and the rectangle the
        /// contents fill.
        /// </summary>
        private struct LayoutResults
        {
            public readonly Point[] BeakPoints;
            public readonly Rectangle ContentRectangle;

            public LayoutResults(Rectangle contentRectangle, Point[] beakPoints)
            {
                ContentRectangle = contentRectangle;
                BeakPoints = beakPoints;
            }
        }

        private Style m_BeakStyle;
        /// <summary>
        /// Pixels from the form's left edge to the left base corner of the beak.
        /// </summary>
        private int m_BeakOffset = 30;

        private System.ComponentModel.IContainer components = null;
        private ToolTipContents m_Contents;

        public BeakyManualToolTip()
        {
            InitializeComponent();
            // Creating the handle here lets ShowToolTip, HideToolTip and InvokeRequired work on
            // the window before it has ever been shown.
            CreateHandle();
        }

        private void BeakyManualToolTip_Layout(object sender, LayoutEventArgs e)
        {
            DoLayout();
        }

        private void DoLayout()
        {
            LayoutResults layout = GetLayout();

            m_Contents.Location = layout.ContentRectangle.Location;
            m_Contents.Size = layout.ContentRectangle.Size;
            // The existing background bitmap is reused while its size matches the form; when the
            // form has been resized a new bitmap of the current size replaces it.
            Bitmap oldBackground = (Bitmap)BackgroundImage;
            Bitmap backgroundImage = (oldBackground != null && oldBackground.Size == Size) ? oldBackground : new Bitmap(Width, Height);
            using (Graphics graphics = Graphics.FromImage(backgroundImage))
            {
                // The full-size fill is cut back to the beak polygon by the region SetRegion sets,
                // so only the Info-coloured shape is seen.
                graphics.FillRectangle(Brushes.Red, new Rectangle(Point.Empty, Size));
                graphics.FillPolygon(SystemBrushes.Info, layout.BeakPoints);
                graphics.DrawPolygon(s_BorderPen, layout.BeakPoints);
                // The two copies shifted one pixel left and one pixel up add a pixel of border
                // thickness towards those sides.
                graphics.DrawPolygon(s_BorderPen, Translate(-1, 0, layout.BeakPoints));
                graphics.DrawPolygon(s_BorderPen, Translate(0, -1, layout.BeakPoints));
            }
            BackgroundImage = backgroundImage;
            // The previous bitmap is disposed only after the new one has been assigned, and only
            // when it was actually replaced.
            if (oldBackground != null && oldBackground != backgroundImage) oldBackground.Dispose();
            SetRegion(layout.BeakPoints);
        }

        private static Point[] Translate(int dx, int dy, Point[] points)
        {
            return Array.ConvertAll(points, x => new Point(x.X + dx, x.Y + dy));
        }

        private void SetRegion(Point[] points)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddPolygon(points);

                // The previous region is disposed before the new one is assigned.
                Region oldRegion = Region;
                if (oldRegion != null) oldRegion.Dispose();
                Region = new Region(path);
            }
        }

        /// <summary>
        /// Builds the outline polygon clockwise from the current Width, Height, beak offset and
        /// style; the right and bottom edges sit one pen width inside the form.
        /// </summary>
        private LayoutResults GetLayout()
        {
            Size beakSize = new Size(BeakBaseWidth, BeakLength);

            Point[] beakPoints;
            int borderWidth = (int)s_BorderPen.Width;
            switch (m_BeakStyle)
            {
                case Style.DownwardsBeak:
                    // Example with Width 200, Height 100, offset 30 and a 1-pixel pen: the body
                    // spans y 0 to 90 and the beak tip is at (40, 99).
                    beakPoints = new[]
                                 {
                                     new Point(Width - borderWidth, Height - beakSize.Height),
                                     new Point(m_BeakOffset + beakSize.Width, Height - beakSize.Height),
                                     new Point(m_BeakOffset + beakSize.Width / 2, Height - borderWidth),
                                     new Point(m_BeakOffset, Height - beakSize.Height),
                                     new Point(0, Height - beakSize.Height),
                                     new Point(0, 0),
                                     new Point(Width - borderWidth, 0),
                                 };
                    Size size = GetSize(beakPoints[0]) - GetSize(beakPoints[5]);
                    // Point 5 is (0, 0), so the body is (0, 0, W-1, H-10); the 1-pixel margin
                    // gives (1, 1, 197, 88) for the 200 by 100 example.
                    return new LayoutResults(GetCentredRectangle(new Rectangle(beakPoints[5], size), m_MarginWidth), beakPoints);
                case Style.UpwardsBeak:
                    beakPoints = new[]
                    {
                        new Point(0, beakSize.Height),
                        new Point(m_BeakOffset, beakSize.Height),
                        new Point(m_BeakOffset + beakSize.Width / 2, 0),
                        new Point(m_BeakOffset + beakSize.Width, beakSize.Height),
                        new Point(Width - borderWidth, beakSize.Height),
                        new Point(Width - borderWidth, Height - borderWidth),
                        new Point(0, Height - borderWidth),
                    };
                    // From (0, 10) to (W-1, H-1); the 200 by 100 example gives (0, 10, 199, 89),
                    // inset to (1, 11, 197, 87).
                    size = GetSize(beakPoints[5]) - GetSize(beakPoints[0]);
                    return new LayoutResults(GetCentredRectangle(new Rectangle(beakPoints[0], size), m_MarginWidth), beakPoints);
                default:
                    // Reached only for a Style value cast from an integer outside the two named
                    // members.
                    throw new NotSupportedException();
            }
        }

        private static Size GetSize(Point point)
        {
            return new Size(point.X, point.Y);
        }

        public Point Target
        {
            set
            {
                // An upward beak has its tip on the form's top edge, so the top goes at the
                // target; a downward beak has its tip on the bottom edge, so the form is lifted by
                // its height.
                int y = (m_BeakStyle == Style.UpwardsBeak) ? value.Y : value.Y - Height;
                // Since BeakLength equals half of BeakBaseWidth, the beak tip lands on the
                // target's X. Example: target X 500 and offset 30 give Location X 460, and the tip
                // at 460 + 30 + 10 = 500.
                Location = new Point(value.X - m_BeakOffset - BeakLength, y);
                DoLayout();
            }
        }

        public string Html
        {
            set
            {
                m_Contents.Html = value;
                // The contents' preferred size is the scaled HTML size worked out by their own
                // Html setter; the size passed in is not used.
                Size size = m_Contents.GetPreferredSize(m_Contents.Size);
                // Grows or shrinks the form by the gap between preferred and current content size,
                // which keeps the beak and margins around the contents. Example: form 436x183,
                // contents 107x55, preferred 300x80 gives 629x208. A zero size in either dimension
                // leaves the form as it is.
                if (size.Height > 0 && size.Width > 0) Size = Size + size - m_Contents.Size;
            }
        }

        public int BeakOffset
        {
            get { return m_BeakOffset; }
            set
            {
                m_BeakOffset = value;
                DoLayout();
            }
        }

        public Style BeakStyle
        {
            get { return m_BeakStyle; }
            set
            {
                m_BeakStyle = value;
                DoLayout();
            }
        }

        private void m_Contents_CloseRequested(object sender, EventArgs e)
        {
            // Hidden through Visible here, not through the native SW_HIDE used by HideToolTip.
            Visible = false;
            DoUserRequestedClose();
        }

        private void DoUserRequestedClose()
        {
            EventHandler handler = UserRequestedClose;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        private static Rectangle GetCentredRectangle(Rectangle baseRectangle, int margins)
        {
            return new Rectangle(baseRectangle.X + margins, baseRectangle.Y + margins,
                baseRectangle.Width - 2 * margins, baseRectangle.Height - 2 * margins);
        }

        /// <summary>
        /// The standard Hide() just hides from our ToolTipTarget's perspective, we must remove ourselves from the display
        /// </summary>
        public void HideToolTip()
        {
            if (InvokeRequired)
            {
                // Runs the whole method again on the UI thread and blocks until it has finished.
                Invoke(HideToolTip);

                return;
            }

            if (!IsDisposed && Handle != IntPtr.Zero)
            {
                UnManagedApi.ShowWindow(Handle, ShowWindowCmd.SW_HIDE);
            }
        }

        /// <summary>
        /// The standard Hide()/Show() dance that is done for balloon tips is sort of round the wrong way, as the form's
        /// lifecycle isn't tied to the component, we must manually show the contextual help window by showing it
        /// </summary>
        public void ShowToolTip()
        {
            if (InvokeRequired)
            {
                Invoke(ShowToolTip);

                return;
            }

            if (IsDisposed)
                return;

            try
            {
                // The window handle of the IWin32Window supplied by the service locator becomes
                // the native parent of the popup.
                IntPtr handle = NinjectExtensions.ServiceLocator.Get<IWin32Window>().Handle;
                UnManagedApi.SetWindowParent(Handle, handle);
                // SWP_NOSIZE makes the width and height arguments ignored, so only the position
                // from Location is applied; SWP_NOACTIVATE keeps focus where it is.
                UnManagedApi.SetWindowPos(Handle, handle, Location.X, Location.Y, Width, Height,
                    (uint) (SWP.SWP_NOSIZE |
                            SWP.SWP_NOACTIVATE));
                // SW_SHOWNA shows the window without activating it; WS_EX_TOOLWINDOW is added
                // after it is shown. If any step throws, the catch below swallows it and the tip
                // can stay hidden.
                UnManagedApi.ShowWindow(Handle, ShowWindowCmd.SW_SHOWNA);
                UnManagedApi.AddWindowStyleEx(Handle, WindowStylesEx.WS_EX_TOOLWINDOW);
            }
            catch
            {
                // Odd, for some users where the licensing has failed, Visual Studio 2005, and all it's objects start to fail
                // Catch to prevent bugs being raised.  Error "User does not have a valid license for this product."
            }
        }

        protected override void WndProc(ref Message m)
        {
            const int WM_MOUSEACTIVATE = 33;
            const int MA_NOACTIVATE = 3;
            // Returning MA_NOACTIVATE without calling the base handler skips default activation
            // for this one message; every other message goes to the base form.
            if (m.Msg == WM_MOUSEACTIVATE)
            {
                // This prevents the user from accidently passing focus to the tooltip
                m.Result = new IntPtr(MA_NOACTIVATE);
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        private void Invoke(Action action)
        {
            // Wraps the action in a MethodInvoker so Control.Invoke gets a concrete delegate type;
            // the call waits for the UI thread to run it.
            Invoke((MethodInvoker)(() => action()));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_Contents = new ToolTipContents();
            this.SuspendLayout();
            // 
            // m_Contents
            // 
            this.m_Contents.BackColor = SystemColors.Info;
            this.m_Contents.Location = new Point(12, 12);
            this.m_Contents.Name = "m_Contents";
            this.m_Contents.Size = new Size(107, 55);
            this.m_Contents.TabIndex = 0;
            this.m_Contents.CloseRequested += new EventHandler(this.m_Contents_CloseRequested);
            // 
            // BeakyManualToolTip
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.Red;
            this.ClientSize = new Size(436, 183);
            this.Controls.Add(this.m_Contents);
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BeakyManualToolTip";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "BeakyManualToolTip";
            this.Layout += new LayoutEventHandler(this.BeakyManualToolTip_Layout);
            this.ResumeLayout(false);
        }
    }
}
