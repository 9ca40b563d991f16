/*
 * Per-control tooltip behaviour: popup and draw callbacks, plus shown text defaulting to one
 * space.
 */
using System.Windows.Forms;

namespace ZalriLio.InstallerWizard.UI
{
    abstract class ToolTipEx
    {
        public abstract void OnPopup(PopupEventArgs e);
        public abstract void OnDraw(DrawToolTipEventArgs e);
        public virtual string Text
        {
            get { return " "; }
        }
    }
}
