/*
 * Base for database objects that carry an owner: it exposes the owner wrapped in square brackets
 * and keeps the authorization script source in the inherited m_ScriptSources dictionary under a
 * fixed key.
 */
namespace ZalriLio.DalbeBex.Engine
{
    public abstract class DatabaseObjectWithAuthorization : ScriptableDatabaseObject, IHasAuthorization, IDatabaseObject, ZalriLio.Shared.ComparisonInterfaces.TSql.ITSqlObject, ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.ICanExistenceCheck
    {
        private const string c_AuthorisationScriptSourceKey = "AuthorisationScriptSource";

        internal DatabaseObjectWithAuthorization()
        {
        }

        public abstract string AlterAuthorizationClassType { get; }

        public string FullyQualifiedOwner
        {
            get
            {
                return Utils.EncloseInSquareBrackets(this.Owner);
            }
        }

        public ScriptSource ScriptSourceAuthorization
        {
            get
            {
                ScriptSource source;
                // TryGetValue leaves source null when the key is absent, so an object without an
                // authorization source returns null instead of throwing; the setter overwrites any
                // earlier entry.
                this.m_ScriptSources.TryGetValue("AuthorisationScriptSource", out source);
                return source;
            }
            internal set
            {
                this.m_ScriptSources["AuthorisationScriptSource"] = value;
            }
        }
    }
}
