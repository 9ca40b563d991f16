/*
 * Stands in for native.dll, the memory engine's native helper (018_Engine ProcessList and
 * NativeDriver), and for user32's ValidateRgn (055 StripeViewer) and ShowWindow and SendMessage (058's pane), so
 * the memory tool and the source-control add-in's host run on Linux under Mono. The running-process list is read from /proc. Starting the kernel driver is a
 * plain stand-in: it checks that the driver image exists and hands back the service's state block;
 * the driver's answers are in kernel32.c. Built by programs/MemoryMapper and programs/SourceControlAddinHost into libnative.so; the dllmaps in
 * Backend.dll.config (the memory tool's, and the add-in host's own) and MemoryMapper.exe.config point the imports at it.
 */
#include <ctype.h>
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define MAX_PROCESSES 32768

static int processIds[MAX_PROCESSES];
static int processCount = 0;

/* Returns 0 on success and a value with the high bit set when /proc cannot be read. */
int NativeRefreshRunningProcesses(void)
{
	DIR *proc = opendir("/proc");
	struct dirent *entry;
	processCount = 0;
	if (proc == NULL)
		return (int)0x80004005;
	while ((entry = readdir(proc)) != NULL && processCount < MAX_PROCESSES) {
		const char *name = entry->d_name;
		const char *p = name;
		if (*p == '\0')
			continue;
		while (*p != '\0' && isdigit((unsigned char)*p))
			p++;
		if (*p == '\0')
			processIds[processCount++] = atoi(name);
	}
	closedir(proc);
	return 0;
}

int NativeGetRunningProcessCount(void)
{
	return processCount;
}

int NativeGetRunningProcessID(int index)
{
	if (index < 0 || index >= processCount)
		return 0;
	return processIds[index];
}

/* Copies the process's command name into buffer; returns 0 when it cannot be read. */
int NativeGetRunningProcessName(int index, char *buffer, int length)
{
	char path[64];
	FILE *file;
	size_t read;
	if (index < 0 || index >= processCount || buffer == NULL || length <= 0)
		return 0;
	snprintf(path, sizeof(path), "/proc/%d/comm", processIds[index]);
	file = fopen(path, "r");
	if (file == NULL)
		return 0;
	read = fread(buffer, 1, (size_t)length - 1, file);
	fclose(file);
	while (read > 0 && (buffer[read - 1] == '\n' || buffer[read - 1] == '\r'))
		read--;
	buffer[read] = '\0';
	return read > 0 ? 1 : 0;
}

struct DriverState {
	char serviceName[256];
	int running;
};

/* One state block per service, kept for the process's life: the engine stops a driver again when
 * it is disposed after a detach, which must find the same block, already stopped. */
#define MAX_DRIVERS 8
static struct DriverState drivers[MAX_DRIVERS];

/* Returns the service's state block when the driver image exists, NULL otherwise. */
void *NativeStartDriver(const char *serviceName, const char *displayName, const char *imageFileName)
{
	int i, free = -1;
	if (serviceName == NULL || imageFileName == NULL || access(imageFileName, R_OK) != 0)
		return NULL;
	for (i = 0; i < MAX_DRIVERS; i++) {
		if (drivers[i].serviceName[0] == '\0' && free < 0)
			free = i;
		if (strcmp(drivers[i].serviceName, serviceName) == 0)
			break;
	}
	if (i == MAX_DRIVERS) {
		if (free < 0)
			return NULL;
		i = free;
		strncpy(drivers[i].serviceName, serviceName, sizeof(drivers[i].serviceName) - 1);
	}
	drivers[i].running = 1;
	return &drivers[i];
}

int NativeStopDriver(void *driverState)
{
	struct DriverState *state = (struct DriverState *)driverState;
	if (state == NULL)
		return 0;
	state->running = 0;
	return 1;
}

/* Under Mono's X11 driver the paint message itself ends the update, so there is nothing left to
 * validate. */
int ValidateRgn(void *window, void *region)
{
	return 1;
}

/* user32's ShowWindow and SendMessage for the source-control add-in's pane (058 UnManagedApi): its
 * hint bubbles hide themselves with ShowWindow before they are ever shown, and its tabs stop and
 * restart their repainting with WM_SETREDRAW. Under Mono's X11 driver a handle is no native window
 * and the driver repaints by itself, so nothing is done; 0 says the window was not visible. */
int ShowWindow(void *window, int command)
{
	return 0;
}

void *SendMessage(void *window, unsigned int message, void *wParam, void *lParam)
{
	return 0;
}

/* user32's caret calls for 070's coloured text boxes: under Mono's X11 driver there is no native
 * caret to create, move, show or hide, so nothing is done; TRUE says the call succeeded. */
int CreateCaret(void *window, void *bitmap, int width, int height)
{
	return 1;
}

int SetCaretPos(int x, int y)
{
	return 1;
}

int ShowCaret(void *window)
{
	return 1;
}

int HideCaret(void *window)
{
	return 1;
}

int DestroyCaret(void)
{
	return 1;
}
