using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.TSql;
using ZalriLio.DalbeBex.Engine.DatabaseObjects;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine
{
	/// <summary>
	/// Class implementing part of the IDatabaseObject interface, suitable for inheritance.
	/// </summary>
	public abstract class ScriptableDatabaseObject : IDatabaseObject, ITSqlObject, ICanExistenceCheck, IHaveScriptSources
	{
		private string m_Name;
		private string m_Owner;
		/// <summary>
		/// Placeholder text for an identifier whose real name is unknown, in unquoted and bracketed
		/// forms.
		/// </summary>
		protected const string c_UnescapedUnknownIdentifierPlaceholder = "UNKNOWN";
		protected const string c_EscapedUnknownIdentifierPlaceholder = "[UNKNOWN]";
		private const string c_DefaultScriptSourceKey = "DefaultScriptSource";

		internal ScriptableDatabaseObject()
		{
		}

		#region IDatabaseObject Members

		/// <summary>
		/// 	The type of this database object
		/// </summary>
		public abstract ObjectType ObjectType { get; }

		/// <summary>
		/// 	The fully quoted name of the object, unqualified by any owner or schema name.
		/// 	Parts of the name are quoted using square brackets if necessary. For instance, "[customer]" and "[my table]".
		/// </summary>
		public string QualifiedName {
			get { return Utils.EncloseInSquareBrackets(Name); }
		}

		/// <summary>
		/// 	Get or set Name associated with the database object.
		/// </summary>
		/// <value>
		/// 	Name of the database object.
		/// </value>
		public virtual string Name
		{
			[DebuggerStepThrough]
			get { return m_Name; }
			// The name is stored as given; callers that depend on keyed lookup in a parent
			// collection must rebuild the keys after a rename.
			internal set { m_Name = value; }
		}

		/// <summary>
		/// 	Fully qualified name of the object, with the schema and owner attached
		/// 	Parts of the name are quoted using square brackets if necessary. For instance, "[customer].[my_table]".
		/// </summary>
		public virtual string FullyQualifiedName {
			[DebuggerStepThrough]
			get { return Utils.EncloseInSquareBrackets(m_Name); }
		}

		public virtual string Owner
		{
			[DebuggerStepThrough]
			get { return m_Owner; }
			// Owner names are interned so repeated owners across many objects share one string
			// instance.
			internal set { m_Owner = Utils.Intern(value); }
		}

		/// <summary>
		/// 	Database object containing the database object.
		/// </summary>
		/// <value>
		/// 	Database object.
		/// </value>
		/// <remarks>
		/// 	Database is used for type-checking and implicit resolution of unqualified references, for instance.
		/// </remarks>
		public Database Database { get; internal set; }

		/// <summary>
		/// The Script Source object used to create this object
		/// </summary>
		/// <remarks>
		/// Because the script source may not be a full script, its Text will need to be passed through
		/// ScriptParser.GetDependenciesFromSource
		/// </remarks>
		public ScriptSource ScriptSource
		{
			[DebuggerStepThrough]
			get
			{
				ScriptSource value;
				// TryGetValue leaves value null when no default source was recorded, so the getter
				// returns null instead of throwing.
				m_ScriptSources.TryGetValue(c_DefaultScriptSourceKey, out value);
				return value;
			}
			internal set
			{
				// Assigning null keeps the key present; ScriptSources filters such null entries
				// out.
				m_ScriptSources[c_DefaultScriptSourceKey] = value;
			}
		}

		/// <summary>
		/// The Script Source object used to create this object and any sub-objects
		/// </summary>
		/// <remarks>
		/// <para>This will return all of the ScriptSources for this database object and any of its sub-objects</para>
		/// </remarks>
		public virtual IEnumerable<ScriptSource> ScriptSources {
			get {
				// Null sources are excluded so callers can enumerate without null checks.
				return m_ScriptSources.Values.Where(x => null != x);
			}
		}

		/// <summary>
		/// ObjectID from the source database, if it was supplied. 0 otherwise.
		/// </summary>
		protected internal int ID { get; set; }

		/// <summary>
		/// Indicates if the object and its children should be compared case-sensitively for name matching purposes.
		/// </summary>
		protected internal bool CaseSensitive { get; set; }

		/// <summary>
		/// When overridden in a derived class, determines whether two database objects are equal under our definition
		/// of equality wrt scripting.
		/// </summary>
		/// <param name="target">The database object to compare for equality with this database object.</param>
		/// <param name="context">comparison context to consider when testing equality.</param>
		/// <returns><c>true</c> if the database objects are equal, otherwise <c>false</c>.</returns>
		public abstract bool Equals(IDatabaseObject target, ComparisonContext context);

		/// <summary>
		/// Convenience method you can call instead of <see cref="Equals(IDatabaseObject, ComparisonContext)"/>.
		/// You probably shouldn't be using this unless you're doing something weird.
		/// </summary>
		/// <param name="target">The database object to compare for equality with this database object.</param>
		/// <param name="options">The options that should be used when making comparisons.</param>
		/// <returns><c>true</c> if the database objects are equal, otherwise <c>false</c>.</returns>
		public bool Equals(IDatabaseObject target, Options options)
		{
			return Equals(target, new ComparisonContext(options));
		}

		/// <summary>
		/// Returns the SQL required to create this object
		/// </summary>
		/// <param name="sqlSetOptions">SQL set options to use while generating the script.</param>
		/// <param name="options">The options that should be used when making comparisons.</param>
		/// <param name="targetFeatures">The features the target SQL Server supports</param>
		/// <returns>Regions containing the SQL text for the object</returns>
		public abstract Regions ScriptObject(SqlSetOptions sqlSetOptions, Options options, IFeatureChecker targetFeatures);

		#endregion

		/// <summary>
		/// Keyed script sources; the default key holds the object's own source, and derived types
		/// may add entries for sub-objects.
		/// </summary>
		protected readonly Dictionary<string, ScriptSource> m_ScriptSources = new Dictionary<string, ScriptSource>();
	}
}
