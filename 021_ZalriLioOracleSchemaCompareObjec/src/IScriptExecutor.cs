/*
 * Contract for fetching schema metadata: each ScriptType value picks one retrieval script, and its
 * result comes back as an IDataReader for the caller to read; it is IDisposable so callers can
 * release it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.Oracle.Common;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    internal interface IScriptExecutor : IDisposable
    {
        DatabaseVersion DatabaseVersion { get; }
        IList<KeyValuePair<string, bool>> Initialize(ICollection<string> schemas);
        bool TryAgainAsNonDba();
        bool? ExecutedAsDba { get; }
        IDataReader ExecuteDependencies(IEnumerable<string> schemas);
        void SetDependencies(IEnumerable<ObjectReference> objects);
        IDataReader ExecuteScript(ScriptType type, Action checkCancel);
    }
}
