using ZalriLio.SQLSourceControl.Engine.Utils.IO;

namespace ZalriLio.Vcs.Common.Common
{
    /// <summary>
    /// Whether a source-control location can be compared: it must hold a scripts folder this product
    /// wrote (written from the callers: the compare dialog hands it to VerifyConnection and
    /// otherwise says the location holds no source-controlled database).
    /// </summary>
    public sealed class CheckCanCreateFromRemote
    {
        private readonly IProjectFileUtils m_ProjectFileUtils;

        public CheckCanCreateFromRemote(IProjectFileUtils projectFileUtils)
        {
            m_ProjectFileUtils = projectFileUtils;
        }

        public bool CanCreateFrom(string scriptsFolder) => m_ProjectFileUtils.IsScriptsFolder(scriptsFolder);
    }
}
