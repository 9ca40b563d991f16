/*
 * Saves and loads a dictionary of named filter lists as a JSON file at a fixed path, under one
 * top-level filters property. Save writes single backslashes where JSON needs doubled ones, so the
 * file is not strict JSON. GetFilters therefore runs RestoreEscaping before parsing. AddFilters
 * replaces the dictionary instead of merging into it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace ZalriLio.Oracle.Compare.EngineController.Shared.DataSources
{
    public class PreFilteringJsonGenerator
    {
        private string m_filePath;
        private string m_outputJson;
        private Dictionary<string, IList<string>> m_filter;

        public PreFilteringJsonGenerator(string filePath)
        {
            m_filePath = filePath;
            m_filter = new Dictionary<string, IList<string>>();
        }

        public void AddFilters(Dictionary<string, IList<string>> filters)
        {
            m_filter = filters;
        }

        public void Save()
        {
            var dataFilter = new Dictionary<string, Dictionary<string, IList<string>>> {{"filters", m_filter}};
            var settings = new JsonSerializerSettings {ContractResolver = new CamelCasePropertyNamesContractResolver(), Formatting = Formatting.Indented};

            m_outputJson = JsonConvert.SerializeObject(dataFilter, settings);

            if (!File.Exists(m_filePath))
            {
                using(var outputFile = new StreamWriter(m_filePath))
                {
                    // For example, the value A\d+ serializes as "A\\d+" and is written to the file
                    // as "A\d+".
                    m_outputJson = m_outputJson.Replace("\\\\", "\\");   //special escape characters
                    outputFile.Write(m_outputJson);
                }
            }
            else
            {
                string contents;
                using(var inputFile = new StreamReader(m_filePath))
                {
                   contents = inputFile.ReadToEnd();
                }
                // An existing file is deleted and rewritten only when its text differs from the
                // freshly serialized JSON; identical text leaves the file untouched.
                if (m_outputJson != contents)
                {
                    File.Delete(m_filePath);
                    using(var outputFile = new StreamWriter(m_filePath))
                    {
                        m_outputJson = m_outputJson.Replace("\\\\", "\\");   
                        outputFile.Write(m_outputJson);
                    }
                }
            }

        }

        /// <summary>
        /// Restores the escaping removed on save so the JSON parses: other backslashes are doubled,
        /// and the serializer's own escapes of a quote or a control character are kept.
        /// </summary>
        internal static string RestoreEscaping(string contents)
        {
            return Regex.Replace(contents, @"\\(?!""(?!,?\r?\n)|u00[01][0-9a-fA-F])", @"\\");
        }

        public Dictionary<string, IList<string>> GetFilters()
        {
            var filters = new Dictionary<string, IList<string>>();
            if(File.Exists(m_filePath))
            {
                string contents;
                using(var inputFile = new StreamReader(m_filePath))
                {
                   contents = inputFile.ReadToEnd();
                   contents = RestoreEscaping(contents);
                }
                if(!string.IsNullOrEmpty(contents))
                {
                    try
                    {
                        var obj = JObject.Parse(contents);
                        // A parse failure or a missing filters property is swallowed, and the
                        // empty dictionary is returned. The same happens when the file does not
                        // exist.
                        filters = JsonConvert.DeserializeObject<Dictionary<string, IList<string>>>(obj["filters"].ToString());
                    }
                    catch
                    {

                    }
                }
            }

            return filters;
        }
    }
}
