using System.Runtime.CompilerServices;

// The memory tool's exe (programs/MemoryMapper) compiles 055's files, which use the suite's
// internal helpers.
[assembly: InternalsVisibleTo("MemoryMapper")]
