/*
 * Stands in for the three Windows user32 message-queue calls that the profiler's splash screen
 * (057's SplashForm) and ProfilerUtilities.PumpMessages use to let windows paint during a long
 * start. Under Mono the Windows Forms queue is Mono's own, so no native message is ever waiting:
 * PeekMessage finds none and the pumps return at once. Built into libnative.so by
 * NativeHost.targets; Backend.dll.config maps the three user32 entries to it.
 */
int PeekMessage(void *msg, int window, int filterMin, int filterMax, int remove) { return 0; }
int TranslateMessage(void *msg) { return 0; }
int DispatchMessage(void *msg) { return 0; }
