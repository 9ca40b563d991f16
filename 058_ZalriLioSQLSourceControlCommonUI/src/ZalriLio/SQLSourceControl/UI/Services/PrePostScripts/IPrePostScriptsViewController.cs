namespace ZalriLio.SQLSourceControl.UI.Services.PrePostScripts
{
    /// <summary>
    /// The pre- and post-deployment scripts of the bound database, as the pre/post scripts tab
    /// uses them (written from PrePostScriptsViewController, its one implementer).
    /// </summary>
    public interface IPrePostScriptsViewController
    {
        void OpenQueryWindowForPreScript();

        void OpenQueryWindowForPostScript();

        void DeletePreScript();

        void DeletePostScript();

        void ShowPreScriptHistory();

        void ShowPostScriptHistory();

        bool HasHistoryForPreScript();

        bool HasHistoryForPostScript();

        string GetLivePreScriptFilePath();

        string GetLivePostScriptFilePath();
    }
}
