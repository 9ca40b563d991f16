/*
 * Represents a heading row in an options list, carrying the category text as its Name.
 */
namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Options
{
    public class OptionHeadingViewModel : IOptionsListItemViewModel
    {
        public OptionHeadingViewModel(string category)
        {
            Name = category;
        }

        public string Name { get; }
    }
}
