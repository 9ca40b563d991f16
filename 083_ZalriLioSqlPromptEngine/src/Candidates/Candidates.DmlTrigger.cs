/*
 * Wraps a SQLDOM trigger as a candidate owned by a view or table. The base class receives both
 * objects, and the Trigger property casts the stored wrapped object back.
 */
using Trigger = ZalriLio.DalbeBex.Engine.Trigger;
using ViewTableSuperClass = ZalriLio.DalbeBex.Engine.ViewTableSuperClass;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    #region TriggerCandidate

    /// <summary>
    /// models a view-specific DML trigger
    /// </summary>
    public class DmlTriggerCandidate : Candidates.ViewTableOwnedCandidate
    {
        #region Constructor and properties

        internal DmlTriggerCandidate(ViewTableSuperClass owningViewTable, Trigger trigger)
            : base(owningViewTable, trigger)
        {
            // This check runs only after the base constructor has already been given the trigger.
            if (trigger == null)
                throw new System.ArgumentNullException("trigger");
        }

        /// <summary>
        /// retreives the wrapped SQLDOM model trigger object
        /// </summary>
        public Trigger Trigger
        {
            // Yields null if the wrapped object is not a Trigger.
            get { return Wrapped as Trigger; }
        }

        #endregion
    }

    #endregion
}
