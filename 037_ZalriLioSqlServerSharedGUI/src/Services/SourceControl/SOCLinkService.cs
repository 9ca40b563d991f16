using System.Collections.Generic;
using System.Linq;
using ZalriLio.Compare.CommonUI.Shared.Services.SOC;
using ZalriLio.DalbeBex.Engine.Migrations;
using ZalriLio.SqlSourceControl.Client;

namespace ZalriLio.SqlServer.SharedGUI.Services.SourceControl
{
    /// <summary>
    /// Builds the link to the source-control add-in through its client. The client here reports the
    /// add-in installed with no database linked to a repository.
    /// </summary>
    public class SOCLinkBuilderService : ISOCLinkBuilderService
    {
        public SOCLinkBuildResult BuildSOCLink()
        {
            return new SOCLinkBuildResult(true, new SOCLinkService(), null);
        }
    }

    /// <summary>
    /// The add-in's linked databases; browsing for a repository and its history are the add-in's
    /// own windows, which its client doesn't offer here.
    /// </summary>
    public class SOCLinkService : ISOCLinkService
    {
        public IEnumerable<SOCLinkedDatabase> GetLinkedDatabaseList()
        {
            return SqlSourceControlLinks.GetLinkedDatabases().Select(x => new SOCLinkedDatabase(x));
        }

        public bool SupportsHistory(string scriptsXml) => false;

        public SOCRevision ShowHistory(ScriptsFolderLocation scriptsFolder, SOCRevision currentRevision) => null;

        public SOCRepo BrowseForRepo() => null;

        /// <summary>A linked database's scripts location, found by its XML; any other XML keeps itself as its description.</summary>
        public ScriptsFolderLocation ParseLocationXmlFragment(string xml)
        {
            var linked = SqlSourceControlLinks.GetLinkedDatabases().FirstOrDefault(x => x.ScriptsLocation.Xml == xml);
            return new ScriptsFolderLocation(xml, linked?.ScriptsLocation.Description ?? xml);
        }

        public MigrationsV1FolderLocation ParseMigrationsV1LocationXmlFragment(string xml)
        {
            return new MigrationsV1FolderLocation(xml);
        }
    }
}
