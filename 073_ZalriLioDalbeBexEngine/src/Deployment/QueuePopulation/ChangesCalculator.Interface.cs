namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation
{
    /// <summary>
    /// Calculates what changes must be made to the target so that it matches a supplied sourceObject.
    /// The target, or any child object in the target, must be rebuilt if <paramref name="mustRebuild"/> is set to true.
    /// </summary>
    public interface IChangesCalculator
    {
        /// <summary>
        /// mustRebuild defaults to false; when true the target and its children are rebuilt rather
        /// than altered.
        /// </summary>
        void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool mustRebuild = false);
    }
}
