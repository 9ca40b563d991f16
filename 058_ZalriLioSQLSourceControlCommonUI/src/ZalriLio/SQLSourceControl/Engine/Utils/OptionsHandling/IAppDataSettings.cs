namespace ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling
{
    /// <summary>
    /// Where the product keeps its per-user settings (written from the callers: the host binds one
    /// made by AppDataSettings.ForProduct, and Options.Load is handed it).
    /// </summary>
    public interface IAppDataSettings
    {
        /// <summary>
        /// The product's folder under the company's application-data folder.
        /// </summary>
        string Folder { get; }
    }
}
