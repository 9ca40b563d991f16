namespace ZalriLio.SQLSourceControl.UI.Services
{
    /// <summary>
    /// Reads and saves the options that hold for every linked database. The main pane hands it to
    /// its header; its readers (ProductInfoAreaControl's options menu) are out, so no file in the
    /// build calls a member of it (written from the callers).
    /// </summary>
    public interface IGlobalOptionsService
    {
    }
}
