using System;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    /// <summary>
    /// For notifying the presentation layer that the generator for a particular field has changed
    /// </summary>
    public class ModifiedGeneratorDataEventArgs: EventArgs
    {
        /// <summary>
        /// Both flags default to false, so receivers treat this as a generator change with no new
        /// mapping and no preview refresh.
        /// </summary>
        public ModifiedGeneratorDataEventArgs(SDGTable table, SDGField field)
            : this(table, field, false, false)
        {

        }

        public ModifiedGeneratorDataEventArgs(SDGTable table, SDGField field, bool mappingChanged, bool updatePreviewTable)
        {
            Table = table;
            Field = field;
            MappingChanged = mappingChanged;
            UpdatePreviewTable = updatePreviewTable;
        }

        /// <summary>
        /// The only settable property, so a receiver can change it after construction.
        /// </summary>
        public bool UpdatePreviewTable { get; set; }

        /// <summary> The table that has had it's generator changed </summary>
        public SDGTable Table { get; }

        /// <summary> The field that has had it's generator changed </summary>
        public SDGField Field { get; }

        public bool MappingChanged { get; }
    }
}
