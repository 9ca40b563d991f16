/*
 * Disposable comparison result that reports whether every compared object was identical.
 */
using System;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    public interface IComparison : IDisposable
    {
        bool AllObjectsIdentical { get; }
    }
}
