/* Stand-in for a serial port's modem lines (LD_PRELOAD): a pty refuses the modem-line ioctls
 * (TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC) that Mono's SerialPort makes; where the real call
 * fails, these answer as a port with CTS, DSR, CD, DTR and RTS up. Every other ioctl is passed on. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real) real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int rc = real(fd, request, arg);
    if (rc == 0) return 0;
    if (request == TIOCMGET) { *(int *)arg = TIOCM_CTS | TIOCM_DSR | TIOCM_CAR | TIOCM_DTR | TIOCM_RTS; return 0; }
    if (request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC) return 0;
    return rc;
}
