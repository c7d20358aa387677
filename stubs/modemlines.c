/*
 * Stand-in modem lines for the pseudo-terminal of the stand-in device (irdevice.py): a plain
 * helper for running the program against that stand-in, not part of the program and not needed
 * with a real serial port.
 *
 * Linux pseudo-terminals refuse the modem-line ioctls (TIOCMGET, TIOCMSET, TIOCMBIS, TIOCMBIC)
 * that Mono's SerialPort.Open issues, with ENOTTY ("Inappropriate ioctl for device"). Loaded
 * with LD_PRELOAD, this wraps ioctl: those four requests go to the real ioctl first, and only
 * when it fails with ENOTTY do they succeed instead (TIOCMGET then reports DSR, CTS and CD).
 * Every other call passes through unchanged.
 *
 * Build: gcc -shared -fPIC -o modemlines.so modemlines.c -ldl
 * Use:   LD_PRELOAD=/path/to/modemlines.so mono Program.exe
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <stddef.h>
#include <sys/ioctl.h>

typedef int (*ioctl_function)(int, unsigned long, ...);

int ioctl(int fd, unsigned long request, ...)
{
    static ioctl_function real_ioctl;
    va_list args;
    void *argument;
    int saved_errno = errno;
    int result;

    va_start(args, request);
    argument = va_arg(args, void *);
    va_end(args);

    if (real_ioctl == NULL)
        real_ioctl = (ioctl_function)dlsym(RTLD_NEXT, "ioctl");

    result = real_ioctl(fd, request, argument);

    if (result == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET && argument != NULL)
            *(int *)argument = TIOCM_DSR | TIOCM_CTS | TIOCM_CD;
        errno = saved_errno;
        return 0;
    }

    return result;
}
