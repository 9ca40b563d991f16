/*
 * Maps database object types to diagram icons and to localized display names. GetNodeImage and
 * GetTypeImage turn a node or an object type into a key, format the key as an image file name,
 * then load that image from this assembly's resources and scale it to 48 by 48.
 * GetLocalizedTypeName looks up a display string in a resource string table, using a parallel set
 * of keys. The static constructor sets up the shared loader and string table before any static
 * member runs, so callers need no setup call.
 */
using System.Reflection;
using ZalriLio.DependencyViewer.Engine;


namespace App.Diagram
{
	/// <summary>
	/// Only static members are used; the private constructor keeps the class from being
	/// instantiated.
	/// </summary>
	internal class DatabaseObjectImages
	{
		private const int SmallImageSize = 24;

		/// <summary>
		/// Shared by every LoadImage call and assigned once in the static constructor.
		/// </summary>
		private static readonly App.Core.ResourceLoader resourceLoader;

		private static readonly System.Collections.IDictionary imageCache;

		/// <summary>
		/// String table read by GetLocalizedTypeName and assigned once in the static constructor.
		/// </summary>
		private static readonly App.Core.ResourceStrings resourceStrings;

		private DatabaseObjectImages()
		{
		}

		/// <summary>
		/// The node must be an ObjectNode: any other INode makes the cast throw
		/// InvalidCastException, and a null node throws NullReferenceException at IsExternal.
		/// External nodes always get "external_48.png" whatever their object type, while other
		/// nodes go through GetTypeImage.
		/// </summary>
		public static System.Drawing.Image GetNodeImage(App.Graph.INode node)
		{
			ObjectNode objectNode = (ObjectNode)node;
			if (objectNode.IsExternal)
			{
				return DatabaseObjectImages.LoadImage(DatabaseObjectImages.FormatImageFileName("external"));
			}
			return DatabaseObjectImages.GetTypeImage(objectNode.ObjectType);
		}

		public static System.Drawing.Image GetTypeImage(DependencyViewerObjectType objectType)
		{
			return DatabaseObjectImages.LoadImage(DatabaseObjectImages.GetImageFileName(objectType));
		}

		/// <summary>
		/// Each listed enum member has its own resource key, and None or any unlisted value falls
		/// back to "unknown". The keys mostly match the names in GetImageKey. A new enum member
		/// therefore needs a case in both switches plus the matching string and image, or it shows
		/// as unknown.
		/// </summary>
		public static string GetLocalizedTypeName(DependencyViewerObjectType objectType)
		{
			switch (objectType)
			{
			case DependencyViewerObjectType.None:
				return resourceStrings["unknown"];
			case DependencyViewerObjectType.Table:
				return resourceStrings["table"];
			case DependencyViewerObjectType.StoredProcedure:
				return resourceStrings["stored_procedure"];
			case DependencyViewerObjectType.View:
				return resourceStrings["view"];
			case DependencyViewerObjectType.Default:
				return resourceStrings["default"];
			case DependencyViewerObjectType.FullTextCatalog:
				return resourceStrings["text_catalog"];
			case DependencyViewerObjectType.Function:
				return resourceStrings["function"];
			case DependencyViewerObjectType.Role:
				return resourceStrings["role"];
			case DependencyViewerObjectType.Rule:
				return resourceStrings["rule"];
			case DependencyViewerObjectType.User:
				return resourceStrings["user"];
			case DependencyViewerObjectType.UserDefinedType:
				return resourceStrings["user_defined_type"];
			case DependencyViewerObjectType.Trigger:
				return resourceStrings["trigger"];
			case DependencyViewerObjectType.DdlTrigger:
				return resourceStrings["ddl_trigger"];
			case DependencyViewerObjectType.Assembly:
				return resourceStrings["assembly"];
			case DependencyViewerObjectType.Synonym:
				return resourceStrings["synonym"];
			case DependencyViewerObjectType.XmlSchemaCollection:
				return resourceStrings["xml_schema_collection"];
			case DependencyViewerObjectType.MessageType:
				return resourceStrings["message_type"];
			case DependencyViewerObjectType.Contract:
				return resourceStrings["contract"];
			case DependencyViewerObjectType.Queue:
				return resourceStrings["queue"];
			case DependencyViewerObjectType.Service:
				return resourceStrings["service"];
			case DependencyViewerObjectType.Route:
				return resourceStrings["route"];
			case DependencyViewerObjectType.EventNotification:
				return resourceStrings["event"];
			case DependencyViewerObjectType.PartitionScheme:
				return resourceStrings["partition_scheme"];
			case DependencyViewerObjectType.PartitionFunction:
				return resourceStrings["partition_function"];
			case DependencyViewerObjectType.Field:
				return resourceStrings["field"];
			case DependencyViewerObjectType.Index:
				return resourceStrings["index"];
			case DependencyViewerObjectType.Schema:
				return resourceStrings["schema"];
			case DependencyViewerObjectType.ServiceBinding:
				return resourceStrings["service_binding"];
			case DependencyViewerObjectType.Certificate:
				return resourceStrings["security_certificate"];
			case DependencyViewerObjectType.SymmetricKey:
				return resourceStrings["security_symmetric_key"];
			case DependencyViewerObjectType.AsymmetricKey:
				return resourceStrings["security_asymmetric_key"];
			case DependencyViewerObjectType.ForeignKey:
				return resourceStrings["foreign_key"];
			case DependencyViewerObjectType.FileGroup:
				return resourceStrings["filegroup"];
			case DependencyViewerObjectType.FullTextStoplist:
				return resourceStrings["full_text_stoplist"];
			case DependencyViewerObjectType.Sequence:
				return resourceStrings["sequence"];
			case DependencyViewerObjectType.SearchPropertyList:
				return resourceStrings["search_property_list"];
			default:
				return resourceStrings["unknown"];
			}
		}

		/// <summary>
		/// Reads the file from the Images/DatabaseObjectTypes resource folder of this assembly and
		/// passes it to GetScaledImage with a 48 by 48 target. The first argument is the file name
		/// with "48x48" appended, for example "table_48.png48x48".
		/// </summary>
		private static System.Drawing.Image LoadImage(string fileName)
		{
			return App.Core.GraphicsHelper.GetScaledImage((fileName + "48x48"), resourceLoader.GetImage("Images", "DatabaseObjectTypes", fileName), 48, 48);
		}

		/// <summary>
		/// Works in two steps, enum to key and then key to file name; for example StoredProcedure
		/// becomes "stored_procedure" and then "stored_procedure_48.png".
		/// </summary>
		private static string GetImageFileName(DependencyViewerObjectType objectType)
		{
			return DatabaseObjectImages.FormatImageFileName(DatabaseObjectImages.GetImageKey(objectType));
		}

		/// <summary>
		/// GetNodeImage also calls this directly with the "external" key, giving "external_48.png".
		/// </summary>
		private static string FormatImageFileName(string key)
		{
			return string.Format("{0}_48.png", key);
		}

		/// <summary>
		/// None and any unlisted value resolve to "unknown", and so does Default. Default therefore
		/// shows the unknown icon, while GetLocalizedTypeName still gives it its own "default"
		/// name.
		/// </summary>
		private static string GetImageKey(DependencyViewerObjectType objectType)
		{
			switch (objectType)
			{
			case DependencyViewerObjectType.None:
				return "unknown";
			case DependencyViewerObjectType.Table:
				return "table";
			case DependencyViewerObjectType.StoredProcedure:
				return "stored_procedure";
			case DependencyViewerObjectType.View:
				return "view";
			case DependencyViewerObjectType.Default:
				return "unknown";
			case DependencyViewerObjectType.FullTextCatalog:
				return "text_catalog";
			case DependencyViewerObjectType.Function:
				return "function";
			case DependencyViewerObjectType.Role:
				return "role";
			case DependencyViewerObjectType.Rule:
				return "rule";
			case DependencyViewerObjectType.User:
				return "user";
			case DependencyViewerObjectType.UserDefinedType:
				return "user_defined_type";
			case DependencyViewerObjectType.Trigger:
				return "trigger";
			case DependencyViewerObjectType.DdlTrigger:
				return "ddl_trigger";
			case DependencyViewerObjectType.Assembly:
				return "assembly";
			case DependencyViewerObjectType.Synonym:
				return "synonym";
			case DependencyViewerObjectType.XmlSchemaCollection:
				return "xml_schema_collection";
			case DependencyViewerObjectType.MessageType:
				return "message_type";
			case DependencyViewerObjectType.Contract:
				return "contract";
			case DependencyViewerObjectType.Queue:
				return "queue";
			case DependencyViewerObjectType.Service:
				return "service";
			case DependencyViewerObjectType.Route:
				return "route";
			case DependencyViewerObjectType.EventNotification:
				return "event";
			case DependencyViewerObjectType.PartitionScheme:
				return "partition_scheme";
			case DependencyViewerObjectType.PartitionFunction:
				return "partition_function";
			case DependencyViewerObjectType.Field:
				return "field";
			case DependencyViewerObjectType.Index:
				return "index";
			case DependencyViewerObjectType.Schema:
				return "schema";
			case DependencyViewerObjectType.ServiceBinding:
				return "service_binding";
			case DependencyViewerObjectType.Certificate:
				return "security_certificate";
			case DependencyViewerObjectType.SymmetricKey:
				return "security_symmetric_key";
			case DependencyViewerObjectType.AsymmetricKey:
				return "security_asymmetric_key";
			case DependencyViewerObjectType.ForeignKey:
				return "foreign_key";
			case DependencyViewerObjectType.FileGroup:
				return "filegroup";
			case DependencyViewerObjectType.FullTextStoplist:
				return "full_text_stoplist";
			case DependencyViewerObjectType.Sequence:
				return "sequence";
			case DependencyViewerObjectType.SearchPropertyList:
				return "search_property_list";
			default:
				return "unknown";
			}
		}

		/// <summary>
		/// Runs once, before the first use of any static member. The loader is bound to the
		/// assembly that contains this class, so images are read from that assembly's resources.
		/// Display names come from the "Diagram.DatabaseObjectTypeImages" string table.
		/// </summary>
		static DatabaseObjectImages()
		{
			resourceLoader = App.Core.ResourceLoader.ForAssembly(Assembly.GetAssembly(typeof(DatabaseObjectImages)));
			imageCache = new System.Collections.Hashtable();
			resourceStrings = App.Core.AppHost.CreateResourceStrings("Diagram.DatabaseObjectTypeImages");
		}
	}
}
