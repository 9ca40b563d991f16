using System;
using System.Collections.Generic;
using System.IO;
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
            ToolbeltProjectItems = new List<IToolbeltProjectItem>(toolbeltProjectItems);
            Title = title;
            m_Eula = new Eula {Buffer = eula};
        }

        public IEnumerable<IToolbeltProjectItem> ToolbeltProjectItems { get; }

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

            using (FileStream fs = File.Open(pathAndFileName, FileMode.Open, FileAccess.Read))
            {
                var reader = new BinaryFormatter();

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
                using (FileStream fs = File.Create(FilePath))
                {
                    var writer = new BinaryFormatter();

                    writer.Serialize(fs, this);
                }
            }
            catch (Exception ex)
            {
                throw new ZalriLioInstallerException("The file could not be saved in SaveToDisk in ToolbeltProject",
                    ex);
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
