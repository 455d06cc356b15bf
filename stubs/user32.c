/* Stand-in for Windows' user32.dll, for Mono on Linux only: the two calls that
 * ComboBoxMultiStyle makes. Under Mono's X11 Windows Forms a window handle is an
 * X window, and Graphics.FromHdc takes a libgdiplus graphics as its HDC. */
typedef struct _XDisplay Display;
extern Display *XOpenDisplay(const char *name);
extern int XFlush(Display *display);
extern int GdipCreateFromXDrawable_linux(unsigned long drawable, Display *display, void **graphics);
extern int GdipDeleteGraphics(void *graphics);

static Display *display;

void *GetWindowDC(void *hwnd)
{
    void *graphics = 0;
    if (!display)
        display = XOpenDisplay(0);
    GdipCreateFromXDrawable_linux((unsigned long)hwnd, display, &graphics);
    return graphics;
}

int ReleaseDC(void *hwnd, void *hdc)
{
    GdipDeleteGraphics(hdc);
    XFlush(display);
    return 1;
}
