namespace ZalriLio.Honeycomb.Switcher.Interface
{
    /// <summary>
    /// What the product switcher (the menu that opens the current comparison in a partner program)
    /// knows of the running product. The configuration hands one to the switcher's window; nothing
    /// in this tree reads its members, so none are listed.
    /// </summary>
    public interface IProductSwitcher
    {
    }
}
