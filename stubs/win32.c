/* Stand-in for Windows' user32 and dwmapi (the OS can't be had here). An in-memory table of
   windows, the player window among them: rectangle, shown/hidden, and extended style, whose
   WS_EX_TOPMOST bit holds its z-order band (topmost, or pinned to the bottom).
   Only the functions the project declares. Mono maps user32.dll and dwmapi.dll to it (dllmap). */
#include <stdint.h>

typedef struct { int32_t left, top, right, bottom; } RECT;
typedef struct { RECT rect; int visible; int32_t exstyle; } WINDOW;

#define GWL_EXSTYLE (-20)
#define WS_EX_TOPMOST 0x8
#define SWP_NOSIZE 0x1
#define SWP_NOMOVE 0x2
#define SWP_NOZORDER 0x4
#define SWP_SHOWWINDOW 0x40
#define SWP_HIDEWINDOW 0x80
#define HWND_BOTTOM 1
#define HWND_TOPMOST (-1)
#define HWND_NOTOPMOST (-2)

/* Window 1 is the player window, shown at start as the engine opens it. */
static WINDOW windows[8] = { { { 0, 0, 300, 300 }, 1, 0 } };
static int window_count = 1;

static WINDOW *find(intptr_t hwnd) { return hwnd >= 1 && hwnd <= window_count ? &windows[hwnd - 1] : 0; }

intptr_t GetActiveWindow(void) { return 1; }

int GetWindowRect(intptr_t hwnd, RECT *rect)
{
    WINDOW *w = find(hwnd);
    if (!w) return 0;
    *rect = w->rect;
    return 1;
}

int SetWindowPos(intptr_t hwnd, intptr_t after, int x, int y, int cx, int cy, unsigned flags)
{
    WINDOW *w = find(hwnd);
    if (!w) return 0;
    if (!(flags & SWP_NOMOVE)) {
        w->rect.right += x - w->rect.left; w->rect.bottom += y - w->rect.top;
        w->rect.left = x; w->rect.top = y;
    }
    if (!(flags & SWP_NOSIZE)) { w->rect.right = w->rect.left + cx; w->rect.bottom = w->rect.top + cy; }
    if (!(flags & SWP_NOZORDER)) {
        if (after == HWND_TOPMOST) w->exstyle |= WS_EX_TOPMOST;
        if (after == HWND_NOTOPMOST || after == HWND_BOTTOM) w->exstyle &= ~WS_EX_TOPMOST;
    }
    if (flags & SWP_SHOWWINDOW) w->visible = 1;
    if (flags & SWP_HIDEWINDOW) w->visible = 0;
    return 1;
}

int ShowWindow(intptr_t hwnd, int command)
{
    WINDOW *w = find(hwnd);
    if (!w) return 0;
    int was = w->visible;
    w->visible = command != 0; /* SW_HIDE is 0 */
    return was;
}

int IsWindowVisible(intptr_t hwnd) { WINDOW *w = find(hwnd); return w && w->visible; }

int32_t GetWindowLong(intptr_t hwnd, int index)
{
    WINDOW *w = find(hwnd);
    return w && index == GWL_EXSTYLE ? w->exstyle : 0;
}

int32_t SetWindowLong(intptr_t hwnd, int index, int32_t value)
{
    WINDOW *w = find(hwnd);
    if (!w || index != GWL_EXSTYLE) return 0;
    int32_t was = w->exstyle;
    w->exstyle = value;
    return was;
}

/* Desktop composition is off here. */
int DwmIsCompositionEnabled(int *enabled) { *enabled = 0; return 0; }
