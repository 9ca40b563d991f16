using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;

namespace ZalriLio.SQLPrompt.CommonUI.Forms
{
    /// <summary>
    /// Summary description for BaseForm
    /// </summary>
    public class BaseForm : Form
    {
        private bool _isCreated;
        private bool _scaleControls;
        private bool _controlsScaled;
        private readonly object _lock = new object();

        public BaseForm(bool initialise)
        {
            // With false, the Tahoma font, icon and default client size are never set, and the
            // caller must set up the form itself.
            if (initialise)
                InitializeComponent();
        }

        public BaseForm() : this(true)
        { }

        // please call ScaleControls after loading all controls
        public bool ScaleControls
        {
            get
            {
                return _scaleControls;
            }
            set
            {
                _scaleControls = value;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // ScaleControls must be set before the form loads, because this is the only automatic
            // chance to scale.
            if (ScaleControls)
                ScaleEverything();
        }

        // use it only after loading all controls
        protected void ScaleEverything()
        {
            if (_controlsScaled)
                return;
            // The flag is set before the NeedScaling check, so scaling is tried at most once per
            // form, even when that try does nothing.
            _controlsScaled = true;
            // do nothing if scaling not allowed
            if (!DrawingUtils.NeedScaling)
                return;
            ScaleControl(this, DrawingUtils.DpiScaleFactor);
        }

        /// <summary>
        /// Safe roundindg function
        /// </summary>
        /// <param name="number">a number to round</param>
        /// <returns>rounded number</returns>
        private static int Int(float number)
        {
            // Rounds half away from zero (2.5 gives 3, -2.5 gives -3), where a plain cast would
            // truncate toward zero.
            return number >= 0 ? (int)(number + 0.5f) : (int)(number - 0.5f);
        }

        /// <summary>
        /// Scale all the control's properties according to the dpi change factor.
        /// </summary>
        /// <param name="control">control to scale</param>
        /// <param name="factor">dpi according to which the control is to be scaled</param>
        private static void ScaleControl(Control control, float factor)
        {
            // set size constraints first, otherwise they may prevent any scaling
            if (factor > 1)
            {
                // Constraints are loosened in the scaling direction before resizing and tightened
                // afterwards, so neither limit clips the new size.
                if (!control.MaximumSize.IsEmpty)
                {
                    // scale up MaximumSize to allow further scaling up
                    control.MaximumSize = new Size(
                        Int(control.MaximumSize.Width * factor),
                        Int(control.MaximumSize.Height * factor));
                }
            }
            else
            {
                if (!control.MinimumSize.IsEmpty)
                {
                    // scale down MinimumSize to allow further scaling down
                    control.MinimumSize = new Size(
                        Int(control.MinimumSize.Width * factor),
                        Int(control.MinimumSize.Height * factor));
                }
            }

            // do not change the location of form, suppose it is already at the right place
            if (control is Form)
            {
                // Only the client area is scaled and the border and caption keep their size. With
                // client width 292, outer width 300 and factor 1.5, the new width is 438 + 8 =
                // 446.
                control.Size = new Size(
                    Int(control.ClientSize.Width * factor) + control.Width - control.ClientSize.Width,
                    Int(control.ClientSize.Height * factor) + control.Height - control.ClientSize.Height);
            }
            else
            {
                if (control.Dock == DockStyle.None)
                {
                    // Forms take the branch above, so this control is reached as a child and has a
                    // parent. That parent has already been scaled.
                    var parentSize = control.Parent.ClientSize;
                    // An edge anchored only to the far side keeps its gap to that side scaled.
                    // With parent width 400, Left 380 and factor 1.5, left becomes 400 - 30 = 370.
                    int left = (control.Anchor & AnchorStyles.Left) != 0 ||
                               (control.Anchor & AnchorStyles.Right) == 0
                        // control Right==control Left==0
                        ? Int(control.Left * factor)
                        // control Right==0
                        : parentSize.Width - Int((parentSize.Width - control.Left) * factor);
                    int right = (control.Anchor & AnchorStyles.Right) != 0
                        // control Left==control Right==0
                        ? parentSize.Width - Int((parentSize.Width - control.Right) * factor)
                        // control Left==0
                        : Int(control.Right * factor);
                    int top = (control.Anchor & AnchorStyles.Top) != 0 ||
                              (control.Anchor & AnchorStyles.Bottom) == 0
                        // control Bottom==control Top==0
                        ? Int(control.Top * factor)
                        // control Bottom==0
                        : parentSize.Height - Int((parentSize.Height - control.Top) * factor);
                    int bottom = (control.Anchor & AnchorStyles.Bottom) != 0
                        // control Top==control Bottom==0
                        ? parentSize.Height - Int((parentSize.Height - control.Bottom) * factor)
                        // control Top==0
                        : Int(control.Bottom * factor);
                    control.Location = new Point(left, top);
                    // Size comes from the scaled edges, so the edges stay consistent after
                    // rounding.
                    control.Size = new Size(right - left, bottom - top);
                }
                else if (control.Dock == DockStyle.Left || control.Dock == DockStyle.Right)
                {
                    // Fill-docked controls are left to the layout, and only the docked dimension
                    // is scaled.
                    control.Width = Int(control.Width * factor);
                }
                else if (control.Dock == DockStyle.Top || control.Dock == DockStyle.Bottom)
                {
                    control.Height = Int(control.Height * factor);
                }
            }

            // set size constraints after the scaling was done so they do not prevent
            // any scaling
            if (factor > 1)
            {
                if (!control.MinimumSize.IsEmpty)
                {
                    // scale up MinimumSize to prevent size from shrinking
                    control.MinimumSize = new Size(
                        Int(control.MinimumSize.Width * factor),
                        Int(control.MinimumSize.Height * factor));
                }
            }
            else
            {
                if (!control.MaximumSize.IsEmpty)
                {
                    // scale down MaximumSize to prevent size from growing
                    control.MaximumSize = new Size(
                        Int(control.MaximumSize.Width * factor),
                        Int(control.MaximumSize.Height * factor));
                }
            }

            // mostly a no-op, but we never know
            control.Margin = new Padding(
                Int(control.Margin.Left * factor),
                Int(control.Margin.Top * factor),
                Int(control.Margin.Right * factor),
                Int(control.Margin.Bottom * factor));

            control.Padding = new Padding(
                Int(control.Padding.Left * factor),
                Int(control.Padding.Top * factor),
                Int(control.Padding.Right * factor),
                Int(control.Padding.Bottom * factor));

            // scale children controls
            foreach (Control child in control.Controls)
                ScaleControl(child, factor);
        }

        #region Thread Safe Form Access

        /// <summary>
        /// Adapts any delegate taking (sender, EventArgs) to an EventHandler that hops onto the
        /// form's thread.
        /// </summary>
        protected class ReinvokeClass
        {
            private readonly BaseForm _userControlEx;
            private readonly Delegate _delegate;

            /// <summary>
            /// When Reinvoke returns true, the call was queued or dropped. Only false runs it here,
            /// on the caller's thread.
            /// </summary>
            public void InvokeMethod(object sender, EventArgs e)
            {
                // reinvoke only once
                if (_userControlEx.Reinvoke(_delegate, new object[] {sender, e}) == false)
                    _delegate.DynamicInvoke(new object[] {sender, e});
            }

            public ReinvokeClass(BaseForm userControlEx, Delegate method)
            {
                _userControlEx = userControlEx;
                _delegate = method;
            }
        }

        /// <summary>
        /// Returns true if the call was queued to the form's thread or dropped because no handle
        /// exists. False means the caller must run it.
        /// </summary>
        protected bool Reinvoke(Delegate method, params object[] args)
        {
            // The handle events take this lock too, so the handle state cannot change between the
            // check and BeginInvoke.
            lock (_lock)
            {
                if (_isCreated == false)
                    return true;
                var reinvoke = InvokeRequired;
                if (reinvoke)
                    BeginInvoke(method, args);
                return reinvoke;
            }
        }

        protected EventHandler EventReinvoker(Delegate method)
        {
            // A new handler instance is created on each call, so keep the returned handler if it
            // must be unsubscribed later.
            return new ReinvokeClass(this, method).InvokeMethod;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            lock (_lock)
                _isCreated = true;
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // The flag is cleared before the handle goes, so from here on calls are dropped
            // instead of being queued.
            lock (_lock)
                _isCreated = false;
            base.OnHandleDestroyed(e);
        }

        #endregion

        private IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (disposing)
            {
                if (components != null) 
                {
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
            var resources = new ComponentResourceManager(typeof(BaseForm));
            this.SuspendLayout();
            // 
            // BaseForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            try
            {
                this.Icon = (Icon)resources.GetObject("$this.Icon");
            }
            catch (Exception e)
            {
                var tmp = GetType();
                ZalriLio.SQLPrompt.UsageReporting.ErrorReporting.ErrorReporter.SendErrorWithoutRateLimit(string.Format("Could not load icon in base form for type ({0})", tmp), e);
            }
            this.Name = "BaseForm";
            this.ShowInTaskbar = false;
            this.Text = "BaseForm";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
