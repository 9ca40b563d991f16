using System.Runtime.CompilerServices;

// The tests reach 081's internal classes, which this exe compiles.
[assembly: InternalsVisibleTo("Backend.Tests")]
