using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.Compare.CommonUI.Shared.Services
{
    /// <summary>
    /// The filters the differences are shown through (see IFilter): the object types ticked in or
    /// out, custom rules per type, and saving, opening and deleting filter files.
    /// </summary>
    public interface IFilterService
    {
        /// <summary>False when the product has no filtering; the filter pane is then never built.</summary>
        bool FilteringEnabled { get; }

        IEnumerable<IFilter> Filters { get; }

        /// <summary>The extension of filter files, without the dot.</summary>
        string DefaultFilterFileExtension { get; }

        IEnumerable<ObjectType> GetSupportedObjectTypes();

        void DisplayCustomFilterDialog(ObjectType objectType);

        /// <summary>ObjectType.None stands for every type.</summary>
        void UpdateFilter(ObjectType objectType, bool include);

        void IncludeExcludeAll(bool include);

        void LoadFilter(string fileName);

        /// <summary>Saves to the filter's own file; false when it has none and a path must be asked for.</summary>
        bool SaveFilter();

        void SaveFilter(string fileName);

        void DeleteFilter();
    }
}
