using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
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

        [Fact]
        public void ReadsANameWithACharacterBeyondTheBasicPlane()
        {
            string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(directory);
            try
            {
                var builder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("Smile\U0001F600"), AssemblyBuilderAccess.Save, directory);
                builder.DefineDynamicModule("Smile.dll", "Smile.dll");
                builder.Save("Smile.dll");

                var details = new AssemblyDetails(File.ReadAllBytes(Path.Combine(directory, "Smile.dll")), new TemporaryFileManager());

                Assert.StartsWith("Smile\U0001F600, Version=", details.Name, StringComparison.Ordinal);
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }
    }
}
