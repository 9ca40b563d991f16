using ZalriLio.SQLSourceControl.Engine.Model.Databases;

namespace ZalriLio.SqlSourceControl.Engine.ObjectLocking.Lock.Sql
{
    /// <summary>Removes the object's lock, whoever holds it.</summary>
    public interface IUnlockObjectCommand
    {
        void Execute(SocDatabaseObject databaseObject);
    }
}
