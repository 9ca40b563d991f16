using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.Compare
{
    /// <summary>
    /// The compare engine's differences (073) as the add-in reads them (written from the callers).
    /// </summary>
    public class CompareDifferences : ICompareDifferences
    {
        public CompareDifferences(Differences differences)
        {
            EngineDifferences = differences;
        }

        public Differences EngineDifferences { get; }

        public IEnumerator<ICompareDifference> GetEnumerator() =>
            EngineDifferences.Select(d => (ICompareDifference)new CompareDifference(d)).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private class CompareDifference : ICompareDifference
        {
            private readonly Difference m_Difference;

            public CompareDifference(Difference difference)
            {
                m_Difference = difference;
            }

            public ICompareDatabaseObject ObjectIn1 => CompareDatabaseObject.For(m_Difference.ObjectIn1);

            public ICompareDatabaseObject ObjectIn2 => CompareDatabaseObject.For(m_Difference.ObjectIn2);

            public bool Selected
            {
                get => m_Difference.Selected;
                set => m_Difference.Selected = value;
            }
        }

        private class CompareDatabaseObject : ICompareDatabaseObject
        {
            public static ICompareDatabaseObject For(IDatabaseObject databaseObject) =>
                databaseObject == null ? null : new CompareDatabaseObject { DatabaseObjectId = new DatabaseObjectId(databaseObject.Name, databaseObject.Owner, databaseObject.ObjectType) };

            public DatabaseObjectId DatabaseObjectId { get; private set; }
        }
    }
}
