using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Manager
{
    /// <summary>
    /// Supplies default generators, lists generators that suit a field, and saves custom generator
    /// definitions.
    /// </summary>
    public interface IGeneratorFactory
    {
        /// <summary>
        /// returns the default generator which an SDGField will be assigned, with the paramter set appropraitly
        /// </summary>
        /// <returns></returns>
        GeneratorCandidate GetDefaultGenerator(GeneratorParameters parameter, SDGParameters sdgParameter);

        /// <summary>
        /// Given a SDGTable return the list of generators that can be used on the table
        /// </summary>
        /// <param name="sdgProject">SDG Project</param>
        /// <param name="sdgTable">SDG Table</param>
        /// <returns>GeneratorList</returns>
        IList<GeneratorDetails> GetGeneratorList(SDGProject sdgProject, SDGTable sdgTable, SDGField sdgField);


        /// <summary>
        /// Save the selcted generator as a new Custom generator with the label
        /// </summary>
        /// <param name="fileName">This is a UNC</param>
        /// <param name="details"></param>
        /// <param name="types"></param>
        /// <param name="fieldMatchers"></param>
        /// <returns></returns>
        bool SaveGeneratorDetails(string fileName, GeneratorDetails details, IList<SqlType> types,
                                         IList<SDGMatch> fieldMatchers);
    }
}
