/*
 * Declares a resettable panel that loads profiler results and can show its first entry.
 */
namespace ZalriLio.Profiler.UI {
    public interface ISummaryControl : IPanelControl {
        void LoadResults(ZalriLio.Profiler.Engine.IProfilerResults results);
        void ShowFirstEntry();
    }
}
