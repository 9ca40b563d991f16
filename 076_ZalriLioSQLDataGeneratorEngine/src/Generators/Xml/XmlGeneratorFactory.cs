using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using log4net;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators.Manager;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Xml
{
    /// <summary>
    /// Custom generators defined in *.xml files (a generator type with saved property values, the
    /// SQL types it suits and table/field scorers), and saves new definitions in the same form:
    /// &lt;generators&gt;&lt;generator type category name description&gt; with &lt;property name type&gt;value,
    /// &lt;sqltype&gt; and &lt;match table field score maxlength minlength/&gt; children.
    /// </summary>
    internal class XmlGeneratorFactory : IGeneratorFactory
    {
        private static readonly ILog s_Log = LogManager.GetLogger("XmlGeneratorFactory");

        private readonly List<SavedRegex> m_SavedRegexs = new List<SavedRegex>();

        public List<GeneratorDetails> Generators
        {
            get { return m_SavedRegexs.Select(savedRegex => savedRegex.GeneratorDetails).ToList(); }
        }

        public void Clear()
        {
            m_SavedRegexs.Clear();
        }

        public void AddGenerator(Type generatorType, string category, string name, string description,
            Dictionary<string, object> properties, List<SqlType> supportedTypes, List<SavedRegexScorer> fieldMatchers)
        {
            var details = new GeneratorDetails(generatorType, category, name, description, properties);
            m_SavedRegexs.Add(new SavedRegex(details, supportedTypes, fieldMatchers));
        }

        /// <summary>
        /// Reads every generator of one definitions file; a generator whose type is not loaded is
        /// logged and skipped.
        /// </summary>
        public void LoadSavedRegexs(string xmlFile)
        {
            foreach (XElement generator in XDocument.Load(xmlFile).Root.Elements("generator"))
            {
                Type generatorType = GeneratorTypeManager.TypeManager[(string)generator.Attribute("type")];
                if (generatorType == null)
                {
                    s_Log.ErrorFormat("{0}: no generator type {1}", xmlFile, (string)generator.Attribute("type"));
                    continue;
                }
                var properties = generator.Elements("property").ToDictionary(p => (string)p.Attribute("name"),
                    p => Convert.ChangeType(p.Value, Type.GetType((string)p.Attribute("type")), CultureInfo.InvariantCulture));
                var types = generator.Elements("sqltype").Select(t => (SqlType)Enum.Parse(typeof(SqlType), t.Value)).ToList();
                var matchers = generator.Elements("match").Select(m => new SavedRegexScorer((string)m.Attribute("table"),
                    (string)m.Attribute("field"), (int)m.Attribute("score"), (int)m.Attribute("maxlength"), (int)m.Attribute("minlength"))).ToList();
                AddGenerator(generatorType, (string)generator.Attribute("category"), (string)generator.Attribute("name"),
                    (string)generator.Attribute("description"), properties, types, matchers);
            }
        }

        public GeneratorCandidate GetDefaultGenerator(GeneratorParameters parameter, SDGParameters sdgParameter)
        {
            GeneratorCandidate result = null;
            foreach (SavedRegex savedRegex in m_SavedRegexs)
            {
                int score = savedRegex.Score(parameter);
                if (score >= 0 && (result == null || score > result.Score))
                {
                    result = new GeneratorCandidate(savedRegex.GeneratorDetails, score);
                }
            }
            return result;
        }

        public IList<GeneratorDetails> GetGeneratorList(SDGProject sdgProject, SDGTable sdgTable, SDGField sdgField)
        {
            return m_SavedRegexs.Where(savedRegex => savedRegex.Match(sdgField)).Select(savedRegex => savedRegex.GeneratorDetails).ToList();
        }

        /// <summary>
        /// Writes the definition to fileName; the generator manager reloads the folder it is in (the controller's
        /// UpdateCustomGenerators), which makes it known.
        /// </summary>
        public bool SaveGeneratorDetails(string fileName, GeneratorDetails details, IList<SqlType> types, IList<SDGMatch> fieldMatchers)
        {
            var generator = new XElement("generator",
                new XAttribute("type", details.GeneratorTypeName),
                new XAttribute("category", details.CategoryName ?? string.Empty),
                new XAttribute("name", details.DisplayName ?? string.Empty),
                new XAttribute("description", details.Description ?? string.Empty),
                (details.GeneratorPropertyBag ?? new Dictionary<string, object>()).Where(p => p.Value != null).Select(p => new XElement("property",
                    new XAttribute("name", p.Key), new XAttribute("type", p.Value.GetType().FullName),
                    Convert.ToString(p.Value, CultureInfo.InvariantCulture))),
                types.Select(t => new XElement("sqltype", t.ToString())),
                fieldMatchers.Select(m => new XElement("match",
                    m.TableMatcher == null ? null : new XAttribute("table", m.TableMatcher),
                    m.FieldMatcher == null ? null : new XAttribute("field", m.FieldMatcher),
                    new XAttribute("score", m.Score), new XAttribute("maxlength", m.MaxLength), new XAttribute("minlength", m.MinLength))));
            new XDocument(new XElement("generators", generator)).Save(fileName);
            return true;
        }
    }
}
