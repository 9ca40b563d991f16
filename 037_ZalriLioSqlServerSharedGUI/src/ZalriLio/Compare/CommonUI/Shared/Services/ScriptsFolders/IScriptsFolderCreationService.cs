using System;
using System.Threading.Tasks;
using ZalriLio.Compare.CommonUI.Shared.Services.Progress;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;

namespace ZalriLio.Compare.CommonUI.Shared.Services.ScriptsFolders
{
    /// <summary>Scripts a data source's schema into a folder.</summary>
    public interface IScriptsFolderCreationService
    {
        Task CreateScriptsFolder(IDataSource dataSource, string destinationPath, ZalriLio.DalbeBex.Engine.Options options, IProgress<PercentDone> progress);
    }
}
