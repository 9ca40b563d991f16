using System;
using System.Collections.Generic;
using System.IO;
using ZalriLio.Usage.Client.ULibs.TinyJsonDeser;

namespace ZalriLio.Usage.Client.Providers.FileProperties
{
    /// <summary>
    /// Properties kept as one JSON object in a file. A missing or unreadable file has no
    /// properties; setting one rewrites the file with the others kept.
    /// </summary>
    internal sealed class ConfigFileHandler : IConfigFileHandler
    {
        private readonly string m_FilePath;

        public ConfigFileHandler(string filePath)
        {
            m_FilePath = filePath ?? throw new ArgumentNullException(nameof(filePath));
        }

        public bool TryGetProperty(string propertyName, out object value)
        {
            return ReadAll().TryGetValue(propertyName, out value);
        }

        public void SetProperty(string propertyName, object value)
        {
            var properties = ReadAll();
            properties[propertyName] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(m_FilePath)));
            File.WriteAllText(m_FilePath, Newtonsoft.Json.JsonConvert.SerializeObject(properties, Newtonsoft.Json.Formatting.Indented));
        }

        private IDictionary<string, object> ReadAll()
        {
            string text;
            try
            {
                text = File.ReadAllText(m_FilePath);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return new Dictionary<string, object>();
            }

            return new JsonDeserializer().TryParseObject(text, out IDictionary<string, object> properties)
                ? new Dictionary<string, object>(properties)
                : new Dictionary<string, object>();
        }
    }
}
