using System.Collections;
using ZalriLio.SQLDataGenerator.Engine.Generators.Support;

namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    /// <summary>
    /// Base of the built-in generators: keeps the column's parameters and the seed, and adds the
    /// column's nulls to the values a subclass gives in <see cref="GetNonNullEnumerator"/>.
    /// </summary>
    public abstract class GeneratorBase : IGenerator, ISeedableGenerator, INullableGenerator
    {
        protected GeneratorParameters m_Parameters;
        protected int m_Seed;

        protected GeneratorBase(GeneratorParameters parameters)
        {
            m_Parameters = parameters;
        }

        public int Seed
        {
            get { return m_Seed; }
            set { m_Seed = value; }
        }

        public bool NullsAllowed { get; set; } = true;

        public float NullProportion { get; set; }

        /// <summary>
        /// The column's values without nulls.
        /// </summary>
        public abstract IEnumerator GetNonNullEnumerator(GenerationSession session);

        /// <summary>
        /// Nulls are mixed in only when they are allowed and their proportion is above 0; a unique
        /// generator gives at most one.
        /// </summary>
        public virtual IEnumerator GetEnumerator(GenerationSession session)
        {
            IEnumerator result = GetNonNullEnumerator(session);
            if (NullsAllowed && NullProportion > 0)
            {
                bool unique = (this as IUniqueableGenerator)?.Unique ?? false;
                result = Nullify.GetEnumerator(result, unique, NullProportion, m_Seed);
            }
            return result;
        }
    }
}
