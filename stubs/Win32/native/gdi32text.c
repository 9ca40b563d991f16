/* Stands in for gdi32.dll and user32.dll under Mono on Linux, for the text calls of 070's
 * GdiFormattedTextPainter/GdiNative (SelectObject, SetBkColor, SetTextColor, SetBkMode,
 * GetTextExtentPoint32W, ExtTextOutW) and ColoredTextBox's caret (CreateCaret, SetCaretPos, ShowCaret,
 * HideCaret, DestroyCaret). Under Mono, Graphics.GetHdc() returns the GpGraphics and Font.ToHfont()
 * the GpFont, so the text is measured and drawn through libgdiplus. The caret calls do nothing (no
 * caret is drawn). Not built by any project yet:
 *   gcc -shared -fPIC -o libgdishim.so gdi32text.c -lgdiplus
 * and mapped for Backend.dll by Backend.dll.config (beside this file) next to Backend.dll. */
#include <stdint.h>
#include <stdlib.h>
typedef struct { float X, Y, Width, Height; } RectF;
typedef struct { int32_t left, top, right, bottom; } RECT;
typedef struct { int32_t cx, cy; } SIZE;
extern int GdipCreateSolidFill(uint32_t argb, void **brush);
extern int GdipDeleteBrush(void *brush);
extern int GdipFillRectangleI(void *g, void *brush, int x, int y, int w, int h);
extern int GdipDrawString(void *g, const uint16_t *s, int n, void *font, const RectF *r, void *fmt, void *brush);
extern int GdipMeasureString(void *g, const uint16_t *s, int n, void *font, const RectF *r, void *fmt, RectF *box, int *cp, int *lines);
extern int GdipStringFormatGetGenericTypographic(void **fmt);
extern int GdipGetFontHeight(void *font, void *g, float *h);
static void *font; static uint32_t bk = 0xFFFFFF, fg = 0; static int mode = 2;
static uint32_t argb(uint32_t c) { return 0xFF000000u | ((c & 0xFF) << 16) | (c & 0xFF00) | ((c >> 16) & 0xFF); }
static void *fmt(void) { static void *f; if (!f) GdipStringFormatGetGenericTypographic(&f); return f; }
void *SelectObject(void *hdc, void *o) { void *old = font; font = o; return old; }
uint32_t SetBkColor(void *hdc, uint32_t c) { uint32_t o = bk; bk = c; return o; }
uint32_t SetTextColor(void *hdc, uint32_t c) { uint32_t o = fg; fg = c; return o; }
int SetBkMode(void *hdc, int m) { int o = mode; mode = m; return o; }
int GetTextExtentPoint32W(void *hdc, const uint16_t *s, int n, SIZE *sz) {
	RectF r = {0, 0, 100000, 1000}, box = {0}; float h = 0; int cp, l;
	if (n > 0) GdipMeasureString(hdc, s, n, font, &r, fmt(), &box, &cp, &l);
	/* Trailing spaces aren't measured by the typographic format: count a lone space as the width of "x". */
	if (n == 1 && s[0] == ' ') { uint16_t x = 'x'; GdipMeasureString(hdc, &x, 1, font, &r, fmt(), &box, &cp, &l); }
	GdipGetFontHeight(font, hdc, &h);
	sz->cx = (int)(box.Width + 0.5f); sz->cy = (int)(h + 0.5f); return 1;
}
int ExtTextOutW(void *hdc, int x, int y, unsigned flags, RECT *rc, const uint16_t *s, unsigned n, int *dx) {
	void *b;
	if ((flags & 2) && rc) { GdipCreateSolidFill(argb(bk), &b); GdipFillRectangleI(hdc, b, rc->left, rc->top, rc->right - rc->left, rc->bottom - rc->top); GdipDeleteBrush(b); }
	if (!s || !n) return 1;
	GdipCreateSolidFill(argb(fg), &b);
	float cx = x;
	for (unsigned i = 0; i < n; i++) {
		unsigned len = dx ? 1 : n;
		RectF r = {cx, y, 100000, 1000};
		GdipDrawString(hdc, s + i, len, font, &r, fmt(), b);
		if (!dx) break;
		cx += dx[i];
	}
	GdipDeleteBrush(b); return 1;
}
int CreateCaret(void *h, void *b, int w, int hh) { return 1; }
int SetCaretPos(int x, int y) { return 1; }
int ShowCaret(void *h) { return 1; }
int HideCaret(void *h) { return 1; }
int DestroyCaret(void) { return 1; }
