/*
 * Pairs a generator's details with an integer score; both are set once in the constructor and only
 * read afterwards.
 */
namespace ZalriLio.SQLDataGenerator.Engine.Generators.Manager
{
    public class GeneratorCandidate
    {
        /// <summary>
        /// Stores both arguments unchecked, so null details or a negative score are accepted.
        /// </summary>
        public GeneratorCandidate(GeneratorDetails generatorDetails, int score)
        {
            GeneratorDetails = generatorDetails;
            Score = score;
        }

        public GeneratorDetails GeneratorDetails { get; private set; }

        public int Score { get; private set; }
    }
}
