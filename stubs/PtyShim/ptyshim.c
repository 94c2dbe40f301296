/* Stands in for a serial line's modem lines (DTR/RTS/CTS/DSR/CD) on a pseudo-terminal.
 * Mono 6.8's SerialPort.Open sets DTR/RTS with TIOCMSET; a pty answers ENOTTY and Mono
 * throws "Inappropriate ioctl for device". Preloaded into the program, this ioctl answers the
 * modem-line requests a pty refuses as a real port with all lines low would; every other
 * request goes to the C library unchanged.
 *   gcc -shared -fPIC -o ptyshim.so ptyshim.c -ldl
 *   LD_PRELOAD=$PWD/ptyshim.so xvfb-run -a mono Servo.exe */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long req, ...)
{
    static int (*real)(int, unsigned long, void *);
    va_list ap;
    void *arg;
    int r;

    va_start(ap, req);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real)
        real = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    r = real(fd, req, arg);
    if (r == -1 && errno == ENOTTY &&
        (req == TIOCMGET || req == TIOCMSET || req == TIOCMBIS || req == TIOCMBIC)) {
        if (req == TIOCMGET)
            *(int *)arg = 0;
        errno = 0;
        return 0;
    }
    return r;
}
