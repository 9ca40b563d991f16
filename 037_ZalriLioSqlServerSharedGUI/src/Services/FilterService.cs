using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Interfaces.ErrorService;
using ZalriLio.Compare.CommonUI.Shared.Events;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Filter;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Filtering.View;
using ZalriLio.SqlServer.SharedGUI.Events;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Filtering;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// The one filter the differences are shown through: the engine's NamedFilter, unsaved
    /// ("Custom*") until it is saved to or loaded from a filter file. Every change is copied into
    /// the current project's filter, which its comparison uses, and sends FilterChanged; an
    /// opened project brings its own filter.
    /// </summary>
    internal class FilterService : IFilterService, IListener<MainformProjectChanged>
    {
        /// <summary>The name NamedFilter shows as is for a filter with no file.</summary>
        private const string c_UnsavedFilterName = "Custom*";

        private readonly IApplicationConfiguration m_ApplicationConfiguration;
        private readonly ICurrentProjectService m_CurrentProjectService;
        private readonly IEventAggregator m_EventAggregator;
        private readonly IErrorService m_ErrorService;
        private NamedFilter m_Filter = new NamedFilter(c_UnsavedFilterName, new DifferenceFilter());

        public FilterService(IApplicationConfiguration applicationConfiguration, ICurrentProjectService currentProjectService,
            IEventAggregator eventAggregator, IErrorService errorService)
        {
            m_ApplicationConfiguration = applicationConfiguration;
            m_CurrentProjectService = currentProjectService;
            m_EventAggregator = eventAggregator;
            m_ErrorService = errorService;
        }

        public bool FilteringEnabled => m_ApplicationConfiguration.EnableFilter;

        public IEnumerable<IFilter> Filters => new IFilter[] { new ActiveFilter(this) };

        public string DefaultFilterFileExtension => "scpf";

        public IEnumerable<ObjectType> GetSupportedObjectTypes()
        {
            return Enum.GetValues(typeof(ObjectType)).Cast<ObjectType>().Where(t => t != ObjectType.All && DifferenceFilter.CanBeFiltered(t)).Distinct();
        }

        /// <summary>The rule editor, on a copy of the filter that OK writes back.</summary>
        public void DisplayCustomFilterDialog(ObjectType objectType)
        {
            var filter = m_Filter.Filter.Clone();
            var windowLauncher = ObjectFactory.Get<IWindowLauncherService>();
            var window = new EditFilterWindow();
            var viewModel = new EditFilterViewModel(objectType, filter.CaseSensitive, filter, new DialogService(windowLauncher, window));
            window.DataContext = viewModel;
            if (windowLauncher.ShowDialog(window, ObjectFactory.Get<IMainFormHandleService>().Handle) != true)
                return;
            viewModel.Update(filter);
            m_Filter.Filter = filter;
            m_Filter.IsDirty = true;
            OnFilterChanged();
        }

        public void UpdateFilter(ObjectType objectType, bool include)
        {
            var filter = m_Filter.Filter;
            var objectTypes = objectType == ObjectType.None ? GetSupportedObjectTypes() : new[] { objectType };
            foreach (var type in objectTypes)
            {
                if (include)
                    filter.SetObjectTypeInclude(type);
                else
                    filter.SetObjectTypeExclude(type);
            }
            m_Filter.Filter = filter;
            m_Filter.IsDirty = true;
            OnFilterChanged();
        }

        public void IncludeExcludeAll(bool include)
        {
            UpdateFilter(ObjectType.None, include);
        }

        public void LoadFilter(string fileName)
        {
            try
            {
                m_Filter = NamedFilter.LoadFromDisk(fileName);
            }
            catch (Exception e)
            {
                m_ErrorService.DisplayError(e, "The filter file " + fileName + " could not be read.");
                return;
            }
            OnFilterChanged();
        }

        public bool SaveFilter()
        {
            if (m_Filter.UnsavedFilter)
                return false;
            SaveFilter(m_Filter.FileName);
            return true;
        }

        /// <summary>An unsaved filter takes the file's name.</summary>
        public void SaveFilter(string fileName)
        {
            if (m_Filter.UnsavedFilter)
                m_Filter.Name = Path.GetFileNameWithoutExtension(fileName);
            if (!m_Filter.SaveToDisk(fileName))
                m_ErrorService.DisplayError("The filter could not be saved to " + fileName + ".");
            OnFilterChanged();
        }

        /// <summary>Deletes the filter's file; an empty unsaved filter takes its place.</summary>
        public void DeleteFilter()
        {
            if (!m_Filter.UnsavedFilter)
                File.Delete(m_Filter.FileName);
            m_Filter = new NamedFilter(c_UnsavedFilterName, new DifferenceFilter());
            OnFilterChanged();
        }

        public void OnNext(MainformProjectChanged message)
        {
            if (m_CurrentProjectService.CurrentProject is SqlServerProject project)
            {
                m_Filter.Filter = project.Project.Filter;
                m_EventAggregator.SendMessage<FilterChanged>();
            }
        }

        private void OnFilterChanged()
        {
            if (m_CurrentProjectService.CurrentProject is SqlServerProject project)
                project.Project.Filter = m_Filter.Filter;
            m_EventAggregator.SendMessage<FilterChanged>();
        }

        /// <summary>The service's filter as the filter pane shows it; it is always the active one.</summary>
        private sealed class ActiveFilter : IFilter
        {
            private readonly FilterService m_Service;
            private readonly NamedFilter m_Filter;

            public ActiveFilter(FilterService service)
            {
                m_Service = service;
                m_Filter = service.m_Filter;
            }

            public string Name => m_Filter.Name;

            public string DisplayName => m_Filter.DisplayName;

            public string Filename => m_Filter.FileName;

            public string ProjectFilename => m_Service.m_CurrentProjectService.CurrentProject?.FileName;

            public bool CanBeSaved => true;

            public bool CanBeEdited => true;

            public bool CanBeDeleted => !m_Filter.UnsavedFilter;

            /// <summary>The rule for all object types, when it has a condition.</summary>
            public bool HasGlobalFilter => m_Filter.Filter.GetFilter(ObjectType.All).Filter != null;

            public string GlobalFilterDescription => m_Filter.Filter.GetFilter(ObjectType.All).Filter?.ToString() ?? "";

            public IEnumerable<IObjectTypeFilter> ObjectTypeFilters =>
                m_Filter.Filter.ObjectFilters.Select(f => (IObjectTypeFilter)new ObjectTypeFilter(f.Key, f.Value)).ToList();

            public bool IsActive
            {
                get => true;
                set { }
            }

            public bool OnSelected() => true;

            public void OnDeselected()
            {
            }

            public void IncludeObjectType(ObjectType objectType) => m_Service.UpdateFilter(objectType, true);

            public void ExcludeObjectType(ObjectType objectType) => m_Service.UpdateFilter(objectType, false);
        }

        /// <summary>A type with rules is Filtered, and its rules' text is the description.</summary>
        private sealed class ObjectTypeFilter : IObjectTypeFilter
        {
            public ObjectTypeFilter(ObjectType objectType, DifferenceFilter.ObjectTypeFilter filter)
            {
                ObjectType = objectType;
                FilterType = filter.Filter != null ? ObjectFilterType.Filtered : filter.Include ? ObjectFilterType.Include : ObjectFilterType.Exclude;
                Description = filter.Filter?.ToString() ?? "";
            }

            public ObjectType ObjectType { get; }

            public ObjectFilterType FilterType { get; }

            public string Description { get; }
        }
    }
}
