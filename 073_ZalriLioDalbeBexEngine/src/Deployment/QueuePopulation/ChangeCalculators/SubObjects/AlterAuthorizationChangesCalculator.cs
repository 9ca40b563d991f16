/*
 * Queues an ALTER AUTHORIZATION for a schema object when the source object's owner differs from
 * the target object's owner, or when the object is missing from the target but has an
 * authorization. The target, which may be null, is stored under the source object so later steps
 * can look it up.
 */
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model.Interfaces;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects
{
    internal class AlterAuthorizationChangesCalculator
    {
        private readonly SchemaObjectAuthorizationsChanges m_SchemaObjectAuthorizationsChanges;
        private readonly Options m_Options;

        public AlterAuthorizationChangesCalculator(SchemaObjectAuthorizationsChanges schemaObjectAuthorizationsChanges, Options options)
        {
            m_SchemaObjectAuthorizationsChanges = schemaObjectAuthorizationsChanges;
            m_Options = options;
        }

        public void ProcessAuthorization(SchemaObjectWithAuthorization obj, SchemaObjectWithAuthorization targetObj)
        {
            if (obj == null || m_Options.AreAnyEnabled(Options.IgnoreSchemaObjectAuthorization))
                return;

            // A new object with no authorization needs no alter.
            if (targetObj == null && string.IsNullOrEmpty(obj.Authorization))
                return;

            // A missing target, or owners that differ under the options' string comparison,
            // triggers the alter. For example, if "dbo" equals "DBO" under these options, no
            // change is queued.
            if (targetObj == null || !Utils.IdenticalStrings(obj.Authorization, targetObj.Authorization, m_Options))
            {
                m_SchemaObjectAuthorizationsChanges.SchemaObjectAuthorizationsToAlter.Add(obj);
                m_SchemaObjectAuthorizationsChanges.SchemaAuthTargets[obj] = targetObj;
            }
        }
    }
}
