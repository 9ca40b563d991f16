/*
 * Fills in and returns a Differences instance; a cancellable subscriber is passed alongside.
 */
namespace ZalriLio.DalbeBex.Engine.DatabaseCollaborators
{
    using ZalriLio.Legacy.ProgressTasks;

    internal interface IDatabaseObjectsComparison
    {
        Differences PopulateDifferences(Differences differences, ICancellable subscriber);
    }
}
