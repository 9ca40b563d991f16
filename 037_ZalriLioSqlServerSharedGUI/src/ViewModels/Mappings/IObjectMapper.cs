/*
 * Describes a view model for mapping one kind of object. It has collection views of mapped and
 * unmapped objects, messages for the two grids, error details, pending and progress state,
 * singular and plural object names, and commands to map, unmap and restore defaults. SearchText is
 * settable, and PopulateFromInput asynchronously fills the model from a mappings input.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using ZalriLio.Compare.CommonUI.Shared.Services.Progress;
using ZalriLio.Compare.CommonUI.Shared.ViewModels.Mappings;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Error.ViewModel;
using ZalriLio.Honeycomb.Wpf;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Mappings
{
    public interface IObjectMapper<TMappedObject, TUnmappedObject> : INotifyPropertyChanged
    {
        ICollectionView MappedObjects { get; }
        ICollectionView UnmappedObjects { get; }
        
        string TopGridMessage { get; }
        string BottomGridMessage { get; }

        MessageBoxViewModel ErrorDetails { get; }

        bool MappingsPending { get; }
        string ProgressMessage { get;  }

        string SingleObjectName { get; }
        string MultipleObjectName { get; }

        RelayCommand MapCommand { get; }
        RelayCommand UnmapCommand { get; }
        RelayCommand RestoreDefaultsCommand { get; }

        string SearchText { get; set; }

        Task PopulateFromInput(MappingsInput mappingsInput);
    }
}
