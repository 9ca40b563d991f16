using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using Padding = System.Windows.Forms.Padding;

namespace ZalriLio.SQLPrompt.CommonUI.Forms
{
    /// <summary>
    /// Base form that can scale its whole control tree for screen DPI once, on first load, when
    /// ScaleControls is set.
    /// </summary>
    public class BaseForm : Form
    {
        private bool _isCreated;
        private readonly object _lock = new object();
        private bool _controlsScaled;
        IContainer components;
        /// <summary>
        /// Read in OnLoad, so it has to be set before then, such as in a subclass's
        /// InitializeComponent.
        /// </summary>
        protected bool ScaleControls { get; set; }

        protected BaseForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This is done here.
        /// Additional calculations using ClientSize not available sooner can now occur.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (ScaleControls)
            {
                ScaleEverything();
            }
        }

        private void ScaleEverything()
        {
            // Scaling runs at most once per form, even if OnLoad is raised again.
            if (_controlsScaled)
            {
                return;
            }
            // Set before the NeedScaling check, so a form that needed no scaling is never scaled
            // later either.
            _controlsScaled = true;

            if (!DrawingUtils.NeedScaling)
            {
                return;
            }
            
            ScaleControl(this, DrawingUtils.DpiScaleFactor);
        }

        /// <summary>
        /// Rounds half away from zero: 2.5 gives 3, -2.5 gives -3, 1.49 gives 1.
        /// </summary>
        private static int Int(float number)
        {
            if (number >= 0)
            {
                return (int)(number + 0.5f);
            }
            else
            {
                return (int)(number - 0.5f);
            }
        }

        private static void ScaleControl(Control control, float factor)
        {
            //special handling needs to be done for min/max size, size and location to maintain the correct dock/anchor options etc.
            //size/location changing order is very important unless we explicitly override everything at once with set bounds
            //but they contain a lot of redundant information if they get re-calculated inside the control at set time given that the few properties usually reset at once

            //save the minimum or maximum sizes we need to apply later (along with current size and location of the control)
            //we need to handle min/max size first as they affect the minimum size you can go to
            //min will always be less than max, so start with that if factor > 1 otherwise start with max

            if (factor > 1) // ^^++++++
            {
                if (!control.MaximumSize.IsEmpty)
                {
                    control.MaximumSize = new Size(Int(control.MaximumSize.Width * factor), Int(control.MaximumSize.Height * factor));
                }
            }
            else
            {
                if (!control.MinimumSize.IsEmpty)
                {
                    control.MinimumSize = new Size(Int(control.MinimumSize.Width * factor), Int(control.MinimumSize.Height * factor));
                }
            }

            //then the size saved above is applied as new size (Form is the only one with a special case)

            if (control is Form)
            {
                //special case for form since they set ClientSize, not Size
                //found this calculated this way to be less prone to compounding errors instead of setting each direction separately
                control.Size = new Size(
                    Int(control.ClientSize.Width * factor) + control.Width - control.ClientSize.Width,
                    Int(control.ClientSize.Height * factor) + control.Height - control.ClientSize.Height
                );
            }
            else
            {
                //new size is calculated based on how the control is docked (or anchored)
                switch (control.Dock)
                {
                    case DockStyle.None:
                        // Non-form controls are reached only through the recursion below, so
                        // Parent is set, and its ClientSize is already scaled because a control is
                        // resized before its children.
                        Size parent = control.Parent.ClientSize;
                        //this used to be done all at once, but some controls would compound the x or y choosing above both a right+left or top+bottom conditions
                        //resulting in different compound errors in this one calculation based on whether or not they were both added first (as one of the next 2 if conditions overwrites it out)
                        //no matter what, still one pixel off, though same as before splitting each direction in 2 calculations anyway
                        int left;
                        // Anchored right only: the gap to the parent's right edge is scaled so the
                        // control stays pinned right. Parent width 300, Left 200, factor 1.5 gives
                        // 300 - 150 = 150.
                        if (!control.Anchor.HasFlag(AnchorStyles.Left) && control.Anchor.HasFlag(AnchorStyles.Right))
                        {
                            left = parent.Width - Int((parent.Width - control.Left) * factor);
                        }
                        else
                        {
                            left = Int(control.Left * factor);
                        }
                        int right;
                        // With a right anchor the right edge keeps a scaled gap to the parent's
                        // right edge; otherwise it scales from the parent's left.
                        if (control.Anchor.HasFlag(AnchorStyles.Right))
                        {
                            right = parent.Width - Int((parent.Width - control.Right) * factor);
                        }
                        else
                        {
                            right = Int(control.Right * factor);
                        }
                        int top;
                        if (!control.Anchor.HasFlag(AnchorStyles.Top) && control.Anchor.HasFlag(AnchorStyles.Bottom))
                        {
                            top = parent.Height - Int((parent.Height - control.Top) * factor);
                        }
                        else
                        {
                            top = Int(control.Top * factor);
                        }
                        int bottom;
                        if (control.Anchor.HasFlag(AnchorStyles.Bottom))
                        {
                            bottom = parent.Height - Int((parent.Height - control.Bottom) * factor);
                        }
                        else
                        {
                            bottom = Int(control.Bottom * factor);
                        }
                        control.Location = new Point(left, top);
                        control.Size = new Size(right - left, bottom - top);
                        break;
                    case DockStyle.Top:
                    case DockStyle.Bottom:
                        // A docked control only scales its thickness; the docking layout sets the
                        // other dimension. Fill and other dock styles are left unsized.
                        control.Height = Int(control.Height * factor); //height is repeatedly set, but it just fires a size changed event and is redundant. Needs to be separate anyway from the ifs for cases below
                        break;
                    case DockStyle.Left:
                    case DockStyle.Right:
                        control.Width = Int(control.Width * factor);
                        break;
                }
            }

            //then after size is set, new min/max size is applied if factor < 1 (first if) or factor > 1 (second if) that hasn't been already

            if (factor > 1) // ^^++++++
            {
                if (!control.MinimumSize.IsEmpty)
                {
                    control.MinimumSize = new Size(Int(control.MinimumSize.Width * factor), Int(control.MinimumSize.Height * factor));
                }
            }
            else
            {
                if (!control.MaximumSize.IsEmpty)
                {
                    control.MaximumSize = new Size(Int(control.MaximumSize.Width * factor), Int(control.MaximumSize.Height * factor));
                }
            }
            //get away from Pixel hell
            control.Margin = new Padding(Int(control.Margin.Left * factor), Int(control.Margin.Top * factor), Int(control.Margin.Right * factor), Int(control.Margin.Bottom * factor));
            control.Padding = new Padding(Int(control.Padding.Left * factor), Int(control.Padding.Top * factor), Int(control.Padding.Right * factor), Int(control.Padding.Bottom * factor));

            // convert child controls
            foreach (Control child in control.Controls)
            {
                // Children go after the parent so their anchor maths sees the parent's new client
                // size.
                ScaleControl(child, factor);
            }
        }

        /// <summary>
        /// A quick and dirty way to convert code to run on the ui thread.
        /// This should only be used when we are sure that we want to return after the invokation has been completed.
        /// </summary>
        /// <param name="method">The method that we want to convert to run on the UI thread</param>
        /// <param name="args">The arguments with which to invoke the method</param>
        /// <returns>True if we reinvoked the method, false otherwise</returns>
        protected bool Reinvoke(Delegate method, params object[] args)
        {
            // Don't proceed with ui thread related stuff before the handle is created
            if (!_isCreated)
            {
                // Before the handle exists this returns true without invoking, so the caller skips
                // its work and the call is lost.
                return true;
            }

            lock (_lock)
            {
                bool required = InvokeRequired;
                if (required)
                {
                    // BeginInvoke queues the call and returns without waiting for it to run.
                    BeginInvoke(method, args);
                }
                return required;
            }
        }

        /// <summary>
        /// Maintain the state of the _isCreated variable.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Set after the base call, so Reinvoke still returns true while HandleCreated handlers
            // run.
            _isCreated = true;
        }

        /// <summary>
        /// Maintain the state of the _isCreated variable.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            _isCreated = false;
            base.OnHandleDestroyed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// An icon that fails to load is reported, not thrown, and the form keeps the default icon.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseForm));
            SuspendLayout();

            //Set up the form
            AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(292, 266);
            Font = new Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            try
            {
                Icon = (Icon)resources.GetObject("$this.Icon");
            }
            catch (Exception ex)
            {
                ErrorReporter.SendError(string.Format("Could not load icon in base form for type ({0})", GetType()), ex);
            }
            Name = "BaseForm";
            ShowInTaskbar = false;

            Text = "BaseForm";
            ResumeLayout(false);
        }
    }
}
