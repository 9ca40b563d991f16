using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Manager
{
    /// <summary>
    /// Union of the generators come from the list of <code>IGeneratorFactory</code>.
    /// </summary>
    internal class GeneratorFactoryUnion : IGeneratorFactory
    {
        private readonly List<IGeneratorFactory> m_Factories = new List<IGeneratorFactory>();

        /// <summary>
        /// Creates union of the given factories
        /// </summary>
        /// <param name="factorys">list of factories</param>
        public GeneratorFactoryUnion(params IGeneratorFactory[] factorys)
        {
            AddRange(factorys);
        }

        /// <summary>
        /// Adds list of Generator Factories to the union
        /// </summary>
        /// <param name="factories">list of Generator Factories</param>
        public void AddRange(IEnumerable<IGeneratorFactory> factories)
        {
            m_Factories.AddRange(factories);
        }

        /// <summary>
        /// Adds a Generator Factory to the union
        /// </summary>
        /// <param name="factory">Generator Factory</param>
        public void Add(IGeneratorFactory factory)
        {
            m_Factories.Add(factory);
        }

        /// <summary>
        /// Gets the default generator from the union
        /// </summary>
        /// <param name="sdgParameter">SDG Specific parameters i.e. FileProject, Table and Field</param>
        public GeneratorCandidate GetDefaultGenerator(GeneratorParameters parameter, SDGParameters sdgParameter)
        {
            GeneratorCandidate defaultGenerator = null;
            foreach (var factory in m_Factories)
            {
                var factoryDefaultGenerator = factory.GetDefaultGenerator(parameter, sdgParameter);

                if (factoryDefaultGenerator != null)
                {
                    var generator = GeneratorTypeManager.TypeManager[factoryDefaultGenerator.GeneratorDetails.GeneratorTypeName];
                    // An unregistered type name counts as able to be unique, so a candidate whose
                    // type is unknown is never filtered out.
                    var canBeUnique = generator == null ||
                        typeof(IUniqueableGenerator).IsAssignableFrom(generator) ||
                        typeof(IAlwaysUniqueGenerator).IsAssignableFrom(generator);
                    // A candidate is dropped only when the field is unique and the generator
                    // cannot be unique. The highest score wins, and on a tie the earlier factory's
                    // candidate is kept.
                    if (!((parameter != null && parameter.Unique) || (sdgParameter != null && sdgParameter.SDGField.Unique)) || canBeUnique)
                    {
                        if (defaultGenerator == null || factoryDefaultGenerator.Score > defaultGenerator.Score)
                        {
                            defaultGenerator = factoryDefaultGenerator;
                        }
                    }
                }
            }
            return defaultGenerator;
        }

        /// <summary>
        /// Gets the list of generators for the given project,table,field
        /// </summary>
        public IList<GeneratorDetails> GetGeneratorList(SDGProject sdgProject, SDGTable sdgTable, SDGField sdgField)
        {
            // Results are concatenated in factory order with no duplicate removal. A null result
            // from a factory is skipped.
            var generators = new List<GeneratorDetails>();
            foreach (var factory in m_Factories)
            {
                var factoryGenerators = factory.GetGeneratorList(sdgProject, sdgTable, sdgField);
                if (factoryGenerators != null)
                {
                    generators.AddRange(factoryGenerators);
                }
            }
            return generators;
        }

        /// <summary>
        /// Saves the generator details in the underlying file systems
        /// </summary>
        public bool SaveGeneratorDetails(string xmlFile, GeneratorDetails details, IList<SqlType> types, IList<SDGMatch> fieldMatchers)
        {
            // Any() stops at the first factory that saves. Factories after it are never asked to
            // save.
            var saved = from factory in m_Factories
                        select factory.SaveGeneratorDetails(xmlFile, details, types, fieldMatchers) into isSaved
                        where isSaved
                        select isSaved;
            return saved.Any();
        }
    }
}
