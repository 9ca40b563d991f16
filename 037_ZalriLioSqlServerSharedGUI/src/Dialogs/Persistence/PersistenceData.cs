using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.ViewModels.Mappings;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Mappings;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Persistence
{
    /// <summary>
    /// What the project configuration window keeps between its tabs and its openings: the project
    /// being edited and the last mappings input.
    /// </summary>
    public class PersistenceData
    {
        public IProject Project { get; set; }

        public CachedValue<MappingsInput> FormMappingsCache { get; set; }
    }
}
