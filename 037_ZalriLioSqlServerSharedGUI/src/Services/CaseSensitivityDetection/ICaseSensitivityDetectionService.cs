/*
 * Asynchronously reports whether a given data source is case sensitive, resolving to true when it
 * is.
 */
using System.Threading.Tasks;

using ZalriLio.DalbeBex.Engine;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;

namespace ZalriLio.SqlServer.SharedGUI.Services.CaseSensitivityDetection
{
    public interface ICaseSensitivityDetectionService
    {
        Task<bool> IsDataSourceCaseSensitive(IDataSource dataSource);
    }
}
