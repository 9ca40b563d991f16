/*
 * Exposes the data source types this product supports, as an enumerable.
 */
using System.Collections.Generic;
using ZalriLio.Compare.CommonUI.Shared;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    public interface ISupportedDatatypes
    {
        IEnumerable<DataSourceType> Datatypes { get; }
    }
}
