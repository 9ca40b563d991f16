using System.Runtime.CompilerServices;

// The compare program (programs/CompareTools) supplies the product's settings, controller and
// project loader to 087's internal windows and commands.
[assembly: InternalsVisibleTo("CompareTools")]
