using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZalriLio.SqlSourceControl.Engine.ObjectLocking.Model;

namespace ZalriLio.SQLSourceControl.UI.Services
{
    /// <summary>What the object locking tab asks of the add-in.</summary>
    public interface ILockingTabCallbacks
    {
        bool IsInstalled();

        void OpenInstallScript();

        IEnumerable<LockedObject> GetLockedObjects(string dbName);

        Task<IEnumerable<LockedObject>> GetLockedObjectsAsync(string dbName, CancellationToken cancellationToken);

        void UnlockObjects(ICollection<LockedObject> lockedObjects);

        Task<bool> UnlockObjectsAsync(ICollection<LockedObject> lockedObjects);
    }
}
