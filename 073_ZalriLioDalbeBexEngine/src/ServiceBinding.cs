/*
 * Holds a remote service binding (its owner, the remote service name, a user and an anonymous
 * flag), along with its permissions and extended properties. It reads and writes itself in a
 * binary snapshot in a fixed field order. The reading constructor must mirror Serialize exactly,
 * and PatchUpAfterDeserialization must run afterwards to attach the Database and reconnect the
 * permissions. CompareWith lazily yields one difference for each mismatched field, and Equals
 * holds when it yields none. GetSql builds the CREATE REMOTE SERVICE BINDING statement, which
 * ScriptObject places in a region ahead of the permission and extended-property scripts.
 */
namespace ZalriLio.DalbeBex.Engine
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using ZalriLio.DalbeBex.Engine.Deployment;
	using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
	using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
	using ZalriLio.DalbeBex.Engine.Model;
	using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
	using ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot;

    public sealed class ServiceBinding : DatabaseObjectWithAuthorizationAndExtendedProperties, IHasPermissions, IPatchUpAfterDeserialization, ISqlComparable
	{
		/// <summary>
		/// Used to build a new, empty binding; the other constructor rebuilds one from a snapshot.
		/// </summary>
		internal ServiceBinding(bool caseSensitive)
		{
			CaseSensitive = caseSensitive;
			Permissions = new Permissions(this);
			ExtendedProperties = new ExtendedProperties(caseSensitive);
		}

		internal ServiceBinding(NullableBinaryReader reader)
		{
			// The version written by Serialize decides which optional sections follow the fixed
			// fields.
			float formatVersion = reader.ReadSingle();
			Name = reader.ReadString();
			Owner = reader.ReadString();
			ID = reader.ReadInt32();
			CaseSensitive = reader.ReadCaseSensitivityBoolean();
			RemoteService = reader.ReadString();
			UserName = reader.ReadString();
			Anonymous = reader.ReadBoolean();

			ExtendedProperties = new ExtendedProperties(reader);
			Permissions = new Permissions(reader);

			// Snapshots older than 11.45 have no script sources, so those properties are left
			// unset.
			if (formatVersion >= 11.45f)
			{
				DeserializeScriptSources(reader);
			}
		}

		private void DeserializeScriptSources(NullableBinaryReader reader)
		{
			ScriptSource = ScriptSourceFromSnapshot.Deserialize(reader);
			ScriptSourceAuthorization = ScriptSourceFromSnapshot.Deserialize(reader);
		}

		internal void Serialize(NullableBinaryWriter writer)
		{
			// 13.32 is at least 11.45, so snapshots written here always carry the script sources
			// that the reader expects at the end.
			writer.Write(13.32f);

			writer.Write(Name);
			writer.Write(Owner);
			writer.Write(ID);
			writer.Write(CaseSensitive);
			writer.Write(RemoteService);
			writer.Write(UserName);
			writer.Write(Anonymous);

			ExtendedProperties.Serialize(writer);
			Permissions.Serialize(writer);

			SerializeScriptSources(writer);
		}

		private void SerializeScriptSources(NullableBinaryWriter writer)
		{
			ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
			ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSourceAuthorization);
		}

		public void PatchUpAfterDeserialization(Database database)
		{
			Database = database;
			Permissions.PatchUpAfterDeserialization(this);
			((IPatchUpAfterDeserialization)ExtendedProperties).PatchUpAfterDeserialization(database);
		}

		#region Properties

		public override ObjectType ObjectType
		{
			get{ return ObjectType.RemoteServiceBinding;}
		}

		public string RemoteService { get; internal set; }

		public string UserName { get; internal set; }

		public bool Anonymous { get; internal set; }

		#endregion

		#region Comparison

		public override bool Equals(IDatabaseObject targetObject, ComparisonContext context)
		{
			var serviceBinding = targetObject as ServiceBinding;
			if (serviceBinding == null)
			{
				return false;
			}
			// Any stops at the first difference, so the remaining comparisons are not evaluated.
			return !CompareWith(serviceBinding, context).Any();
		}

		IEnumerable<EqualityDifference> ISqlComparable.CompareWith(ISqlComparable target, ComparisonContext context)
		{
			// The explicit cast throws InvalidCastException if the target is not a ServiceBinding.
			return CompareWith((ServiceBinding) target, context);
		}

		internal IEnumerable<EqualityDifference> CompareWith(ServiceBinding target, ComparisonContext context)
		{
			Options options = context.Options;

			// string.Equals is an ordinal, case-sensitive comparison.
			if (!target.Name.Equals(Name))
			{
				yield return Difference(x => x.Name, target);
			}

			// An owner mismatch is reported only when the IgnoreOwners options are not all
			// enabled.
			if (!target.Owner.Equals(Owner) && !options.AreAllEnabled(Options.IgnoreOwners))
			{
				yield return Difference(x => x.Owner, target);
			}

			if (Anonymous != target.Anonymous)
			{
				yield return Difference(x => x.Anonymous, target);
			}

			if (!UserName.Equals(target.UserName))
			{
				// These two take an explicit label for the difference instead of the one derived
				// from the expression.
				yield return Difference("User name", x => x.UserName, target);
			}

			if (!RemoteService.Equals(target.RemoteService))
			{
				yield return Difference("Remote service", x => x.RemoteService, target);
			}

			// Differences from the permissions and extended properties are wrapped with this
			// binding and the target as context.
			foreach (EqualityDifference difference in Permissions.CompareWith(target.Permissions, context))
			{
				yield return EqualityDifferenceFactory.AddContext(difference, this, target);
			}

			foreach (EqualityDifference difference in global::ZalriLio.DalbeBex.Engine.ExtendedProperties.CompareWith(ExtendedProperties, target.ExtendedProperties, context))
			{
				yield return EqualityDifferenceFactory.AddContext(difference, this, target);
			}
		}

		private EqualityDifference AddContext(EqualityDifference diff, ServiceBinding other)
		{
			return EqualityDifferenceFactory.AddContext(diff, "Service binding", this, other);
		}

		private EqualityDifference Difference<T>(System.Linq.Expressions.Expression<Func<ServiceBinding, T>> expr, ServiceBinding other)
		{
			return AddContext(EqualityDifferenceFactory.Difference(expr, this, other), other);
		}

		private EqualityDifference Difference<T>(string name, System.Linq.Expressions.Expression<Func<ServiceBinding, T>> expr, ServiceBinding other)
		{
			return AddContext(EqualityDifferenceFactory.Difference(name, expr, this, other), other);
		}

		#endregion
		#region SQL Generation

		/// <summary>
		/// Owner and user name are wrapped in brackets and the service name in quotes, with any
		/// ']' or '\'' inside them doubled so it stays part of the identifier or literal.
		/// </summary>
		internal void GetSql(ISqlSectionBuilder sqlBuilder, Options options)
		{
			var createSql = new System.Text.StringBuilder();

			createSql.AppendFormat("CREATE REMOTE SERVICE BINDING {0}\r\n", FullyQualifiedName);
			createSql.Append("AUTHORIZATION [");
			// Doubling ']' keeps it inside the bracketed name: an owner of "a]b" becomes "[a]]b]".
			// A null value appends nothing.
			createSql.Append(Owner == null ? null : Owner.Replace("]", "]]"));
			createSql.Append("]\r\nTO SERVICE '");
			// Doubling quotes keeps the literal intact: "x'y" is written as 'x''y'.
			createSql.Append(RemoteService == null ? null : RemoteService.Replace("'", "''"));
			createSql.Append("'\r\nWITH USER =[");
			createSql.Append(UserName == null ? null : UserName.Replace("]", "]]"));
			createSql.Append("],\r\nANONYMOUS = ");
			createSql.Append(Anonymous ? "ON" : "OFF");

			sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddCreateTestIfNeeded(this, createSql.ToString(), options), BatchType.DataDefinition, ObjectType));
			sqlBuilder.AddErrorHandling(options);
		}

		public override Regions ScriptObject(SqlSetOptions sqlSetOptions, Options options, IFeatureChecker targetFeatures)
		{
			Regions regions = new Regions();
			
			StringWriter sqlBuilder = new StringWriter(options, targetFeatures, sqlSetOptions);
			GetSql(sqlBuilder, options);
			// The binding's own CREATE script forms this first region; permissions and extended
			// properties are added after it.
			regions.Add(new Region("Remote service bindings", sqlBuilder.ToString()));
			
            ScriptObjectPermissionsAndExtendedProperties(sqlBuilder, regions, options, targetFeatures);
			
			return regions;
		}

		#endregion

		public override string AlterAuthorizationClassType
		{
			get { return "REMOTE SERVICE BINDING"; }
		}
	}
}
