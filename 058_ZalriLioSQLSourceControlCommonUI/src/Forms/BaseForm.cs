/*
 * Provides a WinForms base form that runs initialization on load and can save and restore its
 * bounds through IUIOptions. Setting RememberPosition to true hooks Load to restore the bounds and
 * Closed to save them. All five option keys are the form's Name plus a suffix, so two forms with
 * the same Name share one saved position. Restore tries the saved values first, then the option
 * defaults, and throws if neither rectangle overlaps the display the form lands on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Initialization;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms;
using ZalriLio.SQLSourceControl.Logging;
using ZalriLio.SQLSourceControl.UI.Services.Models;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
    /// <summary>
    /// Base class for forms and dialogs implemented with Windows forms.
    /// </summary>
    public class BaseForm : Form, IRequireInitialization
    {
        private static readonly ILogger s_Logger = LogManager.GetLogger<BaseForm>();
        /// <summary>
        /// Each suffix is appended to Name to make an option key; a form named SettingsForm reads
        /// SettingsFormX, SettingsFormWidth and so on.
        /// </summary>
        private const string PropertySuffixX = "X";
        private const string PropertySuffixY = "Y";
        private const string PropertySuffixWidth = "Width";
        private const string PropertySuffixHeight = "Height";
        private const string PropertySuffixMaximized = "Maximized";
        protected readonly IUIOptions m_UiOptions;
        private bool m_RememberPosition;
        private IContainer components;

        protected BaseForm(IUIOptions options)
        {
            m_UiOptions = options;
            InitializeComponent();
        }
        
        private void LoadHandler(object sender, EventArgs e)
        {
            // Initialization is skipped at design time, so opening a subclass in the designer does
            // not run InitializationActivationStrategy.
            if (!DesignMode)
                InitializationActivationStrategy.Initialize(this);
        }

        [Browsable(true), Category("Layout"), DefaultValue(false),
         Description(
             "Indicates whether the form should remember its position and size intra- and inter-SSMS session")]
        public bool RememberPosition
        {
            get { return m_RememberPosition; }
            set
            {
                m_RememberPosition = value;
                // Only true wires the Load and Closed handlers; assigning false stores the flag
                // without removing them.
                if (m_RememberPosition)
                {
                    Closed += BaseForm_Closed;
                    Load += BaseForm_Load;
                }
            }
        }

        private void BaseForm_Load(object sender, EventArgs e)
        {
            // The casts expect the options store to return an int for each coordinate key and a
            // bool for Maximized; a null value throws NullReferenceException and another type
            // throws InvalidCastException.
            if (!Position((int)m_UiOptions.GetValue(Name + PropertySuffixX),
                (int)m_UiOptions.GetValue(Name + PropertySuffixY),
                (int)m_UiOptions.GetValue(Name + PropertySuffixWidth),
                (int)m_UiOptions.GetValue(Name + PropertySuffixHeight),
                (bool)m_UiOptions.GetValue(Name + PropertySuffixMaximized)))
            {
                s_Logger.Debug("Unable to restore form to the saved co-ordinates, restoring to defaults. Potential removed monitor");

                // This runs when the saved rectangle misses the display: saved X=3000 and
                // Width=800 on a single 1920-pixel screen span 3000..3800, which does not
                // intersect 0..1920.
                var xDefault = (int)m_UiOptions.GetDefaultValue(Name + PropertySuffixX);
                var yDefault = (int)m_UiOptions.GetDefaultValue(Name + PropertySuffixY);
                var widthDefault = (int)m_UiOptions.GetDefaultValue(Name + PropertySuffixWidth);
                var heightDefault = (int)m_UiOptions.GetDefaultValue(Name + PropertySuffixHeight);
                var maximized = (bool)m_UiOptions.GetDefaultValue(Name + PropertySuffixMaximized);

                if (!Position(xDefault, yDefault, widthDefault, heightDefault, maximized))
                {
                    throw new InvalidOperationException("Unable to position form at default co-ordinates");
                }
            }
        }

        private void BaseForm_Closed(object sender, EventArgs e)
        {
            bool maximized;
            Rectangle co_ordinates;
            // When the form is maximized, RestoreBounds gives its normal-state rectangle, so the
            // saved width and height are not the size of the whole screen.
            if (maximized = WindowState == FormWindowState.Maximized)
            {
                co_ordinates = RestoreBounds;
            }
            else
            {
                co_ordinates = DesktopBounds;
            }
            m_UiOptions.SetValue(Name + PropertySuffixX, co_ordinates.X);
            m_UiOptions.SetValue(Name + PropertySuffixY, co_ordinates.Y);
            m_UiOptions.SetValue(Name + PropertySuffixWidth, co_ordinates.Width);
            m_UiOptions.SetValue(Name + PropertySuffixHeight, co_ordinates.Height);
            m_UiOptions.SetValue(Name + PropertySuffixMaximized, maximized);
        }

        private bool Position(int x, int y, int width, int height, bool maximized)
        {
            // Manual stops the CenterParent start position set in InitializeComponent from
            // overriding the bounds applied here.
            StartPosition = FormStartPosition.Manual;
            WindowState = maximized ? FormWindowState.Maximized : FormWindowState.Normal;
            SetBounds(x, y, width, height);
            // Success only needs overlap, not full visibility, so a window with one pixel on the
            // display still counts as placed.
            var screenBounds = new Rectangle(x, y, width, height);
            // These are the bounds of the display holding the form after SetBounds.
            var boundsOfThisForm = Screen.GetBounds(this);
            return boundsOfThisForm.IntersectsWith(screenBounds);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BaseForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = SystemColors.Window;
            this.ClientSize = new Size(292, 266);
            this.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Icon = UiArtwork.ProductIcon16x16;
            this.Name = "BaseForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Load += new EventHandler(this.LoadHandler);
            this.Text = "BaseForm";
            this.ResumeLayout(false);
        }
    }
}
