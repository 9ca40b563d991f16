/*
 * Produces the SQL definition text shown for an object in the dependency graph. FormatName sends
 * most object kinds to ScriptDefinition, which scripts the wrapped database object and joins its
 * regions. Indexes, triggers, foreign keys and check constraints are cut out of a related table's
 * or view's script instead. Their parents are found through the object's dependencies and scripted
 * through FormatName again, then a per-kind regex finds the statement naming the object, which is
 * returned up to the next GO separator. When an encrypted trigger, procedure, view, function or
 * DDL trigger yields no text, an ObjectEncryptedException is thrown instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ZalriLio.DependencyViewer.Engine;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.Util;

namespace Dependencies
{
	/// <summary>
	/// The "name" this formatter produces is the object's full definition script, or null when none
	/// is available.
	/// </summary>
	internal class DefinitionTextProvider : INameFormatter
	{
		/// <summary>
		/// Kinds not listed in the first switch leave the result null and fall through the second
		/// switch to return null.
		/// </summary>
		public string FormatName(IDependencyObject dependencyObject)
		{
			if (dependencyObject == null)
			{
				throw new ArgumentNullException("wrapper");
			}
			string result = null;
			switch (dependencyObject.ObjectType)
			{
			case DependencyViewerObjectType.Table:
			case DependencyViewerObjectType.StoredProcedure:
			case DependencyViewerObjectType.View:
			case DependencyViewerObjectType.Default:
			case DependencyViewerObjectType.FullTextCatalog:
			case DependencyViewerObjectType.Function:
			case DependencyViewerObjectType.Role:
			case DependencyViewerObjectType.Rule:
			case DependencyViewerObjectType.User:
			case DependencyViewerObjectType.UserDefinedType:
			case DependencyViewerObjectType.DdlTrigger:
			case DependencyViewerObjectType.Assembly:
			case DependencyViewerObjectType.Synonym:
			case DependencyViewerObjectType.XmlSchemaCollection:
			case DependencyViewerObjectType.MessageType:
			case DependencyViewerObjectType.Contract:
			case DependencyViewerObjectType.Queue:
			case DependencyViewerObjectType.Service:
			case DependencyViewerObjectType.Route:
			case DependencyViewerObjectType.EventNotification:
			case DependencyViewerObjectType.PartitionScheme:
			case DependencyViewerObjectType.PartitionFunction:
			case DependencyViewerObjectType.Field:
			case DependencyViewerObjectType.Schema:
			case DependencyViewerObjectType.ServiceBinding:
			case DependencyViewerObjectType.Certificate:
			case DependencyViewerObjectType.SymmetricKey:
			case DependencyViewerObjectType.AsymmetricKey:
			case DependencyViewerObjectType.FullTextStoplist:
			case DependencyViewerObjectType.Sequence:
			case DependencyViewerObjectType.SearchPropertyList:
				// These kinds are scripted standalone from their own wrapped database object.
				result = this.ScriptDefinition(dependencyObject.Object.Wrapped as IDatabaseObject);
				break;
			// These sub-objects are located inside the script of a parent table or view rather
			// than scripted on their own.
			case DependencyViewerObjectType.Index:
				result = this.GetIndexDefinition(dependencyObject);
				break;
			case DependencyViewerObjectType.Trigger:
				result = this.GetTriggerDefinition(dependencyObject);
				break;
			case DependencyViewerObjectType.ForeignKey:
				result = this.GetForeignKeyDefinition(dependencyObject);
				break;
			case DependencyViewerObjectType.CheckConstraint:
				result = this.GetCheckConstraintDefinition(dependencyObject);
				break;
			}
			// A null result becomes an exception only when the wrapped object reports itself
			// encrypted; every other null is returned as is.
			if (result == null)
			{
				switch (dependencyObject.ObjectType)
				{
				// Defaults and full-text catalogs return null with no encryption check.
				case DependencyViewerObjectType.Default:
				case DependencyViewerObjectType.FullTextCatalog:
					break;
				case DependencyViewerObjectType.Trigger:
					if (((Trigger)dependencyObject.Object.Wrapped).Encrypted)
					{
						this.ThrowEncrypted(dependencyObject);
						return result;
					}
					return result;
				case DependencyViewerObjectType.StoredProcedure:
					if (((StoredProcedure)dependencyObject.Object.Wrapped).Encrypted)
					{
						this.ThrowEncrypted(dependencyObject);
						return result;
					}
					return result;
				case DependencyViewerObjectType.View:
					if (((View)dependencyObject.Object.Wrapped).Encrypted)
					{
						this.ThrowEncrypted(dependencyObject);
						return result;
					}
					return result;
				case DependencyViewerObjectType.Function:
					if (((Function)dependencyObject.Object.Wrapped).Encrypted)
					{
						this.ThrowEncrypted(dependencyObject);
						return result;
					}
					return result;
				// Among the remaining kinds only DDL triggers are checked; the type test runs
				// before the cast, so other kinds never reach it.
				default:
					if (dependencyObject.ObjectType == DependencyViewerObjectType.DdlTrigger && ((DdlTrigger)dependencyObject.Object.Wrapped).Encrypted)
					{
						this.ThrowEncrypted(dependencyObject);
						return result;
					}
					return result;
				}
			}
			return result;
		}

		/// <summary>
		/// Scripts with options built from the database's case sensitivity and concatenates every
		/// region's SQL. With more than one region each gets a "-- name" header, so regions "A" and
		/// "B" give "-- A\n&lt;sqlA&gt;-- B\n&lt;sqlB&gt;", with no newline added after the SQL
		/// itself. Regions whose SQL is null or blank contribute only their header. Returns null
		/// when there are no regions or nothing was appended.
		/// </summary>
		private string ScriptDefinition(IDatabaseObject databaseObject)
		{
			Regions regions = databaseObject.ScriptObject(DalbeBexDatabaseWrapper.BuildOptions(databaseObject.Database.CaseSensitive ? TriState.True : TriState.False));
			if (regions.Count == 0)
			{
				return null;
			}
			var stringBuilder = new System.Text.StringBuilder();
			foreach (Region region in regions)
			{
				if (regions.Count > 1)
				{
					stringBuilder.Append("-- ");
					stringBuilder.Append(region.Name);
					stringBuilder.Append("\n");
				}
				string sql = region.SQL;
				if (sql != null && sql.Trim().Length > 0)
				{
					stringBuilder.Append(sql);
				}
			}
			if (stringBuilder.Length <= 0)
			{
				return null;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Keeps targets of outgoing dependencies whose type matches, in dependency order; the
		/// result is a new ArrayList, which GetReferencedTablesAndViews relies on when it casts.
		/// </summary>
		private IList GetOutgoingTargetsOfType(IDependencyObject dependencyObject, DependencyViewerObjectType objectType)
		{
			IList list = new ArrayList();
			foreach (object dependency in dependencyObject.OutgoingDependencies)
			{
				IDependencyObject target = ((IDependency)dependency).Target;
				if (target.ObjectType == objectType)
				{
					list.Add(target);
				}
			}
			return list;
		}

		private IList GetReferencedTables(IDependencyObject dependencyObject)
		{
			return this.GetOutgoingTargetsOfType(dependencyObject, DependencyViewerObjectType.Table);
		}

		private IList GetReferencedViews(IDependencyObject dependencyObject)
		{
			return this.GetOutgoingTargetsOfType(dependencyObject, DependencyViewerObjectType.View);
		}

		/// <summary>
		/// Tables come before views, so table parents are searched first.
		/// </summary>
		private IList GetReferencedTablesAndViews(IDependencyObject dependencyObject)
		{
			var arrayList = (ArrayList)this.GetReferencedTables(dependencyObject);
			arrayList.AddRange(this.GetReferencedViews(dependencyObject));
			return arrayList;
		}

		/// <summary>
		/// Uses the opposite direction from the outgoing lookups: table sources of incoming
		/// dependencies, which is how foreign keys find their parent tables.
		/// </summary>
		private IList GetReferencingTables(IDependencyObject dependencyObject)
		{
			IList list = new ArrayList();
			foreach (object dependency in dependencyObject.IncomingDependencies)
			{
				IDependencyObject source = ((IDependency)dependency).Source;
				if (source.ObjectType == DependencyViewerObjectType.Table)
				{
					list.Add(source);
				}
			}
			return list;
		}

		/// <summary>
		/// Scans the parent's script match by match until one contains the object's short name,
		/// tested case-sensitively by String.IndexOf within the match span. An unsuccessful match
		/// has length zero, which ends the loop and yields null. The text returned starts at the
		/// matching statement and runs through the next GO separator, or to the end of the script
		/// when none follows. For example, with two CREATE INDEX lines where only the second names
		/// the index, the second line through its trailing GO is returned.
		/// </summary>
		private string ExtractDefinitionFromParent(IDependencyObject dependencyObject, IDependencyObject parent, Regex statementRegex)
		{
			if (parent == null)
			{
				return null;
			}
			// Recurses through FormatName, so an encrypted parent view with no script throws here
			// rather than returning null.
			string script = this.FormatName(parent);
			if (script == null)
			{
				return null;
			}
			int nameIndex = -1;
			Match match = statementRegex.Match(script, 0);
			while (match != null && match.Length > 0 && nameIndex < 0)
			{
				nameIndex = script.IndexOf(dependencyObject.ShortName, match.Index, match.Length);
				if (nameIndex < 0)
				{
					match = statementRegex.Match(script, match.Index + match.Length);
				}
			}
			if (match.Length == 0)
			{
				return null;
			}
			Match separator = DefinitionTextProvider.BatchSeparatorRegex.Match(script, match.Index);
			if (!separator.Success)
			{
				return script.Substring(match.Index);
			}
			return script.Substring(match.Index, separator.Index + separator.Length - match.Index);
		}

		/// <summary>
		/// Tries parents in list order and returns the first non-null extraction; null when the
		/// list is empty or no parent's script has the statement.
		/// </summary>
		private string ExtractDefinitionFromParents(IDependencyObject dependencyObject, IList parents, Regex statementRegex)
		{
			string definition = null;
			foreach (object item in parents)
			{
				var parent = (IDependencyObject)item;
				definition = this.ExtractDefinitionFromParent(dependencyObject, parent, statementRegex);
				if (definition != null)
				{
					return definition;
				}
			}
			return null;
		}

		private string GetCheckConstraintDefinition(IDependencyObject dependencyObject)
		{
			return this.ExtractDefinitionFromParents(dependencyObject, this.GetReferencedTables(dependencyObject), DefinitionTextProvider.CheckConstraintRegex);
		}

		private string GetForeignKeyDefinition(IDependencyObject dependencyObject)
		{
			return this.ExtractDefinitionFromParents(dependencyObject, this.GetReferencingTables(dependencyObject), DefinitionTextProvider.ForeignKeyRegex);
		}

		/// <summary>
		/// Primary keys appear as ALTER TABLE ... ADD CONSTRAINT ... PRIMARY KEY, not CREATE ...
		/// INDEX, so they need their own pattern; anything that is not a RelationalIndex uses the
		/// index pattern.
		/// </summary>
		private string GetIndexDefinition(IDependencyObject dependencyObject)
		{
			Regex regex;
			var relationalIndex = dependencyObject.Object.Wrapped as RelationalIndex;
			if (relationalIndex != null && relationalIndex.PrimaryKey)
			{
				regex = DefinitionTextProvider.PrimaryKeyRegex;
			}
			else
			{
				regex = DefinitionTextProvider.IndexRegex;
			}
			return this.ExtractDefinitionFromParents(dependencyObject, this.GetReferencedTablesAndViews(dependencyObject), regex);
		}

		private string GetTriggerDefinition(IDependencyObject dependencyObject)
		{
			return this.ExtractDefinitionFromParents(dependencyObject, this.GetReferencedTablesAndViews(dependencyObject), DefinitionTextProvider.TriggerRegex);
		}

		/// <summary>
		/// Always throws; the message is the ERR_ENCRYPTED resource filled with the lower-cased
		/// type label and the server-qualified name, and the exception carries the object.
		/// </summary>
		private void ThrowEncrypted(IDependencyObject dependencyObject)
		{
			throw new ObjectEncryptedException(string.Format(DefinitionTextProvider.Resources.GetString("ERR_ENCRYPTED"), ObjectTypeLabels.GetDependencyViewerLabel(dependencyObject.ObjectType).ToLower(), dependencyObject.ServerQualifiedName), dependencyObject);
		}

		private const string EncryptedErrorKey = "ERR_ENCRYPTED";

		/// <summary>
		/// Localized messages for this type, created once and shared by all instances.
		/// </summary>
		private static readonly System.Resources.ResourceManager Resources = ResourceManagerFactory.CreateResourceManager(typeof(DefinitionTextProvider));

		/// <summary>
		/// Each statement pattern is case-insensitive and spans one line from its keywords to the
		/// first line break, so only a statement's first line is tested for the object's name.
		/// </summary>
		private static readonly Regex TriggerRegex = new Regex("CREATE TRIGGER[^\\n]+[\\r\\n]", RegexOptions.IgnoreCase);

		private static readonly Regex ForeignKeyRegex = new Regex("ALTER TABLE[^\\n]+ADD CONSTRAINT[^\\n]+ FOREIGN KEY[^\\n]+[\\r\\n]", RegexOptions.IgnoreCase);

		private static readonly Regex PrimaryKeyRegex = new Regex("ALTER TABLE[^\\n]+ADD CONSTRAINT[^\\n]+ PRIMARY KEY[^\\n]+[\\r\\n]", RegexOptions.IgnoreCase);

		private static readonly Regex IndexRegex = new Regex("CREATE[^\\n]+INDEX[^\\n]+[\\r\\n]", RegexOptions.IgnoreCase);

		private static readonly Regex CheckConstraintRegex = new Regex("ALTER TABLE[^\\n]+ADD CONSTRAINT[^\\n]+ CHECK[^\\n]+[\\r\\n]", RegexOptions.IgnoreCase);

		/// <summary>
		/// Matches a GO line together with its surrounding line breaks, case-insensitively, so the
		/// extracted text ends after the separator.
		/// </summary>
		private static readonly Regex BatchSeparatorRegex = new Regex("[\\r]?\\nGO[\\s^\\n]*\\n", RegexOptions.IgnoreCase);
	}
}
