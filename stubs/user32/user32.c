/* Stand-in for Windows' user32.dll (the window manager), built for ScreensizeManager's three calls:
   it keeps one window's title and place, and prints each change. */
#include <stdio.h>
#include <string.h>
#include <stdint.h>

static char title[256];
static int left, top, width, height;

static void report(void)
{
    printf("user32: window '%s' at %d,%d", title, left, top);
    if (width * height != 0)
        printf(" size %dx%d", width, height);
    printf("\n");
    fflush(stdout);
}

/* FindWindow(className, windowName), ANSI strings: the one window, when the name is its title
   (the first name asked for becomes its title, as the player's window is created with it). */
void *FindWindow(const char *className, const char *windowName)
{
    (void)className;
    if (windowName == NULL)
        return NULL;
    if (title[0] == '\0')
        snprintf(title, sizeof title, "%s", windowName);
    return strcmp(title, windowName) == 0 ? (void *)1 : NULL;
}

/* SetWindowPos(hwnd, insertAfter, x, y, cx, cy, flags); flags 1 (SWP_NOSIZE) keeps the size. */
int SetWindowPos(void *hwnd, int insertAfter, int x, int y, int cx, int cy, int flags)
{
    (void)insertAfter;
    if (hwnd != (void *)1)
        return 0;
    left = x;
    top = y;
    if (!(flags & 1))
    {
        width = cx;
        height = cy;
    }
    report();
    return 1;
}

/* SetWindowText(hwnd, text), UTF-16 text (CharSet.Unicode). */
int SetWindowText(void *hwnd, const uint16_t *text)
{
    size_t i = 0;
    if (hwnd != (void *)1)
        return 0;
    for (; text[i] != 0 && i < sizeof title - 1; i++)
        title[i] = text[i] < 128 ? (char)text[i] : '?';
    title[i] = '\0';
    report();
    return 1;
}
