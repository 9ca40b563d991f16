/*
 * Tracks objects whose authorization should be altered in a HashSet and pairs such objects in a
 * dictionary; with no case flag, both compare SchemaObjectWithAuthorization by its own equality,
 * and a repeat added to the set is ignored.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class SchemaObjectAuthorizationsChanges
    {
        public HashSet<SchemaObjectWithAuthorization> SchemaObjectAuthorizationsToAlter { get; private set; }
        public Dictionary<SchemaObjectWithAuthorization, SchemaObjectWithAuthorization> SchemaAuthTargets { get; private set; }

        
        public SchemaObjectAuthorizationsChanges()
        {
            SchemaObjectAuthorizationsToAlter = new HashSet<SchemaObjectWithAuthorization>();
            SchemaAuthTargets = new Dictionary<SchemaObjectWithAuthorization, SchemaObjectWithAuthorization>();
        }
    }
}
