using System.Runtime.CompilerServices;

// The log recovery program's start and main window (programs/LogRecovery, in no file) host this
// part's internal results view and dialogs.
[assembly: InternalsVisibleTo("LogRecovery")]
