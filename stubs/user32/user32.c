/* Stand-in for Windows' User32.dll GetLastInputInfo, which quarovel's idle timer (Forms/Main.cs,
 * GetIdleTime) P/Invokes. On Linux it reads the X display's idle time (XScreenSaverQueryInfo, from
 * libXss) and reports the last input as "now minus idle" on the clock Mono's Environment.TickCount
 * counts (milliseconds since boot, cut to 32 bits), so TickCount - dwTime is the idle time.
 * Built by quarovel.csproj (gcc, -lXss -lX11) into the output folder as libuser32.so; Mono finds it
 * through the dllmap in quarovel.exe.config. LockWorkStation, declared but unused, is left out. */
#include <time.h>
#include <X11/Xlib.h>
#include <X11/extensions/scrnsaver.h>

typedef struct { unsigned int cbSize; unsigned int dwTime; } LASTINPUTINFO;

/* The coarse monotonic clock never runs ahead of the one TickCount reads, so TickCount - dwTime
 * never goes below the idle time (a negative difference would wrap to 49 days of idling). */
static unsigned int tick_count(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC_COARSE, &ts);
    return (unsigned int)((unsigned long long)ts.tv_sec * 1000 + ts.tv_nsec / 1000000);
}

/* Returns nonzero on success. Without a display the last input is "now" (no idle time) and 0 is
 * returned, so a missing X server never looks like a user gone for hours. */
int GetLastInputInfo(LASTINPUTINFO *info)
{
    static Display *display;
    static XScreenSaverInfo *saver;
    int event_base, error_base;
    unsigned long idle = 0;
    int ok = 0;

    if (info == 0 || info->cbSize != sizeof(LASTINPUTINFO))
        return 0;
    if (display == 0)
        display = XOpenDisplay(0);
    if (display != 0 && XScreenSaverQueryExtension(display, &event_base, &error_base)) {
        if (saver == 0)
            saver = XScreenSaverAllocInfo();
        if (saver != 0 && XScreenSaverQueryInfo(display, DefaultRootWindow(display), saver)) {
            idle = saver->idle;
            ok = 1;
        }
    }
    info->dwTime = tick_count() - (unsigned int)idle;
    return ok;
}
