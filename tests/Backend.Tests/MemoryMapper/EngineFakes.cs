using System;
using System.Collections;
using System.Text;
using ZalriLio.Memory.Engine;

namespace Backend.Tests.MemoryMapper
{
    /// <summary>A memory configuration made by the test: 4 KB pages, 32-bit unless told.</summary>
    internal class TestMemoryConfiguration : IMemoryConfiguration
    {
        public bool IsPaeMode { get; set; }
        public bool Is64Bit { get; set; }
        public bool IsMultiprocessor { get; set; }
        public int PageSize { get; set; } = 4096;
        public int LargePageSize { get { return 4194304; } }
        public int NumberOfProcessors { get { return 1; } }
        public bool IsX64 { get; set; }
        public bool IsIA64 { get; set; }
        public MemoryAddress UserAddressSpaceLowerBound { get; set; }
        public MemoryAddress UserAddressSpaceUpperBound { get; set; }
        public long UserAddressSpaceExtent { get { return MemoryAddress.Difference(UserAddressSpaceUpperBound, UserAddressSpaceLowerBound); } }
    }

    /// <summary>
    /// A debugger that answers each command with text the test gives it, recorded between the
    /// markers the way the real engine records its output.
    /// </summary>
    internal class ScriptedDebugger : IDebuggerEngine
    {
        private readonly Hashtable outputs = new Hashtable();
        private readonly StringBuilder recorded = new StringBuilder();

        public void Answer(string command, string output) { outputs[command] = output; }

        public string SetTextOutMarker() { string text = recorded.ToString(); recorded.Length = 0; return text; }
        public string ClearTextOutMarker() { string text = recorded.ToString(); recorded.Length = 0; return text; }
        public void Execute(string command) { recorded.Append(outputs[command] as string); }

        public IClrMemoryUsage GetCLRMemoryUsage()
        {
            ClrMemoryUsage usage = new ClrMemoryUsage();
            HeapSegmentReader.ReadHeapSegments(usage, this);
            LoaderHeapReader.ReadLoaderHeapSegments(usage, this);
            return usage;
        }

        public HeapSnapshotBase GetProcessHeapMemoryUsage(bool detailed)
        {
            ProcessHeapUsage usage = new ProcessHeapUsage();
            usage.ParseProcessHeaps(this, detailed);
            return usage;
        }

        public string SymbolPath { get; set; }
        public event TextOutEventHandler TextOut { add { } remove { } }
        public bool Silent { get; set; }
        public bool SilentAttachDetach { get; set; }
        public bool EchoToConsole { get; set; }
        public bool VerboseSymbolLoad { get; set; }
        public bool SuspendProcess { get; set; }
        public bool Attach(int processID) { return true; }
        public bool IsAttached { get { return true; } }
        public void Detach() { }
        public void Dispose() { }
    }
}
