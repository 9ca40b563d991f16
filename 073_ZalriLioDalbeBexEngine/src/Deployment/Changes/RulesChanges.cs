/*
 * Holds rule work in the same shape as the defaults holder: field bindings to unbind and bind, UDT
 * bindings to bind and unbind, and rule objects to create and drop, all built with one
 * caseSensitive flag.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class RulesChanges
    {
        public FieldBindings FieldRulesToUnbind { get; private set; }
        public FieldBindings FieldRulesToBind { get; private set; }
        public UDTBindings UDTRulesToBind { get; private set; }
        public UDTBindings UDTRulesToUnbind { get; private set; }
        public Rules RulesToCreate { get; private set; }
        public Rules RulesToDrop { get; private set; }

        
        /// <summary>
        /// Each collection starts empty, and only this constructor assigns them.
        /// </summary>
        public RulesChanges(bool caseSensitive)
        {
            FieldRulesToUnbind = new FieldBindings(caseSensitive);
            FieldRulesToBind = new FieldBindings(caseSensitive);
            UDTRulesToBind = new UDTBindings(caseSensitive);
            UDTRulesToUnbind = new UDTBindings(caseSensitive);

            RulesToCreate = new Rules(caseSensitive);
            RulesToDrop = new Rules(caseSensitive);
        }
    }
}
