/*
 * Works out relative script-file paths inside a scripts folder for each schema difference,
 * returning them in a FilePathContainer. A path is the sanitized mapped-schema folder, then a
 * per-type subfolder, then the sanitized object name with ".sql". Files to delete are looked up
 * from the target object in the scripts-folder database. A case-insensitive set of used paths
 * keeps new names unique. Callers must record each result with AddUsedFilePath before naming the
 * next difference, or two objects can be given the same file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Shared.Utils.IO;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptsFolder
{
    public class ScriptFileNamer
    {
        private readonly IObjectMapper m_Mapper;
        public readonly ScriptsFolderSchemaCompareDatabase m_Database;

        /// <summary>
        /// Paths are compared ignoring case, so "EMP.sql" and "emp.sql" count as one file and the
        /// second object gets a numbered name.
        /// </summary>
        private readonly HashSet<string> m_UsedFilePaths = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

        public ScriptFileNamer(IObjectMapper mapper, ScriptsFolderSchemaCompareDatabase database)
        {
            m_Mapper = mapper;
            m_Database = database;
        }

        private string GetSchemaFolderName(ISchemaObject obj)
        {
            return FileNameSanitizer.Sanitize(m_Mapper.GetMappedSchema(obj));
        }

        /// <summary>
        /// The interface checks run in order, and the first match wins. Anything else uses its
        /// runtime class name plus "s", so a class named Table gives "Tables". Package bodies are
        /// mapped explicitly, since the fallback would give "PackageBodys".
        /// </summary>
        public static string GetSubFolderName(ISchemaObject obj)
        {
            if (obj is IIndex) return "Indexes";
            if (obj is IUserObjectPrivileges) return "UserObjectPrivileges";
            if (obj is IPrivCollection<ISystemPrivilege>) return "UserSystemPrivileges";
            if (obj is IPrivCollection<IRolePrivilege>) return "UserRolePrivileges";
            if (obj is IPrivCollection<IProgUnitPrivilege>) return "UserProgUnitPrivileges";
            if (obj is IPackageBody) return "PackageBodies";
            return obj.GetType().Name + "s";
        }

        /// <summary>
        /// The postfix goes before the extension and the whole name is then sanitized: name "EMP"
        /// with postfix "2" gives "EMP2.sql".
        /// </summary>
        public static string GetFileName(string name, string postfix = "")
        {
            return FileNameSanitizer.Sanitize($"{name}{postfix}.sql");
        }

        public FilePathContainer GetFilePath(ISchemaObjectDifference diff)
        {
            // This is false when the difference is not IRebuildable, because the null from the
            // cast does not equal true.
            var rebuild = (diff as IRebuildable)?.Rebuild == true;
            bool addDifference = false, removeDifference = false;
            // Here Different is classed with OnlyInTarget, so an existing target file is looked
            // up. Any other status, such as Equal, throws.
            switch (diff.ComparisonStatus)
            {
                case ComparisonStatus.Different:
                case ComparisonStatus.OnlyInTarget:
                    removeDifference = true;
                    break;
                case ComparisonStatus.OnlyInSource:
                    addDifference = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            string[] pathForDelete = null;
            string pathForCreate = null;
            // && binds tighter than ||, so deletes are found when removing, or when rebuilding an
            // object that also exists in the target. If the database has no script path for the
            // object, pathForDelete stays null.
            if (removeDifference || rebuild && diff.ComparisonStatus != ComparisonStatus.OnlyInSource)
            {
                pathForDelete = this.m_Database
                    .ScriptFilePath(diff.ObjectInTarget)
                    ?.ToArray();
            }

            // Every rebuild gets a fresh unique path, as do additions. It falls back to the target
            // object when there is no source object.
            if (addDifference || rebuild)
            {
                pathForCreate = this.GetUniqueFilePath(diff.ObjectInSource ?? diff.ObjectInTarget, this.m_Mapper);
            }

            string chosenPath;

            // A rebuild prefers the new path, while a plain change or removal reports the object's
            // first existing file. These branches need at least one recorded file for the target
            // object, because First throws on an empty sequence.
            if (rebuild)
                chosenPath = pathForCreate ?? pathForDelete.First();
            else if (addDifference)
                chosenPath = pathForCreate;
            else if (removeDifference)
                chosenPath = pathForDelete.First();
            else
                throw new InvalidOperationException();
            
            // For a Different without rebuild, no new path was made, so the create path reuses the
            // existing file and the new script overwrites it in place.
            if (pathForCreate == null) pathForCreate = chosenPath;
            return new FilePathContainer(chosenPath, pathForCreate, pathForDelete);
        }

        /// <summary>
        /// Files for user object privileges are named from the mapped schema of the object's name,
        /// and other files from the object's name. The result is not recorded here. If
        /// "HR/Tables/EMP.sql" is taken, the loop tries "HR/Tables/EMP2.sql", then "EMP3.sql", and
        /// so on.
        /// </summary>
        private string GetUniqueFilePath(ISchemaObject objectInSource, IObjectMapper mapper)
        {
            var schemaFolder = Path.Combine(GetSchemaFolderName(objectInSource), GetSubFolderName(objectInSource));
            string fileName;
            if (objectInSource is IUserObjectPrivileges)
            {
                fileName = GetFileName(mapper.GetMappedSchema(objectInSource.Name));
            }
            else
            {
                fileName = GetFileName(objectInSource.Name);
            }
            string potentialFilePath = Path.Combine(schemaFolder, fileName);
            int suffix = 2;
            while (this.m_UsedFilePaths.Contains(potentialFilePath))
            {
                fileName = GetFileName(objectInSource is IUserObjectPrivileges ? mapper.GetMappedSchema(objectInSource.Name) : objectInSource.Name, suffix.ToString());
                potentialFilePath = Path.Combine(schemaFolder, fileName);
                suffix++;
            }
            return potentialFilePath;
        }

        public void AddUsedFilePath(string filePath)
        {
            this.m_UsedFilePaths.Add(filePath);
        }

        /// <summary>
        /// Both the create path and every delete path are recorded, so a later object is never
        /// given a file that this plan writes or deletes.
        /// </summary>
        public void AddUsedFilePath(FilePathContainer filePath)
        {
            if (filePath.PathForCreate != null)
            {
                this.m_UsedFilePaths.Add(filePath.PathForCreate);
            }

            if (filePath.PathForDelete != null)
            {
                foreach (var path in filePath.PathForDelete)
                {
                    this.m_UsedFilePaths.Add(path);
                }
            }
        }

        /// <summary>
        /// Default is the single path reported for an operation. Passing a null array to the params
        /// parameter leaves PathForDelete null instead of wrapping it.
        /// </summary>
        public class FilePathContainer
        {
            public string[] PathForDelete { get; }
            public string PathForCreate { get; }
            public string Default { get; }

            public FilePathContainer(string Default, string PathForCreate, params string[] PathForDelete)
            {
                this.PathForCreate = PathForCreate;
                this.PathForDelete = PathForDelete;
                this.Default = Default;
            }
        }

    }
}
