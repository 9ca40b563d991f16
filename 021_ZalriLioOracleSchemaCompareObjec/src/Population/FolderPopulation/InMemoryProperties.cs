/*
 * Mutable IInMemory holder with a settable on/off flag and four enum settings: compression,
 * priority, distribution and duplication. The static Default instance has the flag off and each
 * enum at its Default member.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
	internal class InMemoryProperties : IInMemory
    {
        /// <summary>
        /// Default is one shared instance with settable properties, so setting a property on it is
        /// seen by every holder of Default.
        /// </summary>
        public static InMemoryProperties Default = new InMemoryProperties
        {
            InMemory = false,
            InMemoryDistribute = InMemoryDistribute.Default,
            InMemoryDuplicate = InMemoryDuplicate.Default,
            InMemoryMemCompress = InMemoryMemCompress.Default,
            InMemoryPriority = InMemoryPriority.Default
        };

        public bool InMemory { get; set; }
        public Interfaces.Enums.InMemoryMemCompress InMemoryMemCompress { get; set; }
        public Interfaces.Enums.InMemoryPriority InMemoryPriority { get; set; }
        public Interfaces.Enums.InMemoryDistribute InMemoryDistribute { get; set; }
        public Interfaces.Enums.InMemoryDuplicate InMemoryDuplicate { get; set; }
    }
}
