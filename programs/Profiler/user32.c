/* Stand-in for the three Windows user32 message-queue calls that the profiler's splash screen and
   ProfilerUtilities.PumpMessages use to let windows paint during a long start. Under Mono the
   Windows Forms queue is Mono's own, so no native message is ever waiting: PeekMessage finds none
   and the pumps return at once. Built by programs/Profiler's build when gcc is present. */
int PeekMessage(void *msg, int window, int filterMin, int filterMax, int remove) { return 0; }
int TranslateMessage(void *msg) { return 0; }
int DispatchMessage(void *msg) { return 0; }
