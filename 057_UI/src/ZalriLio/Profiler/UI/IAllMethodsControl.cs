/*
 * Declares a grid panel that loads profiler results, can focus a given object, and exposes a state
 * object.
 */
using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Engine.Memory;

namespace ZalriLio.Profiler.UI {
    public interface IAllMethodsControl : IGridPanelControl, IPanelControl {
        void LoadResults(ZalriLio.Profiler.Engine.IProfilerResults results);
        void SetFocusedObject(object focusedObject);
        object State {get;}
    }
}
