using System;
using System.IO;
using Xunit;
using ZalriLio.Profiler.Engine;

namespace Backend.Tests.Profiler
{
    /// <summary>
    /// Opening saved results: a results file is written and read back value by value.
    /// </summary>
    public class ResultsFileTests : IDisposable
    {
        private readonly string _file = Path.Combine(Path.GetTempPath(), "profiler-results-" + Guid.NewGuid().ToString("N") + ".results");

        public void Dispose()
        {
            if (File.Exists(_file)) File.Delete(_file);
        }

        [Fact]
        public void SavedResultsReadBackInOrder()
        {
            Guid session = Guid.NewGuid();
            DateTime started = new DateTime(2026, 12, 13, 11, 0, 0);
            ResultsFile saved = new ResultsFile();
            saved.ResultsType = ProfilerResultsType.Memory;
            saved.AddValue("process", "Sample.exe");
            saved.AddValue("calls", 42);
            saved.AddValue("bytes", 1234567890123L);
            saved.AddValue("started", started);
            saved.AddValue("session", session);
            saved.AddValue("module", "Sample.exe");
            saved.Save(_file);

            ResultsFile opened = new ResultsFile();
            opened.Load(_file);

            Assert.Equal(ProfilerResultsType.Memory, opened.ResultsType);
            Assert.Equal(3.0f, opened.Version);
            Assert.Equal("Sample.exe", opened.NextString("process"));
            Assert.Equal(42, opened.NextInt32("calls"));
            Assert.Equal(1234567890123L, opened.NextInt64("bytes"));
            Assert.Equal(started, opened.NextDateTime("started"));
            Assert.Equal(session.ToString(), opened.NextString("session"));
            Assert.Equal("Sample.exe", opened.NextString("module"));
        }

        [Fact]
        public void AMissingStringValueIsSavedAndReadBackAsNull()
        {
            ResultsFile saved = new ResultsFile();
            saved.ResultsType = ProfilerResultsType.Performance;
            saved.AddValue("module", "Sample.exe");
            saved.AddValue("appdomain", null);
            saved.AddValue("calls", 42);
            saved.Save(_file);

            ResultsFile opened = new ResultsFile();
            opened.Load(_file);

            Assert.Equal("Sample.exe", opened.NextString("module"));
            Assert.Null(opened.NextString("appdomain"));
            Assert.Equal(42, opened.NextInt32("calls"));
        }

        [Fact]
        public void FileOfAnotherKindIsRefused()
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(_file)))
            {
                writer.Write("Some other program");
                writer.Write(3.0f);
            }

            Assert.Throws<ArgumentException>(() => new ResultsFile().Load(_file));
        }
    }
}
