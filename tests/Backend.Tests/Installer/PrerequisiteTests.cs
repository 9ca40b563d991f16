using System;
using System.Collections.Generic;
using System.IO;
using ZalriLio.Installer.Adapter;
using ZalriLio.InstallerEngine.InstallShield;
using Xunit;

namespace Backend.Tests.Installer
{
    public class PrerequisiteTests : IDisposable
    {
        // Relative to the working folder: the condition's folder tokens are joined as relative parts.
        readonly string m_Dir = "installer-prereq-" + Guid.NewGuid().ToString("N");

        public PrerequisiteTests()
        {
            Directory.CreateDirectory(m_Dir);
        }

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        EssentialItem Runtime(string folder) =>
            new EssentialItem("Runtime", "The runtime is not installed",
                new List<Condition> { new Condition(ConditionType.File, ConditionComparison.NOT_AND, folder, "runtime.dll", "", "") });

        [Fact]
        public void EssentialPrerequisiteIsMetOnceItsFileIsThere()
        {
            var before = new EssRequirement(Runtime(m_Dir), null, false);
            Assert.False(before.IsMet);
            Assert.Equal("Error: The runtime is not installed", before.Description);

            File.WriteAllText(Path.Combine(m_Dir, "runtime.dll"), "");
            Assert.True(new EssRequirement(Runtime(m_Dir), null, false).IsMet);

            // /suppresschecks lets a missing prerequisite pass.
            Assert.True(new EssRequirement(Runtime(m_Dir + "-elsewhere"), null, true).IsMet);
        }

        [Fact]
        public void UnknownFolderTokenInAConditionIsAnError()
        {
            Assert.Throws<ApplicationException>(() => Runtime("[NoSuchFolder]" + m_Dir).IsMissing());
        }
    }
}
