/* Stand-in for a real serial port: an LD_PRELOAD library that lets Mono's SerialPort open one end
 * of a pseudo-terminal pair (made by socat) as if it were a COM port. A pty refuses some serial
 * settings (parity) and has no modem lines; here such refusals count as done:
 *  - tcsetattr failing with EINVAL succeeds, and the settings are remembered per descriptor;
 *  - tcgetattr returns the remembered settings of a descriptor;
 *  - ioctl TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC failing with ENOTTY succeed (TIOCMGET: no lines).
 * Build: gcc -shared -fPIC -o libptyshim.so ptyshim.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <string.h>
#include <sys/ioctl.h>
#include <termios.h>

#define MAX_FD 1024
static struct termios remembered[MAX_FD];
static char has_remembered[MAX_FD];

int tcsetattr(int fd, int actions, const struct termios *settings)
{
    static int (*real)(int, int, const struct termios *);
    if (!real) real = dlsym(RTLD_NEXT, "tcsetattr");
    int rc = real(fd, actions, settings);
    if (rc != 0 && errno == EINVAL && fd >= 0 && fd < MAX_FD) rc = 0;
    if (rc == 0 && fd >= 0 && fd < MAX_FD) {
        remembered[fd] = *settings;
        has_remembered[fd] = 1;
    }
    return rc;
}

int tcgetattr(int fd, struct termios *settings)
{
    static int (*real)(int, struct termios *);
    if (!real) real = dlsym(RTLD_NEXT, "tcgetattr");
    if (fd >= 0 && fd < MAX_FD && has_remembered[fd]) {
        *settings = remembered[fd];
        return 0;
    }
    return real(fd, settings);
}

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, void *);
    if (!real) real = dlsym(RTLD_NEXT, "ioctl");
    va_list args;
    va_start(args, request);
    void *argument = va_arg(args, void *);
    va_end(args);
    int rc = real(fd, request, argument);
    if (rc != 0 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET && argument) *(int *)argument = 0;
        rc = 0;
    }
    return rc;
}
