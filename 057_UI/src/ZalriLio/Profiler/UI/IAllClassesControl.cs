/*
 * Declares a grid panel that loads profiler results and exposes a state object.
 */
namespace ZalriLio.Profiler.UI {
    public interface IAllClassesControl : IGridPanelControl, IPanelControl {
        void LoadResults(ZalriLio.Profiler.Engine.IProfilerResults results);
        object State {get;}
        
    }
}
