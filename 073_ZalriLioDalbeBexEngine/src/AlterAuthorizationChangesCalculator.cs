/*
 * Decides whether a schema object's authorization must be altered by comparing its Authorization
 * with the target object's. Any difference, or a missing target while the source has an
 * authorization, adds the source to the shared alter list and maps it to its target, which may be
 * null.
 */
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
namespace ZalriLio.DalbeBex.Engine {
	public class AlterAuthorizationChangesCalculator
	{
		private readonly SchemaObjectAuthorizationsChanges m_SchemaObjectAuthorizationsChanges;

	    public AlterAuthorizationChangesCalculator(SchemaObjectAuthorizationsChanges schemaObjectAuthorizationsChanges)
		{
			m_SchemaObjectAuthorizationsChanges = schemaObjectAuthorizationsChanges;
		}  
      
        public void CompareAlterAuthorization(SchemaObjectWithAuthorization obj, SchemaObjectWithAuthorization targetObj, Options options)
        {
            if (obj == null || options.AreAnyEnabled(Options.IgnoreSchemaObjectAuthorization))
                return;

            // A new object with no authorization needs no alter.
            if (targetObj == null && string.IsNullOrEmpty(obj.Authorization))
                return;

            if (targetObj == null || !Utils.IdenticalStrings(obj.Authorization, targetObj.Authorization, options))
            {
                m_SchemaObjectAuthorizationsChanges.SchemaObjectAuthorizationsToAlter.Add(obj);
                m_SchemaObjectAuthorizationsChanges.SchemaAuthTargets[obj] = targetObj;
            }
        }
	}
}
