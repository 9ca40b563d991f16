/*
 * Maps each ObjectType value to what the UI shows for it: a singular label, a plural label, a
 * numeric rank, a colored icon and a gray icon. Each of the five lookups is a separate static
 * switch with no shared state, so they can be called in any order. The two image lookups read
 * ApplicationConfiguration.ImageRepository each time they are called. The lookups do not accept
 * the same values: both text lookups handle 29 types, while the rank and both image lookups also
 * handle Trigger and FullTextStopList. A value with no case throws ArgumentException, so a new
 * ObjectType member needs a case in each method that must accept it.
 */
using System;
using System.Drawing;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLToolsUI.ApplicationHandling;

namespace ZalriLio.SQLToolsUI.Common
{
	/// <summary>
	/// Helper class encapsulating all the object type specific data in a single place
	/// </summary>
	public static class ObjectTypeHelper
	{
		/// <summary>
		/// Returns the singular label for a type, written as words rather than the enum name, so
		/// StoredProcedure gives "Stored Procedure". Trigger and FullTextStopList have no case
		/// here, so passing either of them reaches the default and throws.
		/// </summary>
		public static string GetTextForObjectType(ObjectType objectType)
		{
			switch (objectType)
			{
					#region - Objects available in SQL Server 2000

				case ObjectType.Table:
					return "Table";

				case ObjectType.View:
					return "View";

				case ObjectType.StoredProcedure:
					return "Stored Procedure";

				case ObjectType.User:
					return "User";

				case ObjectType.Role:
					return "Role";

				case ObjectType.Rule:
					return "Rule";

				case ObjectType.Default:
					return "Default";

				case ObjectType.UserDefinedType:
					return "User Defined Type";

				case ObjectType.UserDefinedFunction:
					// The label drops the "User Defined" part of the enum name; the plural lookup
					// gives "Functions" to match.
					return "Function";

				case ObjectType.FullTextCatalog:
					return "Full Text Catalog";

					#endregion

					#region - Objects available in SQL Server 2005

				case ObjectType.Column:
					return "Column";

				case ObjectType.Assembly:
					return "Assembly";

				case ObjectType.AsymmetricKey:
					return "Asymmetric Key";

				case ObjectType.Certificate:
					return "Certificate";

				case ObjectType.Contract:
					return "Contract";

				case ObjectType.DdlTrigger:
					return "DDL Trigger";

				case ObjectType.EventNotification:
					return "Event Notification";

				case ObjectType.Index:
					return "Index";

				case ObjectType.MessageType:
					return "Message\tType";

				case ObjectType.PartitionFunction:
					return "Partition Function";

				case ObjectType.PartitionScheme:
					return "Partition Scheme";

				case ObjectType.Queue:
					return "Queue";

				case ObjectType.Route:
					return "Route";

				case ObjectType.Schema:
					return "Schema";

				case ObjectType.Service:
					return "Service";

				case ObjectType.ServiceBinding:
					return "Service Binding";

				case ObjectType.SymmetricKey:
					return "Symmetric Key";

				case ObjectType.Synonym:
					return "Synonym";

				case ObjectType.XmlSchemaCollection:
					return "Xml Schema Collection";

					#endregion

				// Reached by every value not listed above. That includes Trigger, FullTextStopList
				// and any integer cast to ObjectType that matches no declared member, which C#
				// allows.
				default:
					throw new ArgumentException("Unknown object\ttype", objectType.ToString());
			}
		}

		/// <summary>
		/// Returns the plural counterpart of GetTextForObjectType and accepts exactly the same 29
		/// values, so any type that has a singular label also has a plural one. Most labels just
		/// add "s". Irregular forms are written out, for example Assembly gives "Assemblies" and
		/// Index gives "Indexes".
		/// </summary>
		public static string GetHelpTextForObjectType(ObjectType objectType)
		{
			switch(objectType)
			{
					#region - Objects available in SQL Server 2000

				case ObjectType.Table:
					return "Tables";

				case ObjectType.View:
					return "Views";

				case ObjectType.StoredProcedure:
					return "Stored Procedures";

				case ObjectType.User:
					return "Users";

				case ObjectType.Role:
					return "Roles";

				case ObjectType.Rule:
					return "Rules";

				case ObjectType.Default:
					return "Defaults";

				case ObjectType.UserDefinedType:
					return "User Defined Types";

				case ObjectType.UserDefinedFunction:
					return "Functions";

				case ObjectType.FullTextCatalog:
					return "Full Text Catalogs";

					#endregion

					#region - Objects available in SQL Server 2005

				// This region has a Column case, so Column has a plural label to match its
				// singular name.
				case ObjectType.Column:
					return "Columns";

				case ObjectType.Assembly:
					// Written out in full because adding "s" to "Assembly" would not give the
					// plural.
					return "Assemblies";

				case ObjectType.AsymmetricKey:
					return "Asymmetric Keys";

				case ObjectType.Certificate:
					return "Certificates";

				case ObjectType.Contract:
					return "Contracts";

				case ObjectType.DdlTrigger:
					return "Ddl\tTriggers";

				case ObjectType.EventNotification:
					return "Event Notifications";

				case ObjectType.Index:
					return "Indexes";

				case ObjectType.MessageType:
					return "Message\tTypes";

				case ObjectType.PartitionFunction:
					return "Partition Functions";

				case ObjectType.PartitionScheme:
					return "Partition Schemes";

				case ObjectType.Queue:
					return "Queues";

				case ObjectType.Route:
					return "Routes";

				case ObjectType.Schema:
					return "Schemas";

				case ObjectType.Service:
					return "Services";

				case ObjectType.ServiceBinding:
					return "Service\tBindings";

				case ObjectType.SymmetricKey:
					return "Symmetric Keys";

				case ObjectType.Synonym:
					return "Synonyms";

				case ObjectType.XmlSchemaCollection:
					return "Xml\tSchema Collections";

					#endregion

				// Like the singular lookup, this rejects Trigger and FullTextStopList along with
				// any undeclared value.
				default:
					throw new ArgumentException("Unknown object\ttype", objectType.ToString());
			}
		}

		/// <summary>
		/// Returns a rank from 1 to 31. Each of the 31 handled types gets a different number, so no
		/// two types tie. The order differs from the one the other lookups list their cases in:
		/// UserDefinedFunction is 4, directly after StoredProcedure and ahead of User at 5, and
		/// Column is 30 although it heads the second group everywhere else.
		/// </summary>
		public static int GetSortIndexForObjectType(ObjectType objectType)
		{
			switch(objectType)
			{
				case ObjectType.Table:
					return 1;

				case ObjectType.View:
					return 2;

				case ObjectType.StoredProcedure:
					return 3;

				// Ranked here, between StoredProcedure (3) and User (5), rather than after
				// FullTextCatalog as in the text lookups.
				case ObjectType.UserDefinedFunction:
					return 4;

				case ObjectType.User:
					return 5;

				case ObjectType.Role:
					return 6;

				case ObjectType.Rule:
					return 7;

				case ObjectType.Default:
					return 8;

				case ObjectType.UserDefinedType:
					return 9;

				case ObjectType.FullTextCatalog:
					return 10;

				case ObjectType.Assembly:
					return 11;

				case ObjectType.AsymmetricKey:
					return 12;

				case ObjectType.Certificate:
					return 13;

				case ObjectType.Contract:
					return 14;

				// Trigger has a rank and icons but no text label. A set of types ordered by this
				// rank can therefore contain one that GetTextForObjectType rejects.
				case ObjectType.Trigger:
					return 15;

				case ObjectType.DdlTrigger:
					return 16;

				case ObjectType.EventNotification:
					return 17;

				case ObjectType.Index:
					return 18;

				case ObjectType.MessageType:
					return 19;

				case ObjectType.PartitionFunction:
					return 20;

				case ObjectType.PartitionScheme:
					return 21;

				case ObjectType.Queue:
					return 22;

				case ObjectType.Route:
					return 23;

				case ObjectType.Schema:
					return 24;

				case ObjectType.Service:
					return 25;

				case ObjectType.ServiceBinding:
					return 26;

				case ObjectType.SymmetricKey:
					return 27;

				case ObjectType.Synonym:
					return 28;

				case ObjectType.XmlSchemaCollection:
					return 29;

				// Column and FullTextStopList take the two highest ranks, 30 and 31, so in
				// ascending order they come after every other type.
				case ObjectType.Column:
					return 30;

				case ObjectType.FullTextStopList:
					return 31;

				// Any value outside the 31 cases above throws. A new member needs its own rank
				// here, and reusing a number already taken would make two types tie.
				default:
					throw new ArgumentException("Unknown object type", "objectType");
			}
		}

		/// <summary>
		/// Gets an image from the image repository for the type provided
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static Image GetImageForObjectType(ObjectType type)
		{
			// Returns the colored icon from the application's image repository. It accepts the
			// same 31 values as GetSortIndexForObjectType, so every type that has a rank also has
			// an icon.
			switch(type)
			{
					#region - Objects available in SQL Server 2000

				case ObjectType.Table:
					return ApplicationConfiguration.ImageRepository.Tables;

				case ObjectType.View:
					return ApplicationConfiguration.ImageRepository.Views;

				case ObjectType.StoredProcedure:
					return ApplicationConfiguration.ImageRepository.StoredProcedures;

				case ObjectType.User:
					return ApplicationConfiguration.ImageRepository.Users;

				case ObjectType.Role:
					return ApplicationConfiguration.ImageRepository.Roles;

				case ObjectType.Rule:
					return ApplicationConfiguration.ImageRepository.Rules;

				case ObjectType.Default:
					return ApplicationConfiguration.ImageRepository.Defaults;

				case ObjectType.UserDefinedType:
					return ApplicationConfiguration.ImageRepository.UserDefinedTypes;

				case ObjectType.UserDefinedFunction:
					return ApplicationConfiguration.ImageRepository.UserDefinedFunctions;

				case ObjectType.FullTextCatalog:
					return ApplicationConfiguration.ImageRepository.FullTextCatalogs;

					#endregion

					#region - Objects available in SQL Server 2005

				case ObjectType.Column:
					return ApplicationConfiguration.ImageRepository.Columns;

				case ObjectType.Assembly:
					return ApplicationConfiguration.ImageRepository.Assemblies;

				case ObjectType.AsymmetricKey:
					return ApplicationConfiguration.ImageRepository.AsymmetricKeys;

				case ObjectType.Certificate:
					return ApplicationConfiguration.ImageRepository.Certificates;

				case ObjectType.Contract:
					return ApplicationConfiguration.ImageRepository.Contracts;

				// DdlTrigger and, further down, Trigger both return the Triggers image, so the two
				// kinds show the same icon.
				case ObjectType.DdlTrigger:
					return ApplicationConfiguration.ImageRepository.Triggers;

				case ObjectType.EventNotification:
					return ApplicationConfiguration.ImageRepository.EventNotifications;

				case ObjectType.Index:
					return ApplicationConfiguration.ImageRepository.Indexes;

				case ObjectType.MessageType:
					return ApplicationConfiguration.ImageRepository.MessageTypes;

				case ObjectType.PartitionFunction:
					return ApplicationConfiguration.ImageRepository.PartitionFunctions;

				case ObjectType.PartitionScheme:
					return ApplicationConfiguration.ImageRepository.PartitionSchemes;

				case ObjectType.Queue:
					return ApplicationConfiguration.ImageRepository.Queues;

				case ObjectType.Route:
					return ApplicationConfiguration.ImageRepository.Routes;

				case ObjectType.Schema:
					return ApplicationConfiguration.ImageRepository.Schemas;

				case ObjectType.Service:
					return ApplicationConfiguration.ImageRepository.Services;

				case ObjectType.ServiceBinding:
					return ApplicationConfiguration.ImageRepository.ServiceBindings;

				case ObjectType.SymmetricKey:
					return ApplicationConfiguration.ImageRepository.SymmetricKeys;

				case ObjectType.Synonym:
					return ApplicationConfiguration.ImageRepository.Synonyms;

				// Placed inside the second region although it is not listed there in the text
				// lookups; the case order has no effect on the result.
				case ObjectType.Trigger:
					return ApplicationConfiguration.ImageRepository.Triggers;

				case ObjectType.XmlSchemaCollection:
					return ApplicationConfiguration.ImageRepository.XmlSchemaCollections;

					#endregion

				// Handled outside the version regions. Unlike every other case here, the
				// repository member it reads has a singular name.
				case ObjectType.FullTextStopList:
					return ApplicationConfiguration.ImageRepository.FullTextStopList;

				// Rejects only values that are not among the 31 listed cases, such as an integer
				// cast to ObjectType that matches no member.
				default:
					throw new ArgumentException("Unknown object\ttype", type.ToString());
			}
		}

		/// <summary>
		/// Gets an image from the image repository for the type provided
		/// </summary>
		/// <param name="objectType"></param>
		/// <returns></returns>
		public static Image GetGrayScaleImageForObjectType(ObjectType objectType)
		{
			// Matches GetImageForObjectType case for case but returns the _Disabled member for
			// each type. Both methods accept the same 31 values, so any type can swap between its
			// colored and gray icon without one of the lookups throwing.
			switch(objectType)
			{
				#region - Objects available in SQL Server 2000

				case ObjectType.Table:
					return ApplicationConfiguration.ImageRepository.Tables_Disabled;

				case ObjectType.View:
					return ApplicationConfiguration.ImageRepository.Views_Disabled;

				case ObjectType.StoredProcedure:
					return ApplicationConfiguration.ImageRepository.StoredProcedures_Disabled;

				case ObjectType.User:
					return ApplicationConfiguration.ImageRepository.Users_Disabled;

				case ObjectType.Role:
					return ApplicationConfiguration.ImageRepository.Roles_Disabled;

				case ObjectType.Rule:
					return ApplicationConfiguration.ImageRepository.Rules_Disabled;

				case ObjectType.Default:
					return ApplicationConfiguration.ImageRepository.Defaults_Disabled;

				case ObjectType.UserDefinedType:
					return ApplicationConfiguration.ImageRepository.UserDefinedTypes_Disabled;

				case ObjectType.UserDefinedFunction:
					return ApplicationConfiguration.ImageRepository.UserDefinedFunctions_Disabled;

				case ObjectType.FullTextCatalog:
					return ApplicationConfiguration.ImageRepository.FullTextCatalogs_Disabled;

				#endregion

				#region - Objects available in SQL Server 2005

				case ObjectType.Column:
					return ApplicationConfiguration.ImageRepository.Columns_Disabled;

				case ObjectType.Assembly:
					return ApplicationConfiguration.ImageRepository.Assemblies_Disabled;

				case ObjectType.AsymmetricKey:
					return ApplicationConfiguration.ImageRepository.AsymmetricKeys_Disabled;

				case ObjectType.Certificate:
					return ApplicationConfiguration.ImageRepository.Certificates_Disabled;

				case ObjectType.Contract:
					return ApplicationConfiguration.ImageRepository.Contracts_Disabled;

				// DDL Trigger and Trigger share the same icon
				case ObjectType.DdlTrigger:
				// C# lets stacked case labels share one body without a break, so Trigger returns
				// the same image as DdlTrigger. The colored lookup reads Triggers for both, so the
				// colored and gray pair for triggers is linked by these two cases and not by
				// matching member names.
				case ObjectType.Trigger:
					return ApplicationConfiguration.ImageRepository.DdlTriggers_Disabled;

				case ObjectType.EventNotification:
					return ApplicationConfiguration.ImageRepository.EventNotifications_Disabled;

				case ObjectType.Index:
					return ApplicationConfiguration.ImageRepository.Indexes_Disabled;

				case ObjectType.MessageType:
					return ApplicationConfiguration.ImageRepository.MessageTypes_Disabled;

				case ObjectType.PartitionFunction:
					return ApplicationConfiguration.ImageRepository.PartitionFunctions_Disabled;

				case ObjectType.PartitionScheme:
					return ApplicationConfiguration.ImageRepository.PartitionSchemes_Disabled;

				case ObjectType.Queue:
					return ApplicationConfiguration.ImageRepository.Queues_Disabled;

				case ObjectType.Route:
					return ApplicationConfiguration.ImageRepository.Routes_Disabled;

				case ObjectType.Schema:
					return ApplicationConfiguration.ImageRepository.Schemas_Disabled;

				case ObjectType.Service:
					return ApplicationConfiguration.ImageRepository.Services_Disabled;

				case ObjectType.ServiceBinding:
					return ApplicationConfiguration.ImageRepository.ServiceBindings_Disabled;

				case ObjectType.SymmetricKey:
					return ApplicationConfiguration.ImageRepository.SymmetricKeys_Disabled;

				case ObjectType.Synonym:
					return ApplicationConfiguration.ImageRepository.Synonyms_Disabled;

				case ObjectType.XmlSchemaCollection:
					return ApplicationConfiguration.ImageRepository.XmlSchemaCollections_Disabled;

				#endregion

				// As in the colored lookup, FullTextStopList sits outside the regions and its
				// repository member name is singular.
				case ObjectType.FullTextStopList:
					return ApplicationConfiguration.ImageRepository.FullTextStopList_Disabled;

				// Reached only by values outside the 31 cases, which is the same set that
				// GetImageForObjectType rejects.
				default:
					throw new ArgumentException("Unknown object\ttype", objectType.ToString());
			}
		}
	}
}
