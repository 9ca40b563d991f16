using System.IO;
using System.Xml.Linq;

namespace ZalriLio.Vcs.Common.Generic.Hooks
{
    /// <summary>
    /// Reads a command-line hooks file: an XML document whose root holds the configuration's Name.
    /// </summary>
    public static class GenericHooksConfig
    {
        /// <summary>
        /// Throws when the file can't be read, is no XML, or names no configuration, so that a
        /// broken file is never offered.
        /// </summary>
        public static IGenericHooksConfigFile ReadFile(string path)
        {
            var name = (string) XDocument.Load(path).Root?.Element("Name");
            if (string.IsNullOrWhiteSpace(name))
                throw new InvalidDataException(string.Format("The hooks file {0} names no configuration", path));
            return new HooksConfigFile(name.Trim());
        }

        private sealed class HooksConfigFile : IGenericHooksConfigFile
        {
            public HooksConfigFile(string name)
            {
                Name = name;
            }

            public string Name { get; }
        }
    }
}
