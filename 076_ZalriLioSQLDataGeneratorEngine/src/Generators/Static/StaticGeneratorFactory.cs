/*
 * Builds lookup tables from the attributes on generator classes and answers two questions: which
 * generators fit a field, and which one is its default. AddGenerator reads a class's attributes
 * through CreateStaticGenerator. It files the class under each supported SQL type and type name,
 * with separate tables for foreign-key and unique-capable generators, and keeps the best default
 * score per type. GetGeneratorList and GetDefaultGenerator only read these tables, so their
 * answers cover just the generators added so far. Type-name keys compare without case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using log4net;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators.Constraint;
using ZalriLio.SQLDataGenerator.Engine.Generators.Manager;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Static
{
    internal class StaticGeneratorFactory : IGeneratorFactory
    {
        /// <summary>
        /// Throws InvalidDataException from CreateStaticGenerator unless the class has exactly one
        /// GeneratorAttribute. The Add at the end throws ArgumentException if another class was
        /// already registered under the same GeneratorTypeName.
        /// </summary>
        public void AddGenerator(Type generator)
        {
            var staticGenerator = CreateStaticGenerator(generator);
            s_Log.InfoFormat("{0} {{{1}}}", staticGenerator, IterUtil.ListToString(staticGenerator.SupportedSqlTypes));

            // Foreign-key style generators go only into m_FkGenerators and not into the type
            // lookups, so GetGeneratorList offers them for foreign-key fields whatever the column
            // type. They can still become defaults through the score block below.
            if (typeof(IGeneratorFKStyle).IsAssignableFrom(generator))
            {
                m_FkGenerators.Add(staticGenerator.GeneratorDetails);
            }
            else
            {
                // Get-or-create a list per SQL type. A string generator with no SupportSqlType
                // attribute lands in six lists, one per text type.
                foreach (SqlType sqlType in staticGenerator.SupportedSqlTypes)
                {
                    List<GeneratorDetails> list;
                    if (m_GeneratorSqlTypeLookup.ContainsKey(sqlType))
                    {
                        list = m_GeneratorSqlTypeLookup[sqlType];
                    }
                    else
                    {
                        list = new List<GeneratorDetails>();
                        m_GeneratorSqlTypeLookup[sqlType] = list;
                    }
                    list.Add(staticGenerator.GeneratorDetails);
                }
                // SupportedTypeNames is filled only by SupportSqlType attributes built from a
                // string, so for most generators this loop does nothing.
                foreach (string typeName in staticGenerator.SupportedTypeNames)
                {
                    List<GeneratorDetails> list;
                    if (m_GeneratorStringLookup.ContainsKey(typeName))
                    {
                        list = m_GeneratorStringLookup[typeName];
                    }
                    else
                    {
                        list = new List<GeneratorDetails>();
                        m_GeneratorStringLookup[typeName] = list;
                    }
                    list.Add(staticGenerator.GeneratorDetails);
                }

                // Unique-capable generators are added here in addition to the normal lookups
                // above, so the unique tables are a subset of the normal ones.
                if (typeof(IUniqueableGenerator).IsAssignableFrom(generator) || typeof(IAlwaysUniqueGenerator).IsAssignableFrom(generator))
                {
                    foreach (SqlType sqlType in staticGenerator.SupportedSqlTypes)
                    {
                        List<GeneratorDetails> list;
                        if (m_UniqueGeneratorSqlTypeLookup.ContainsKey(sqlType))
                        {
                            list = m_UniqueGeneratorSqlTypeLookup[sqlType];
                        }
                        else
                        {
                            list = new List<GeneratorDetails>();
                            m_UniqueGeneratorSqlTypeLookup[sqlType] = list;
                        }
                        list.Add(staticGenerator.GeneratorDetails);
                    }
                    foreach (string typeName in staticGenerator.SupportedTypeNames)
                    {
                        List<GeneratorDetails> list;
                        if (m_UniqueGeneratorStringLookup.ContainsKey(typeName))
                        {
                            list = m_UniqueGeneratorStringLookup[typeName];
                        }
                        else
                        {
                            list = new List<GeneratorDetails>();
                            m_UniqueGeneratorStringLookup[typeName] = list;
                        }
                        list.Add(staticGenerator.GeneratorDetails);
                    }
                }
            }

            // A negative DefaultScore keeps the generator out of the defaults. Per type, the
            // highest score wins, and the strict > keeps the first one added on a tie. For
            // example, scores of 5 then 5 keep the first generator, while 5 then 7 switch to the
            // second.
            if (staticGenerator.DefaultScore >= 0)
            {
                foreach (SqlType sqlType in staticGenerator.SupportedSqlTypes)
                {
                    if (m_DefaultSqlTypeGenerator.ContainsKey(sqlType))
                    {
                        GeneratorCandidate candidate = m_DefaultSqlTypeGenerator[sqlType];
                        if (staticGenerator.DefaultScore > candidate.Score)
                        {
                            m_DefaultSqlTypeGenerator[sqlType] = new GeneratorCandidate(staticGenerator.GeneratorDetails, staticGenerator.DefaultScore);
                        }
                    }
                    else
                    {
                        m_DefaultSqlTypeGenerator[sqlType] = new GeneratorCandidate(staticGenerator.GeneratorDetails, staticGenerator.DefaultScore);
                    }
                }
                foreach (string typeName in staticGenerator.SupportedTypeNames)
                {
                    if (m_DefaultStringGenerator.ContainsKey(typeName))
                    {
                        GeneratorCandidate candidate = m_DefaultStringGenerator[typeName];
                        if (staticGenerator.DefaultScore > candidate.Score)
                        {
                            m_DefaultStringGenerator[typeName] = new GeneratorCandidate(staticGenerator.GeneratorDetails, staticGenerator.DefaultScore);
                        }
                    }
                    else
                    {
                        m_DefaultStringGenerator[typeName] = new GeneratorCandidate(staticGenerator.GeneratorDetails, staticGenerator.DefaultScore);
                    }
                }
            }

            m_GeneratorsToRegister.Add(staticGenerator.GeneratorDetails.GeneratorTypeName, generator);
            // Matchers from every generator go into one flat list, which GetDefaultGenerator scans
            // in full.
            m_GeneratorMatchers.AddRange(staticGenerator.GeneratorMatchers);
        }

        /// <summary>
        /// GetCustomAttributes is called with inherit false, so attributes on a base class are not
        /// seen. Without any SupportSqlType attribute, the supported types come from the return
        /// type; for example, a ReturnType of string gives the six text types. With such
        /// attributes, the return type is ignored, and each attribute adds either a SQL type or a
        /// type name, depending on UseSqlType.
        /// </summary>
        private StaticGenerator CreateStaticGenerator(Type generatorType)
        {
            object[] attributes = generatorType.GetCustomAttributes(typeof(GeneratorAttribute), false);

            if (attributes.Length != 1)
            {
                throw new InvalidDataException(string.Format("We require one generator attribute not {0}", attributes.Length));
            }

            GeneratorAttribute generatorAttribute = (GeneratorAttribute)attributes[0];
            GeneratorDetails generatorDetails = new GeneratorDetails(generatorType, generatorAttribute.Category, generatorAttribute.DisplayName,
                generatorAttribute.Description, null);
            List<SqlType> supportedSqlTypes = new List<SqlType>();
            List<string> supportedTypeNames = new List<string>();

            Type returnType = generatorAttribute.ReturnType;
            object[] customAttributes = generatorType.GetCustomAttributes(typeof(SupportSqlTypeAttribute), false);
            if (customAttributes.Length == 0)
            {
                supportedSqlTypes.AddRange(BuiltInTypeToSqlTypeMapping.GetTypeMapping(returnType));
            }
            else
            {
                foreach (SupportSqlTypeAttribute sstAttribute in customAttributes)
                {
                    if (sstAttribute.UseSqlType)
                        supportedSqlTypes.Add(sstAttribute.SqlType);
                    else
                        supportedTypeNames.Add(sstAttribute.TypeName);
                }
            }

            // One GeneratorMatcher is made per Matches attribute. Every matcher shares the same
            // details and the same two lists built above.
            List<GeneratorMatcher> generatorMatchers = generatorType.GetCustomAttributes(typeof(MatchesAttribute), false).Cast<MatchesAttribute>()
                .Select(ma => new GeneratorMatcher(generatorDetails, supportedSqlTypes, supportedTypeNames, ma)).ToList();

            return new StaticGenerator(generatorDetails, generatorAttribute.DefaultScore, supportedSqlTypes, supportedTypeNames, generatorMatchers);
        }

        #region IGeneratorFactory Members

        /// <summary>
        /// First keeps the highest-scoring matcher that both supports the field's type and returns
        /// a score of 0 or more. The default for the SQL type, then the default for the type name,
        /// replace it only with a strictly greater score. For example, a matcher scoring 10 beats a
        /// default of 5, but a default of 10 does not replace it. Returns null when nothing
        /// applies.
        /// </summary>
        public GeneratorCandidate GetDefaultGenerator(GeneratorParameters parameter, SDGParameters sdgParameter)
        {
            GeneratorCandidate result = null;
            SqlType fieldSqlType = parameter.GetSqlType();
            string fieldTypeName = parameter.GetTypeName();

            foreach (GeneratorMatcher generatorMatcher in m_GeneratorMatchers)
            {
                int score = generatorMatcher.IsMatch(parameter);
                if (generatorMatcher.SupportsType(parameter) && score >= 0)
                {
                    if (result == null || score > result.Score)
                    {
                        result = new GeneratorCandidate(generatorMatcher.GeneratorDetails, score);
                    }
                }
            }

            // Both default tables are consulted, so a field can get a default by its type name
            // even when its SqlType has no entry.
            if (m_DefaultSqlTypeGenerator.ContainsKey(fieldSqlType))
            {
                GeneratorCandidate candidate = m_DefaultSqlTypeGenerator[fieldSqlType];
                if (result == null || candidate.Score > result.Score)
                {
                    result = candidate;
                }
            }
            if (m_DefaultStringGenerator.ContainsKey(fieldTypeName))
            {
                GeneratorCandidate candidate = m_DefaultStringGenerator[fieldTypeName];
                if (result == null || candidate.Score > result.Score)
                {
                    result = candidate;
                }
            }


            return result;
        }

        /// <summary>
        /// Foreign-key generators come first for a foreign-key field. After them come either only
        /// the unique-capable generators (for a unique field) or all generators, each taken by SQL
        /// type and then by type name. The lists are joined as they are.
        /// </summary>
        public IList<GeneratorDetails> GetGeneratorList(SDGProject sdgProject, SDGTable sdgTable, SDGField sdgField)
        {
            GeneratorParameters parameter = new GeneratorParameters(sdgField);
            SqlType fieldType = parameter.GetSqlType();
            string fieldTypeName = parameter.GetTypeName();

            List<GeneratorDetails> result = new List<GeneratorDetails>();
            if (sdgField.ForeignKey)
            {
                result.AddRange(m_FkGenerators);
            }
            if (sdgField.Unique)
            {
                if (m_UniqueGeneratorSqlTypeLookup.ContainsKey(fieldType))
                {
                    result.AddRange(m_UniqueGeneratorSqlTypeLookup[fieldType]);
                }
                if (m_UniqueGeneratorStringLookup.ContainsKey(fieldTypeName))
                {
                    result.AddRange(m_UniqueGeneratorStringLookup[fieldTypeName]);
                }
            }
            else 
            {
                if (m_GeneratorSqlTypeLookup.ContainsKey(fieldType))
                {
                    result.AddRange(m_GeneratorSqlTypeLookup[fieldType]);
                }
                if (m_GeneratorStringLookup.ContainsKey(fieldTypeName))
                {
                    result.AddRange(m_GeneratorStringLookup[fieldTypeName]);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false without writing anything.
        /// </summary>
        public bool SaveGeneratorDetails(string fileName, GeneratorDetails details, IList<SqlType> types, IList<SDGMatch> fieldMatchers)
        {
            return false;
        }

        /// <summary>
        /// Best default candidate per SQL type, kept up to date by AddGenerator.
        /// </summary>
        private readonly Dictionary<SqlType, GeneratorCandidate> m_DefaultSqlTypeGenerator = new Dictionary<SqlType, GeneratorCandidate>();

        // Type names compare without case, as the matchers do: a script may write GEOGRAPHY.
        private readonly Dictionary<string, GeneratorCandidate> m_DefaultStringGenerator = new Dictionary<string, GeneratorCandidate>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Foreign-key style generators of any type, in the order they were added.
        /// </summary>
        private readonly IList<GeneratorDetails> m_FkGenerators = new List<GeneratorDetails>();

        private readonly List<GeneratorMatcher> m_GeneratorMatchers = new List<GeneratorMatcher>();

        private readonly Dictionary<SqlType, List<GeneratorDetails>> m_GeneratorSqlTypeLookup = new Dictionary<SqlType, List<GeneratorDetails>>();

        /// <summary>
        /// Generator classes keyed by GeneratorTypeName. The Add in AddGenerator rejects a repeated
        /// name.
        /// </summary>
        private readonly Dictionary<string, Type> m_GeneratorsToRegister = new Dictionary<string, Type>();

        private readonly Dictionary<string, List<GeneratorDetails>> m_GeneratorStringLookup = new Dictionary<string, List<GeneratorDetails>>(StringComparer.OrdinalIgnoreCase);

        private readonly Dictionary<SqlType, List<GeneratorDetails>> m_UniqueGeneratorSqlTypeLookup = new Dictionary<SqlType, List<GeneratorDetails>>();

        private readonly Dictionary<string, List<GeneratorDetails>> m_UniqueGeneratorStringLookup = new Dictionary<string, List<GeneratorDetails>>(StringComparer.OrdinalIgnoreCase);

        private static readonly ILog s_Log = LogManager.GetLogger("StaticGeneratorFactory");

        /// <summary>
        /// Holds what CreateStaticGenerator read from one class's attributes, so that AddGenerator
        /// can file it.
        /// </summary>
        private class StaticGenerator
        {
            public StaticGenerator(GeneratorDetails generatorDetails, int defaultScore, List<SqlType> supportedSqlTypes, List<string> supportedTypeNames, List<GeneratorMatcher> generatorMatchers)
            {
                GeneratorDetails = generatorDetails;
                DefaultScore = defaultScore;
                SupportedSqlTypes = supportedSqlTypes;
                SupportedTypeNames = supportedTypeNames;
                GeneratorMatchers = generatorMatchers;
            }

            public GeneratorDetails GeneratorDetails { get; private set; }

            public int DefaultScore { get; private set; }

            public List<SqlType> SupportedSqlTypes { get; private set; }

            public List<string> SupportedTypeNames { get; private set; }

            public List<GeneratorMatcher> GeneratorMatchers { get; private set; }

            /// <summary>
            /// Gives the text written to the log when AddGenerator registers a generator.
            /// </summary>
            public override string ToString()
            {
                return string.Format("{0}.{1} [{2}]", GeneratorDetails.CategoryName, GeneratorDetails.DisplayName, GeneratorDetails.Description);
            }
        }

        #endregion
    }
}
