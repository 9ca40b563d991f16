using System.Runtime.CompilerServices;

// The parts' own AssemblyInfo files carry the rest; the tests reach the suite's internal classes.
[assembly: InternalsVisibleTo("Backend.Tests")]
