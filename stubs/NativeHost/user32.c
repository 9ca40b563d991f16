/*
 * Stands in for the three Windows user32 message-queue calls that the profiler's splash screen
 * (057's SplashForm) and ProfilerUtilities.PumpMessages use to let windows paint during a long
 * start. Under Mono the Windows Forms queue is Mono's own, so no native message is ever waiting:
 * PeekMessage finds none and the pumps return at once. Built into libnative.so by
 * NativeHost.targets; Backend.dll.config maps the three user32 entries to it.
 *
 * SendMessageA, which the profiler's source text box (057 CodeTextBox, and SourceCodeViewer's line
 * numbers) sends EM_GETFIRSTVISIBLELINE, EM_LINESCROLL and EM_GETSEL with, is mapped to native.c's
 * SendMessage (the source-control pane's). Under Mono's X11 driver a handle is no native edit
 * control and the text box's lines and selection are Mono's own, so nothing is done and 0 comes back:
 * the first visible line reads as 0, the box does not scroll, and EM_GETSEL leaves its two
 * positions as the caller set them (0), so Find starts from the top.
 *
 * SetWindowPlacement and GetWindowPlacement, with which 060's properties window (NodePropertiesForm,
 * through NativeMethods.SetWindowBounds/GetWindowBounds) puts itself where it was last and remembers
 * where that is: under Mono's X11 driver a handle is no native window to place, so nothing is done
 * and 0 (failed) comes back: the window stays where Mono put it and the placement read back is the
 * caller's own (empty).
 *
 * GetSystemMenu and EnableMenuItem, with which 060's Add Objects dialog (NativeMethods.SetCloseButtonEnabled)
 * greys its close button while it works: Mono's X11 windows have no system menu, so none comes back
 * and enabling an item of it answers -1 (no such item); the close button stays as it is.
 */
int PeekMessage(void *msg, int window, int filterMin, int filterMax, int remove) { return 0; }
int TranslateMessage(void *msg) { return 0; }
int DispatchMessage(void *msg) { return 0; }
int SetWindowPlacement(void *window, const void *placement) { return 0; }
int GetWindowPlacement(void *window, void *placement) { return 0; }
void *GetSystemMenu(void *window, int revert) { return 0; }
int EnableMenuItem(void *menu, unsigned int item, unsigned int enable) { return -1; }
