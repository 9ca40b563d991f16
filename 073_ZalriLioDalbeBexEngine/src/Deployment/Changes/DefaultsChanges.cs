/*
 * Gathers default work: field bindings to unbind and bind, UDT bindings to bind and unbind, and
 * default objects to create and drop, all six built with one caseSensitive flag.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class DefaultsChanges
    {
        public FieldBindings FieldDefaultsToUnbind { get; private set; }
        public FieldBindings FieldDefaultsToBind { get; private set; }
        public UDTBindings UDTDefaultsToBind { get; private set; }
        public UDTBindings UDTDefaultsToUnbind { get; private set; }
        public Defaults DefaultsToCreate { get; private set; }
        public Defaults DefaultsToDrop { get;  private set; }

        
        /// <summary>
        /// Each collection starts empty, and because the setters are private, callers can change a
        /// collection's contents but can never swap in a different collection.
        /// </summary>
        public DefaultsChanges(bool caseSensitive)
        {
            FieldDefaultsToUnbind = new FieldBindings(caseSensitive);
            FieldDefaultsToBind = new FieldBindings(caseSensitive);
            UDTDefaultsToUnbind = new UDTBindings(caseSensitive);
            UDTDefaultsToBind = new UDTBindings(caseSensitive);

            DefaultsToCreate = new Defaults(caseSensitive);
            DefaultsToDrop = new Defaults(caseSensitive);
        }
    }
}
