// Stands in for ZalriLio.SIPFrameworkShared's ContextLoader: reads the node descriptor the studio
// side saved for an add-in started from the Object Explorer. Its form here is the descriptor as
// XmlSerializer writes it (the root element names the node type through xsi:type).
using System.IO;
using System.Xml.Serialization;

namespace ZalriLio.SIPFrameworkShared
{
    public static class ContextLoader
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(ObjectExplorerNodeDescriptorBase));

        public static ObjectExplorerNodeDescriptorBase DeserialiseFromFile(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                return (ObjectExplorerNodeDescriptorBase) serializer.Deserialize(stream);
            }
        }
    }
}
