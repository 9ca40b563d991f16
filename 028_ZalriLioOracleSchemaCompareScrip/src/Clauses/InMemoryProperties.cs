/*
 * A settable IInMemory holder used as the parent baseline that scripted in-memory attributes are
 * compared against. Default has InMemory off and every attribute at its Default value, while
 * PartitionIndexStorageDefaults nulls every attribute. Both are single shared instances, so a
 * property set on one is seen by every caller.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

namespace ZalriLio.Oracle.SchemaCompare.Scripters.Clauses
{
    /// <summary>
    /// Generic class to hold the in-memory properties of a Table)
    /// </summary>
    internal class InMemoryProperties : IInMemory
    {
        public static readonly InMemoryProperties Default = new InMemoryProperties();
        public static readonly InMemoryProperties PartitionedIndexStorageDefaults = new InMemoryProperties {InMemory = false, InMemoryMemCompress = null, InMemoryDistribute = null, InMemoryDuplicate = null, InMemoryPriority = null};

        public bool InMemory { get; set; }

        public InMemoryMemCompress InMemoryMemCompress { get; set; } = InMemoryMemCompress.Default;

        public InMemoryPriority InMemoryPriority { get; set; } = InMemoryPriority.Default;

        public InMemoryDistribute InMemoryDistribute { get; set; } = InMemoryDistribute.Default;

        public InMemoryDuplicate InMemoryDuplicate { get; set; } = InMemoryDuplicate.Default;
    }
}
