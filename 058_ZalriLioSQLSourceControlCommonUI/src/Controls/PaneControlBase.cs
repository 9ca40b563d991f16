/*
 * Abstract WinForms user control implementing IPaneControl; subclasses supply the
 * visibility-change handling and shutdown state.
 */
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    public abstract class PaneControlBase : UserControl, IPaneControl
    {
        public Control AsControl => this;
        public abstract void ShownOrHiddenOrMoved();
        public abstract bool ShuttingDown { get; }
    }
}
