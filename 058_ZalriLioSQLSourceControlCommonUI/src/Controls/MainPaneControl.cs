/*
 * Base pane shared by the licensed and multiple-instance panes. It paints the dark background,
 * registers itself with the delayed invoker at construction and tracks shutdown. Destroying the
 * window handle triggers a BeginShutdownEvent, and receiving that event sets the flag that derived
 * panes read through ShuttingDown. The same file also defines a LinkLabel that turns <a>…</a>
 * markers in its text into link ranges.
 */
using System;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.CommonUI.Forms;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    internal class MainPaneControl :
        PaneControlBase, IListener<BeginShutdownEvent>, IRequireInitialization
    {
        private readonly IEventAggregator m_EventAggregator;
        /// <summary>
        /// Volatile so that a write made when the shutdown event arrives is seen by reads on other
        /// threads without locking.
        /// </summary>
        private volatile bool m_ShuttingDown;
        public override bool ShuttingDown => m_ShuttingDown;

        public MainPaneControl(IEventAggregator eventAggregator)
        {
            m_EventAggregator = eventAggregator;
            Reporter.Do(() =>
            {
                InitializeComponent();

                // register ourself as a delayed task candidate
                ServiceLocator.Get<IDelayedInvoker>().AddCandidate(this);
            });
        }

        public void OnNext(BeginShutdownEvent message)
        {
            m_ShuttingDown = true;
        }

        /// <summary>
        /// No-op by default; LicensedMainPaneControl overrides this to reset its tooltips.
        /// </summary>
        public override void ShownOrHiddenOrMoved()
        {
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Sent before the base handler runs, so listeners, this pane included, are told about
            // shutdown while the handle is being destroyed.
            m_EventAggregator.SendAtMostOnce<BeginShutdownEvent>();
            base.OnHandleDestroyed(e);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MainPaneControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int) (((byte) (58)))),
                ((int) (((byte) (58)))), ((int) (((byte) (58)))));
            this.MinimumSize = new System.Drawing.Size(620, 0);
            this.Name = "MainPaneControl";
            this.Size = new System.Drawing.Size(1000, 500);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }

    class LinkLabelWithAnchorSupport : System.Windows.Forms.LinkLabel
    {
        public LinkLabelWithAnchorSupport()
        {
            // LinkLabel starts with one link covering its whole text, so it is removed here and
            // links come only from <a> markers.
            Links.Clear();
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }

            // Strips each marker pair and records the enclosed span as a link. For example, "Click
            // <a>here</a> now" gives first = 6; removing "<a>" leaves "Click here</a> now", so
            // last = 10. Removing "</a>" gives "Click here now" and adds the link (6, 4).
            set
            {
                Links.Clear();
                string text = value;
                int first;
                while (text.Contains("<a>"))
                {
                    first = text.IndexOf("<a>");
                    text = text.Remove(first, 3);

                    int last = text.IndexOf("</a>");
                    text = text.Remove(last, 4); // 4 is length of </a>

                    Links.Add(first, (last - first)); // add the link label
                }

                base.Text = text;
            }
        }
    }
}
