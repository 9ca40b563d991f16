using System.Collections.Generic;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.UI.Services
{
    /// <summary>What the link page asks for: the databases of the current server it may offer to link.</summary>
    public interface ILinkableDatabasesService
    {
        IEnumerable<LinkableDatabaseModel> GetLinkableDatabases();
    }
}
