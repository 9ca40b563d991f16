/*
 * Stands in for StrikeControl.dll, the native debugger-extension host the debug engine
 * (018_Engine DebugEngine) drives. No debugger engine runs here: initialising reports failure, so
 * DebugEngine.Attach returns false, and commands produce no output. Built by programs/MemoryMapper
 * into libStrikeControl.so.
 */
typedef void (*OutputCallback)(const char *text);

int StrikeControlInitialize(int processID, const char *symbolPath, OutputCallback textOut, int initFlags)
{
	return 1;
}

int StrikeControlUninitialize(void)
{
	return 0;
}

int StrikeControlExecute(const char *command)
{
	return 1;
}
