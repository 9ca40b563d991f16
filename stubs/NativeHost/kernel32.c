/*
 * Stands in for the kernel32 calls the memory engine (018_Engine) makes that Mono does not answer,
 * and for the memory engine's kernel driver behind them, answered from this machine (Linux /proc):
 *  - GetNativeSystemInfo/GetSystemInfo: the processor architecture (uname), page size and
 *    processor count (sysconf), the lowest user address (vm.mmap_min_addr) and the highest (the
 *    processor's virtual address width in /proc/cpuinfo, at most the kernel's 47-bit user window);
 *  - IsProcessorFeaturePresent: PAE (feature 9) from the processor's flags;
 *  - the Toolhelp heap walk: the process's heaps are its [heap] mappings in /proc/<pid>/maps, one
 *    block each, in kernel32's HEAPLIST32/HEAPENTRY32 layout (pointer-width sizes, addresses and
 *    heap IDs); a walk whose dwSize is smaller than that struct fails, as kernel32's does;
 *  - the driver's device (CreateFile \\.\<device>\<pid>, DeviceIoControl, CloseHandle): a page of
 *    the x64 page tables, read through their self-map as a 64-bit process sees it, is built from the
 *    process's /proc/<pid>/maps: a page is present when its mapping grants any access, writeable
 *    with 'w', executable with 'x'. No physical page numbers are given.
 * And FormatMessage, for the DependencyViewer's project files (060 ProjectArchive): the text of the
 * structured-storage codes that ole32.c returns.
 * Built by programs/MemoryMapper and programs/CompareTools into libnative.so; Backend.dll.config
 * maps the kernel32 entries to it.
 */
#include <ctype.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/utsname.h>
#include <unistd.h>

struct SystemInfo {
	uint16_t processorArchitecture;
	uint16_t reserved;
	uint32_t pageSize;
	void *minimumApplicationAddress;
	void *maximumApplicationAddress;
	uintptr_t activeProcessorMask;
	uint32_t numberOfProcessors;
	uint32_t processorType;
	uint32_t allocationGranularity;
	uint16_t processorLevel;
	uint16_t processorRevision;
};

/* Copies the value of the first /proc/cpuinfo line starting with key into value; 0 when absent. */
static int CpuInfo(const char *key, char *value, size_t length)
{
	char line[4096];
	FILE *file = fopen("/proc/cpuinfo", "r");
	int found = 0;
	if (file == NULL)
		return 0;
	while (!found && fgets(line, sizeof(line), file) != NULL) {
		char *colon = strchr(line, ':');
		if (colon == NULL || strncmp(line, key, strlen(key)) != 0)
			continue;
		colon++;
		while (*colon == ' ')
			colon++;
		strncpy(value, colon, length - 1);
		value[length - 1] = '\0';
		value[strcspn(value, "\n")] = '\0';
		found = 1;
	}
	fclose(file);
	return found;
}

static uintptr_t HighestUserAddress(long pageSize)
{
	char value[256];
	int bits = 0;
	char *virtualBits;
	if (sizeof(void *) == 4)
		return 0xBFFFFFFFu;
	if (CpuInfo("address sizes", value, sizeof(value)) && (virtualBits = strstr(value, "physical,")) != NULL)
		bits = atoi(virtualBits + strlen("physical,"));
	if (bits <= 0 || bits > 48)
		bits = 48;
	return ((uintptr_t)1 << (bits - 1)) - (uintptr_t)pageSize - 1;
}

void GetNativeSystemInfo(struct SystemInfo *info)
{
	struct utsname name;
	char value[256];
	long processors = sysconf(_SC_NPROCESSORS_ONLN);
	long minimum = 0;
	FILE *file;

	memset(info, 0, sizeof(*info));
	info->processorArchitecture = 0xFFFF;
	if (uname(&name) == 0) {
		if (strcmp(name.machine, "x86_64") == 0) {
			info->processorArchitecture = 9;
			info->processorType = 8664;
		} else if (strcmp(name.machine, "ia64") == 0) {
			info->processorArchitecture = 6;
			info->processorType = 2200;
		} else if (name.machine[0] == 'i' && strcmp(name.machine + 2, "86") == 0) {
			info->processorArchitecture = 0;
			info->processorType = 586;
		} else if (strcmp(name.machine, "aarch64") == 0) {
			info->processorArchitecture = 12;
		}
	}
	info->pageSize = (uint32_t)sysconf(_SC_PAGESIZE);
	info->allocationGranularity = info->pageSize;
	file = fopen("/proc/sys/vm/mmap_min_addr", "r");
	if (file == NULL || fscanf(file, "%ld", &minimum) != 1 || minimum < (long)info->pageSize)
		minimum = info->pageSize;
	if (file != NULL)
		fclose(file);
	info->minimumApplicationAddress = (void *)(uintptr_t)minimum;
	info->maximumApplicationAddress = (void *)HighestUserAddress(info->pageSize);
	info->numberOfProcessors = processors > 0 ? (uint32_t)processors : 1;
	info->activeProcessorMask = info->numberOfProcessors >= sizeof(uintptr_t) * 8 ? ~(uintptr_t)0 : (((uintptr_t)1 << info->numberOfProcessors) - 1);
	if (CpuInfo("cpu family", value, sizeof(value)))
		info->processorLevel = (uint16_t)atoi(value);
	if (CpuInfo("model\t", value, sizeof(value)))
		info->processorRevision = (uint16_t)(atoi(value) << 8);
	if (CpuInfo("stepping", value, sizeof(value)))
		info->processorRevision |= (uint16_t)(atoi(value) & 0xFF);
}

/* The calling process is native-width here, so it sees the machine's own layout. */
void GetSystemInfo(struct SystemInfo *info)
{
	GetNativeSystemInfo(info);
}

int IsProcessorFeaturePresent(unsigned int feature)
{
	char flags[4096];
	char *found;
	if (feature != 9 || !CpuInfo("flags", flags, sizeof(flags)))
		return 0;
	for (found = strstr(flags, "pae"); found != NULL; found = strstr(found + 1, "pae"))
		if ((found == flags || found[-1] == ' ') && (found[3] == ' ' || found[3] == '\0'))
			return 1;
	return 0;
}

/* One mapping of /proc/<pid>/maps. */
struct Mapping {
	uint64_t start, end;
	int readable, writeable, executable;
	int heap;
};

#define HANDLE_MAGIC_DEVICE 0x44455643
#define HANDLE_MAGIC_SNAPSHOT 0x54483332

struct Handle {
	int magic;
	int processId;
	int count;
	struct Mapping *mappings;
};

/* Reads the process's mappings into the handle; 0 when its map cannot be read (it has ended). */
static int ReadMappings(struct Handle *handle)
{
	char path[64], line[4096], perms[8];
	unsigned long long start, end;
	int capacity = 0;
	FILE *file;

	snprintf(path, sizeof(path), "/proc/%d/maps", handle->processId);
	file = fopen(path, "r");
	if (file == NULL)
		return 0;
	handle->count = 0;
	while (fgets(line, sizeof(line), file) != NULL) {
		struct Mapping *mapping;
		if (sscanf(line, "%llx-%llx %7s", &start, &end, perms) != 3)
			continue;
		if (handle->count == capacity) {
			capacity = capacity == 0 ? 256 : capacity * 2;
			handle->mappings = (struct Mapping *)realloc(handle->mappings, capacity * sizeof(struct Mapping));
		}
		mapping = &handle->mappings[handle->count++];
		mapping->start = start;
		mapping->end = end;
		mapping->readable = perms[0] == 'r';
		mapping->writeable = perms[1] == 'w';
		mapping->executable = perms[2] == 'x';
		mapping->heap = strstr(line, "[heap]") != NULL;
	}
	fclose(file);
	return 1;
}

/* The handles open now: CloseHandle frees only one of these (as kernel32 refuses any other value,
 * INVALID_HANDLE_VALUE included), and DeviceIoControl and the heap walk read only these. */
static struct Handle **openHandles = NULL;
static int openCount = 0;

static int IsOpen(struct Handle *handle, int magic)
{
	int i;
	for (i = 0; i < openCount; i++)
		if (openHandles[i] == handle)
			return handle->magic == magic || magic == 0;
	return 0;
}

static struct Handle *NewHandle(int magic, int processId)
{
	struct Handle *handle = (struct Handle *)calloc(1, sizeof(struct Handle));
	handle->magic = magic;
	handle->processId = processId;
	if (!ReadMappings(handle)) {
		free(handle);
		return NULL;
	}
	openHandles = (struct Handle **)realloc(openHandles, (openCount + 1) * sizeof(struct Handle *));
	openHandles[openCount++] = handle;
	return handle;
}

/* The device name ends in the process ID, after the last backslash. */
void *CreateFile(const char *fileName, unsigned int access, unsigned int share, void *security, unsigned int disposition, unsigned int flags, void *templateFile)
{
	const char *id;
	struct Handle *handle = NULL;
	if (fileName != NULL && strncmp(fileName, "\\\\.\\", 4) == 0 && (id = strrchr(fileName, '\\')) != NULL && isdigit((unsigned char)id[1]))
		handle = NewHandle(HANDLE_MAGIC_DEVICE, atoi(id + 1));
	return handle != NULL ? (void *)handle : (void *)(intptr_t)-1;
}

int CloseHandle(void *object)
{
	struct Handle *handle = (struct Handle *)object;
	int i;
	if (!IsOpen(handle, 0))
		return 0;
	for (i = 0; openHandles[i] != handle; i++)
		;
	openHandles[i] = openHandles[--openCount];
	free(handle->mappings);
	free(handle);
	return 1;
}

/* The x64 self-map: the page-table pages of each level as a 64-bit process addresses them. */
#define PTE_BASE 0xFFFFF68000000000ull
#define PDE_BASE 0xFFFFF6FB40000000ull
#define PPE_BASE 0xFFFFF6FB7DA00000ull
#define PXE_BASE 0xFFFFF6FB7DBED000ull
#define IOCTL_MAP_VIRTUAL_USER_MEMORY 0x22E000

/* The entry for the virtual range [first, first + size): present (user, with the leaf's access)
 * when a mapping that grants any access overlaps it. */
static uint64_t Entry(struct Handle *handle, uint64_t first, uint64_t size, int leaf)
{
	int i;
	for (i = 0; i < handle->count; i++) {
		struct Mapping *mapping = &handle->mappings[i];
		if (mapping->end <= first || mapping->start >= first + size)
			continue;
		if (!mapping->readable && !mapping->writeable && !mapping->executable)
			continue;
		if (!leaf)
			return 0x7;
		return 0x5 | (mapping->writeable ? 0x2 : 0) | (mapping->executable ? 0 : 0x8000000000000000ull);
	}
	return 0;
}

int DeviceIoControl(void *device, int code, void *input, int inputSize, void *output, int outputSize, int *returned, void *overlapped)
{
	struct Handle *handle = (struct Handle *)device;
	uint64_t address, base, coverage, first;
	uint64_t *entries = (uint64_t *)output;
	long pageSize = sysconf(_SC_PAGESIZE);
	int count = (int)(pageSize / 8), i;

	if (!IsOpen(handle, HANDLE_MAGIC_DEVICE) || code != IOCTL_MAP_VIRTUAL_USER_MEMORY || inputSize != 8 || outputSize < pageSize)
		return 0;
	memcpy(&address, input, 8);
	if (address == PXE_BASE) {
		/* A new walk starts at the top: read the process's map afresh. */
		if (!ReadMappings(handle))
			return 0;
		base = PXE_BASE;
		coverage = 1ull << 39;
	} else if (address >= PPE_BASE && address < PPE_BASE + (512ull << 12)) {
		base = PPE_BASE;
		coverage = 1ull << 30;
	} else if (address >= PDE_BASE && address < PDE_BASE + (512ull << 21)) {
		base = PDE_BASE;
		coverage = 1ull << 21;
	} else if (address >= PTE_BASE && address < PTE_BASE + (512ull << 30)) {
		base = PTE_BASE;
		coverage = 1ull << 12;
	} else {
		return 0;
	}
	first = (address - base) / 8 * coverage;
	for (i = 0; i < count; i++)
		entries[i] = Entry(handle, first + (uint64_t)i * coverage, coverage, base == PTE_BASE);
	*returned = (int)pageSize;
	return 1;
}

/* The Toolhelp heap walk. */
struct HeapList32 {
	size_t size;
	int processId;
	uintptr_t heapId;
	int flags;
};

struct HeapEntry32 {
	size_t size;
	void *handle;
	uintptr_t address;
	size_t blockSize;
	int flags;
	int lockCount;
	int reserved;
	int processId;
	uintptr_t heapId;
};

void *CreateToolhelp32Snapshot(int flags, int processId)
{
	struct Handle *handle = (flags & 1) != 0 ? NewHandle(HANDLE_MAGIC_SNAPSHOT, processId) : NULL;
	return handle != NULL ? (void *)handle : (void *)(intptr_t)-1;
}

/* The heap with the given 1-based number, or NULL. */
static struct Mapping *Heap(struct Handle *handle, int number)
{
	int i;
	for (i = 0; i < handle->count; i++)
		if (handle->mappings[i].heap && --number == 0)
			return &handle->mappings[i];
	return NULL;
}

static int HeapList(struct Handle *handle, struct HeapList32 *list, int number)
{
	if (list->size < sizeof(*list) || !IsOpen(handle, HANDLE_MAGIC_SNAPSHOT) || Heap(handle, number) == NULL)
		return 0;
	list->processId = handle->processId;
	list->heapId = number;
	/* The first heap is the process's default heap (HF32_DEFAULT). */
	list->flags = number == 1 ? 1 : 0;
	return 1;
}

int Heap32ListFirst(void *snapshot, struct HeapList32 *list)
{
	return HeapList((struct Handle *)snapshot, list, 1);
}

int Heap32ListNext(void *snapshot, struct HeapList32 *list)
{
	return HeapList((struct Handle *)snapshot, list, (int)list->heapId + 1);
}

/* A heap is one fixed block (LF32_FIXED) covering its mapping. */
int Heap32First(struct HeapEntry32 *entry, int processId, uintptr_t heapId)
{
	struct Handle *handle;
	struct Mapping *heap;
	int found = 0;
	if (entry->size < sizeof(*entry) || (handle = NewHandle(HANDLE_MAGIC_SNAPSHOT, processId)) == NULL)
		return 0;
	heap = Heap(handle, (int)heapId);
	if (heap != NULL) {
		entry->handle = (void *)(uintptr_t)heap->start;
		entry->address = (uintptr_t)heap->start;
		entry->blockSize = (size_t)(heap->end - heap->start);
		entry->flags = 1;
		entry->processId = processId;
		entry->heapId = heapId;
		found = 1;
	}
	CloseHandle(handle);
	return found;
}

int Heap32Next(struct HeapEntry32 *entry)
{
	return 0;
}

/*
 * FormatMessage for the DependencyViewer's project files (060 ProjectArchive, whose failed
 * StgCreateDocfile/StgOpenStorage is reported by the code's text): the system's text
 * (FORMAT_MESSAGE_FROM_SYSTEM) of the structured-storage codes ole32.c returns, inserts left as
 * they are. Any other code, or another source, has no text here: 0 is returned, as for a code
 * the system has no text for. The buffer is the caller's (CharSet.Auto: UTF-8 under Mono) and
 * size its length in characters.
 */
static const struct {
	unsigned int code;
	const char *text;
} storageMessages[] = {
	{ 0x80030001u, "Unable to perform requested operation." },
	{ 0x80030002u, "%1 could not be found." },
	{ 0x80030003u, "The path %1 could not be found." },
	{ 0x80030005u, "Access Denied." },
	{ 0x80030008u, "There is insufficient memory available to complete operation." },
	{ 0x80030009u, "Invalid pointer error." },
	{ 0x8003001Du, "A disk error occurred during a write operation." },
	{ 0x8003001Eu, "A disk error occurred during a read operation." },
	{ 0x80030050u, "%1 already exists." },
	{ 0x800300FCu, "The name %1 is not valid." },
	{ 0x80030102u, "The element has been reverted or taken out of its storage." },
	{ 0x80030109u, "The compound file %1 is corrupt." },
};

int FormatMessage(unsigned int flags, const void *source, unsigned int messageId, unsigned int languageId, char *buffer, int size, void *arguments)
{
	size_t i, length;
	if (!(flags & 0x1000) || (flags & 0x100) || buffer == NULL || size <= 0)
		return 0;
	for (i = 0; i < sizeof(storageMessages) / sizeof(storageMessages[0]); i++) {
		if (storageMessages[i].code != messageId)
			continue;
		length = strlen(storageMessages[i].text);
		if (length >= (size_t)size)
			return 0;
		memcpy(buffer, storageMessages[i].text, length + 1);
		return (int)length;
	}
	return 0;
}
