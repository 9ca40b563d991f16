/*
 * One Rebuild call taking differences, options and the target database; it returns nothing.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.Rebuilders
{
    internal interface IRebuilderForMemoryOptimized
    {
        void Rebuild(Differences differences, Options options, Database targetDatabase);
    }
}
