using ZalriLio.SQLDataCompare.Engine;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// What a data-compare project adds (074's controller and command line read them): the data
    /// comparison's mapping, comparison and SQL options, and which kinds of rows a session keeps.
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
    }
}
