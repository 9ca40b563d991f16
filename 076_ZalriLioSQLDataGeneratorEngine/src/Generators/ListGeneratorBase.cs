using System.Collections;
using System.Collections.Generic;
using ZalriLio.SQLDataGenerator.Engine.Generators.Support;

namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    /// <summary>
    /// Base of generators that pick their values from a list: unique ones give each item once in a
    /// random order, the others draw items at random without end. An empty list gives nothing.
    /// </summary>
    public abstract class ListGeneratorBase<T> : GeneratorBase, IUniqueableGenerator
    {
        protected ListGeneratorBase(GeneratorParameters parameters) : base(parameters)
        {
            if (m_Parameters != null)
            {
                Unique = m_Parameters.Unique;
            }
        }

        public bool Unique { get; set; }

        protected abstract IList<T> GetList();

        public override IEnumerator GetNonNullEnumerator(GenerationSession session)
        {
            IList<T> list = GetList();
            IEnumerable<int> indexes = Unique
                ? RandomSequence.UniqueValues(list.Count, m_Seed)
                : RandomSequence.RandomValues(list.Count, m_Seed);
            foreach (int index in indexes)
            {
                yield return list[index];
            }
        }
    }
}
