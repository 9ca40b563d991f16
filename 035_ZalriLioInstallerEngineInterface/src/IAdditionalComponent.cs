/*
 * Describes a prerequisite component: files to download, parameters, whether it is required, its
 * install action, and when that action runs relative to product installs.
 */
using System.Collections.Generic;
using ZalriLio.InstallerEngine.Evaluator;

namespace ZalriLio.InstallerEngine.Interfaces
{
    public interface IAdditionalComponent
    {
        string Name { get; }
        string Description { get; }
        IDictionary<string, string> Parameters { get; }
        ICollection<IDownloadFile> DownloadFiles { get; }
        bool IsRequired { get; }
        PositionOfExecution PositionOfExecution { get; }
        IAction Action { get; }
    }
}
