/*
 * Base contract with a single Reset method, extended by each of the panel and grid panel
 * interfaces shown.
 */
using System.Windows.Forms;

namespace ZalriLio.Profiler.UI {
    public interface IPanelControl {
        void Reset();
    }
}
