/*
 * Declares a grid panel that loads profiler results, focuses an object by its unique 64-bit ID,
 * and exposes state.
 */
using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Engine.Memory;

namespace ZalriLio.Profiler.UI {
    public interface IAllObjectsControl : IGridPanelControl, IPanelControl {
        void LoadResults(ZalriLio.Profiler.Engine.IProfilerResults results);
        void SetFocusedObject(ulong uniqueID);
        object State {get;}
    }
}
