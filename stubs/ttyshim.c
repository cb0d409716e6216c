/* Stand-in for the serial hardware: an LD_PRELOAD shim that lets Mono's SerialPort
 * work on a pseudo-terminal. A pty has no modem lines, so the modem-line ioctls
 * (TIOCMGET, TIOCMSET, TIOCMBIS, TIOCMBIC) fail with ENOTTY/EINVAL and SerialPort.Open,
 * RtsEnable and DtrEnable throw. This shim calls the real ioctl first and, only when
 * such a request fails that way, answers it from a line state remembered per fd.
 * Build: gcc -shared -fPIC -o ttyshim.so stubs/ttyshim.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

#define MAXFD 4096

static int lines[MAXFD];      /* modem-line bits per fd */
static char known[MAXFD];     /* 1 once the fd has a remembered state */

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int r, *p, saved = errno;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    r = real_ioctl(fd, request, arg);
    if (r == 0 || (errno != ENOTTY && errno != EINVAL) || fd < 0 || fd >= MAXFD)
        return r;
    if (!arg || (request != TIOCMGET && request != TIOCMSET && request != TIOCMBIS && request != TIOCMBIC))
        return r;

    p = (int *)arg;
    if (!known[fd]) {
        lines[fd] = TIOCM_DTR | TIOCM_RTS;   /* a freshly opened port raises DTR and RTS */
        known[fd] = 1;
    }
    if (request == TIOCMGET)
        *p = lines[fd] | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
    else if (request == TIOCMSET)
        lines[fd] = *p & (TIOCM_DTR | TIOCM_RTS);
    else if (request == TIOCMBIS)
        lines[fd] |= *p & (TIOCM_DTR | TIOCM_RTS);
    else
        lines[fd] &= ~(*p & (TIOCM_DTR | TIOCM_RTS));
    errno = saved;
    return 0;
}
