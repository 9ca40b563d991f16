using ZalriLio.SQLSourceControl.Engine.Model.Vcs;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase
{
    /// <summary>
    /// Opens the schema comparison tool on a project comparing source control with a database or
    /// with another revision; false when the tool could not be launched.
    /// </summary>
    public interface IProjectFile
    {
        bool LaunchSourceControlToDatabaseProject(string serverName, string databaseName, SourceControlRevision revision);

        bool LaunchSourceControlToSourceControlProject(string serverAndInstanceName, string databaseName, SourceControlRevision sourceRevision, SourceControlRevision targetRevision);
    }
}
