using System.Collections.Generic;
using ZalriLio.SqlSourceControl.Engine.ObjectLocking.Model;

namespace ZalriLio.SQLSourceControl.Engine.Model.Locking
{
    /// <summary>The locks held on objects of one database.</summary>
    public interface IGetLocksQuery
    {
        IEnumerable<LockedObject> Execute(string dbName);
    }
}
