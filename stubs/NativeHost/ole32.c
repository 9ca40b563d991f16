/*
 * Stands in for ole32's structured storage (StgCreateDocfile, StgOpenStorage and the IStorage,
 * IStream and IEnumSTATSTG objects they hand out), which the DependencyViewer's project files
 * (060 ProjectArchive, ComStream) are saved and opened through; Mono on Linux has no ole32, but
 * calls a [ComImport] interface through the native object's vtable, so the objects here are plain
 * COM objects: QueryInterface/AddRef/Release and the interface's methods in their vtable slots.
 * The slots the callers use do the work; CopyTo, MoveElementTo, SetElementTimes, the stream's
 * Revert, LockRegion, UnlockRegion and Clone and the enumerator's Skip, Reset and Clone answer
 * E_NOTIMPL.
 * A document's storages and streams are kept as a tree in memory, read from the file when it is
 * opened. Everything is direct mode: the tree is written to the file, whole, by any Commit and by
 * the release of the document's last object when something changed. The file's form is this
 * stand-in's own, not the compound-file format: the magic "BKSTOR01", then the root storage, each
 * element being (little-endian) u8 kind (1 storage, 2 stream), u16 name length, the UTF-16 name,
 * 16 bytes class id, u32 state bits, u64 creation and u64 modification FILETIME, then for a stream
 * u64 size and its bytes, for a storage u32 element count and its elements.
 * Built into libnative.so by NativeHost.targets; Backend.dll.config maps the two ole32 entries to it.
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

typedef int32_t HRESULT;
typedef uint16_t WCHAR;

#define S_OK 0
#define S_FALSE 1
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define STG_E_INVALIDFUNCTION ((HRESULT)0x80030001)
#define STG_E_FILENOTFOUND ((HRESULT)0x80030002)
#define STG_E_PATHNOTFOUND ((HRESULT)0x80030003)
#define STG_E_ACCESSDENIED ((HRESULT)0x80030005)
#define STG_E_INSUFFICIENTMEMORY ((HRESULT)0x80030008)
#define STG_E_INVALIDPOINTER ((HRESULT)0x80030009)
#define STG_E_WRITEFAULT ((HRESULT)0x8003001D)
#define STG_E_READFAULT ((HRESULT)0x8003001E)
#define STG_E_FILEALREADYEXISTS ((HRESULT)0x80030050)
#define STG_E_INVALIDNAME ((HRESULT)0x800300FC)
#define STG_E_REVERTED ((HRESULT)0x80030102)
#define STG_E_DOCFILECORRUPT ((HRESULT)0x80030109)

#define STGM_ACCESS 3
#define STGM_READ 0
#define STGM_CREATE 0x1000
#define STATFLAG_NONAME 1
#define STGTY_STORAGE 1
#define STGTY_STREAM 2
#define MAX_NAME 31
#define MAX_DEPTH 256

typedef struct {
	uint32_t Data1;
	uint16_t Data2;
	uint16_t Data3;
	uint8_t Data4[8];
} GUID;

typedef struct {
	uint32_t dwLowDateTime;
	uint32_t dwHighDateTime;
} FILETIME;

typedef struct {
	WCHAR *pwcsName;
	uint32_t type;
	uint64_t cbSize;
	FILETIME mtime;
	FILETIME ctime;
	FILETIME atime;
	uint32_t grfMode;
	uint32_t grfLocksSupported;
	GUID clsid;
	uint32_t grfStateBits;
	uint32_t reserved;
} STATSTG;

static const GUID IID_IUnknown = { 0x00000000, 0, 0, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_IStorage = { 0x0000000B, 0, 0, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_IStream = { 0x0000000C, 0, 0, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_IEnumSTATSTG = { 0x0000000D, 0, 0, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };

/* One storage or stream of a document. refs counts the link from its parent and each object open on it. */
typedef struct Node {
	int kind;
	WCHAR *name;
	size_t nameLength;
	GUID clsid;
	uint32_t stateBits;
	uint64_t ctime;
	uint64_t mtime;
	unsigned char *data;
	uint64_t size;
	uint64_t capacity;
	struct Node *parent;
	struct Node *first;
	struct Node *next;
	int refs;
} Node;

/* One file: its tree, and refs counting the objects open on it. */
typedef struct {
	char *path;
	Node *root;
	int refs;
	int dirty;
	int writable;
} Document;

typedef struct Storage Storage;
typedef struct Stream Stream;
typedef struct Enumerator Enumerator;

typedef struct {
	HRESULT (*QueryInterface)(Storage *self, const GUID *iid, void **object);
	uint32_t (*AddRef)(Storage *self);
	uint32_t (*Release)(Storage *self);
	HRESULT (*CreateStream)(Storage *self, const WCHAR *name, uint32_t mode, uint32_t reserved1, uint32_t reserved2, Stream **stream);
	HRESULT (*OpenStream)(Storage *self, const WCHAR *name, void *reserved1, uint32_t mode, uint32_t reserved2, Stream **stream);
	HRESULT (*CreateStorage)(Storage *self, const WCHAR *name, uint32_t mode, uint32_t reserved1, uint32_t reserved2, Storage **storage);
	HRESULT (*OpenStorage)(Storage *self, const WCHAR *name, Storage *priority, uint32_t mode, void *exclude, uint32_t reserved, Storage **storage);
	HRESULT (*CopyTo)(Storage *self, uint32_t excludeCount, const GUID *excludeIids, void *excludeNames, Storage *destination);
	HRESULT (*MoveElementTo)(Storage *self, const WCHAR *name, Storage *destination, const WCHAR *newName, uint32_t flags);
	HRESULT (*Commit)(Storage *self, uint32_t flags);
	HRESULT (*Revert)(Storage *self);
	HRESULT (*EnumElements)(Storage *self, uint32_t reserved1, void *reserved2, uint32_t reserved3, Enumerator **enumerator);
	HRESULT (*DestroyElement)(Storage *self, const WCHAR *name);
	HRESULT (*RenameElement)(Storage *self, const WCHAR *oldName, const WCHAR *newName);
	HRESULT (*SetElementTimes)(Storage *self, const WCHAR *name, const FILETIME *creation, const FILETIME *access, const FILETIME *modification);
	HRESULT (*SetClass)(Storage *self, const GUID *clsid);
	HRESULT (*SetStateBits)(Storage *self, uint32_t bits, uint32_t mask);
	HRESULT (*Stat)(Storage *self, STATSTG *stat, uint32_t flag);
} StorageVtbl;

typedef struct {
	HRESULT (*QueryInterface)(Stream *self, const GUID *iid, void **object);
	uint32_t (*AddRef)(Stream *self);
	uint32_t (*Release)(Stream *self);
	HRESULT (*Read)(Stream *self, void *buffer, uint32_t count, uint32_t *read);
	HRESULT (*Write)(Stream *self, const void *buffer, uint32_t count, uint32_t *written);
	HRESULT (*Seek)(Stream *self, int64_t move, uint32_t origin, uint64_t *position);
	HRESULT (*SetSize)(Stream *self, uint64_t size);
	HRESULT (*CopyTo)(Stream *self, Stream *destination, uint64_t count, uint64_t *read, uint64_t *written);
	HRESULT (*Commit)(Stream *self, uint32_t flags);
	HRESULT (*Revert)(Stream *self);
	HRESULT (*LockRegion)(Stream *self, uint64_t offset, uint64_t count, uint32_t type);
	HRESULT (*UnlockRegion)(Stream *self, uint64_t offset, uint64_t count, uint32_t type);
	HRESULT (*Stat)(Stream *self, STATSTG *stat, uint32_t flag);
	HRESULT (*Clone)(Stream *self, Stream **clone);
} StreamVtbl;

typedef struct {
	HRESULT (*QueryInterface)(Enumerator *self, const GUID *iid, void **object);
	uint32_t (*AddRef)(Enumerator *self);
	uint32_t (*Release)(Enumerator *self);
	HRESULT (*Next)(Enumerator *self, uint32_t count, STATSTG *elements, uint32_t *fetched);
	HRESULT (*Skip)(Enumerator *self, uint32_t count);
	HRESULT (*Reset)(Enumerator *self);
	HRESULT (*Clone)(Enumerator *self, Enumerator **clone);
} EnumeratorVtbl;

struct Storage {
	const StorageVtbl *vtbl;
	uint32_t refs;
	Document *document;
	Node *node;
	uint32_t mode;
};

struct Stream {
	const StreamVtbl *vtbl;
	uint32_t refs;
	Document *document;
	Node *node;
	uint32_t mode;
	uint64_t position;
};

/* Lists the storage's elements as they were when the enumerator was made. */
struct Enumerator {
	const EnumeratorVtbl *vtbl;
	uint32_t refs;
	Document *document;
	Node **elements;
	size_t count;
	size_t index;
};

/* ---- the tree ---- */

static uint64_t Now(void)
{
	struct timespec now;
	clock_gettime(CLOCK_REALTIME, &now);
	return ((uint64_t)now.tv_sec + 11644473600ULL) * 10000000ULL + (uint64_t)now.tv_nsec / 100;
}

static FILETIME ToFileTime(uint64_t value)
{
	FILETIME time;
	time.dwLowDateTime = (uint32_t)value;
	time.dwHighDateTime = (uint32_t)(value >> 32);
	return time;
}

static size_t NameLength(const WCHAR *name)
{
	size_t length = 0;
	while (name[length] != 0)
		length++;
	return length;
}

static WCHAR Upper(WCHAR c)
{
	return c >= 'a' && c <= 'z' ? (WCHAR)(c - 'a' + 'A') : c;
}

/* Element names compare without regard to (ASCII) case, as in a compound file. */
static int SameName(const Node *node, const WCHAR *name, size_t length)
{
	size_t i;
	if (node->nameLength != length)
		return 0;
	for (i = 0; i < length; i++)
		if (Upper(node->name[i]) != Upper(name[i]))
			return 0;
	return 1;
}

static HRESULT CheckName(const WCHAR *name)
{
	if (name == NULL)
		return STG_E_INVALIDPOINTER;
	if (NameLength(name) == 0 || NameLength(name) > MAX_NAME)
		return STG_E_INVALIDNAME;
	return S_OK;
}

static Node *NewNode(int kind, const WCHAR *name, size_t length)
{
	Node *node = calloc(1, sizeof(Node));
	if (node == NULL)
		return NULL;
	node->name = malloc((length + 1) * sizeof(WCHAR));
	if (node->name == NULL) {
		free(node);
		return NULL;
	}
	memcpy(node->name, name, length * sizeof(WCHAR));
	node->name[length] = 0;
	node->nameLength = length;
	node->kind = kind;
	node->ctime = node->mtime = Now();
	node->refs = 1;
	return node;
}

static void ReleaseNode(Node *node);

static void FreeNode(Node *node)
{
	Node *child = node->first;
	while (child != NULL) {
		Node *next = child->next;
		child->parent = NULL;
		child->next = NULL;
		ReleaseNode(child);
		child = next;
	}
	free(node->name);
	free(node->data);
	free(node);
}

static void ReleaseNode(Node *node)
{
	if (--node->refs == 0)
		FreeNode(node);
}

static Node *FindChild(Node *storage, const WCHAR *name)
{
	size_t length = NameLength(name);
	Node *child;
	for (child = storage->first; child != NULL; child = child->next)
		if (SameName(child, name, length))
			return child;
	return NULL;
}

static void AddChild(Node *storage, Node *child)
{
	Node **last = &storage->first;
	while (*last != NULL)
		last = &(*last)->next;
	*last = child;
	child->parent = storage;
}

/* Takes the element out of its storage; objects still open on it see STG_E_REVERTED. */
static void RemoveChild(Node *storage, Node *child)
{
	Node **link = &storage->first;
	while (*link != child)
		link = &(*link)->next;
	*link = child->next;
	child->next = NULL;
	child->parent = NULL;
	ReleaseNode(child);
}

/* Whether the element was taken out of the document, itself or with a storage holding it. */
static int Detached(const Document *document, const Node *node)
{
	while (node->parent != NULL)
		node = node->parent;
	return node != document->root;
}

static void Touch(Document *document, Node *node)
{
	document->dirty = 1;
	node->mtime = Now();
}

/* ---- the file ---- */

typedef struct {
	unsigned char *data;
	size_t length;
	size_t capacity;
	int failed;
} Buffer;

static void Put(Buffer *buffer, const void *bytes, size_t count)
{
	if (buffer->failed)
		return;
	if (buffer->length + count > buffer->capacity) {
		size_t capacity = buffer->capacity == 0 ? 4096 : buffer->capacity;
		unsigned char *data;
		while (capacity < buffer->length + count)
			capacity *= 2;
		data = realloc(buffer->data, capacity);
		if (data == NULL) {
			buffer->failed = 1;
			return;
		}
		buffer->data = data;
		buffer->capacity = capacity;
	}
	memcpy(buffer->data + buffer->length, bytes, count);
	buffer->length += count;
}

static void PutNumber(Buffer *buffer, uint64_t value, int size)
{
	unsigned char bytes[8];
	int i;
	for (i = 0; i < size; i++)
		bytes[i] = (unsigned char)(value >> (8 * i));
	Put(buffer, bytes, size);
}

static void PutNode(Buffer *buffer, const Node *node)
{
	size_t i;
	uint32_t count = 0;
	const Node *child;
	PutNumber(buffer, node->kind, 1);
	PutNumber(buffer, node->nameLength, 2);
	for (i = 0; i < node->nameLength; i++)
		PutNumber(buffer, node->name[i], 2);
	PutNumber(buffer, node->clsid.Data1, 4);
	PutNumber(buffer, node->clsid.Data2, 2);
	PutNumber(buffer, node->clsid.Data3, 2);
	Put(buffer, node->clsid.Data4, 8);
	PutNumber(buffer, node->stateBits, 4);
	PutNumber(buffer, node->ctime, 8);
	PutNumber(buffer, node->mtime, 8);
	if (node->kind == STGTY_STREAM) {
		PutNumber(buffer, node->size, 8);
		Put(buffer, node->data, (size_t)node->size);
		return;
	}
	for (child = node->first; child != NULL; child = child->next)
		count++;
	PutNumber(buffer, count, 4);
	for (child = node->first; child != NULL; child = child->next)
		PutNode(buffer, child);
}

static HRESULT ErrnoResult(int error, HRESULT otherwise)
{
	if (error == ENOENT || error == ENOTDIR)
		return STG_E_PATHNOTFOUND;
	if (error == EACCES || error == EPERM || error == EROFS)
		return STG_E_ACCESSDENIED;
	if (error == ENOMEM)
		return STG_E_INSUFFICIENTMEMORY;
	return otherwise;
}

/* Writes the whole tree to a file beside the document's, then puts it in the document's place. */
static HRESULT WriteDocument(Document *document)
{
	Buffer buffer = { NULL, 0, 0, 0 };
	char *temporary;
	FILE *file;
	HRESULT result = S_OK;
	Put(&buffer, "BKSTOR01", 8);
	PutNode(&buffer, document->root);
	if (buffer.failed) {
		free(buffer.data);
		return STG_E_INSUFFICIENTMEMORY;
	}
	temporary = malloc(strlen(document->path) + 5);
	if (temporary == NULL) {
		free(buffer.data);
		return STG_E_INSUFFICIENTMEMORY;
	}
	sprintf(temporary, "%s.new", document->path);
	file = fopen(temporary, "wb");
	if (file == NULL) {
		result = ErrnoResult(errno, STG_E_WRITEFAULT);
	} else {
		if (fwrite(buffer.data, 1, buffer.length, file) != buffer.length)
			result = STG_E_WRITEFAULT;
		if (fclose(file) != 0)
			result = STG_E_WRITEFAULT;
		if (result == S_OK && rename(temporary, document->path) != 0)
			result = ErrnoResult(errno, STG_E_WRITEFAULT);
		if (result != S_OK)
			remove(temporary);
	}
	free(temporary);
	free(buffer.data);
	if (result == S_OK)
		document->dirty = 0;
	return result;
}

typedef struct {
	const unsigned char *data;
	size_t length;
	size_t offset;
} Reader;

static int Take(Reader *reader, uint64_t *value, int size)
{
	int i;
	if (reader->length - reader->offset < (size_t)size)
		return 0;
	*value = 0;
	for (i = 0; i < size; i++)
		*value |= (uint64_t)reader->data[reader->offset + i] << (8 * i);
	reader->offset += size;
	return 1;
}

/* Reads one element and what it holds; NULL when the file is cut short or malformed. */
static Node *TakeNode(Reader *reader, int depth)
{
	uint64_t kind, length, value, count, i;
	WCHAR name[MAX_NAME + 1];
	Node *node;
	if (depth > MAX_DEPTH || !Take(reader, &kind, 1) || (kind != STGTY_STORAGE && kind != STGTY_STREAM)
	    || !Take(reader, &length, 2) || length > MAX_NAME)
		return NULL;
	for (i = 0; i < length; i++) {
		if (!Take(reader, &value, 2))
			return NULL;
		name[i] = (WCHAR)value;
	}
	node = NewNode((int)kind, name, (size_t)length);
	if (node == NULL)
		return NULL;
	if (!Take(reader, &value, 4))
		goto bad;
	node->clsid.Data1 = (uint32_t)value;
	if (!Take(reader, &value, 2))
		goto bad;
	node->clsid.Data2 = (uint16_t)value;
	if (!Take(reader, &value, 2))
		goto bad;
	node->clsid.Data3 = (uint16_t)value;
	if (reader->length - reader->offset < 8)
		goto bad;
	memcpy(node->clsid.Data4, reader->data + reader->offset, 8);
	reader->offset += 8;
	if (!Take(reader, &value, 4))
		goto bad;
	node->stateBits = (uint32_t)value;
	if (!Take(reader, &node->ctime, 8) || !Take(reader, &node->mtime, 8))
		goto bad;
	if (kind == STGTY_STREAM) {
		if (!Take(reader, &node->size, 8) || node->size > reader->length - reader->offset)
			goto bad;
		node->capacity = node->size;
		node->data = malloc(node->size == 0 ? 1 : (size_t)node->size);
		if (node->data == NULL)
			goto bad;
		memcpy(node->data, reader->data + reader->offset, (size_t)node->size);
		reader->offset += (size_t)node->size;
		return node;
	}
	if (!Take(reader, &count, 4))
		goto bad;
	for (i = 0; i < count; i++) {
		Node *child = TakeNode(reader, depth + 1);
		if (child == NULL)
			goto bad;
		AddChild(node, child);
	}
	return node;
bad:
	ReleaseNode(node);
	return NULL;
}

/* ---- objects ---- */

static const StorageVtbl storageVtbl;
static const StreamVtbl streamVtbl;
static const EnumeratorVtbl enumeratorVtbl;

static void ReleaseDocument(Document *document)
{
	if (--document->refs > 0)
		return;
	if (document->dirty && document->writable)
		WriteDocument(document);
	ReleaseNode(document->root);
	free(document->path);
	free(document);
}

static Storage *NewStorage(Document *document, Node *node, uint32_t mode)
{
	Storage *storage = malloc(sizeof(Storage));
	if (storage == NULL)
		return NULL;
	storage->vtbl = &storageVtbl;
	storage->refs = 1;
	storage->document = document;
	storage->node = node;
	storage->mode = mode;
	document->refs++;
	node->refs++;
	return storage;
}

static Stream *NewStream(Document *document, Node *node, uint32_t mode)
{
	Stream *stream = malloc(sizeof(Stream));
	if (stream == NULL)
		return NULL;
	stream->vtbl = &streamVtbl;
	stream->refs = 1;
	stream->document = document;
	stream->node = node;
	stream->mode = mode;
	stream->position = 0;
	document->refs++;
	node->refs++;
	return stream;
}

static int SameGuid(const GUID *a, const GUID *b)
{
	return memcmp(a, b, sizeof(GUID)) == 0;
}

static HRESULT Answer(void *self, uint32_t *refs, const GUID *iid, const GUID *own, void **object)
{
	if (object == NULL)
		return STG_E_INVALIDPOINTER;
	if (iid != NULL && (SameGuid(iid, &IID_IUnknown) || SameGuid(iid, own))) {
		(*refs)++;
		*object = self;
		return S_OK;
	}
	*object = NULL;
	return E_NOINTERFACE;
}

static int CanWrite(uint32_t mode)
{
	return (mode & STGM_ACCESS) != STGM_READ;
}

/* IStorage */

static HRESULT StorageQueryInterface(Storage *self, const GUID *iid, void **object)
{
	return Answer(self, &self->refs, iid, &IID_IStorage, object);
}

static uint32_t StorageAddRef(Storage *self)
{
	return ++self->refs;
}

static uint32_t StorageRelease(Storage *self)
{
	uint32_t refs = --self->refs;
	if (refs == 0) {
		ReleaseNode(self->node);
		ReleaseDocument(self->document);
		free(self);
	}
	return refs;
}

/* Makes a new element of the kind, replacing one of that name when the mode holds STGM_CREATE. */
static HRESULT CreateElement(Storage *self, const WCHAR *name, uint32_t mode, int kind, Node **created)
{
	HRESULT result = CheckName(name);
	Node *existing;
	Node *node;
	if (result != S_OK)
		return result;
	if (Detached(self->document, self->node))
		return STG_E_REVERTED;
	if (!CanWrite(self->mode))
		return STG_E_ACCESSDENIED;
	existing = FindChild(self->node, name);
	if (existing != NULL && !(mode & STGM_CREATE))
		return STG_E_FILEALREADYEXISTS;
	node = NewNode(kind, name, NameLength(name));
	if (node == NULL)
		return STG_E_INSUFFICIENTMEMORY;
	if (existing != NULL)
		RemoveChild(self->node, existing);
	AddChild(self->node, node);
	Touch(self->document, self->node);
	*created = node;
	return S_OK;
}

static HRESULT OpenElement(Storage *self, const WCHAR *name, int kind, Node **found)
{
	HRESULT result = CheckName(name);
	Node *node;
	if (result != S_OK)
		return result;
	if (Detached(self->document, self->node))
		return STG_E_REVERTED;
	node = FindChild(self->node, name);
	if (node == NULL || node->kind != kind)
		return STG_E_FILENOTFOUND;
	*found = node;
	return S_OK;
}

static HRESULT StorageCreateStream(Storage *self, const WCHAR *name, uint32_t mode, uint32_t reserved1, uint32_t reserved2, Stream **stream)
{
	Node *node;
	HRESULT result;
	if (stream == NULL)
		return STG_E_INVALIDPOINTER;
	*stream = NULL;
	result = CreateElement(self, name, mode, STGTY_STREAM, &node);
	if (result != S_OK)
		return result;
	*stream = NewStream(self->document, node, mode);
	return *stream == NULL ? STG_E_INSUFFICIENTMEMORY : S_OK;
}

static HRESULT StorageOpenStream(Storage *self, const WCHAR *name, void *reserved1, uint32_t mode, uint32_t reserved2, Stream **stream)
{
	Node *node;
	HRESULT result;
	if (stream == NULL)
		return STG_E_INVALIDPOINTER;
	*stream = NULL;
	result = OpenElement(self, name, STGTY_STREAM, &node);
	if (result != S_OK)
		return result;
	if (CanWrite(mode) && !CanWrite(self->mode))
		return STG_E_ACCESSDENIED;
	*stream = NewStream(self->document, node, mode);
	return *stream == NULL ? STG_E_INSUFFICIENTMEMORY : S_OK;
}

static HRESULT StorageCreateStorage(Storage *self, const WCHAR *name, uint32_t mode, uint32_t reserved1, uint32_t reserved2, Storage **storage)
{
	Node *node;
	HRESULT result;
	if (storage == NULL)
		return STG_E_INVALIDPOINTER;
	*storage = NULL;
	result = CreateElement(self, name, mode, STGTY_STORAGE, &node);
	if (result != S_OK)
		return result;
	*storage = NewStorage(self->document, node, mode);
	return *storage == NULL ? STG_E_INSUFFICIENTMEMORY : S_OK;
}

static HRESULT StorageOpenStorage(Storage *self, const WCHAR *name, Storage *priority, uint32_t mode, void *exclude, uint32_t reserved, Storage **storage)
{
	Node *node;
	HRESULT result;
	if (storage == NULL)
		return STG_E_INVALIDPOINTER;
	*storage = NULL;
	result = OpenElement(self, name, STGTY_STORAGE, &node);
	if (result != S_OK)
		return result;
	if (CanWrite(mode) && !CanWrite(self->mode))
		return STG_E_ACCESSDENIED;
	*storage = NewStorage(self->document, node, mode);
	return *storage == NULL ? STG_E_INSUFFICIENTMEMORY : S_OK;
}

static HRESULT StorageCopyTo(Storage *self, uint32_t excludeCount, const GUID *excludeIids, void *excludeNames, Storage *destination)
{
	return E_NOTIMPL;
}

static HRESULT StorageMoveElementTo(Storage *self, const WCHAR *name, Storage *destination, const WCHAR *newName, uint32_t flags)
{
	return E_NOTIMPL;
}

/* Direct mode: everything is in the document already; the document goes to its file. */
static HRESULT StorageCommit(Storage *self, uint32_t flags)
{
	if (Detached(self->document, self->node))
		return STG_E_REVERTED;
	if (!self->document->dirty || !self->document->writable)
		return S_OK;
	return WriteDocument(self->document);
}

/* Direct mode: there is nothing to go back to. */
static HRESULT StorageRevert(Storage *self)
{
	return S_OK;
}

static HRESULT StorageEnumElements(Storage *self, uint32_t reserved1, void *reserved2, uint32_t reserved3, Enumerator **enumerator)
{
	Enumerator *result;
	Node *child;
	size_t count = 0;
	if (enumerator == NULL)
		return STG_E_INVALIDPOINTER;
	*enumerator = NULL;
	if (Detached(self->document, self->node))
		return STG_E_REVERTED;
	for (child = self->node->first; child != NULL; child = child->next)
		count++;
	result = calloc(1, sizeof(Enumerator));
	if (result == NULL)
		return STG_E_INSUFFICIENTMEMORY;
	result->elements = malloc((count == 0 ? 1 : count) * sizeof(Node *));
	if (result->elements == NULL) {
		free(result);
		return STG_E_INSUFFICIENTMEMORY;
	}
	result->vtbl = &enumeratorVtbl;
	result->refs = 1;
	result->document = self->document;
	self->document->refs++;
	for (child = self->node->first; child != NULL; child = child->next) {
		child->refs++;
		result->elements[result->count++] = child;
	}
	*enumerator = result;
	return S_OK;
}

static HRESULT StorageDestroyElement(Storage *self, const WCHAR *name)
{
	Node *node;
	HRESULT result = CheckName(name);
	if (result != S_OK)
		return result;
	if (Detached(self->document, self->node))
		return STG_E_REVERTED;
	if (!CanWrite(self->mode))
		return STG_E_ACCESSDENIED;
	node = FindChild(self->node, name);
	if (node == NULL)
		return STG_E_FILENOTFOUND;
	RemoveChild(self->node, node);
	Touch(self->document, self->node);
	return S_OK;
}

static HRESULT StorageRenameElement(Storage *self, const WCHAR *oldName, const WCHAR *newName)
{
	Node *node;
	WCHAR *name;
	HRESULT result = CheckName(oldName);
	if (result == S_OK)
		result = CheckName(newName);
	if (result != S_OK)
		return result;
	if (Detached(self->document, self->node))
		return STG_E_REVERTED;
	if (!CanWrite(self->mode))
		return STG_E_ACCESSDENIED;
	node = FindChild(self->node, oldName);
	if (node == NULL)
		return STG_E_FILENOTFOUND;
	if (FindChild(self->node, newName) != NULL)
		return STG_E_ACCESSDENIED;
	name = malloc((NameLength(newName) + 1) * sizeof(WCHAR));
	if (name == NULL)
		return STG_E_INSUFFICIENTMEMORY;
	memcpy(name, newName, (NameLength(newName) + 1) * sizeof(WCHAR));
	free(node->name);
	node->name = name;
	node->nameLength = NameLength(newName);
	Touch(self->document, self->node);
	return S_OK;
}

static HRESULT StorageSetElementTimes(Storage *self, const WCHAR *name, const FILETIME *creation, const FILETIME *access, const FILETIME *modification)
{
	return E_NOTIMPL;
}

static HRESULT StorageSetClass(Storage *self, const GUID *clsid)
{
	if (clsid == NULL)
		return STG_E_INVALIDPOINTER;
	if (Detached(self->document, self->node))
		return STG_E_REVERTED;
	if (!CanWrite(self->mode))
		return STG_E_ACCESSDENIED;
	self->node->clsid = *clsid;
	Touch(self->document, self->node);
	return S_OK;
}

static HRESULT StorageSetStateBits(Storage *self, uint32_t bits, uint32_t mask)
{
	if (Detached(self->document, self->node))
		return STG_E_REVERTED;
	if (!CanWrite(self->mode))
		return STG_E_ACCESSDENIED;
	self->node->stateBits = (self->node->stateBits & ~mask) | (bits & mask);
	Touch(self->document, self->node);
	return S_OK;
}

/* Fills the STATSTG of an element; its name is the caller's to free (CoTaskMemFree, that is free). */
static HRESULT FillStat(const Node *node, uint32_t mode, STATSTG *stat, uint32_t flag)
{
	memset(stat, 0, sizeof(STATSTG));
	if (!(flag & STATFLAG_NONAME)) {
		stat->pwcsName = malloc((node->nameLength + 1) * sizeof(WCHAR));
		if (stat->pwcsName == NULL)
			return STG_E_INSUFFICIENTMEMORY;
		memcpy(stat->pwcsName, node->name, (node->nameLength + 1) * sizeof(WCHAR));
	}
	stat->type = node->kind;
	stat->cbSize = node->kind == STGTY_STREAM ? node->size : 0;
	stat->mtime = ToFileTime(node->mtime);
	stat->ctime = ToFileTime(node->ctime);
	stat->atime = ToFileTime(node->mtime);
	stat->grfMode = mode;
	stat->clsid = node->clsid;
	stat->grfStateBits = node->stateBits;
	return S_OK;
}

static HRESULT StorageStat(Storage *self, STATSTG *stat, uint32_t flag)
{
	if (stat == NULL)
		return STG_E_INVALIDPOINTER;
	if (Detached(self->document, self->node))
		return STG_E_REVERTED;
	return FillStat(self->node, self->mode, stat, flag);
}

static const StorageVtbl storageVtbl = {
	StorageQueryInterface, StorageAddRef, StorageRelease,
	StorageCreateStream, StorageOpenStream, StorageCreateStorage, StorageOpenStorage,
	StorageCopyTo, StorageMoveElementTo, StorageCommit, StorageRevert, StorageEnumElements,
	StorageDestroyElement, StorageRenameElement, StorageSetElementTimes, StorageSetClass,
	StorageSetStateBits, StorageStat
};

/* IStream */

static HRESULT StreamQueryInterface(Stream *self, const GUID *iid, void **object)
{
	return Answer(self, &self->refs, iid, &IID_IStream, object);
}

static uint32_t StreamAddRef(Stream *self)
{
	return ++self->refs;
}

static uint32_t StreamRelease(Stream *self)
{
	uint32_t refs = --self->refs;
	if (refs == 0) {
		ReleaseNode(self->node);
		ReleaseDocument(self->document);
		free(self);
	}
	return refs;
}

static HRESULT StreamRead(Stream *self, void *buffer, uint32_t count, uint32_t *read)
{
	Node *node = self->node;
	uint64_t available;
	if (read != NULL)
		*read = 0;
	if (buffer == NULL)
		return STG_E_INVALIDPOINTER;
	if (Detached(self->document, node))
		return STG_E_REVERTED;
	available = self->position < node->size ? node->size - self->position : 0;
	if (count > available)
		count = (uint32_t)available;
	if (count > 0)
		memcpy(buffer, node->data + self->position, count);
	self->position += count;
	if (read != NULL)
		*read = count;
	return S_OK;
}

/* Makes the stream's data size bytes long; new bytes are zero. */
static HRESULT Resize(Node *node, uint64_t size)
{
	if (size > node->capacity) {
		uint64_t capacity = node->capacity < 4096 ? 4096 : node->capacity;
		unsigned char *data;
		while (capacity < size)
			capacity *= 2;
		if (capacity != (size_t)capacity)
			return STG_E_INSUFFICIENTMEMORY;
		data = realloc(node->data, (size_t)capacity);
		if (data == NULL)
			return STG_E_INSUFFICIENTMEMORY;
		node->data = data;
		node->capacity = capacity;
	}
	if (size > node->size)
		memset(node->data + node->size, 0, (size_t)(size - node->size));
	node->size = size;
	return S_OK;
}

static HRESULT StreamWrite(Stream *self, const void *buffer, uint32_t count, uint32_t *written)
{
	Node *node = self->node;
	HRESULT result;
	if (written != NULL)
		*written = 0;
	if (buffer == NULL)
		return STG_E_INVALIDPOINTER;
	if (Detached(self->document, node))
		return STG_E_REVERTED;
	if (!CanWrite(self->mode))
		return STG_E_ACCESSDENIED;
	if (self->position + count > node->size) {
		result = Resize(node, self->position + count);
		if (result != S_OK)
			return result;
	}
	if (count > 0)
		memcpy(node->data + self->position, buffer, count);
	self->position += count;
	Touch(self->document, node);
	if (written != NULL)
		*written = count;
	return S_OK;
}

static HRESULT StreamSeek(Stream *self, int64_t move, uint32_t origin, uint64_t *position)
{
	int64_t start;
	if (Detached(self->document, self->node))
		return STG_E_REVERTED;
	switch (origin) {
	case 0:
		start = 0;
		break;
	case 1:
		start = (int64_t)self->position;
		break;
	case 2:
		start = (int64_t)self->node->size;
		break;
	default:
		return STG_E_INVALIDFUNCTION;
	}
	if (start + move < 0)
		return STG_E_INVALIDFUNCTION;
	self->position = (uint64_t)(start + move);
	if (position != NULL)
		*position = self->position;
	return S_OK;
}

static HRESULT StreamSetSize(Stream *self, uint64_t size)
{
	HRESULT result;
	if (Detached(self->document, self->node))
		return STG_E_REVERTED;
	if (!CanWrite(self->mode))
		return STG_E_ACCESSDENIED;
	result = Resize(self->node, size);
	if (result == S_OK)
		Touch(self->document, self->node);
	return result;
}

static HRESULT StreamCopyTo(Stream *self, Stream *destination, uint64_t count, uint64_t *read, uint64_t *written)
{
	return E_NOTIMPL;
}

static HRESULT StreamCommit(Stream *self, uint32_t flags)
{
	if (Detached(self->document, self->node))
		return STG_E_REVERTED;
	if (!self->document->dirty || !self->document->writable)
		return S_OK;
	return WriteDocument(self->document);
}

static HRESULT StreamRevert(Stream *self)
{
	return E_NOTIMPL;
}

static HRESULT StreamLockRegion(Stream *self, uint64_t offset, uint64_t count, uint32_t type)
{
	return E_NOTIMPL;
}

static HRESULT StreamUnlockRegion(Stream *self, uint64_t offset, uint64_t count, uint32_t type)
{
	return E_NOTIMPL;
}

static HRESULT StreamStat(Stream *self, STATSTG *stat, uint32_t flag)
{
	if (stat == NULL)
		return STG_E_INVALIDPOINTER;
	if (Detached(self->document, self->node))
		return STG_E_REVERTED;
	return FillStat(self->node, self->mode, stat, flag);
}

static HRESULT StreamClone(Stream *self, Stream **clone)
{
	return E_NOTIMPL;
}

static const StreamVtbl streamVtbl = {
	StreamQueryInterface, StreamAddRef, StreamRelease,
	StreamRead, StreamWrite, StreamSeek, StreamSetSize, StreamCopyTo, StreamCommit, StreamRevert,
	StreamLockRegion, StreamUnlockRegion, StreamStat, StreamClone
};

/* IEnumSTATSTG */

static HRESULT EnumeratorQueryInterface(Enumerator *self, const GUID *iid, void **object)
{
	return Answer(self, &self->refs, iid, &IID_IEnumSTATSTG, object);
}

static uint32_t EnumeratorAddRef(Enumerator *self)
{
	return ++self->refs;
}

static uint32_t EnumeratorRelease(Enumerator *self)
{
	uint32_t refs = --self->refs;
	size_t i;
	if (refs == 0) {
		for (i = 0; i < self->count; i++)
			ReleaseNode(self->elements[i]);
		free(self->elements);
		ReleaseDocument(self->document);
		free(self);
	}
	return refs;
}

/* S_OK when all count elements were given, S_FALSE when fewer were left. */
static HRESULT EnumeratorNext(Enumerator *self, uint32_t count, STATSTG *elements, uint32_t *fetched)
{
	uint32_t given = 0;
	HRESULT result;
	if (elements == NULL || (fetched == NULL && count != 1))
		return STG_E_INVALIDPOINTER;
	while (given < count && self->index < self->count) {
		result = FillStat(self->elements[self->index], 0, &elements[given], 0);
		if (result != S_OK) {
			while (given > 0)
				free(elements[--given].pwcsName);
			return result;
		}
		self->index++;
		given++;
	}
	if (given < count)
		memset(&elements[given], 0, sizeof(STATSTG));
	if (fetched != NULL)
		*fetched = given;
	return given == count ? S_OK : S_FALSE;
}

static HRESULT EnumeratorSkip(Enumerator *self, uint32_t count)
{
	return E_NOTIMPL;
}

static HRESULT EnumeratorReset(Enumerator *self)
{
	return E_NOTIMPL;
}

static HRESULT EnumeratorClone(Enumerator *self, Enumerator **clone)
{
	return E_NOTIMPL;
}

static const EnumeratorVtbl enumeratorVtbl = {
	EnumeratorQueryInterface, EnumeratorAddRef, EnumeratorRelease,
	EnumeratorNext, EnumeratorSkip, EnumeratorReset, EnumeratorClone
};

/* ---- entry points ---- */

/* The UTF-16 path as UTF-8; NULL when out of memory. */
static char *PathOf(const WCHAR *name)
{
	size_t length = NameLength(name), i, out = 0;
	char *path = malloc(length * 3 + 1);
	if (path == NULL)
		return NULL;
	for (i = 0; i < length; i++) {
		uint32_t c = name[i];
		if (c >= 0xD800 && c < 0xDC00 && i + 1 < length && name[i + 1] >= 0xDC00 && name[i + 1] < 0xE000) {
			c = 0x10000 + ((c - 0xD800) << 10) + (name[i + 1] - 0xDC00);
			i++;
		}
		if (c < 0x80) {
			path[out++] = (char)c;
		} else if (c < 0x800) {
			path[out++] = (char)(0xC0 | (c >> 6));
			path[out++] = (char)(0x80 | (c & 0x3F));
		} else if (c < 0x10000) {
			path[out++] = (char)(0xE0 | (c >> 12));
			path[out++] = (char)(0x80 | ((c >> 6) & 0x3F));
			path[out++] = (char)(0x80 | (c & 0x3F));
		} else {
			path[out++] = (char)(0xF0 | (c >> 18));
			path[out++] = (char)(0x80 | ((c >> 12) & 0x3F));
			path[out++] = (char)(0x80 | ((c >> 6) & 0x3F));
			path[out++] = (char)(0x80 | (c & 0x3F));
		}
	}
	path[out] = '\0';
	return path;
}

static Document *NewDocument(char *path, Node *root, uint32_t mode)
{
	Document *document = calloc(1, sizeof(Document));
	if (document == NULL)
		return NULL;
	document->path = path;
	document->root = root;
	document->writable = CanWrite(mode);
	return document;
}

/* Hands out the root storage of a new document; the document is released when its last object is. */
static HRESULT OpenRoot(char *path, Node *root, uint32_t mode, Storage **storage)
{
	Document *document = NewDocument(path, root, mode);
	if (document == NULL) {
		free(path);
		ReleaseNode(root);
		return STG_E_INSUFFICIENTMEMORY;
	}
	*storage = NewStorage(document, root, mode);
	if (*storage == NULL) {
		document->refs = 1;
		ReleaseDocument(document);
		return STG_E_INSUFFICIENTMEMORY;
	}
	return S_OK;
}

HRESULT StgCreateDocfile(const WCHAR *name, uint32_t mode, uint32_t reserved, Storage **storage)
{
	char *path;
	Node *root;
	FILE *file;
	HRESULT result;
	Document probe;
	static const WCHAR rootName[1] = { 0 };
	if (storage == NULL || name == NULL)
		return STG_E_INVALIDPOINTER;
	*storage = NULL;
	path = PathOf(name);
	if (path == NULL)
		return STG_E_INSUFFICIENTMEMORY;
	if (!(mode & STGM_CREATE) && (file = fopen(path, "rb")) != NULL) {
		fclose(file);
		free(path);
		return STG_E_FILEALREADYEXISTS;
	}
	root = NewNode(STGTY_STORAGE, rootName, 0);
	if (root == NULL) {
		free(path);
		return STG_E_INSUFFICIENTMEMORY;
	}
	/* The file is made at once, empty, as the real call does. */
	memset(&probe, 0, sizeof(probe));
	probe.path = path;
	probe.root = root;
	result = WriteDocument(&probe);
	if (result != S_OK) {
		free(path);
		ReleaseNode(root);
		return result;
	}
	return OpenRoot(path, root, mode, storage);
}

HRESULT StgOpenStorage(const WCHAR *name, Storage *priority, uint32_t mode, void *exclude, uint32_t reserved, Storage **storage)
{
	char *path;
	FILE *file;
	unsigned char *data = NULL;
	size_t length = 0, capacity = 0, count;
	Reader reader;
	Node *root;
	if (storage == NULL || name == NULL)
		return STG_E_INVALIDPOINTER;
	*storage = NULL;
	path = PathOf(name);
	if (path == NULL)
		return STG_E_INSUFFICIENTMEMORY;
	file = fopen(path, "rb");
	if (file == NULL) {
		HRESULT result = errno == ENOENT ? STG_E_FILENOTFOUND : ErrnoResult(errno, STG_E_READFAULT);
		free(path);
		return result;
	}
	for (;;) {
		if (length == capacity) {
			unsigned char *grown = realloc(data, capacity == 0 ? 65536 : capacity * 2);
			if (grown == NULL) {
				fclose(file);
				free(data);
				free(path);
				return STG_E_INSUFFICIENTMEMORY;
			}
			data = grown;
			capacity = capacity == 0 ? 65536 : capacity * 2;
		}
		count = fread(data + length, 1, capacity - length, file);
		length += count;
		if (count == 0)
			break;
	}
	fclose(file);
	/* A file that is not one of these documents is reported as the real call reports a file
	   that is no storage. */
	if (length < 8 || memcmp(data, "BKSTOR01", 8) != 0) {
		free(data);
		free(path);
		return STG_E_FILEALREADYEXISTS;
	}
	reader.data = data;
	reader.length = length;
	reader.offset = 8;
	root = TakeNode(&reader, 0);
	free(data);
	if (root == NULL || root->kind != STGTY_STORAGE) {
		if (root != NULL)
			ReleaseNode(root);
		free(path);
		return STG_E_DOCFILECORRUPT;
	}
	return OpenRoot(path, root, mode, storage);
}
