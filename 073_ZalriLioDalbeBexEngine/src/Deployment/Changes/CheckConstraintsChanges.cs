/*
 * Pairs a drop list and a create list of check constraints, both built with the same caseSensitive
 * flag; the private setters keep both references fixed after construction.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class CheckConstraintsChanges
    {
        public CheckConstraints CheckConstraintsToDrop { get; private set; }
        public CheckConstraints CheckConstraintsToCreate { get; private set; }

        public CheckConstraintsChanges(bool caseSensitive)
        {
            CheckConstraintsToDrop = new CheckConstraints(caseSensitive);
            CheckConstraintsToCreate = new CheckConstraints(caseSensitive);
        }
    }
}
