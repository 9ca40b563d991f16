/*
 * Stands in for the gdi32 text calls of 070's GdiNative and GdiFormattedTextPainter (SelectObject,
 * SetBkColor, SetTextColor, SetBkMode, ExtTextOutW, GetTextExtentPoint32W), which Mono's own
 * gdi32 map (libgdiplus) does not hold. Under Mono a Graphics' device context is its libgdiplus
 * graphics and a font handle is its libgdiplus font, so the text is measured and drawn through
 * libgdiplus (looked up at run time); a call it can't serve draws nothing and measures zero.
 * Built into libnative.so by programs/CompareTools and programs/MemoryMapper; Backend.dll.config
 * maps the gdi32 entries to it.
 */
#include <dlfcn.h>
#include <stdint.h>
#include <string.h>

typedef struct { float x, y, width, height; } RectF;
typedef struct { int left, top, right, bottom; } NativeRect;
typedef struct { int width, height; } NativeSize;

/* What the device context holds between calls: the selected font, colours and mode. */
struct DeviceState {
	void *hdc;
	void *font;
	uint32_t backColor, textColor;
	int backgroundMode;
};

#define STATES 64
static struct DeviceState states[STATES];
static int nextState = 0;

static struct DeviceState *State(void *hdc)
{
	int i;
	for (i = 0; i < STATES; i++)
		if (states[i].hdc == hdc)
			return &states[i];
	i = nextState;
	nextState = (nextState + 1) % STATES;
	memset(&states[i], 0, sizeof(states[i]));
	states[i].hdc = hdc;
	states[i].backColor = 0xFFFFFF;
	states[i].backgroundMode = 2;
	return &states[i];
}

static void *Gdiplus(const char *name)
{
	static void *library = NULL;
	if (library == NULL)
		library = dlopen("libgdiplus.so.0", RTLD_LAZY);
	return library != NULL ? dlsym(library, name) : NULL;
}

void *SelectObject(void *hdc, void *object)
{
	struct DeviceState *state = State(hdc);
	void *previous = state->font;
	state->font = object;
	return previous;
}

/* 070's GdiFormattedTextPainter deletes its font handles; under Mono a font handle is the Font's own
 * libgdiplus font (Font.ToHfont hands it out), which the Font releases itself, so nothing is deleted. */
int DeleteObject(void *object)
{
	(void)object;
	return 1;
}

uint32_t SetBkColor(void *hdc, uint32_t color)
{
	struct DeviceState *state = State(hdc);
	uint32_t previous = state->backColor;
	state->backColor = color;
	return previous;
}

uint32_t SetTextColor(void *hdc, uint32_t color)
{
	struct DeviceState *state = State(hdc);
	uint32_t previous = state->textColor;
	state->textColor = color;
	return previous;
}

int SetBkMode(void *hdc, int mode)
{
	struct DeviceState *state = State(hdc);
	int previous = state->backgroundMode;
	state->backgroundMode = mode;
	return previous;
}

/* GetTextExtentPoint32 counts trailing spaces (a run ending in a space keeps its width): a copy of
 * the generic typographic format, so the process's shared one keeps its flags. */
static void *TypographicFormat(void)
{
	static void *format = NULL;
	int (*create)(void **) = (int (*)(void **))Gdiplus("GdipStringFormatGetGenericTypographic");
	int (*clone)(void *, void **) = (int (*)(void *, void **))Gdiplus("GdipCloneStringFormat");
	int (*getFlags)(void *, int *) = (int (*)(void *, int *))Gdiplus("GdipGetStringFormatFlags");
	int (*setFlags)(void *, int) = (int (*)(void *, int))Gdiplus("GdipSetStringFormatFlags");
	void *generic = NULL;
	int flags = 0;
	if (format != NULL || create == NULL || clone == NULL || create(&generic) != 0 || generic == NULL || clone(generic, &format) != 0)
		return format;
	if (getFlags != NULL && setFlags != NULL && getFlags(format, &flags) == 0)
		setFlags(format, flags | 0x800);
	return format;
}

int GetTextExtentPoint32W(void *hdc, const uint16_t *text, int length, NativeSize *size)
{
	int (*measure)(void *, const uint16_t *, int, void *, const RectF *, void *, RectF *, int *, int *) =
		(int (*)(void *, const uint16_t *, int, void *, const RectF *, void *, RectF *, int *, int *))Gdiplus("GdipMeasureString");
	struct DeviceState *state = State(hdc);
	RectF layout = { 0, 0, 0, 0 }, bounds = { 0, 0, 0, 0 };
	size->width = size->height = 0;
	if (measure == NULL || state->font == NULL || measure(hdc, text, length, state->font, &layout, TypographicFormat(), &bounds, NULL, NULL) != 0)
		return 0;
	size->width = (int)(bounds.width + 0.5f);
	size->height = (int)(bounds.height + 0.5f);
	return 1;
}

static uint32_t Argb(uint32_t colorRef)
{
	return 0xFF000000u | (colorRef & 0xFF) << 16 | (colorRef & 0xFF00) | (colorRef >> 16 & 0xFF);
}

/* ETO_OPAQUE (2) fills the rectangle with the background colour; ETO_CLIPPED (4) keeps the text in it. */
int ExtTextOutW(void *hdc, int x, int y, unsigned int options, const NativeRect *rect, const uint16_t *text, unsigned int count, const int *dx)
{
	int (*createBrush)(uint32_t, void **) = (int (*)(uint32_t, void **))Gdiplus("GdipCreateSolidFill");
	int (*deleteBrush)(void *) = (int (*)(void *))Gdiplus("GdipDeleteBrush");
	int (*fill)(void *, void *, int, int, int, int) = (int (*)(void *, void *, int, int, int, int))Gdiplus("GdipFillRectangleI");
	int (*draw)(void *, const uint16_t *, int, void *, const RectF *, void *, void *) =
		(int (*)(void *, const uint16_t *, int, void *, const RectF *, void *, void *))Gdiplus("GdipDrawString");
	struct DeviceState *state = State(hdc);
	void *brush = NULL;
	RectF layout;
	int drawn = 1;

	if (createBrush == NULL || deleteBrush == NULL || fill == NULL || draw == NULL)
		return 0;
	if ((options & 2) != 0 && rect != NULL && createBrush(Argb(state->backColor), &brush) == 0) {
		drawn = fill(hdc, brush, rect->left, rect->top, rect->right - rect->left, rect->bottom - rect->top) == 0;
		deleteBrush(brush);
	}
	if (text == NULL || count == 0 || state->font == NULL)
		return drawn;
	layout.x = (float)x;
	layout.y = (float)y;
	layout.width = (options & 4) != 0 && rect != NULL ? (float)(rect->right - x) : 0;
	layout.height = (options & 4) != 0 && rect != NULL ? (float)(rect->bottom - y) : 0;
	if (createBrush(Argb(state->textColor), &brush) != 0)
		return 0;
	drawn = draw(hdc, text, (int)count, state->font, &layout, TypographicFormat(), brush) == 0 && drawn;
	deleteBrush(brush);
	return drawn;
}
