/*
 * Turns the engine's two object-type enums into localized display strings, converts one enum into
 * the other, and maps completion-item category names onto the prompt enum. All string lookups go
 * through one ResourceManager that is keyed by enum member names. The ObjectType members that get
 * their own string in GetI18nTypeString are the same members GetSqlPromptObjectTypeFor can
 * convert. The conversion's error text is built from that first method, so a new member has to be
 * added to both switches together.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine
{
	public static class ObjectTypeHelper
	{
		/// <summary>
		/// Built from this class's type, so it reads the resources stored under the class's full
		/// name in its assembly. The keys are enum member names, "Any" and the ERR_ message keys.
		/// </summary>
		private static readonly ResourceManager manager = new ResourceManager(typeof(ObjectTypeHelper));

		/// <summary>
		/// Each listed member is looked up by its own name, so ObjectType.Table reads the "Table"
		/// resource. Any other value, including an integer cast to the enum, gets the generic "Any"
		/// string rather than an error. GetString returns null when a key is absent from the
		/// resources.
		/// </summary>
		public static string GetI18nTypeString(ObjectType type)
		{
			switch (type)
			{
				case ObjectType.Table:
				case ObjectType.StoredProcedure:
				case ObjectType.View:
				case ObjectType.Default:
				case ObjectType.FullTextCatalog:
				case ObjectType.Function:
				case ObjectType.Role:
				case ObjectType.Rule:
				case ObjectType.User:
				case ObjectType.UserDefinedType:
				case ObjectType.Trigger:
				case ObjectType.DdlTrigger:
				case ObjectType.Assembly:
				case ObjectType.Synonym:
				case ObjectType.XmlSchemaCollection:
				case ObjectType.MessageType:
				case ObjectType.Contract:
				case ObjectType.Queue:
				case ObjectType.Service:
				case ObjectType.Route:
				case ObjectType.EventNotification:
				case ObjectType.PartitionScheme:
				case ObjectType.PartitionFunction:
				case ObjectType.Column:
				case ObjectType.Schema:
				case ObjectType.ServiceBinding:
				case ObjectType.Certificate:
				case ObjectType.SymmetricKey:
				case ObjectType.AsymmetricKey:
					return manager.GetString(type.ToString());
				default:
					return manager.GetString("Any");
			}
		}
		/// <summary>
		/// Unlike the ObjectType overload, this one has no fallback. A value outside the listed
		/// cases, such as (SqlPromptObjectType)999, throws ArgumentOutOfRangeException, and the
		/// localized message embeds that value. Unknown is listed, so it gets a resource string of
		/// its own.
		/// </summary>
		public static string GetI18nTypeString(SqlPromptObjectType type)
		{
			switch (type)
			{
				case SqlPromptObjectType.Table:
				case SqlPromptObjectType.StoredProcedure:
				case SqlPromptObjectType.View:
				case SqlPromptObjectType.Default:
				case SqlPromptObjectType.FullTextCatalog:
				case SqlPromptObjectType.Function:
				case SqlPromptObjectType.BuiltInFunction:
				case SqlPromptObjectType.Role:
				case SqlPromptObjectType.Rule:
				case SqlPromptObjectType.User:
				case SqlPromptObjectType.UserDefinedType:
				case SqlPromptObjectType.Trigger:
				case SqlPromptObjectType.DdlTrigger:
				case SqlPromptObjectType.Assembly:
				case SqlPromptObjectType.Synonym:
				case SqlPromptObjectType.XmlSchemaCollection:
				case SqlPromptObjectType.MessageType:
				case SqlPromptObjectType.Contract:
				case SqlPromptObjectType.Queue:
				case SqlPromptObjectType.Service:
				case SqlPromptObjectType.Route:
				case SqlPromptObjectType.EventNotification:
				case SqlPromptObjectType.PartitionScheme:
				case SqlPromptObjectType.PartitionFunction:
				case SqlPromptObjectType.Column:
				case SqlPromptObjectType.Schema:
				case SqlPromptObjectType.ServiceBinding:
				case SqlPromptObjectType.Certificate:
				case SqlPromptObjectType.SymmetricKey:
				case SqlPromptObjectType.AsymmetricKey:
				case SqlPromptObjectType.FileGroup:
				case SqlPromptObjectType.Variable:
				case SqlPromptObjectType.Cursor:
				case SqlPromptObjectType.Parameter:
				case SqlPromptObjectType.JoinCondition:
				case SqlPromptObjectType.ReservedWord:
				case SqlPromptObjectType.DataType:
				case SqlPromptObjectType.SetOption:
				case SqlPromptObjectType.Server:
				case SqlPromptObjectType.LinkedServer:
				case SqlPromptObjectType.Database:
				case SqlPromptObjectType.Snippet:
				case SqlPromptObjectType.ForeignKey:
				case SqlPromptObjectType.Index:
				case SqlPromptObjectType.CheckConstraint:
				case SqlPromptObjectType.ColumnBoundDefault:
				case SqlPromptObjectType.Cte:
				case SqlPromptObjectType.Permission:
				case SqlPromptObjectType.SecurableClass:
				case SqlPromptObjectType.Unknown:
					return manager.GetString(type.ToString());
				default:
					throw new ArgumentOutOfRangeException(
						"type",
						type,
						string.Format(CultureInfo.CurrentUICulture, manager.GetString("ERR_INVALIDSQLPROMPTTYPE"), type));
			}
		}

		/// <summary>
		/// Converts member by member on matching names, so ObjectType.View gives
		/// SqlPromptObjectType.View. Prompt-only members such as Variable or Snippet are never
		/// produced here.
		/// </summary>
		public static SqlPromptObjectType GetSqlPromptObjectTypeFor(ObjectType source)
		{
			switch (source)
			{
				case ObjectType.Table: 
					return SqlPromptObjectType.Table;
				case ObjectType.StoredProcedure: 
					return SqlPromptObjectType.StoredProcedure;
				case ObjectType.View: 
					return SqlPromptObjectType.View;
				case ObjectType.Default: 
					return SqlPromptObjectType.Default;
				case ObjectType.FullTextCatalog: 
					return SqlPromptObjectType.FullTextCatalog;
				case ObjectType.Function: 
					return SqlPromptObjectType.Function;
				case ObjectType.Role: 
					return SqlPromptObjectType.Role;
				case ObjectType.Rule: 
					return SqlPromptObjectType.Rule;
				case ObjectType.User: 
					return SqlPromptObjectType.User;
				case ObjectType.UserDefinedType: 
					return SqlPromptObjectType.UserDefinedType;
				case ObjectType.Trigger: 
					return SqlPromptObjectType.Trigger;
				case ObjectType.DdlTrigger: 
					return SqlPromptObjectType.DdlTrigger;
				case ObjectType.Assembly: 
					return SqlPromptObjectType.Assembly;
				case ObjectType.Synonym: 
					return SqlPromptObjectType.Synonym;
				case ObjectType.XmlSchemaCollection: 
					return SqlPromptObjectType.XmlSchemaCollection;
				case ObjectType.MessageType: 
					return SqlPromptObjectType.MessageType;
				case ObjectType.Contract: 
					return SqlPromptObjectType.Contract;
				case ObjectType.Queue: 
					return SqlPromptObjectType.Queue;
				case ObjectType.Service: 
					return SqlPromptObjectType.Service;
				case ObjectType.Route: 
					return SqlPromptObjectType.Route;
				case ObjectType.EventNotification: 
					return SqlPromptObjectType.EventNotification;
				case ObjectType.PartitionScheme: 
					return SqlPromptObjectType.PartitionScheme;
				case ObjectType.PartitionFunction: 
					return SqlPromptObjectType.PartitionFunction;
				case ObjectType.Column: 
					return SqlPromptObjectType.Column;
				case ObjectType.Schema: 
					return SqlPromptObjectType.Schema;
				case ObjectType.ServiceBinding: 
					return SqlPromptObjectType.ServiceBinding;
				case ObjectType.Certificate: 
					return SqlPromptObjectType.Certificate;
				case ObjectType.SymmetricKey: 
					return SqlPromptObjectType.SymmetricKey;
				case ObjectType.AsymmetricKey: 
					return SqlPromptObjectType.AsymmetricKey;

				// Every ObjectType not listed above lands here. GetI18nTypeString falls back to
				// "Any" for exactly those values, so the error text names the type with the
				// generic "Any" string rather than its member name.
				default:
					throw new ArgumentOutOfRangeException("source", source,
						string.Format(CultureInfo.CurrentUICulture, manager.GetString("ERR_NOEQUIVALENTSQLPROMPTTYPE"), GetI18nTypeString(source)));
			}
		}

		/// <summary>
		/// Maps completion-item category names to prompt types. Several names share one type: the
		/// four UDFs_ names all give Function and the four Variables_ names all give Variable, so a
		/// type cannot be turned back into a single name. Keys use the default case-sensitive
		/// comparer, so "tables" does not match "Tables". Because this is a static initializer, a
		/// duplicated key would make the class fail to initialize.
		/// </summary>
		private static readonly IDictionary<string, SqlPromptObjectType> nameToTypeIndex = new Dictionary<string, SqlPromptObjectType>
		{
			{"AllBuiltInFunctions", SqlPromptObjectType.BuiltInFunction},
			{"AllReservedWords", SqlPromptObjectType.ReservedWord},
			{"Assemblies", SqlPromptObjectType.Assembly},
			{"AsymmetricKeys", SqlPromptObjectType.AsymmetricKey},
			{"BeginStatementReservedWords", SqlPromptObjectType.ReservedWord},
			{"BuiltInDataTypes", SqlPromptObjectType.DataType},
			{"Certificates", SqlPromptObjectType.Certificate},
			{"Columns", SqlPromptObjectType.Column},
			{"Contracts", SqlPromptObjectType.Contract},
			{"Cursors", SqlPromptObjectType.Cursor},
			{"Databases", SqlPromptObjectType.Database},
			{"DdlTriggers", SqlPromptObjectType.DdlTrigger},
			{"Defaults", SqlPromptObjectType.Default},
			{"EventNotifications", SqlPromptObjectType.EventNotification},
			{"FullTextCatalogs", SqlPromptObjectType.FullTextCatalog},
			{"UDFs_Aggregate", SqlPromptObjectType.Function},
			{"UDFs_Inline", SqlPromptObjectType.Function},
			{"UDFs_Scalar", SqlPromptObjectType.Function},
			{"UDFs_Table", SqlPromptObjectType.Function},
			{"LinkedServers", SqlPromptObjectType.LinkedServer},
			{"MessageTypes", SqlPromptObjectType.MessageType},
			{"PartitionFunctions", SqlPromptObjectType.PartitionFunction},
			{"PartitionSchemes", SqlPromptObjectType.PartitionScheme},
			{"Permissions", SqlPromptObjectType.Permission},
			{"Queues", SqlPromptObjectType.Queue},
			{"Roles", SqlPromptObjectType.Role},
			{"Routes", SqlPromptObjectType.Route},
			{"RowsetBuiltInFunctions", SqlPromptObjectType.BuiltInFunction},
			{"Rules", SqlPromptObjectType.Rule},
			{"Schemas", SqlPromptObjectType.Schema},
			{"SecurableClasses", SqlPromptObjectType.SecurableClass},
			{"Servers", SqlPromptObjectType.Server},
			{"ServiceBindings", SqlPromptObjectType.ServiceBinding},
			{"Services", SqlPromptObjectType.Service},
			{"Snippets", SqlPromptObjectType.Snippet},
			{"SPs", SqlPromptObjectType.StoredProcedure},
			{"SymmetricKeys", SqlPromptObjectType.SymmetricKey},
			{"Synonyms", SqlPromptObjectType.Synonym},
			{"Tables", SqlPromptObjectType.Table},
			{"Triggers", SqlPromptObjectType.Trigger},
			{"UDTs", SqlPromptObjectType.UserDefinedType},
			{"Users", SqlPromptObjectType.User},
			{"Variables_All", SqlPromptObjectType.Variable},
			{"Variables_Cursor", SqlPromptObjectType.Variable},
			{"Variables_Scalar", SqlPromptObjectType.Variable},
			{"Variables_Table", SqlPromptObjectType.Variable},
			{"Views", SqlPromptObjectType.View},
			{"XmlSchemaCollections", SqlPromptObjectType.XmlSchemaCollection}
		};

		/// <summary>
		/// The null check comes first because Dictionary.TryGetValue throws on a null key. "SPs"
		/// yields StoredProcedure, while null or any unlisted name such as "Foo" yields Unknown.
		/// </summary>
		public static SqlPromptObjectType GetObjectTypeForCompletionItem(string itemName)
		{
			SqlPromptObjectType type;
			return itemName != null && nameToTypeIndex.TryGetValue(itemName, out type) ? type : SqlPromptObjectType.Unknown;
		}
	}
}
