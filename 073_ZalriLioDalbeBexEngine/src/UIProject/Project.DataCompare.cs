using ZalriLio.Legacy.Serialization;
using ZalriLio.SQLDataCompare.Engine;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// What a data-compare project adds (074's controller and command line read them): the data
    /// comparison's mapping, comparison and SQL options, and which kinds of rows a session keeps.
    /// A project file (version 2) holds them beside the schema comparison's settings.
    /// </summary>
    public partial class Project
    {
        private EngineDataCompareOptions _dcOptions = new EngineDataCompareOptions();
        private SessionSettings _sessionSettings = SessionSettings.Default;

        public EngineDataCompareOptions DCOptions
        {
            get { return _dcOptions; }
            set { _dcOptions = value; Dirty = true; }
        }

        /// <summary>The user's table and column choices of a data comparison, replayed in order onto new mappings.</summary>
        public System.Collections.Generic.List<ZalriLio.SQLDataCompare.Engine.SelectTableEvent> DataSelectTableActions { get; } =
            new System.Collections.Generic.List<ZalriLio.SQLDataCompare.Engine.SelectTableEvent>();

        public SessionSettings SessionSettings
        {
            get { return _sessionSettings; }
            set { _sessionSettings = value; Dirty = true; }
        }

        private static void AddDataCompareTypes(ISerializeFormatter formatter)
        {
            formatter.AddType("DataSelectTableActions", typeof(System.Collections.Generic.List<ZalriLio.SQLDataCompare.Engine.SelectTableEvent>));
            formatter.AddType("DataSelectTableEvent", typeof(ZalriLio.SQLDataCompare.Engine.SelectTableEvent));
        }

        private void SerializeDataCompare(ISerializeFormatter formatter)
        {
            formatter.Write("DCMappingOptions", DCOptions.MappingOptions);
            formatter.Write("DCComparisonOptions", DCOptions.ComparisonOptions);
            formatter.Write("DCSqlOptions", DCOptions.SqlOptions);
            formatter.Write("SessionSettings", SessionSettings);
            formatter.Write<ZalriLio.SQLDataCompare.Engine.SelectTableEvent>("DataSelectTableActions", DataSelectTableActions);
        }

        private void DeserializeDataCompare(ISerializeFormatter formatter)
        {
            DCOptions = new EngineDataCompareOptions(
                (ZalriLio.SQLDataCompare.Engine.MappingOptions)formatter.ReadEnum<ZalriLio.SQLDataCompare.Engine.MappingOptions>("DCMappingOptions"),
                (ComparisonOptions)formatter.ReadEnum<ComparisonOptions>("DCComparisonOptions"),
                (SqlOptions)formatter.ReadEnum<SqlOptions>("DCSqlOptions"));
            SessionSettings = (SessionSettings)formatter.ReadEnum<SessionSettings>("SessionSettings");
            DataSelectTableActions.Clear();
            DataSelectTableActions.AddRange(formatter.ReadList<ZalriLio.SQLDataCompare.Engine.SelectTableEvent>("DataSelectTableActions"));
        }
    }
}
