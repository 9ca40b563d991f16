using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;
using ZalriLio.Profiler.Engine;

namespace Backend.Tests.Profiler
{
    /// <summary>
    /// Job 2: a project is saved to disk and opened again by the engine's own project file code.
    /// </summary>
    public class ProjectTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "profiler-project-" + Guid.NewGuid().ToString("N"));

        public ProjectTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        [Fact]
        public void DesktopProjectSavedAndOpenedKeepsItsSettings()
        {
            Project project = new Project();
            project.ApplicationDefinition = new Win32ApplicationDefinition(@"C:\apps\Sample.exe", "/quiet", @"C:\apps");
            project.MethodsToProfile = MethodsToProfile.CustomInclude;
            project.NamespacesToInclude = new[] { "Sample", "Sample.Core" };
            project.ProfilerType = ProfilerType.Memory;
            project.Dirty = true;
            string file = Path.Combine(_dir, "sample.aprp");

            project.SaveToDisk(file);
            Project opened = Project.LoadFromDisk(file);

            Assert.False(project.Dirty);
            Win32ApplicationDefinition app = Assert.IsType<Win32ApplicationDefinition>(opened.ApplicationDefinition);
            Assert.Equal(@"C:\apps\Sample.exe", app.ApplicationPath);
            Assert.Equal("/quiet", app.Parameters);
            Assert.Equal(@"C:\apps", app.StartPath);
            Assert.Equal(ProfilerType.Memory, opened.ProfilerType);
            Assert.Equal(";Sample;Sample.Core", opened.JoinedNamespaces);
            Assert.Equal(AppType.Desktop, opened.ApplicationDefinition.Type);
        }

        [Fact]
        public void CopyPassedBetweenInstancesKeepsTheServiceDefinition()
        {
            Project project = new Project();
            ServiceApplicationDefinition service = new ServiceApplicationDefinition();
            service.ServiceName = "SampleService";
            service.ExecutablePath = "/opt/sample/svc.exe";
            service.Arguments = "-v";
            project.ApplicationDefinition = service;

            Project copy = Project.CreateFromByteToArray(project.ConvertToByteArray());

            Assert.Equal("SampleService", copy.Description);
            Assert.Equal("-v", ((ServiceApplicationDefinition)copy.ApplicationDefinition).Arguments);
        }

        [Fact]
        public void FileNamingAForeignTypeIsRefused()
        {
            string file = Path.Combine(_dir, "not-a-project.aprp");
            using (FileStream stream = File.Create(file))
            {
                new BinaryFormatter().Serialize(stream, new System.Collections.ArrayList { "x" });
            }

            Assert.Throws<SerializationException>(() => Project.LoadFromDisk(file));
        }
    }
}
