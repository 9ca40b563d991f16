using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;

namespace ZalriLio.DalbeBex.Engine.UIProject.UIProject
{
    public interface IScaProjectReader
    {
        ScaProjectValidationResult ValidateScaProject(string projectFilePath);

        ScriptDatabaseInformation ReadScriptDatabaseInformation(string projectFilePath);
    }

    /// <summary>
    /// Reads a SQL Change Automation project (.sqlproj): an MSBuild project file whose properties
    /// hold the database settings, such as its DefaultCollation.
    /// </summary>
    public class ScaProjectReader : IScaProjectReader
    {
        public ScaProjectValidationResult ValidateScaProject(string projectFilePath)
        {
            if (string.IsNullOrEmpty(projectFilePath) || !File.Exists(projectFilePath))
                return ScaProjectValidationResult.WithError(ScaProjectValidationResult.ProjectError.FileDoesNotExist);
            try
            {
                if (XDocument.Load(projectFilePath).Root?.Name.LocalName != "Project")
                    return ScaProjectValidationResult.WithError(ScaProjectValidationResult.ProjectError.NotAProjectFile);
            }
            catch (XmlException)
            {
                return ScaProjectValidationResult.WithError(ScaProjectValidationResult.ProjectError.NotAProjectFile);
            }
            return ScaProjectValidationResult.Valid();
        }

        /// <summary>The project's DefaultCollation property, where it sets one; the other settings keep their defaults.</summary>
        public ScriptDatabaseInformation ReadScriptDatabaseInformation(string projectFilePath)
        {
            var information = new ScriptDatabaseInformation();
            var collation = XDocument.Load(projectFilePath).Descendants().FirstOrDefault(e => e.Name.LocalName == "DefaultCollation");
            if (!string.IsNullOrWhiteSpace(collation?.Value))
                information.DefaultCollation = collation.Value.Trim();
            return information;
        }
    }
}
