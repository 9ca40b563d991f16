/*
 * Single-method contract that scans a live data source and returns the invalid objects it finds as
 * an IEnumerable.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.Common.DataSources;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.InvalidObjects
{
    public interface IInvalidObjectsDetector
    {
        IEnumerable<InvalidObject> FindInvalidObjects(ILiveDataSource liveDataSource);
    }
}
