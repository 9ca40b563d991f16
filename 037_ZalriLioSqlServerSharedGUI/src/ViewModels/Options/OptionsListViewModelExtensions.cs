/*
 * Finds an option view model by exact title among mixed options-list items.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Options
{
    public static class OptionsListViewModelExtensions
    {
        public static OptionViewModel WithTitle(this IEnumerable<IOptionsListItemViewModel> options, string title)
        {
            // Items that are not OptionViewModel are filtered out. Returns null when no title
            // matches and throws when two or more options share the title.
            return options.OfType<OptionViewModel>().SingleOrDefault(x => x.Title == title);
        }
    }
}
