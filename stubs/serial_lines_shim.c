/*
 * A shim for Mono's serial lines (LD_PRELOAD library).
 *
 * Mono's SerialPort.Open sets the modem lines (DTR/RTS) with TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC
 * ioctls, which a pseudo-terminal refuses ("Inappropriate ioctl for device"), so the port cannot
 * be opened on the receiver stand-in's pty. This library answers those four requests on a pty as
 * a serial adapter would: success, and no lines set. It does the same when the real ioctl fails
 * with ENOTTY or EINVAL for them. Every other ioctl goes to the real one.
 *
 * Built by Receiver.csproj:  gcc -shared -fPIC -O2 -o libserialshim.so serial_lines_shim.c -ldl
 * Used as:                   LD_PRELOAD=/abs/path/libserialshim.so mono ...
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>
#include <termios.h>

typedef int (*ioctl_function)(int, unsigned long, ...);

static ioctl_function real_ioctl;

static int is_modem_line_request(unsigned long request)
{
    return request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC;
}

/* Unix 98 pty slaves (/dev/pts/N) have majors 136 to 143; the master (/dev/ptmx) is 5:2. */
static int is_pseudo_terminal(int fd)
{
    struct stat st;
    if (fstat(fd, &st) != 0 || !S_ISCHR(st.st_mode))
    {
        return 0;
    }
    unsigned int mj = major(st.st_rdev);
    return (mj >= 136 && mj <= 143) || (mj == 5 && minor(st.st_rdev) == 2);
}

static int answer_modem_line_request(unsigned long request, void *arg)
{
    if (request == TIOCMGET && arg != 0)
    {
        *(int *)arg = 0;
    }
    return 0;
}

int ioctl(int fd, unsigned long request, ...)
{
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);

    if (real_ioctl == 0)
    {
        real_ioctl = (ioctl_function)dlsym(RTLD_NEXT, "ioctl");
        if (real_ioctl == 0)
        {
            errno = ENOSYS;
            return -1;
        }
    }

    if (!is_modem_line_request(request))
    {
        return real_ioctl(fd, request, arg);
    }

    if (is_pseudo_terminal(fd))
    {
        return answer_modem_line_request(request, arg);
    }

    int saved_errno = errno;
    int result = real_ioctl(fd, request, arg);
    if (result == -1 && (errno == ENOTTY || errno == EINVAL))
    {
        errno = saved_errno;
        return answer_modem_line_request(request, arg);
    }
    return result;
}
