/*
 * Describes one launchable editor, either an SSMS install located from a folder path or a
 * user-defined program with an argument template. Both factory methods feed one private
 * constructor, which fixes every property for the object's lifetime.
 */
using System.IO;
using ZalriLio.Compare.CommonUI.Interfaces.ExternalEditorService;

namespace ZalriLio.SqlServer.SharedGUI.Services.ApplicationSettings
{
    public class ExternalEditor : IExternalEditor
    {
        private ExternalEditor(string name, string fullPath, string arguments, bool userDefined, bool supportsPassword)
        {
            UserDefined = userDefined;
            SupportsPassword = supportsPassword;
            Name = name;
            Arguments = arguments;
            Path = fullPath;
            // Checked once here, so an editor installed or removed later keeps its old flag until
            // a new object is built; a null Path from GetFullPath gives false.
            Available = File.Exists(Path);
        }

        public static ExternalEditor CustomEditor(string name, string fullPath, string arguments)
        {
            // Custom editors are always user-defined and always flagged as taking a password.
            return new ExternalEditor(name, fullPath, arguments, true, true);
        }

        public static ExternalEditor Ssms(string name, string regPath, string exeName, bool supportsPassword)
        {
            return new ExternalEditor(name, GetFullPath(regPath, exeName), string.Empty, false, supportsPassword);
        }

        public bool Available { get; }

        public bool UserDefined { get; }

        public bool SupportsPassword { get; }

        public string Name { get; }

        public string Path { get; }

        public string Arguments { get; }

        private static string GetFullPath(string path, string exeName)
        {
            // A blank or missing install folder gives a null path rather than a bare exe name,
            // which makes Available false.
            if (string.IsNullOrWhiteSpace(path))
                return null;

            return System.IO.Path.Combine(path, exeName);
        }
    }
}
