/*
 * Owns one MemoryEngine and registers itself in _app as both IProcessMapper and IEngineHost.
 * SelectProcessAndAttach detaches any earlier process, asks IProcessSelector for a pid and
 * attaches to it. MapMemory should follow a successful attach; it maps the engine's memory and
 * passes the regions to IMemoryRegionView. After Dispose, the other members throw
 * ObjectDisposedException.
 */
using System;
using System.IO;

[PermitService(typeof(IMemoryRegionView))]
[PermitService(typeof(IProcessSelector))]
[Provider]
public class MemoryMapper : IProcessMapper, IEngineHost, IDisposable
{
    /// <summary>
    /// Field initializers have already created _app and _engine by the time this body runs.
    /// </summary>
    public MemoryMapper()
    {
        _app.AddService(typeof(IProcessMapper), this);
        _app.AddService(typeof(IEngineHost), this);
    }

    #region IProcessMapper Members

    public bool SelectProcessAndAttach() {
        EnsureApplicationNotDisposed();
        if (_engine.IsAttached)
            _engine.Detach();

        IProcessSelector selector = _app.GetService(typeof(IProcessSelector)) as IProcessSelector;
        int pid = selector.SelectProcess();
        // A pid of 0 means no process was chosen; the engine stays detached, because any earlier
        // attach was dropped above.
        if (pid == 0)
            return false;

        return _engine.Attach(pid);
    }

    public bool MapMemory() {
        EnsureApplicationNotDisposed();
        if (!_engine.VirtualMemory.MapProcessMemory())
            return false;

        IMemoryRegionView display = _app.GetService(typeof(IMemoryRegionView)) as IMemoryRegionView;
        display.DisplayMemoryRegions(_engine.VirtualMemory.MemoryRegions);
        return true;
    }

    #endregion

    #region IEngineHost Members

    public MemoryEngine Engine {
        get {
            EnsureApplicationNotDisposed();
            return _engine;
        }
    }

    #endregion

    private void EnsureApplicationNotDisposed() {
        if (_disposed)
            throw new ObjectDisposedException("DataMapper");
    }
    #region IDisposable Members

    /// <summary>
    /// The _disposed flag makes repeated calls do nothing, and detaching happens before the engine
    /// is disposed.
    /// </summary>
    public void Dispose() {
        if (!_disposed) {
            if (_engine.IsAttached)
                _engine.Detach();
            _engine.Dispose();

            _disposed = true;
        }
    }

    private MemoryEngine _engine = new MemoryEngine();

    [RouterName]
    ChildHost _app = new ChildHost("File Map");

    private bool _disposed = false;

    #endregion
}
