/* Stand-in for a real serial port: an LD_PRELOAD library that lets Mono's SerialPort open one end
 * of a pseudo-terminal pair (made by socat) as if it were a COM port. A pty refuses some serial
 * settings (parity) and has no modem lines; here such refusals count as done:
 *  - tcsetattr failing with EINVAL succeeds, and the settings are remembered per descriptor;
 *  - tcgetattr returns the remembered settings of a descriptor;
 *  - ioctl TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC failing with ENOTTY succeed (TIOCMGET: no lines).
 * A port is listed as a machine lists its serial ports: each pty link COM<n> of the current folder
 * (made by run-device.sh) shows in /dev as ttyS-COM<n> (Mono's SerialPort.GetPortNames lists
 * /dev/ttyS*, ttyUSB*, ttyACM*), and /dev/ttyS-COM<n> opens and stats as that link.
 * Build: gcc -shared -fPIC -o libptyshim.so ptyshim.c -ldl */
#define _GNU_SOURCE
#include <dirent.h>
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <stdarg.h>
#include <stdio.h>
#include <string.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <termios.h>

#define PORT_PREFIX "/dev/ttyS-"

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

/* The pty links COM<n> of the current folder, read when /dev is opened; served after /dev's own entries. */
static DIR *dev_dir;
static char ports[16][32];
static int port_count, port_next;
static struct dirent port_entry;

static int is_port_link(const char *name)
{
    static int (*real_stat)(const char *, struct stat *);
    if (!real_stat) real_stat = dlsym(RTLD_NEXT, "stat");
    struct stat st;
    if (strncmp(name, "COM", 3) != 0 || name[3] == 0 || strspn(name + 3, "0123456789") != strlen(name + 3)) return 0;
    return real_stat(name, &st) == 0 && S_ISCHR(st.st_mode);
}

DIR *opendir(const char *name)
{
    static DIR *(*real)(const char *);
    static struct dirent *(*real_readdir)(DIR *);
    if (!real) real = dlsym(RTLD_NEXT, "opendir");
    if (!real_readdir) real_readdir = dlsym(RTLD_NEXT, "readdir");
    DIR *d = real(name);
    if (d && (strcmp(name, "/dev") == 0 || strcmp(name, "/dev/") == 0)) {
        DIR *here = real(".");
        struct dirent *e;
        port_count = port_next = 0;
        while (here && (e = real_readdir(here)) && port_count < 16)
            if (is_port_link(e->d_name)) snprintf(ports[port_count++], sizeof ports[0], "%s", e->d_name);
        if (here) closedir(here);
        dev_dir = d;
    }
    return d;
}

/* After /dev's own entries: its next port entry, 0 when none is left. */
static int next_port(DIR *d, struct dirent *out)
{
    if (d != dev_dir || port_next >= port_count) {
        if (d == dev_dir) dev_dir = NULL;
        return 0;
    }
    memset(out, 0, sizeof *out);
    out->d_type = DT_CHR;
    snprintf(out->d_name, sizeof out->d_name, "%s%s", PORT_PREFIX + 5, ports[port_next++]);
    return 1;
}

struct dirent *readdir(DIR *d)
{
    static struct dirent *(*real)(DIR *);
    if (!real) real = dlsym(RTLD_NEXT, "readdir");
    struct dirent *e = real(d);
    return e || !next_port(d, &port_entry) ? e : &port_entry;
}

int readdir_r(DIR *d, struct dirent *entry, struct dirent **result)
{
    static int (*real)(DIR *, struct dirent *, struct dirent **);
    if (!real) real = dlsym(RTLD_NEXT, "readdir_r");
    int rc = real(d, entry, result);
    if (rc == 0 && *result == NULL && next_port(d, entry)) *result = entry;
    return rc;
}

/* /dev/ttyS-COM<n> is the link COM<n> of the current folder; other paths stay. */
static const char *port_path(const char *path)
{
    return path && strncmp(path, PORT_PREFIX, strlen(PORT_PREFIX)) == 0 && is_port_link(path + strlen(PORT_PREFIX)) ? path + strlen(PORT_PREFIX) : path;
}

int open(const char *path, int flags, ...)
{
    static int (*real)(const char *, int, ...);
    if (!real) real = dlsym(RTLD_NEXT, "open");
    va_list args;
    va_start(args, flags);
    mode_t mode = (flags & (O_CREAT | O_TMPFILE)) ? va_arg(args, mode_t) : 0;
    va_end(args);
    return real(port_path(path), flags, mode);
}

int stat(const char *path, struct stat *buf)
{
    static int (*real)(const char *, struct stat *);
    if (!real) real = dlsym(RTLD_NEXT, "stat");
    return real(port_path(path), buf);
}

int lstat(const char *path, struct stat *buf)
{
    static int (*real)(const char *, struct stat *);
    if (!real) real = dlsym(RTLD_NEXT, "lstat");
    const char *mapped = port_path(path);
    /* The port is a device file in /dev, not the link it stands for. */
    if (mapped != path) return stat(mapped, buf);
    return real(path, buf);
}
