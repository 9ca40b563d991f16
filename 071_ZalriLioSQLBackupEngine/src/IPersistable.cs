/*
 * Saves an object to an XML persist target and restores it from an XML source.
 */
namespace ZalriLio.SQLBackup.Engine
{
    public interface IPersistable
    {
        void SaveXml(XmlPersistTarget target);
        void LoadXml(XmlPersistSource source);
    }
}
