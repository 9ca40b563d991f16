using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Xunit;
using ZalriLio.Profiler.Collections;
using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.XmlPersist;

namespace Backend.Tests.Profiler
{
    /// <summary>
    /// A project is saved to disk and opened again by the engine's own project file code.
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

        public class SavedInner { }

        public class SavedOuter
        {
            public SavedInner Child { get; set; }
            public string Name { get; set; }
        }

        [Fact]
        public void XmlSavedObjectWithAnEmptyChildLoadsItsLaterProperties()
        {
            string xml = new XmlObjectSaver().SaveToString(new SavedOuter { Child = new SavedInner(), Name = "x" });

            object result = null;
            // Without its end tag the loader would read past the end for ever, so it runs on a thread.
            Thread load = new Thread(() => result = new XmlObjectLoader().LoadFromString(xml)) { IsBackground = true };
            load.Start();
            Assert.True(load.Join(10000));
            SavedOuter loaded = Assert.IsType<SavedOuter>(result);

            Assert.IsType<SavedInner>(loaded.Child);
            Assert.Equal("x", loaded.Name);
        }

        [Fact]
        public void MruDictionaryAddOfAnExistingKeyKeepsTheStoredValue()
        {
            MruDictionary<string, int> cache = new MruDictionary<string, int>(1);
            cache.Add("a", 1);

            Assert.Throws<ArgumentException>(() => cache.Add("a", 2));
            Assert.Equal(1, cache["a"]);
        }
    }
}
