/*
 * Holds error message texts as compile-time string constants. Most are format strings whose
 * placeholders callers fill in with string.Format, and a call must supply at least as many
 * arguments as the highest placeholder index plus one.
 */
namespace ZalriLio.DalbeBex.Engine
{
    using ZalriLio.DalbeBex.Engine.Attributes;

    [DoNotDocument("This is a collection of resource strings")]
    internal static class TopLevelExceptions
    {
        public const string Failed2CreateTempFile1 = "Failed to create temporary file during syncing to scripts.";
        /// <summary>
        /// One placeholder: {0} takes the key index name.
        /// </summary>
        public const string ScriptFulltextUnknownIndex = "Fulltext index references unknown key index {0}.";
        public const string ScriptMissingAssemblyContents = "Failed to locate the assembly file for the CLR assembly {0}.";
        /// <summary>
        /// Two placeholders: {0} is the partition function, {1} the partition scheme.
        /// </summary>
        public const string ScriptPartitionFnMissing = "Failed to locate the partition function {0} for the {1} partition scheme.";
        public const string ScriptDirectoryPermissions = "Do not have permissions to create or to modify the folder {0}. Note that no files have been altered.";
        public const string ScriptFilePermissions = "Do not have permissions to modify the file {0}. Note that no files have been altered.";
        public const string CorruptDatabase = "An unexpected null value was encountered while querying the database system tables. You may have insufficient permissions, or the database may be in an inconsistent state.  You are recommended to use SQL Compare with dbo permissions.  You can check the database is in a consistent state by running DBCC CHECKDB";
        public const string CircularScripts = "Script folder contains circular object references. Such databases cannot be created. Please ensure the source scripts define a consistent database schema.";
        public const string CorruptScripts = "An unexpected null value has been found while running postprocessing operations on the script database. Please ensure the script database is consistent. If the problem persists, please contact Zalrilio support.";
        public const string OwnerMappingNotFound = "The owner object {0} could not be found while comparing.";
        /// <summary>
        /// {0} is the object kind and {1} its name; the \r\n splits the message over two lines.
        /// </summary>
        public const string CaseInsensitiveObjectNameCollision = "A duplicate definition was found for the {0} '{1}'. The duplicate names differ only in case.\r\nIf the SQL Server that you are registering is case sensitive you should set the 'use case-sensitive object definition' option.If the problem persists after this, contact Zalrilio support.";
        public const string DuplicateObjectName = "A duplicate definition was found for the {0} '{1}'.\r\nEnsure that case sensitivity options are set correctly and all object creation scripts are valid.If the problem persists, contact Zalrilio support.";
        /// <summary>
        /// Three placeholders: {0} what was being read, {1} the underlying error message, {2} the
        /// query text.
        /// </summary>
        public const string FailedToReadDmvQueryResults = "An unexpected error was encountered while querying the database system tables (for {0}). You may have insufficient permissions, or the database may be in an inconsistent state.  You are recommended to use SQL Compare with dbo permissions.  You can check the database is in a consistent state by running DBCC CHECKDB.\r\nOriginal error message: {1}\r\nQuery being executed: {2}";
        /// <summary>
        /// Four placeholders: the kind and name of the missing object, then the kind and name of
        /// the object that refers to it.
        /// </summary>
        public const string ReferencedObjectNotFound = "The {0} '{1}' referenced by {2} '{3}' was not found in the database.The database schema may be inconsistent.\r\nYou can check the database is in a consistent state by running DBCC CHECKDB.";
    }
}
