/*
 * Animates a spinner by stepping a frame index through a list of images on a Windows Forms timer
 * and asking the controls that drew it to repaint. Callers draw the current frame with DrawSpinner
 * from paint code, which records the drawn rectangle for each control. Each tick, PerformSpin
 * advances the index, raises ImageChanged and posts an invalidation of every recorded region to
 * the control's thread, then clears the record. A control therefore keeps animating only while its
 * repaints call DrawSpinner again. StopSpinning drops a control's record, and Speed and Enabled
 * drive the timer through SetTimer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.Shared.Controls.Spinner
{
    [ToolboxBitmap(typeof (Spinner), "Spinner.png")]
    public class Spinner : Component
    {
        /// <summary>
        /// Guards m_ImageIndex so that a frame is never read while PerformSpin is changing it.
        /// </summary>
        private readonly object m_ImageIndexLock = new object();
        private int m_DefaultFrameInterval = 50;
        private int m_ImageIndex;
        private float m_Speed = 1.0F;
        private bool m_Enabled = true;
        public event EventHandler ImageChanged;

        /// <summary>
        /// Holds, for each control, the union of rectangles drawn since the last tick. The map owns
        /// these regions until they are disposed.
        /// </summary>
        private readonly Dictionary<Control, Region> m_mapWindowToRegion = new Dictionary<Control, Region>();

        public Spinner()
        {
            InitializeComponent();
        }

        public Spinner(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        /// <summary>
        /// Subclasses may supply their own frames. The list must not be empty, because SpinnerImage
        /// and PerformSpin take the index modulo its count.
        /// </summary>
        protected virtual IList<Image> Images
        {
            get { return s_DefaultImages; }
        }

        public virtual Image StoppedImage
        {
            get { return Images[0]; }
        }

        public Image SpinnerImage
        {
            get
            {
                lock (m_ImageIndexLock)
                {
                    IList<Image> spinnerImages = Images;
                    // The modulo keeps the index in range even if Images now returns fewer frames
                    // than when the index was set.
                    return spinnerImages[m_ImageIndex%spinnerImages.Count];
                }
            }
        }

        [Category("Appearance"),
         DefaultValue(50),
         Description("OBSOLETE use Enabled or Speed. Interval between frames measured in milliseconds."),
         Obsolete("Use Enabled and/or Speed instead."),
         Browsable(false)]
        public int SpinSpeed
        {
            // Reports the timer interval, or 0 when stopped. SpinSpeed = 100 sets Speed to 50 /
            // 100 = 0.5, which yields an interval of 100 ms.
            get { return Speed != 0 ? m_SpinnerTimer.Interval : 0; }
            set { Speed = value == 0 ? 0 : ((float)DefaultFrameInterval/(float)value); }
        }

        [Category("Appearance"),
         DefaultValue(1.0F),
         Description("Spin speed as a unitless value which dictates how fast the animation runs compared to the default.")]
        public float Speed
        {
            get { return m_Speed; }
            set
            {
                // Magnitudes up to 16 are accepted, and a negative value runs the frames
                // backwards.
                if(Math.Abs(value) > 16)
                    throw new ArgumentException("Magnitude of speed too large.");
                m_Speed = value;
                SetTimer();
            }
        }

        [Category("Behavior"),
         DefaultValue(true),
         Description("Whether this spinner should change images or not.")]
        public bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                m_Enabled = value;
                SetTimer();
            }
        }

        protected int DefaultFrameInterval
        {
            [DebuggerStepThrough]
            get { return m_DefaultFrameInterval; }
            [DebuggerStepThrough]
            set
            {
                m_DefaultFrameInterval = value;
                SetTimer();
            }
        }

        /// <summary>
        /// With DefaultFrameInterval 50, Speed 2 gives 25 ms and Speed -0.5 gives 100 ms. Design
        /// mode, Enabled false or Speed 0 stops the timer.
        /// </summary>
        protected void SetTimer()
        {
            if (!DesignMode && Enabled && Speed != 0)
            {
                float frameInterval = Math.Abs(DefaultFrameInterval / Speed);
                int intervalToSet;
                try
                {
                    // Convert.ToInt32 rounds to the nearest integer, so 50 / 16 = 3.125 becomes 3.
                    // A tiny Speed such as 1e-10 gives 5e11, which overflows.
                    intervalToSet = Convert.ToInt32(frameInterval);
                }
                catch (OverflowException)
                {
                    intervalToSet = int.MaxValue; // infinite frame interval yields non-animated spinner
                }
                // This is reached when the rounded interval is 0, for example with
                // DefaultFrameInterval 1 and Speed 4, since 0.25 rounds to 0.
                if(intervalToSet == 0)
                    throw new ArgumentException("Speed cannot be set this large.");
                m_SpinnerTimer.Interval = intervalToSet;
                m_SpinnerTimer.Enabled = true;
            }
            else
            {
                m_SpinnerTimer.Enabled = false;
            }
        }

        /// <summary>
        /// Forgets the control's pending region and disposes it, so the next tick does not
        /// invalidate that control.
        /// </summary>
        public void StopSpinning(Control window)
        {
            lock (m_mapWindowToRegion)
            {
                Region invalidationRegion;
                if (m_mapWindowToRegion.TryGetValue(window, out invalidationRegion))
                {
                    m_mapWindowToRegion.Remove(window);
                    invalidationRegion.Dispose();
                }
            }
        }

        public void DrawSpinner(Control window, Graphics graphics, Rectangle rect)
        {
            if (graphics == null)
                throw new ArgumentException("Graphics object was null", "graphics");
            // The window is used as a dictionary key, so it must not be null.
            graphics.DrawImage(SpinnerImage, rect);
            RememberRegionToInvalidate(window, rect);
        }

        private void RememberRegionToInvalidate(Control window, Rectangle rect)
        {
            lock (m_mapWindowToRegion)
            {
                Region region;
                if (!m_mapWindowToRegion.TryGetValue(window, out region))
                {
                    // A new Region starts out infinite, so MakeEmpty is needed first. Without it
                    // the union would invalidate the whole control.
                    region = new Region();
                    region.MakeEmpty();
                    m_mapWindowToRegion.Add(window, region);
                }
                region.Union(rect);
            }
        }

        [Obsolete("Use PerformSpin instead.")]
        public void DoSpin(object sender, EventArgs e)
        {
            PerformSpin();
        }

        private void PerformSpin(object sender, EventArgs e)
        {
            PerformSpin();
        }

        public void PerformSpin()
        {
            lock (m_ImageIndexLock)
            {
                IList<Image> spinnerImages = Images;
                // Adding Count before the modulo keeps the index non-negative. With 12 frames,
                // index 0 and negative speed, (0 + 12 - 1) % 12 = 11.
                m_ImageIndex += spinnerImages.Count + Math.Sign(m_Speed);
                m_ImageIndex %= spinnerImages.Count;
            }
            OnImageChanged();
            InvalidateRegions();
        }

        private void InvalidateRegions()
        {
            Dictionary<Control, Region> oldWindowRegions = null;
            lock (m_mapWindowToRegion)
            {
                if (m_mapWindowToRegion.Count > 0)
                {
                    // Snapshots and clears the map under the lock, then invalidates outside it, so
                    // drawing on other threads is not blocked meanwhile.
                    oldWindowRegions = new Dictionary<Control, Region>(m_mapWindowToRegion);
                    m_mapWindowToRegion.Clear();
                }
            }

            if (oldWindowRegions != null)
            {
                foreach (KeyValuePair<Control, Region> pair in oldWindowRegions)
                {
                    Control window = pair.Key;
                    Region region = pair.Value;
                    try
                    {
                        // Each region is disposed exactly once on every path. That happens in the
                        // posted delegate, right away when the control has no handle, or in the
                        // catch block.
                        if (window.IsHandleCreated)
                            window.BeginInvoke((MethodInvoker) (() =>
                                {
                                    try
                                    {
                                        window.Invalidate(region);
                                    }  
                                    finally
                                    {
                                        region.Dispose();
                                    }
                                })); // just invalidate, don't bother waiting for the results
                        else
                            region.Dispose();
                    }
                    catch (InvalidOperationException)
                    {
                        region.Dispose();
                        // If the handle is destroyed while we are checking whether to call BeginInvoke, an exception will be thrown.
                        // There's not much we can do about this, so we just eat the exception.
                    }
                }
            }
        }

        protected virtual void OnImageChanged()
        {
            EventHandler imageChangedHandler = ImageChanged;
            if (imageChangedHandler != null)
                imageChangedHandler(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // The timer was created inside components, so it is disposed here as well. The
                // field is then set to null.
                components.Dispose();
                if (m_SpinnerTimer != null)
                {
                    m_SpinnerTimer.Dispose();
                    m_SpinnerTimer = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The timer starts at once at 50 ms, the same as the defaults DefaultFrameInterval 50 and
        /// Speed 1. Its Tick drives PerformSpin.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            m_SpinnerTimer = new Timer(components);
            m_SpinnerTimer.Enabled = true;
            m_SpinnerTimer.Interval = 50;
            m_SpinnerTimer.Tick += PerformSpin;
        }

        /// <summary>
        /// Twelve default frames, shared by every instance that does not override Images.
        /// </summary>
        private static readonly Image[] s_DefaultImages =
        {
            SpinnerImages.Spinner0,
            SpinnerImages.Spinner1,
            SpinnerImages.Spinner2,
            SpinnerImages.Spinner3,
            SpinnerImages.Spinner4,
            SpinnerImages.Spinner5,
            SpinnerImages.Spinner6,
            SpinnerImages.Spinner7,
            SpinnerImages.Spinner8,
            SpinnerImages.Spinner9,
            SpinnerImages.Spinner10,
            SpinnerImages.Spinner11,
        };
        protected System.Windows.Forms.Timer m_SpinnerTimer;
        private System.ComponentModel.IContainer components;
    }
}
