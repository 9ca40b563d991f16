using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.Compare.CommonUI.Shared.Services
{
    /// <summary>
    /// A filter the differences can be shown through: a saved filter file or the project's own.
    /// It says which object types it includes, excludes or narrows with custom rules, and which
    /// of save, edit and delete it allows.
    /// </summary>
    public interface IFilter
    {
        string Name { get; }

        string DisplayName { get; }

        string Filename { get; }

        string ProjectFilename { get; }

        bool CanBeSaved { get; }

        bool CanBeEdited { get; }

        bool CanBeDeleted { get; }

        /// <summary>True when a rule applies to objects of every type.</summary>
        bool HasGlobalFilter { get; }

        string GlobalFilterDescription { get; }

        IEnumerable<IObjectTypeFilter> ObjectTypeFilters { get; }

        bool IsActive { get; set; }

        /// <summary>Called when the filter is chosen; false keeps the previous filter.</summary>
        bool OnSelected();

        void OnDeselected();

        void IncludeObjectType(ObjectType objectType);

        void ExcludeObjectType(ObjectType objectType);
    }

    /// <summary>How one object type is filtered, with the text of its custom rules.</summary>
    public interface IObjectTypeFilter
    {
        ObjectType ObjectType { get; }

        ObjectFilterType FilterType { get; }

        string Description { get; }
    }
}
