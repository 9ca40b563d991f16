/*
 * Represents an installer project, with its items, title and EULA, saved to disk with
 * BinaryFormatter. Saving writes the whole object graph to FilePath. Loading reads it through a
 * binder that rejects unexpected types, then resets FilePath to the path actually read, so a later
 * save goes back to the same file. PostInstallConfiguration is a plain serializable pair of a
 * checkbox flag and a file to run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace ZalriLio.InstallerEngine.Project
{
    [Serializable]
    public class ToolbeltProject
    {
        private readonly Eula m_Eula;

        public ToolbeltProject(string filePath,
            IEnumerable<IToolbeltProjectItem> toolbeltProjectItems, string title, byte[] eula)
        {
            FilePath = filePath;
            // The items are copied into a new list, so later changes to the passed sequence do not
            // reach the project.
            ToolbeltProjectItems = new List<IToolbeltProjectItem>(toolbeltProjectItems);
            Title = title;
            m_Eula = new Eula {Buffer = eula};
        }

        public IEnumerable<IToolbeltProjectItem> ToolbeltProjectItems { get; }

        /// <summary>
        /// Returns the held array itself, so changes to it alter the project's EULA.
        /// </summary>
        public byte[] EULA => m_Eula.Buffer;

        public string Title { get; }

        public string FilePath { get; private set; }

        public static string DefaultFileName()
        {
            return "SQLToolBeltInstaller.project";
        }

        public static string DefaultCompressedFileName()
        {
            return "install.bin";
        }

        public static ToolbeltProject LoadFromDisk(string pathAndFileName)
        {
            // check passed path case
            if ((pathAndFileName == null) || (pathAndFileName.Length <= 0))
            {
                throw new ZalriLioInstallerException(
                    "pathAndFileName not specified in LoadFromDisk method in ToolbeltProject class");
            }

            ToolbeltProject project;

            // Open and deserialization errors propagate unwrapped here, unlike in SaveToDisk.
            using (FileStream fs = File.Open(pathAndFileName, FileMode.Open, FileAccess.Read))
            {
                // The binder limits which types the file may name.
                var reader = new BinaryFormatter {Binder = new ProjectBinder()};

                project = (reader.Deserialize(fs)) as ToolbeltProject;
            }

            project.FilePath = pathAndFileName;

            return project;
        }

        public void SaveToDisk()
        {
            // check case of FilePath
            if ((FilePath == null) || (FilePath.Length <= 0))
            {
                throw new ZalriLioInstallerException("FilePath not specified in SaveToDisk method in ToolbeltProject");
            }

            try
            {
                // File.Create overwrites any existing file at FilePath.
                using (FileStream fs = File.Create(FilePath))
                {
                    var writer = new BinaryFormatter();

                    writer.Serialize(fs, this);
                }
            }
            catch (Exception ex)
            {
                // Any failure while creating or writing the file is wrapped, with the original
                // kept as the inner exception.
                throw new ZalriLioInstallerException("The file could not be saved in SaveToDisk in ToolbeltProject",
                    ex);
            }
        }

        /// <summary>
        /// Lets the formatter bind only to the types a saved project holds: this assembly's types,
        /// other product packages, the generic collections and comparers over those, string
        /// comparers, primitives, enums, strings, Guid and the program icon with its size; anything
        /// else in the file raises a SerializationException.
        /// </summary>
        private sealed class ProjectBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Passing true makes an unresolvable type throw before the whitelist check runs.
                Type type = Type.GetType(typeName + ", " + assemblyName, true);
                if (!IsProjectType(type))
                {
                    throw new SerializationException("Unexpected type in project file: " + typeName);
                }
                return type;
            }

            private static bool IsProjectType(Type type)
            {
                // Arrays are unwrapped to their element type, so string[][] is judged as string.
                while (type.IsArray)
                {
                    type = type.GetElementType();
                }
                if (type.IsGenericType)
                {
                    // A generic type passes only if it is from System.Collections.Generic and
                    // every type argument passes too; e.g. Dictionary<string, bool> is accepted,
                    // while a generic from any other namespace is refused.
                    return type.Namespace == "System.Collections.Generic" && Array.TrueForAll(type.GetGenericArguments(), IsProjectType);
                }
                // Types from this assembly pass outright, as does anything implementing
                // IToolbeltProjectItem, wherever it is defined.
                return type.Assembly == typeof(ToolbeltProject).Assembly || typeof(IToolbeltProjectItem).IsAssignableFrom(type)
                    || typeof(StringComparer).IsAssignableFrom(type) || type == typeof(System.Globalization.CompareInfo)
                    || type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Guid)
                    || type == typeof(Icon) || type == typeof(Size);
            }
        }
    }

    [Serializable]
    public sealed class PostInstallConfiguration
    {
        public bool CheckBoxOn { get; set; }

        public string FileToExecute { get; set; }
    }
}
