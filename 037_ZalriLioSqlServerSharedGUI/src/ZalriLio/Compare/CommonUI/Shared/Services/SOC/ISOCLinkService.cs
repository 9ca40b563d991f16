using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Migrations;
using ZalriLio.SqlSourceControl.Client;

namespace ZalriLio.Compare.CommonUI.Shared.Services.SOC
{
    /// <summary>The link to the source-control add-in: its linked databases, repositories and history.</summary>
    public interface ISOCLinkService
    {
        IEnumerable<SOCLinkedDatabase> GetLinkedDatabaseList();

        bool SupportsHistory(string scriptsXml);

        /// <summary>The revision the user picks from the repository's history; null when cancelled.</summary>
        SOCRevision ShowHistory(ScriptsFolderLocation scriptsFolder, SOCRevision currentRevision);

        /// <summary>The repository the user browses to; null when cancelled.</summary>
        SOCRepo BrowseForRepo();

        ScriptsFolderLocation ParseLocationXmlFragment(string xml);

        MigrationsV1FolderLocation ParseMigrationsV1LocationXmlFragment(string xml);
    }

    /// <summary>One database the add-in has linked to a repository.</summary>
    public class SOCLinkedDatabase
    {
        public SOCLinkedDatabase(SqlSourceControlLinkedDatabase linked)
        {
            Linked = linked;
        }

        public SqlSourceControlLinkedDatabase Linked { get; }
    }

    public interface ISOCLinkBuilderService
    {
        SOCLinkBuildResult BuildSOCLink();
    }

    /// <summary>
    /// Whether the add-in is installed, and either the link to it or why it could not be made
    /// (SOCLink is null unless both went well).
    /// </summary>
    public class SOCLinkBuildResult
    {
        public SOCLinkBuildResult(bool isInstalled, ISOCLinkService socLink, Exception socLinkException)
        {
            IsInstalled = isInstalled;
            SOCLink = socLink;
            SOCLinkException = socLinkException;
        }

        public bool IsInstalled { get; }

        public ISOCLinkService SOCLink { get; }

        public Exception SOCLinkException { get; }
    }
}
