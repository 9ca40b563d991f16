/*
 * Disposable model of a database or snapshot: its identifier, whether it is populated, schemas
 * paired with a bool, its version, and object counts keyed by string.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.Oracle.Common.ObjectModel
{
    public interface IOracleDatabase : IDisposable
    {
	    IDatabaseIdentifier Identifier { get; }
	    bool Populated { get; }
        ICollection<KeyValuePair<string, bool>> Schemas { get; }
	    DatabaseVersion DatabaseVersion { get; }
	    IDictionary<string, int> GetObjectCounts();
	}
}
