/*
 * Holds field bindings to drop and to create, both sharing the constructor's caseSensitive flag
 * and fixed in place by private setters.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class DRIDefaultsChanges
    {
        public FieldBindings DRIDefaultsToDrop { get; private set; }
        public FieldBindings DRIDefaultsToCreate { get; private set; }


        public DRIDefaultsChanges(bool caseSensitive)
        {
            DRIDefaultsToDrop = new FieldBindings(caseSensitive);
            DRIDefaultsToCreate = new FieldBindings(caseSensitive);
        }
    }
}
