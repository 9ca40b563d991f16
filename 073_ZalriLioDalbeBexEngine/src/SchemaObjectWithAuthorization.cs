using System;
using ZalriLio.Shared.ComparisonInterfaces.TSql;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using System.Text;

namespace ZalriLio.DalbeBex.Engine
{
	/// <summary>
	/// 	Information about a schema object with owner authorization.
	/// </summary>
	public abstract class SchemaObjectWithAuthorization : SchemaObject, IHasPermissions, IHasAuthorization
	{
		/// <summary>
		/// Holds the interned owner name; null or empty means the object keeps its default owner
		/// and no ALTER AUTHORIZATION is emitted unless a default is requested.
		/// </summary>
		private string m_Authorization;

		internal SchemaObjectWithAuthorization()
		{
		}

		/// <summary>
		/// 	Get or set authorization for the object.
		/// </summary>
		/// <value>
		/// 	Authorization for the object.
		/// </value>
		/// <remarks>
		/// 	Returns null if there is no authorization beyond the object default.
		/// </remarks>
		public string Authorization
		{
			get { return m_Authorization; }
			internal set { m_Authorization = Utils.Intern(value); }
		}

		/// <summary>
		/// The permissions this schema object has on the database
		/// </summary>
		public Permissions Permissions { get; protected internal set; }

		/// <summary>
		/// ScriptSource of the AUTHORIZATION ON ... TO ...
		/// </summary>
		public ScriptSource ScriptSourceAuthorization { get; internal set; }

		internal bool AuthorizationEquals(SchemaObjectWithAuthorization target, Options options)
		{
			return Utils.IdenticalStrings(Authorization, target.Authorization, options);
		}

		internal void GetAlterAuthSql(ISqlSectionBuilder sqlBuilder, Options options)
		{
			// Skips the statement entirely when the option to ignore schema object authorization
			// is set, so ownership differences never reach the deployment script.
			if (!options.AreAllEnabled(Options.IgnoreSchemaObjectAuthorization))
			{
				GetAlterAuthSql(sqlBuilder, options, false);
			}
		}

		internal void GetAlterAuthSql(ISqlSectionBuilder sqlBuilder, Options options, bool includeDefault)
		{
			// Without an explicit owner the statement is only produced when the caller asks to
			// restore the default, which targets SCHEMA OWNER.
			if (!String.IsNullOrEmpty(m_Authorization) || includeDefault) {
				var sql = new StringBuilder();
				sql.Append("ALTER AUTHORIZATION ON ");
				// Objects whose AuthType is empty are written without a class prefix, e.g. "ALTER
				// AUTHORIZATION ON [t] TO [bob]"; otherwise the prefix comes first, e.g. "SCHEMA
				// :: [s]".
				if (!String.IsNullOrEmpty(AlterAuthorizationClassType)) {
					sql.Append(AlterAuthorizationClassType);
					sql.Append(" :: ");
				}
				sql.Append(FullyQualifiedName);
				sql.Append(" TO ");
				if (!String.IsNullOrEmpty(m_Authorization)) {
					sql.Append(Utils.EncloseInSquareBrackets(m_Authorization));
				} else {
					sql.Append("SCHEMA OWNER");
				}
				sqlBuilder.AddBatch(new ArbitrarySqlStatement(sql.ToString(), BatchType.DataDefinition, ((ITSqlObject)this).ObjectType));
				// Error handling is appended after the batch so a failed ownership change is
				// handled like other deployment steps.
				sqlBuilder.AddErrorHandling(options);
			}
		}

		internal Region[] GetAlterAuthRegion(Options options, IFeatureChecker targetFeatures)
		{
			var writer = new StringWriter(options, targetFeatures);
			GetAlterAuthSql(writer, options);
			string sql = writer.ToString();
			// An empty script means no statement was generated, so an empty region array is
			// returned instead of an empty "Authorization" region.
			if (string.IsNullOrEmpty(sql))
			{
				return new Region[]{};
			}

			var region = new Region("Authorization", sql);

			return new Region[]{region};
		}

		protected virtual string AuthType {
			get { return String.Empty; }
		}

		/// <summary>
		/// If not empty, specifies the objects class type for an ALTER AUTHORIZATION statement
		/// </summary>
		public string AlterAuthorizationClassType {
			get { return AuthType; }
		}
	}
}
