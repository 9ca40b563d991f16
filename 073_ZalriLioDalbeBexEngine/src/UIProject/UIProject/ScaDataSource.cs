using System;
using ZalriLio.Legacy.Serialization;
using ZalriLio.Shared.SQL;

namespace ZalriLio.DalbeBex.Engine.UIProject.UIProject
{
    /// <summary>A SQL Change Automation project file as one side of a comparison. It can't be deployed to.</summary>
    public class ScaDataSource : IDataSource
    {
        private readonly IScaProjectReader m_ScaProjectReader;

        /// <summary>For a project file's loading (the formatter needs a parameterless constructor); Deserialize sets the path.</summary>
        public ScaDataSource() : this(new ScaProjectReader(), null)
        {
        }

        public ScaDataSource(IScaProjectReader scaProjectReader, string projectFilePath)
        {
            m_ScaProjectReader = scaProjectReader;
            ProjectFilePath = projectFilePath;
        }

        public string ProjectFilePath { get; private set; }

        public string ServerName { get; set; }

        public string DatabaseName { get; set; }

        public bool IsWriteable => false;

        public bool IsValid => m_ScaProjectReader.ValidateScaProject(ProjectFilePath).IsValidProject;

        public bool IsDifferentSource(IDataSource newDataSource) =>
            !(newDataSource is ScaDataSource other) || !string.Equals(ProjectFilePath, other.ProjectFilePath, StringComparison.OrdinalIgnoreCase);

        public IDataSource Clone() => (ScaDataSource) MemberwiseClone();

        public int Version => 1;

        public void Serialize(ISerializeFormatter formatter)
        {
            formatter.Write("ProjectFilePath", ProjectFilePath);
        }

        public bool Deserialize(int versionId, ISerializeFormatter formatter)
        {
            ProjectFilePath = formatter.ReadString("ProjectFilePath");
            return true;
        }
    }
}
