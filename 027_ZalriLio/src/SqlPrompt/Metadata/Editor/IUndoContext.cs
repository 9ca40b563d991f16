/*
 * An undo scope that ends through Dispose and also exposes Abort.
 */
using System;

namespace ZalriLio.SqlPrompt.Metadata.Editor
{
    public interface IUndoContext : IDisposable
    {
        void Abort();
    }
}
