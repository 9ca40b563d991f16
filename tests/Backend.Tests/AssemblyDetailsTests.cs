using System.IO;
using System.Linq;
using Xunit;
using ZalriLio.DalbeBex.Engine.ClrMetaData;
using ZalriLio.DalbeBex.Engine.IO;

namespace Backend.Tests
{
    /// <summary>
    /// The engine reads an assembly's identity from its bytes through the bundled metadata reader.
    /// </summary>
    public class AssemblyDetailsTests
    {
        [Fact]
        public void ReadsNameReferencesAndMvidFromTheAssemblyBytes()
        {
            var assembly = typeof(AssemblyDetailsTests).Assembly;
            var details = new AssemblyDetails(File.ReadAllBytes(assembly.Location), new TemporaryFileManager());

            Assert.StartsWith(assembly.GetName().Name + ", Version=", details.Name);
            Assert.Contains(details.AssemblyReferences, reference => reference.Name == "mscorlib");
            Assert.Equal(assembly.ManifestModule.ModuleVersionId, details.Mvid);
        }
    }
}
