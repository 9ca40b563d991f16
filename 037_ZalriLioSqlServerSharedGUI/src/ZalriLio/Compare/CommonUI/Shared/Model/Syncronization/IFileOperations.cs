using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.Compare.CommonUI.Shared.Model.Syncronization
{
    /// <summary>
    /// The script files a deployment to a scripts folder writes, one action an object; disposed
    /// with the deployment result that owns it.
    /// </summary>
    public interface IFileOperations : IDisposable
    {
        IEnumerable<ISyncFileAction> Actions { get; }
    }

    /// <summary>One script file written for one object.</summary>
    public interface ISyncFileAction
    {
        ObjectType ObjectType { get; }

        string FileName { get; }
    }
}
