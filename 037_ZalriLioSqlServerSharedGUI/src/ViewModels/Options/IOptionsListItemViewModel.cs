namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Options
{
    /// <summary>An entry of the options list: a category heading or an option.</summary>
    public interface IOptionsListItemViewModel
    {
    }
}
