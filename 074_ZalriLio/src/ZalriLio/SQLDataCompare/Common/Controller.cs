/*
 * Gives localized strings from the embedded resource ZalriLio.SQLDataCompare.Common.Controller as
 * static properties. The exporter uses them for progress messages, error texts and the summary
 * file name. One ResourceManager is created on first access and cached. Each property then looks
 * up one fixed key with the culture set through SetCulture, and while that culture is null,
 * lookups use the current thread's UI culture. Several of the texts are format strings that
 * callers fill in with String.Format.
 */
namespace ZalriLio.SQLDataCompare.Common
{
   using System.Reflection;
   using System.Resources;
   using System.Diagnostics;
   using System.Globalization;
   /// <summary>
   ///   A strongly-typed resource class, for looking up localized strings, etc.
   /// </summary>
   [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
   [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
   [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
   internal class Controller {
      /// <summary>
      /// Created lazily by the ResourceManager property and kept for the life of the application
      /// domain.
      /// </summary>
      private static global::System.Resources.ResourceManager resourceMan;
      /// <summary>
      /// Null until SetCulture is called. A null culture makes GetString use the current thread's
      /// UI culture.
      /// </summary>
      private static global::System.Globalization.CultureInfo resourceCulture;
      [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
      internal Controller() {
      }
      /// <summary>
      ///   Returns the cached ResourceManager instance used by this class.
      /// </summary>
      [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
      internal static global::System.Resources.ResourceManager ResourceManager {
         get {
            // The manager is built only on first use, so types that never read a string do not
            // load the resources.
            if (object.ReferenceEquals(resourceMan, null)) {
               // The base name must match the embedded resource name, and the resources are read
               // from the assembly that contains Controller.
               global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZalriLio.SQLDataCompare.Common.Controller", typeof(Controller).Assembly);
               resourceMan = temp;
            }
            return resourceMan;
         }
      }
      /// <summary>
      ///   The culture used for all resource lookups using this strongly typed resource class.
      /// </summary>
      [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
      internal static global::System.Globalization.CultureInfo Culture {
         // Returns whatever SetCulture last stored, which may be null.
         get {
            return resourceCulture;
         }
      }
      /// <summary>
      ///   Overrides the current thread's CurrentUICulture property for all
      ///   resource lookups using this strongly typed resource class.
      /// </summary>
      [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
      internal static void SetCulture(global::System.Globalization.CultureInfo value) {
         // Changes the language for every later lookup through this class. Strings a caller has
         // already read are not changed.
         resourceCulture = value;
      }

      /// <summary>
      /// Each property below reads a single key from the resource set. GetString returns null if
      /// the key is missing for every culture in the fallback chain.
      /// </summary>
      internal static string ComparingDatabaseProgressText {
         get {
            return ResourceManager.GetString("ComparingDatabase_ProgressText", resourceCulture);
         }
      }

      internal static string ComparingDatabaseTaskText {
         get {
            return ResourceManager.GetString("ComparingDatabase_TaskText", resourceCulture);
         }
      }

      internal static string ComparingDatabasesConnectMessage {
         get {
            return ResourceManager.GetString("ComparingDatabases_Connect_Message", resourceCulture);
         }
      }

      internal static string CreateMappingsProgressText {
         get {
            return ResourceManager.GetString("CreateMappings_ProgressText", resourceCulture);
         }
      }

      internal static string CreateMappingsTaskText {
         get {
            return ResourceManager.GetString("CreateMappings_TaskText", resourceCulture);
         }
      }

      internal static string TasksStillRunningMessage {
         get {
            return ResourceManager.GetString("Exception_TasksStillRunning", resourceCulture);
         }
      }

      /// <summary>
      /// CsvExporter formats this with the path of the existing file as argument {0}.
      /// </summary>
      internal static string ExportFileAlreadyExistsMessage {
         get {
            return ResourceManager.GetString("Export_Error_FileAlreadyExists", resourceCulture);
         }
      }

      internal static string DeletingTempFilesMessage {
         get {
            return ResourceManager.GetString("Exporting_Deleting_TempFiles", resourceCulture);
         }
      }

      /// <summary>
      /// Used as the file name of the summary file inside the output folder, so the name changes
      /// with the culture.
      /// </summary>
      internal static string DestinationFileName {
         get {
            return ResourceManager.GetString("Exporting_Destination_FileName", resourceCulture);
         }
      }

      /// <summary>
      /// Filled with the output folder and the exception message when creating the folder is
      /// denied.
      /// </summary>
      internal static string ExportAccessDeniedMessage {
         get {
            return ResourceManager.GetString("Exporting_Error_AccessDenied", resourceCulture);
         }
      }

      internal static string ExportDirectoryMissingMessage {
         get {
            return ResourceManager.GetString("Exporting_Error_DirDoesntExist", resourceCulture);
         }
      }

      internal static string NoExportDirectoryMessage {
         get {
            return ResourceManager.GetString("Exporting_Error_NoExportDir", resourceCulture);
         }
      }

      /// <summary>
      /// Filled with the output folder and the IO exception's message.
      /// </summary>
      internal static string ExportUnableToCreateMessage {
         get {
            return ResourceManager.GetString("Exporting_Error_UnableToCreate", resourceCulture);
         }
      }

      /// <summary>
      /// Filled with the output folder and the whole SecurityException, so argument {1} gets the
      /// exception's ToString text.
      /// </summary>
      internal static string ExportUnableToCreateSecurityMessage {
         get {
            return ResourceManager.GetString("Exporting_Error_UnableToCreate_Security", resourceCulture);
         }
      }

      /// <summary>
      /// Set as the tracker message at the start of Export. It is then replaced by the per-table
      /// ExportTableName text.
      /// </summary>
      internal static string ExportingMessage {
         get {
            return ResourceManager.GetString("Exporting_Message", resourceCulture);
         }
      }

      internal static string ExportProgressText {
         get {
            return ResourceManager.GetString("Exporting_ProgressText", resourceCulture);
         }
      }

      /// <summary>
      /// Formatted with the table name as argument {0} before each table file is written.
      /// </summary>
      internal static string ExportTableName {
         get {
            return ResourceManager.GetString("Exporting_TableName", resourceCulture);
         }
      }

      internal static string ExportTaskText {
         get {
            return ResourceManager.GetString("Exporting_TaskText", resourceCulture);
         }
      }

      internal static string FolderSyncActionsProgressText {
         get {
            return ResourceManager.GetString("FolderSyncActions_ProgressText", resourceCulture);
         }
      }

      internal static string FolderSyncActionsTaskText {
         get {
            return ResourceManager.GetString("FolderSyncActions_TaskText", resourceCulture);
         }
      }

      internal static string FolderSyncTasksProgressText {
         get {
            return ResourceManager.GetString("FolderSyncTasks_ProgressText", resourceCulture);
         }
      }

      internal static string FolderSyncTasksTaskText {
         get {
            return ResourceManager.GetString("FolderSyncTasks_TaskText", resourceCulture);
         }
      }

      internal static string GeneratingMigrationSqlProgressText {
         get {
            return ResourceManager.GetString("GeneratingMigrationSQL_ProgressText", resourceCulture);
         }
      }

      internal static string GeneratingMigrationSqlTaskText {
         get {
            return ResourceManager.GetString("GeneratingMigrationSQL_TaskText", resourceCulture);
         }
      }

      internal static string MappingProgressText {
         get {
            return ResourceManager.GetString("Mapping_ProgressText", resourceCulture);
         }
      }

      internal static string MappingTaskText {
         get {
            return ResourceManager.GetString("Mapping_TaskText", resourceCulture);
         }
      }

      internal static string MappingUserActionTaskName {
         get {
            return ResourceManager.GetString("Mapping_UserActionTaskName", resourceCulture);
         }
      }

      /// <summary>
      /// The key names follow a Topic_Kind pattern, and ProgressText and TaskText pairs share a
      /// topic.
      /// </summary>
      internal static string RegistrationDetailText {
         get {
            return ResourceManager.GetString("Registration_Detail_Text", resourceCulture);
         }
      }

      internal static string RegistrationProgressText {
         get {
            return ResourceManager.GetString("Registration_ProgressText", resourceCulture);
         }
      }

      internal static string RegistrationTaskText {
         get {
            return ResourceManager.GetString("Registration_TaskText", resourceCulture);
         }
      }

      internal static string SyncDatabaseProgressText {
         get {
            return ResourceManager.GetString("SyncDatabase_ProgressText", resourceCulture);
         }
      }

      /// <summary>
      /// The last accessor. Adding a key to the resource file needs a matching property here with
      /// the same key string.
      /// </summary>
      internal static string SyncDatabaseTaskText {
         get {
            return ResourceManager.GetString("SyncDatabase_TaskText", resourceCulture);
         }
      }
   }
}
