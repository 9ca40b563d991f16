namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The template subpartitions of a subpartitioned table. SubpartitionCount is the number of
    /// subpartitions each partition inherits, which the table defines even when it names no
    /// template subpartitions.
    /// </summary>
    public class SubpartitionTemplateCollection : OrderedKeyedCollection<ISubpartition>, ISubpartitionTemplateCollection
    {
        private readonly int m_SubpartitionCount;

        internal SubpartitionTemplateCollection(int subpartitionCount)
            : base(subpartitionCount)
        {
            m_SubpartitionCount = subpartitionCount;
        }

        public int SubpartitionCount
        {
            get { return m_SubpartitionCount; }
        }

        public override string GetKey(ISubpartition item)
        {
            return item.Name;
        }
    }
}
