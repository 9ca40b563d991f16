using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Controls
{
    /// <summary>
    /// A flow layout panel whose automatic scroll bars can be turned off one direction at a time,
    /// for example to scroll a column of rows only up and down.
    /// </summary>
    public class ConfigurableAutoScrollFlowLayoutPanel : FlowLayoutPanel
    {
        public bool HorizontalScrollEnabled { get; set; } = true;

        public bool VerticalScrollEnabled { get; set; } = true;

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (!HorizontalScrollEnabled)
            {
                HorizontalScroll.Enabled = false;
                HorizontalScroll.Visible = false;
            }
            if (!VerticalScrollEnabled)
            {
                VerticalScroll.Enabled = false;
                VerticalScroll.Visible = false;
            }
        }
    }
}
