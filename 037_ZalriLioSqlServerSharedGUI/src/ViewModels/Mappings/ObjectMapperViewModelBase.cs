/*
 * Keeps two filterable lists for a mapping screen, one of mapped objects and one of unmapped
 * objects, and lets the user move items between them. PopulateFromInput decides whether to
 * invalidate the mapping service's cache and resolves the input through the persisted cache. It
 * then starts the service task, blanks both lists, and on completion sets the error state and
 * passes the result to the subclass's PopulateFromResult. Map and Unmap edit the backing
 * ObservableCollections directly and use subclass hooks to build the replacement objects. The
 * search text drives the filters of both collection views. The empty-grid messages are recomputed
 * by raising PropertyChanged whenever the search, error, pending or data-source state changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using ZalriLio.Compare.CommonUI.Shared.Services.Progress;
using ZalriLio.Compare.CommonUI.Shared.Services.ViewModels.Mappings;
using ZalriLio.Compare.CommonUI.Shared.ViewModels.Mappings;
using ZalriLio.Honeycomb.Wpf;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Error.ViewModel;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Persistence;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.Mappings;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection;
using SmartExceptionsUI;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Mappings
{
    /// <summary>
    /// TUnmappedObject must expose HasSource and HasTarget through IHasSourceTarget, which Unmap
    /// uses to choose the freed pair to select.
    /// </summary>
    public abstract class ObjectMapperViewModelBase<TMappedObject, TUnmappedObject>
        : IObjectMapper<TMappedObject, TUnmappedObject>, INotifyPropertyChanged
        where TMappedObject : class
        where TUnmappedObject : class, IHasSourceTarget
    {
        public abstract string SingleObjectName { get; }
        /// <summary>
        /// Plural name used in the search label and in the empty-grid messages, so "owners" gives
        /// the label "_Find owners".
        /// </summary>
        public abstract string MultipleObjectName { get; }
        protected readonly IMessageBoxPresenterService ErrorPresenter;
        protected readonly ShowWindowViewModel m_ShowWindowViewModel;
        /// <summary>
        /// Backing store behind the MappedObjects view; subclasses replace its contents in
        /// PopulateFromResult, and Map and Unmap add or remove single items.
        /// </summary>
        protected readonly ObservableCollection<TMappedObject> m_MappedObjects = new ObservableCollection<TMappedObject>();
        protected readonly IMappingsService MappingsService;
        protected readonly ObservableCollection<TUnmappedObject> m_UnmappedObjects = new ObservableCollection<TUnmappedObject>();
        protected readonly PersistenceData m_PersistenceData;

        private MessageBoxViewModel m_ErrorDetails;
        private Task<MappingsResult> m_MappingsTask;
        /// <summary>
        /// Starts as true, so RestoreDefaults stays disabled and the empty-grid messages stay
        /// hidden until a population starts.
        /// </summary>
        private bool m_NoValidDataSource = true;
        private string m_ProgressMessage;
        private string m_SearchText;
        private List<TMappedObject> m_SelectedMappedObjects;
        /// <summary>
        /// Holds the unmapped source item as Item1 and the unmapped target item as Item2, the same
        /// shape that MapCommand expects.
        /// </summary>
        private Tuple<object, object> m_SelectedUnmappedObject;

        protected ObjectMapperViewModelBase(
            ShowWindowViewModel showWindowViewModel,
            IMappingsService mappingsService,
            IMessageBoxPresenterService errorPresenter,
            PersistenceData persistenceData)
        {
            m_ShowWindowViewModel = showWindowViewModel;
            MappingsService = mappingsService;
            ErrorPresenter = errorPresenter;

            // A null argument gets a new persistence object with an empty input cache; a supplied
            // object keeps its data but gets a cache if it has none, so the GetOrUpdate calls
            // below always have a cache to use.
            if (persistenceData == null)
            {
                m_PersistenceData = new PersistenceData {FormMappingsCache = new CachedValue<MappingsInput>()};
            }
            else
            {
                //As the calling code might have earlier versions of the persistence data passed in
                persistenceData.FormMappingsCache = persistenceData.FormMappingsCache ?? new CachedValue<MappingsInput>();
                m_PersistenceData = persistenceData;
            }

            // The grids bind to the default views, so filtering and Refresh change only what is
            // shown and leave the backing collections untouched.
            MappedObjects = CollectionViewSource.GetDefaultView(m_MappedObjects);
            UnmappedObjects = CollectionViewSource.GetDefaultView(m_UnmappedObjects);
            MappedObjects.Filter = FilterMappedObjects;
            UnmappedObjects.Filter = FilterUnmappedObjects;

            // Setting this through the property also raises notifications for both grid messages.
            ErrorDetails = errorPresenter.NoError;

            // The bottom message depends on UnmappedObjects.IsEmpty, so every add, remove or
            // replace on the unmapped collection raises it again.
            m_UnmappedObjects.CollectionChanged += (o, e) => OnPropertyChanged(nameof(BottomGridMessage));

            // Map expects a Tuple of a source and a target as its parameter, while Unmap expects
            // an IList of mapped objects.
            MapCommand = new RelayCommand(ExecMapCommand, CanExecuteMapCommand);
            UnmapCommand = new RelayCommand(ExecUnmapCommand, CanExecuteUnmapCommand);
            RestoreDefaultsCommand = new RelayCommand(ExecRestoreDefaultsCommand, CanExecRestoreDefaultsCommand);
        }

        public string SearchLabel => "_Find " + MultipleObjectName;

        public bool NoValidDataSource
        {
            get => m_NoValidDataSource;
            set
            {
                if (value == m_NoValidDataSource)
                    return;

                m_NoValidDataSource = value;
                OnPropertyChanged(nameof(NoValidDataSource));
                // Both grid messages return null while this is true, so they must be raised again
                // whenever it changes.
                OnPropertyChanged(nameof(TopGridMessage));
                OnPropertyChanged(nameof(BottomGridMessage));
            }
        }

        public List<TMappedObject> SelectedMappedObjects
        {
            get => m_SelectedMappedObjects;
            set
            {
                // The list is compared by reference, so a new list with the same items still
                // notifies; Map always assigns a new list and so always raises the event.
                if (value == m_SelectedMappedObjects)
                    return;

                m_SelectedMappedObjects = value;
                OnPropertyChanged(nameof(SelectedMappedObjects));
            }
        }

        public Tuple<object, object> SelectedUnmappedObjects
        {
            get => m_SelectedUnmappedObject;
            set
            {
                // Tuple.Equals compares both items, so a new tuple holding the same pair raises no
                // notification.
                if (Equals(value, m_SelectedUnmappedObject))
                    return;

                m_SelectedUnmappedObject = value;
                OnPropertyChanged(nameof(SelectedUnmappedObjects));
            }
        }

        public ICollectionView MappedObjects { get; }

        public ICollectionView UnmappedObjects { get; }

        public string TopGridMessage => GetTopGridMessage();

        public string BottomGridMessage => GetBottomGridMessage();

        //If mappings are pending, correct mapping/unmapping are not known. Allowing mapping operations when this is true would be bad.

        public bool MappingsPending => m_MappingsTask.IsRunning();

        public RelayCommand MapCommand { get; }

        public RelayCommand UnmapCommand { get; }

        public RelayCommand RestoreDefaultsCommand { get; }

        public string ProgressMessage
        {
            get => m_ProgressMessage;
            set
            {
                // Notifies on every assignment, even when the text is unchanged, because progress
                // reports arrive repeatedly.
                m_ProgressMessage = value;
                OnPropertyChanged(nameof(ProgressMessage));
            }
        }

        public MessageBoxViewModel ErrorDetails
        {
            get => m_ErrorDetails;
            set
            {
                m_ErrorDetails = value;
                OnPropertyChanged(nameof(ErrorDetails));
                // The grid messages are hidden while an error has a FriendlyMessage, so they must
                // follow every change of error.
                OnPropertyChanged(nameof(TopGridMessage));
                OnPropertyChanged(nameof(BottomGridMessage));
            }
        }

        public string SearchText
        {
            get => m_SearchText;
            set
            {
                if (value == m_SearchText)
                    return;

                m_SearchText = value;
                OnPropertyChanged(nameof(SearchText));

                //Notify the view that the available objects have changed
                MappedObjects.Refresh();
                UnmappedObjects.Refresh();

                // The messages depend on the filtered IsEmpty and on whether a search is active,
                // so they are raised only after both views have been refreshed.
                OnPropertyChanged(nameof(TopGridMessage));
                OnPropertyChanged(nameof(BottomGridMessage));
            }
        }

        /// <summary>
        /// Performs a normal population that neither restores defaults nor skips the service
        /// refresh; exceptions are reported here instead of reaching the caller.
        /// </summary>
        public virtual async Task PopulateFromInput(MappingsInput mappingsInput)
        {
            try
            {
                await PopulateFromInput(mappingsInput, false, false);
            }
            catch (Exception ex)
            {
                ExceptionReporting.Report(ex);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Clears the service cache every time, then repopulates with a null input, which the
        /// overload replaces with the value from the persisted cache.
        /// </summary>
        public async Task RefreshMappings()
        {
            try
            {
                MappingsService.InvalidateCache();
                await PopulateFromInput(null, false, false);
            }
            catch (Exception ex)
            {
                ExceptionReporting.Report(ex);
            }
        }

        public void UpdateMappingInput(MappingsInput input)
        {
            //the cached value from the previous comparison needs to be updated with newer options if present
            m_PersistenceData.FormMappingsCache.GetOrUpdate(input);
        }

        protected virtual void AfterMap(TMappedObject mappedObject)
        {
            //Child types will have their own implementation
        }

        protected virtual void AfterUnmap(IEnumerable<TUnmappedObject> unmappedObjects)
        {
            //Child types will have their own implementation
        }

        /// <summary>
        /// Steps in order: decide on cache invalidation, resolve the input through the persisted
        /// cache, start the service task, reset the error and the grids, await, then apply errors
        /// and the result; redrawOnly skips invalidation and tells the service not to refresh
        /// contents.
        /// </summary>
        protected async Task PopulateFromInput(MappingsInput mappingsInput, bool restoreDefaults, bool redrawOnly = false)
        {
            // Progress callbacks are moved to the UI thread before they set ProgressMessage; for
            // example, a report with Message "Reading" and Percent 40 shows "Reading 40%".
            var progress = new RunOnUiThreadProgress<PercentDone>(new DelegateProgress<PercentDone>(
                p => ProgressMessage = $"{p.Message} {p.Percent}%")
            );

            if (!redrawOnly)
            {
                // For a non-data comparison the cache is always invalidated; for a data comparison
                // only when the input is null, when the cache returns null, or when the cached
                // input reports a database change.
                if (!MappingsService.IsDataComparison)
                {
                    MappingsService.InvalidateCache();
                }
                //do a strong equality check between the mapping inputs
                //or if the current mappingsInput value is null or it has changed
                else if (mappingsInput == null || m_PersistenceData.FormMappingsCache.GetOrUpdate(null) == null || m_PersistenceData.FormMappingsCache.GetOrUpdate(null).DatabaseChanged(mappingsInput))
                {
                    //it is important to Invalidate the cache and start a new Mapping Task.
                    //However, we do not want to lose any persisted information. Therefore we need to invalidate the cache first,
                    //and then update mappingsInput with the actual populated source and targets
                    MappingsService.InvalidateCache();
                }
            }

            // From here on, mappingsInput is whatever GetOrUpdate returns, so a null argument is
            // replaced with the cached input.
            mappingsInput = m_PersistenceData.FormMappingsCache.GetOrUpdate(mappingsInput);

            //Start a new mapping task.
            m_MappingsTask = MappingsService.GetMappingsState(
                mappingsInput,
                restoreDefaults,
                progress,
                CancellationToken.None,
                refreshContents: !redrawOnly);

            // Clearing the error and marking the sources as valid before the await lets the grids
            // show the pending state instead of a stale error.
            ErrorDetails = ErrorPresenter.NoError;
            NoValidDataSource = false;

            //If there is anything bound to the mapping objects, it should be blanked now.
            //Otherwise it might reflect the objects that existed prior to the databases changing,
            //which appears to be a bug in mappings, but really it is just a terrible user experience.
            PopulateFromResult(MappingsResult.EmptyMappingsResult());

            // Raised after m_MappingsTask has been assigned, so MappingsPending reads the new task
            // and commands query CanExecute again.
            MappingsPendingChanged();

            // There is no ConfigureAwait here, so under a UI synchronization context the property
            // updates below resume on that context.
            var mappingsResult = await m_MappingsTask;

            // The error is rebuilt from the result: an exception becomes the shown error, and a
            // result with no data sources selected replaces it with an advisory and sets
            // NoValidDataSource.
            ErrorDetails = ErrorPresenter.NoError;
            if (mappingsResult.Exception != null)
                ErrorDetails = ErrorPresenter.GetErrorDetails(mappingsResult.Exception);
            if (!mappingsResult.DataSourcesSelected)
            {
                NoValidDataSource = true;
                ErrorDetails = NoDataSourcesSelectedErrorDetails();
            }

            PopulateFromResult(mappingsResult);

            // Raised again now that the task has finished, so the pending state, the messages and
            // the commands update.
            MappingsPendingChanged();
        }

        public abstract Task RestoreDefaults();
        protected abstract bool IsMatch(TMappedObject mappedObject, string searchText);
        protected abstract bool IsMatch(TUnmappedObject mappedObject, string searchText);
        /// <summary>
        /// Builds the mapped item from the chosen pair; Map has already removed both items from the
        /// unmapped list before calling this.
        /// </summary>
        protected abstract TMappedObject GetMappedObject(TUnmappedObject source, TUnmappedObject target);
        /// <summary>
        /// Returns the unmapped items that the mapped object splits into; Unmap adds all of them
        /// back to the unmapped list.
        /// </summary>
        protected abstract IEnumerable<TUnmappedObject> GetUnmappedObjects(TMappedObject mappedObject);
        /// <summary>
        /// Replaces both backing collections; it is also called with an empty result to blank the
        /// grids while a task runs.
        /// </summary>
        protected abstract void PopulateFromResult(MappingsResult mappingsResult);

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns a message only when the filtered mapped list is empty and nothing else explains
        /// it: no friendly error, no pending task and a valid data source; otherwise it returns
        /// null.
        /// </summary>
        private string GetTopGridMessage()
        {
            if (MappedObjects.IsEmpty &&
                string.IsNullOrEmpty(ErrorDetails?.FriendlyMessage) &&
                !MappingsPending &&
                !m_NoValidDataSource)
            {
                // The wording depends on whether a search is active, because the filtered view can
                // be empty only because of the search.
                if (string.IsNullOrWhiteSpace(SearchText))
                    return "There are no mapped " + MultipleObjectName + " in these data sources";

                return "There are no mapped " + MultipleObjectName + " matching your search criteria";
            }

            return null;
        }

        private string GetBottomGridMessage()
        {
            if (UnmappedObjects.IsEmpty &&
                string.IsNullOrEmpty(ErrorDetails?.FriendlyMessage) &&
                !MappingsPending &&
                !m_NoValidDataSource)
            {
                if (string.IsNullOrWhiteSpace(SearchText))
                    return "There are no unmapped " + MultipleObjectName + " in these data sources";

                return "There are no unmapped " + MultipleObjectName + " matching your search criteria";
            }

            return null;
        }

        /// <summary>
        /// A blank or whitespace search shows every item; while a search is active, items that are
        /// not TMappedObject are hidden.
        /// </summary>
        private bool FilterMappedObjects(object obj)
        {
            if (string.IsNullOrWhiteSpace(SearchText))
                return true;

            if (obj is TMappedObject mappedObject)
                return IsMatch(mappedObject, SearchText);

            return false;
        }

        /// <summary>
        /// Same rule as the mapped filter, applied to unmapped items through the subclass's IsMatch
        /// overload.
        /// </summary>
        private bool FilterUnmappedObjects(object obj)
        {
            if (string.IsNullOrWhiteSpace(SearchText))
                return true;

            if (obj is TUnmappedObject mappedObject)
                return IsMatch(mappedObject, SearchText);

            return false;
        }

        /// <summary>
        /// Does nothing unless the parameter is a Tuple of two TUnmappedObject items, even when
        /// CanExecute allowed it because both items were non-null.
        /// </summary>
        private void ExecMapCommand(object obj)
        {
            if (obj is Tuple<object, object> tuple)
            {
                if (tuple.Item1 is TUnmappedObject source && tuple.Item2 is TUnmappedObject target)
                    Map(source, target);
            }
        }

        private bool CanExecuteMapCommand(object obj)
        {
            return obj is Tuple<object, object> tuple && tuple.Item1 != null && tuple.Item2 != null;
        }

        private void ExecUnmapCommand(object arg)
        {
            // The parameter must be an IList whose items are all TMappedObject, or the casts
            // throw; the items are copied with ToList before the loop so that Unmap's changes to
            // the collections cannot disturb the enumeration.
            var mappedObjects = (System.Collections.IList) arg;

            if (mappedObjects == null)
                return;

            foreach (var mappedObject in mappedObjects.Cast<TMappedObject>().ToList())
                Unmap(mappedObject);
        }

        private bool CanExecuteUnmapCommand(object obj)
        {
            // Any non-null parameter enables the command, including an empty list, which then
            // unmaps nothing.
            return obj != null;
        }

        /// <summary>
        /// Nothing awaits an async void command handler, so failures from RestoreDefaults are
        /// caught and reported here.
        /// </summary>
        private async void ExecRestoreDefaultsCommand(object obj)
        {
            try
            {
                await RestoreDefaults();
            }
            catch (Exception ex)
            {
                ExceptionReporting.Report(ex);
            }
        }

        private bool CanExecRestoreDefaultsCommand(object obj)
        {
            return !NoValidDataSource;
        }

        /// <summary>
        /// Removes both sides from the unmapped list; a missing item is simply not removed. It then
        /// adds the new mapped object and makes it the only selection before the subclass hook
        /// runs.
        /// </summary>
        private void Map(TUnmappedObject source, TUnmappedObject target)
        {
            m_UnmappedObjects.Remove(source);
            m_UnmappedObjects.Remove(target);

            var mappedObject = GetMappedObject(source, target);
            m_MappedObjects.Add(mappedObject);

            SelectedMappedObjects = new List<TMappedObject>
            {
                mappedObject
            };

            AfterMap(mappedObject);
        }

        /// <summary>
        /// The selection changes only when the returned items include one with a source and one
        /// with a target; AfterUnmap receives the full list either way.
        /// </summary>
        private void Unmap(TMappedObject mappedObject)
        {
            m_MappedObjects.Remove(mappedObject);
            var unmapped = GetUnmappedObjects(mappedObject).ToList();
            m_UnmappedObjects.AddRange(unmapped);

            //Get the newly unmapped items (one source, one target) and mark them as selected

            var sourceUnmappedObject = unmapped.FirstOrDefault(si => si.HasSource);
            var targetUnmappedObject = unmapped.FirstOrDefault(si => si.HasTarget);

            if (sourceUnmappedObject != null && targetUnmappedObject != null)
            {
                SelectedUnmappedObjects = new Tuple<object, object>(sourceUnmappedObject, targetUnmappedObject);
            }

            AfterUnmap(unmapped);
        }

        private void MappingsPendingChanged()
        {
            OnPropertyChanged(nameof(MappingsPending));
            OnPropertyChanged(nameof(TopGridMessage));
            OnPropertyChanged(nameof(BottomGridMessage));

            // Asks WPF to query CanExecute again for commands whose availability depends on
            // MappingsPending.
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// An advisory that has no details button and whose action does nothing; the friendly
        /// message hides both grid messages.
        /// </summary>
        private MessageBoxViewModel NoDataSourcesSelectedErrorDetails()
        {
            return new MessageBoxViewModel(() => { })
            {
                FriendlyMessage = "No data sources selected",
                HasDetailsButton = false,
                ErrorType = ConnectionControl.Models.ErrorType.Advisory
            };
        }
    }
}
