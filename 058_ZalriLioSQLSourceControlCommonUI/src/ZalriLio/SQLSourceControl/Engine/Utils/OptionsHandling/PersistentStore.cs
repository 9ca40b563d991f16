using System.IO;
using System.Xml.Serialization;

namespace ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling
{
    /// <summary>
    /// Hands out stores kept as XML files in the add-in's app-data folder (written from the callers:
    /// PersistenceModule binds it as a singleton and asks it for the linked-databases store).
    /// </summary>
    public interface IPersistentStoreFactory
    {
        IPersistentStore<T> Get<T>(string fileName, string rootElementName) where T : class, new();
    }

    /// <summary>
    /// One object kept in one XML file.
    /// </summary>
    public interface IPersistentStore<T>
    {
        /// <summary>
        /// The stored object; a new, empty one when the file is missing.
        /// </summary>
        T Load();

        void Save(T value);
    }

    public class PersistentStoreFactory : IPersistentStoreFactory
    {
        readonly IAppDataSettings m_AppDataSettings;

        public PersistentStoreFactory(IAppDataSettings appDataSettings)
        {
            m_AppDataSettings = appDataSettings;
        }

        public IPersistentStore<T> Get<T>(string fileName, string rootElementName) where T : class, new()
        {
            return new XmlFileStore<T>(Path.Combine(m_AppDataSettings.Folder, fileName), rootElementName);
        }

        sealed class XmlFileStore<T> : IPersistentStore<T> where T : class, new()
        {
            readonly string m_Path;
            readonly XmlSerializer m_Serializer;

            public XmlFileStore(string path, string rootElementName)
            {
                m_Path = path;
                m_Serializer = new XmlSerializer(typeof(T), new XmlRootAttribute(rootElementName));
            }

            public T Load()
            {
                if (!File.Exists(m_Path))
                    return new T();
                using (var stream = File.OpenRead(m_Path))
                {
                    return (T)m_Serializer.Deserialize(stream) ?? new T();
                }
            }

            public void Save(T value)
            {
                SettingsFiles.EnsureTreeExists(Path.GetDirectoryName(m_Path));
                using (var stream = File.Create(m_Path))
                {
                    m_Serializer.Serialize(stream, value);
                }
            }
        }
    }
}
