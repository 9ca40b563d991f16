using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using ZalriLio.SqlPrompt.Engine.Utils;

namespace ZalriLio.SqlPrompt.Engine.Snippets
{
    /// <summary>
    /// The snippets of a folder's .sqlpromptsnippet files, read as the snippet manager reads its
    /// own folder, without taking it over.
    /// </summary>
    public sealed class SnippetsFolder
    {
        private readonly List<Snippet> _snippets = new List<Snippet>();

        public IEnumerable<Snippet> Snippets => _snippets;

        public void Load(string directory)
        {
            foreach (var file in Directory.GetFiles(directory, "*.sqlpromptsnippet", SearchOption.AllDirectories))
            {
                using (var textReader = new StreamReader(file, Encoding.Unicode, true))
                using (var reader = new XmlTextReader(textReader))
                {
                    reader.Read(); // skip declaration
                    Snippet snippet = null;
                    var snippetDecoder = new XmlDecoder();
                    snippetDecoder.ForElement("CodeSnippet", delegate(XmlReader subReader) { snippet = new Snippet(subReader); });
                    var decoder = new XmlDecoder();
                    decoder.ForElement("CodeSnippets", snippetDecoder);
                    decoder.Decode(reader);
                    if (snippet != null)
                        _snippets.Add(snippet);
                }
            }
        }
    }
}
