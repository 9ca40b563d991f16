/*
 * Describes each database object type for display, with a singular and plural name plus four image
 * variants, and keeps one shared static instance for each type it knows. GetDescription maps an
 * ObjectType, or the left or right side of a difference row, to that shared instance, and builds a
 * new fallback instance with table images for any type it does not list. CompareTo ranks instances
 * by their reference position in the static order array and compares names only when neither side
 * is in that array. Equality and hash codes use only ObjectType, so two different instances of one
 * type are equal yet still sort by identity. The static description fields must stay declared
 * above the order array so that the array holds constructed instances.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Honeycomb.Winforms.ScreenResolution;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SqlServer.SharedGUI.Model.ObjectTypes.Images;

namespace ZalriLio.SqlServer.SharedGUI.Model.ObjectTypes
{
	/// <summary>
	/// Instances cannot change after construction because every property is get-only. That is what
	/// lets one shared static instance per type be handed out and compared by reference.
	/// </summary>
	public class ObjectTypeDescription
		: IObjectTypeDescription, IComparable<IObjectTypeDescription>, IComparable, IEquatable<IObjectTypeDescription>, IEquatable<ObjectTypeDescription>
	{
		/// <summary>
		/// Each image goes through Scale before it is stored, so the image properties hold Scale's
		/// result rather than the caller's image. This runs once for every static field when the
		/// class is first initialized, and once more for each fallback built by GetDescription's
		/// default branch.
		/// </summary>
		public ObjectTypeDescription(ObjectType objectType, string nameSingular, string namePlural, Image objectTypeImage, Image grayScaleImage, Image blackImage, Image whiteImage)
		{
			ObjectType = objectType;
			NameSingular = nameSingular;
			NamePlural = namePlural;
			ObjectTypeImage = objectTypeImage.Scale();
			GrayScaleImage = grayScaleImage.Scale();
			BlackImage = blackImage.Scale();
			WhiteImage = whiteImage.Scale();
		}

		public ObjectType ObjectType { get; }

		/// <summary>
		/// Routes through Equals(object), whose exact runtime type check means an
		/// IObjectTypeDescription of another class is never equal, even when its ObjectType
		/// matches. A null argument gives false.
		/// </summary>
		public bool Equals(IObjectTypeDescription other)
		{
			return Equals((object) other);
		}

		/// <summary>
		/// Only ObjectType is compared; names and images are ignored. For example,
		/// GetDescription(ObjectType.Undefined) returns a new instance named "Undefined", and it
		/// equals MigrationScriptObjectTypeDescription because both carry ObjectType.Undefined.
		/// </summary>
		public bool Equals(ObjectTypeDescription other)
		{
			// No == operator is declared in this class, so this is a plain reference check against
			// null.
			if (other == null) return false;
			if (ReferenceEquals(this, other)) return true;
			return ObjectType == other.ObjectType;
		}

		public string NameSingular { get; }

		public string NamePlural { get; }

		public Image ObjectTypeImage { get; }
		public Image GrayScaleImage { get; }
		public Image BlackImage { get; }
		public Image WhiteImage { get; }

		/// <summary>
		/// Returns false for exactly three types: Function, DdlTrigger and StoredProcedure. Every
		/// other type returns true, including the Undefined type carried by migration scripts and
		/// by fallback instances.
		/// </summary>
		public bool ShouldShowSummaryView()
		{
			switch (ObjectType)
			{
				case ObjectType.Function:
				case ObjectType.DdlTrigger:
				case ObjectType.StoredProcedure:
					return false;
			}
			return true;
		}


		/// <summary>
		/// A null argument returns -1, so this instance sorts ahead of null. Otherwise both sides
		/// are located in s_ObjectTypeOrder by reference identity, not by Equals. An instance that
		/// equals a listed one but is a different object therefore counts as unlisted.
		/// </summary>
		public int CompareTo(IObjectTypeDescription other)
		{
			if (other == null)
				return -1;

			// A value of -1 means the instance was not found in s_ObjectTypeOrder. This covers
			// MigrationScriptObjectTypeDescription, every fallback from GetDescription's default
			// branch and any instance built directly through the public constructor.
			var thisPos = -1;
			var otherPos = -1;
			for (var i = 0; i < s_ObjectTypeOrder.Length; i++)
			{
				var descr = s_ObjectTypeOrder[i];
				if (ReferenceEquals(descr, this))
					thisPos = i;
				if (ReferenceEquals(descr, other))
					otherPos = i;
				// The scan stops once both positions are known, so when this and other are the
				// same object it ends at their shared index and returns 0.
				if (thisPos >= 0 && otherPos >= 0)
					break;
			}
			// Names are compared, using culture-sensitive string.CompareTo, only when neither side
			// is listed. When exactly one side is listed, its index beats -1. For example, a
			// migration script (-1) against Table (0) gives -1.CompareTo(0) < 0, so unlisted
			// instances sort before every listed one.
			if (thisPos == -1 && otherPos == -1)
				return NameSingular.CompareTo(other.NameSingular);
			// For two listed types the array order decides. Table sits at index 0 and View at
			// index 1, so 0.CompareTo(1) is negative and Table sorts first.
			return thisPos.CompareTo(otherPos);
		}

		/// <summary>
		/// A null object passes through as a null IObjectTypeDescription and so sorts after this
		/// instance. Any non-null object that does not implement IObjectTypeDescription throws
		/// ArgumentException instead of returning a value.
		/// </summary>
		int IComparable.CompareTo(object o)
		{
			var otherType = o as IObjectTypeDescription;
			if (o != null && otherType == null)
				throw new ArgumentException("CompareTo needs an IObjectTypeDescription");
			return CompareTo(otherType);
		}

		/// <summary>
		/// Each listed case returns the shared static instance, which CompareTo needs because it
		/// looks positions up by reference. A null argument and any enum value not listed here fall
		/// through to the default branch.
		/// </summary>
		public static IObjectTypeDescription GetDescription(ObjectType? objectType)
		{
			switch (objectType)
			{
				case ObjectType.Assembly:
					return AssemblyObjectTypeDescription;
				case ObjectType.AsymmetricKey:
					return AsymmetricKeyObjectTypeDescription;
				case ObjectType.Certificate:
					return CertificateObjectTypeDescription;
				case ObjectType.Contract:
					return ContractsObjectTypeDescription;
				case ObjectType.DdlTrigger:
					return DdlTriggerObjectTypeDescription;
				case ObjectType.Default:
					return DefaultObjectTypeDescription;
				case ObjectType.EventNotification:
					return EventNotificationObjectTypeDescription;
				case ObjectType.ExtendedProperty:
					return ExtendedPropertyObjectTypeDescription;
				case ObjectType.FullTextCatalog:
					return FullTextCatalogObjectTypeDescription;
				case ObjectType.FullTextStopList:
					return FullTextStoplistObjectTypeDescription;
				case ObjectType.Function:
					return FunctionObjectTypeDescription;
				case ObjectType.Index:
					return IndexObjectTypeDescription;
				case ObjectType.MessageType:
					return MessageTypeObjectTypeDescription;
				case ObjectType.PartitionFunction:
					return PartitionFunctionObjectTypeDescription;
				case ObjectType.PartitionScheme:
					return PartitionSchemeObjectTypeDescription;
				case ObjectType.Queue:
					return QueueObjectTypeDescription;
				case ObjectType.Role:
					return RoleObjectTypeDescription;
				case ObjectType.Route:
					return RouteObjectTypeDescription;
				case ObjectType.Rule:
					return RuleObjectTypeDescription;
				case ObjectType.Schema:
					return SchemaObjectTypeDescription;
				case ObjectType.SearchPropertyList:
					return SearchPropertyListObjectTypeDescription;
				case ObjectType.SecurityPolicy:
					return SecurityPolicyObjectTypeDescription;
				case ObjectType.Sequence:
					return SequenceObjectTypeDescription;
				case ObjectType.Service:
					return ServiceObjectTypeDescription;
				case ObjectType.ServiceBinding:
					return ServiceBindingObjectTypeDescription;
				case ObjectType.StoredProcedure:
					return StoredProcedureObjectTypeDescription;
				case ObjectType.SymmetricKey:
					return SymmetricKeyObjectTypeDescription;
				case ObjectType.Synonym:
					return SynonymObjectTypeDescription;
				case ObjectType.Table:
					return TableObjectTypeDescription;
				case ObjectType.Trigger:
					return TriggerObjectTypeDescription;
				case ObjectType.User:
					return UserObjectTypeDescription;
				case ObjectType.UserDefinedType:
					return UserDefinedTypeObjectTypeDescription;
				case ObjectType.View:
					return ViewObjectTypeDescription;
				case ObjectType.XmlSchemaCollection:
					return XmlSchemaCollectionObjectTypeDescription;
				case ObjectType.ExternalFileFormat:
					return ExternalFileFormatObjectTypeDescription;
				case ObjectType.ExternalDataSource:
					return ExternalDataSourceObjectTypeDescription;
				case ObjectType.ExternalTable:
					return ExternalTableObjectTypeDescription;
				default:
					// The fallback creates a new instance on every call, so repeated calls give
					// distinct objects that are equal but absent from s_ObjectTypeOrder. The names
					// come from the enum text: ObjectType.Undefined yields "Undefined" and
					// "Undefineds". For null, ?. gives a null singular name, concatenation treats
					// null as empty to give "s", and GetValueOrDefault supplies the enum's default
					// value.
					return new ObjectTypeDescription(objectType.GetValueOrDefault(), objectType?.ToString(), objectType + "s", ObjectTypeImages.Tables, ObjectTypeImages.Tables_Disabled, ObjectTypeImages.Tables_Black, ObjectTypeImages.Tables_White);
			}
		}

		/// <summary>
		/// Same exact runtime type is required, so a subclass instance never equals a base instance
		/// even with the same ObjectType. After that check the cast to ObjectTypeDescription cannot
		/// fail.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((ObjectTypeDescription) obj);
		}

		/// <summary>
		/// The hash comes from ObjectType alone, matching Equals. Every instance carrying
		/// ObjectType.Undefined, such as migration scripts and that fallback, shares one hash code,
		/// which is consistent because those instances are also equal to each other.
		/// </summary>
		public override int GetHashCode()
		{
			return (int) ObjectType;
		}

		/// <summary>
		/// Migration scripts have no object type of their own and use ObjectType.Undefined. The
		/// switch in GetDescription(ObjectType?) never returns this instance; only the row-based
		/// overloads reach it. It is also absent from s_ObjectTypeOrder, so it sorts ahead of every
		/// listed type.
		/// </summary>
		public static readonly ObjectTypeDescription MigrationScriptObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.Undefined, "Migration script", "Migration scripts", ObjectTypeImages.MigrationScripts,
			ObjectTypeImages.MigrationScripts_Disabled, ObjectTypeImages.MigrationScripts_Black,
			ObjectTypeImages.MigrationScripts_White);

		public static readonly ObjectTypeDescription AssemblyObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.Assembly, "Assembly", "Assemblies", ObjectTypeImages.Assemblies,
			ObjectTypeImages.Assemblies_Disabled, ObjectTypeImages.Assemblies_Black, ObjectTypeImages.Assemblies_White);

		public static readonly ObjectTypeDescription AsymmetricKeyObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.AsymmetricKey, "Asymmetric key", "Asymmetric keys", ObjectTypeImages.AsymmetricKeys,
			ObjectTypeImages.AsymmetricKeys_Disabled, ObjectTypeImages.AsymmetricKeys_Black,
			ObjectTypeImages.AsymmetricKeys_White);

		public static readonly ObjectTypeDescription CertificateObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.Certificate, "Certificate", "Certificates", ObjectTypeImages.Certificates,
			ObjectTypeImages.Certificates_Disabled, ObjectTypeImages.Certificates_Black,
			ObjectTypeImages.Certificates_White);

		public static readonly ObjectTypeDescription ContractsObjectTypeDescription =
			new ObjectTypeDescription(ObjectType.Contract, "Contract", "Contracts", ObjectTypeImages.Contracts,
				ObjectTypeImages.Contracts_Disabled, ObjectTypeImages.Contracts_Black, ObjectTypeImages.Contracts_White);

		public static readonly ObjectTypeDescription DdlTriggerObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.DdlTrigger, "DDL trigger", "DDL triggers", ObjectTypeImages.DdlTriggers,
			ObjectTypeImages.DdlTriggers_Disabled, ObjectTypeImages.DdlTriggers_Black, ObjectTypeImages.DdlTriggers_White);

		public static readonly ObjectTypeDescription DefaultObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.Default, "Default", "Defaults", ObjectTypeImages.Defaults, ObjectTypeImages.Defaults_Disabled,
			ObjectTypeImages.Defaults_Black, ObjectTypeImages.Defaults_White);

		public static readonly ObjectTypeDescription EventNotificationObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.EventNotification, "Event notification", "Event notifications",
			ObjectTypeImages.EventNotifications, ObjectTypeImages.EventNotifications_Disabled,
			ObjectTypeImages.EventNotifications_Black, ObjectTypeImages.EventNotifications_White);

		public static readonly ObjectTypeDescription ExtendedPropertyObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.ExtendedProperty, "Extended property", "Extended properties", ObjectTypeImages.ExtendedProperties,
			ObjectTypeImages.ExtendedProperties_Disabled, ObjectTypeImages.ExtendedProperties_Black,
			ObjectTypeImages.ExtendedProperties_White);

		public static readonly ObjectTypeDescription FullTextCatalogObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.FullTextCatalog, "Full text catalog", "Full text catalogs", ObjectTypeImages.FullTextCatalogs,
			ObjectTypeImages.FullTextCatalogs_Disabled, ObjectTypeImages.FullTextCatalogs_Black,
			ObjectTypeImages.FullTextCatalogs_White);

		public static readonly ObjectTypeDescription FullTextStoplistObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.FullTextStopList, "Full text stop list", "Full text stop lists",
			ObjectTypeImages.FullTextStopLists, ObjectTypeImages.FullTextStopLists_Disabled,
			ObjectTypeImages.FullTextStopLists_Black, ObjectTypeImages.FullTextStopLists_White);

		/// <summary>
		/// The Function description is built from the UserDefinedFunctions image set.
		/// </summary>
		public static readonly ObjectTypeDescription FunctionObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.Function, "Function", "Functions", ObjectTypeImages.UserDefinedFunctions,
			ObjectTypeImages.UserDefinedFunctions_Disabled, ObjectTypeImages.UserDefinedFunctions_Black,
			ObjectTypeImages.UserDefinedFunctions_White);

		public static readonly ObjectTypeDescription IndexObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.Index, "Index", "Indexes", ObjectTypeImages.Indexes, ObjectTypeImages.Indexes_Disabled,
			ObjectTypeImages.Indexes_Black, ObjectTypeImages.Indexes_White);

		public static readonly ObjectTypeDescription MessageTypeObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.MessageType, "Message type", "Message types", ObjectTypeImages.MessageTypes,
			ObjectTypeImages.MessageTypes_Disabled, ObjectTypeImages.MessageTypes_Black,
			ObjectTypeImages.MessageTypes_White);

		public static readonly ObjectTypeDescription PartitionFunctionObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.PartitionFunction, "Partition function", "Partition functions",
			ObjectTypeImages.PartitionFunctions, ObjectTypeImages.PartitionFunctions_Disabled,
			ObjectTypeImages.PartitionFunctions_Black, ObjectTypeImages.PartitionFunctions_White);

		public static readonly ObjectTypeDescription PartitionSchemeObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.PartitionScheme, "Partition scheme", "Partition schemes", ObjectTypeImages.PartitionSchemes,
			ObjectTypeImages.PartitionSchemes_Disabled, ObjectTypeImages.PartitionSchemes_Black,
			ObjectTypeImages.PartitionSchemes_White);

		public static readonly ObjectTypeDescription QueueObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.Queue, "Queue", "Queues", ObjectTypeImages.Queues, ObjectTypeImages.Queues_Disabled,
			ObjectTypeImages.Queues_Black, ObjectTypeImages.Queues_White);

		public static readonly ObjectTypeDescription RoleObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.Role, "Role", "Roles", ObjectTypeImages.Roles, ObjectTypeImages.Roles_Disabled,
			ObjectTypeImages.Roles_Black, ObjectTypeImages.Roles_White);

		public static readonly ObjectTypeDescription RouteObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.Route, "Route", "Routes", ObjectTypeImages.Routes, ObjectTypeImages.Routes_Disabled,
			ObjectTypeImages.Routes_Black, ObjectTypeImages.Routes_White);

		public static readonly ObjectTypeDescription RuleObjectTypeDescription = new ObjectTypeDescription(ObjectType.Rule,
			"Rule", "Rules", ObjectTypeImages.Rules, ObjectTypeImages.Rules_Disabled, ObjectTypeImages.Rules_Black,
			ObjectTypeImages.Rules_White);

		public static readonly ObjectTypeDescription SchemaObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.Schema, "Schema", "Schemas", ObjectTypeImages.Schemas, ObjectTypeImages.Schemas_Disabled,
			ObjectTypeImages.Schemas_Black, ObjectTypeImages.Schemas_White);

		public static readonly ObjectTypeDescription SearchPropertyListObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.SearchPropertyList, "Search property list", "Search property lists",
			ObjectTypeImages.SearchPropertyLists, ObjectTypeImages.SearchPropertyLists_Disabled,
			ObjectTypeImages.SearchPropertyLists_Black, ObjectTypeImages.SearchPropertyLists_White);

		public static readonly ObjectTypeDescription SecurityPolicyObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.SecurityPolicy, "Security policy", "Security policies", ObjectTypeImages.SecurityPolicies,
			ObjectTypeImages.SecurityPolicies_Disabled, ObjectTypeImages.SecurityPolicies_Black,
			ObjectTypeImages.SecurityPolicies_White);

		public static readonly ObjectTypeDescription ServiceBindingObjectTypeDescription =
			new ObjectTypeDescription(ObjectType.ServiceBinding, "Service binding", "Service bindings",
				ObjectTypeImages.ServiceBindings, ObjectTypeImages.ServiceBindings_Disabled,
				ObjectTypeImages.ServiceBindings_Black, ObjectTypeImages.ServiceBindings_White);

		public static readonly ObjectTypeDescription ServiceObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.Service, "Service", "Services", ObjectTypeImages.Services, ObjectTypeImages.Services_Disabled,
			ObjectTypeImages.Services_Black, ObjectTypeImages.Services_White);

		public static readonly ObjectTypeDescription SequenceObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.Sequence, "Sequence", "Sequences", ObjectTypeImages.Sequences,
			ObjectTypeImages.Sequences_Disabled, ObjectTypeImages.Sequences_Black, ObjectTypeImages.Sequences_White);

		public static readonly ObjectTypeDescription StoredProcedureObjectTypeDescription =
			new ObjectTypeDescription(ObjectType.StoredProcedure, "Stored procedure", "Stored procedures",
				ObjectTypeImages.StoredProcedures, ObjectTypeImages.StoredProcedures_Disabled,
				ObjectTypeImages.StoredProcedures_Black, ObjectTypeImages.StoredProcedures_White);

		public static readonly ObjectTypeDescription SymmetricKeyObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.SymmetricKey, "Symmetric key", "Symmetric keys", ObjectTypeImages.SymmetricKeys,
			ObjectTypeImages.SymmetricKeys_Disabled, ObjectTypeImages.SymmetricKeys_Black,
			ObjectTypeImages.SymmetricKeys_White);

		public static readonly ObjectTypeDescription SynonymObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.Synonym, "Synonym", "Synonyms", ObjectTypeImages.Synonyms, ObjectTypeImages.Synonyms_Disabled,
			ObjectTypeImages.Synonyms_Black, ObjectTypeImages.Synonyms_White);

		public static readonly ObjectTypeDescription TableObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.Table, "Table", "Tables", ObjectTypeImages.Tables, ObjectTypeImages.Tables_Disabled,
			ObjectTypeImages.Tables_Black, ObjectTypeImages.Tables_White);

		public static readonly ObjectTypeDescription TriggerObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.Trigger, "Trigger", "Triggers", ObjectTypeImages.Triggers, ObjectTypeImages.Triggers_Disabled,
			ObjectTypeImages.Triggers_Black, ObjectTypeImages.Triggers_White);

		public static readonly ObjectTypeDescription UserDefinedTypeObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.UserDefinedType, "User defined type", "User defined types", ObjectTypeImages.UserDefinedTypes,
			ObjectTypeImages.UserDefinedTypes_Disabled, ObjectTypeImages.UserDefinedTypes_Black,
			ObjectTypeImages.UserDefinedTypes_White);

		public static readonly ObjectTypeDescription UserObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.User, "User", "Users", ObjectTypeImages.Users, ObjectTypeImages.Users_Disabled,
			ObjectTypeImages.Users_Black, ObjectTypeImages.Users_White);

		public static readonly ObjectTypeDescription ViewObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.View, "View", "Views", ObjectTypeImages.Views, ObjectTypeImages.Views_Disabled,
			ObjectTypeImages.Views_Black, ObjectTypeImages.Views_White);

		public static readonly ObjectTypeDescription XmlSchemaCollectionObjectTypeDescription =
			new ObjectTypeDescription(ObjectType.XmlSchemaCollection, "XML schema collection", "XML schema collections",
				ObjectTypeImages.XmlSchemaCollections, ObjectTypeImages.XmlSchemaCollections_Disabled,
				ObjectTypeImages.XmlSchemaCollections_Black, ObjectTypeImages.XmlSchemaCollections_White);

		/// <summary>
		/// External file formats reuse the user-defined type images rather than having their own
		/// set.
		/// </summary>
		public static readonly ObjectTypeDescription ExternalFileFormatObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.ExternalFileFormat, "External file format", "External file formats",
			ObjectTypeImages.UserDefinedTypes,
			ObjectTypeImages.UserDefinedTypes_Disabled, ObjectTypeImages.UserDefinedTypes_Black,
			ObjectTypeImages.UserDefinedTypes_White);

		public static readonly ObjectTypeDescription ExternalDataSourceObjectTypeDescription =
			new ObjectTypeDescription(ObjectType.ExternalDataSource, "External data source", "External data sources",
				ObjectTypeImages.ExternalDataSources, ObjectTypeImages.ExternalDataSources_Disabled,
				ObjectTypeImages.ExternalDataSources_Black, ObjectTypeImages.ExternalDataSources_White);

		/// <summary>
		/// External tables reuse the table images. Static initializers run in text order, so every
		/// description field used by s_ObjectTypeOrder must be declared above it. A field declared
		/// below the array would still be null when the array is filled, and would sit in it as a
		/// null entry that CompareTo never matches.
		/// </summary>
		public static readonly ObjectTypeDescription ExternalTableObjectTypeDescription = new ObjectTypeDescription(
			ObjectType.ExternalTable, "External table", "External tables", ObjectTypeImages.Tables,
			ObjectTypeImages.Tables_Disabled, ObjectTypeImages.Tables_Black,
			ObjectTypeImages.Tables_White);

		// There's no point trying to include every object in the list, we'll never match it up against every version of Sql Server
		// but so long as we do this for all the new object types we add, and people testing beta builds report back, we should be ok
		private static readonly ObjectTypeDescription[] s_ObjectTypeOrder =
		{
			TableObjectTypeDescription, ViewObjectTypeDescription, StoredProcedureObjectTypeDescription,
			FunctionObjectTypeDescription, IndexObjectTypeDescription, UserObjectTypeDescription,
			RoleObjectTypeDescription, RuleObjectTypeDescription, DefaultObjectTypeDescription,
			UserObjectTypeDescription, FullTextCatalogObjectTypeDescription,
			AssemblyObjectTypeDescription, AsymmetricKeyObjectTypeDescription, CertificateObjectTypeDescription,
			ContractsObjectTypeDescription, TriggerObjectTypeDescription, DdlTriggerObjectTypeDescription,
			EventNotificationObjectTypeDescription, MessageTypeObjectTypeDescription,
			PartitionFunctionObjectTypeDescription, PartitionSchemeObjectTypeDescription,
			QueueObjectTypeDescription, RouteObjectTypeDescription, SearchPropertyListObjectTypeDescription,
			SecurityPolicyObjectTypeDescription, SequenceObjectTypeDescription, SchemaObjectTypeDescription,
			ServiceObjectTypeDescription, ServiceBindingObjectTypeDescription, SymmetricKeyObjectTypeDescription,
			SynonymObjectTypeDescription, UserDefinedTypeObjectTypeDescription,
			XmlSchemaCollectionObjectTypeDescription, FullTextStoplistObjectTypeDescription,
			ExtendedPropertyObjectTypeDescription, ExternalFileFormatObjectTypeDescription, ExternalDataSourceObjectTypeDescription,
			ExternalTableObjectTypeDescription
		};

		/// <summary>
		/// The migration flag is checked first and overrides both object types. Otherwise the left
		/// type is used when the left object exists and the right type in every other case, so a
		/// row whose left side is missing always takes its description from the right.
		/// </summary>
		public static IObjectTypeDescription GetDescription(IDifferenceRow row)
		{
			if (row.IsMigrations)
				return MigrationScriptObjectTypeDescription;

			return row.LExists ? GetDescription(row.LeftObjectType) : GetDescription(row.RightObjectType);
		}

		/// <summary>
		/// Unlike GetDescription(IDifferenceRow), this returns null when the left object does not
		/// exist instead of falling back to the right. Migration rows still get the migration
		/// description whether or not LExists is set.
		/// </summary>
		public static IObjectTypeDescription GetLeftDescription(IDifferenceRow row)
		{
			if (row.IsMigrations)
				return MigrationScriptObjectTypeDescription;

			return row.LExists ? GetDescription(row.LeftObjectType) : null;
		}

		/// <summary>
		/// This is the mirror of GetLeftDescription. It returns null when RExists is false, except
		/// for migration rows, which always get the migration description.
		/// </summary>
		public static IObjectTypeDescription GetRightDescription(IDifferenceRow row)
		{
			if (row.IsMigrations)
				return MigrationScriptObjectTypeDescription;

			return row.RExists ? GetDescription(row.RightObjectType) : null;
		}
	}
}
