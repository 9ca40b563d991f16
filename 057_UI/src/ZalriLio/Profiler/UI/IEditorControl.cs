/*
 * Declares a resettable panel whose visibility can be switched on or off.
 */
using System.Windows.Forms;

namespace ZalriLio.Profiler.UI {
    public interface IEditorControl : IPanelControl {
        void SetVisibility(bool visible);
    }
}
