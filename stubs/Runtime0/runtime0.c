/* STAND-IN (native library): the vendor's Runtime0 library that TunDevice calls to create a TAP
 * device, give it an IPv4 address and bring it up. Build: gcc -shared -fPIC -o libRuntime0.dll.so
 * runtime0.c (the name .NET probes for DllImport("Runtime0.dll") on Linux). Needs /dev/net/tun and
 * CAP_NET_ADMIN. Each call returns the failure's errno through *error. */
#include <arpa/inet.h>
#include <errno.h>
#include <fcntl.h>
#include <linux/if.h>
#include <linux/if_tun.h>
#include <string.h>
#include <sys/ioctl.h>
#include <sys/socket.h>
#include <unistd.h>

static void set_name(struct ifreq *ifr, const char *name)
{
    memset(ifr, 0, sizeof(*ifr));
    strncpy(ifr->ifr_name, name, IFNAMSIZ - 1);
}

/* Opens /dev/net/tun and attaches it to the named device (flags e.g. IFF_TAP | IFF_NO_PI). */
int tun_alloc(const char *name, short flags, int *error)
{
    struct ifreq ifr;
    int fd = open("/dev/net/tun", O_RDWR);
    if (fd < 0) { *error = errno; return -1; }
    set_name(&ifr, name);
    ifr.ifr_flags = flags;
    if (ioctl(fd, TUNSETIFF, &ifr) < 0) { *error = errno; close(fd); return -1; }
    return fd;
}

static int set_addr(int sock, const char *name, unsigned long request, const char *text, int *error)
{
    struct ifreq ifr;
    struct sockaddr_in *sin = (struct sockaddr_in *)&ifr.ifr_addr;
    set_name(&ifr, name);
    sin->sin_family = AF_INET;
    if (inet_pton(AF_INET, text, &sin->sin_addr) != 1) { *error = EINVAL; return 0; }
    if (ioctl(sock, request, &ifr) < 0) { *error = errno; return 0; }
    return 1;
}

int setIpv4(const char *name, const char *address, const char *netmask, int *error)
{
    int sock = socket(AF_INET, SOCK_DGRAM, 0), ok;
    if (sock < 0) { *error = errno; return 0; }
    ok = set_addr(sock, name, SIOCSIFADDR, address, error) && set_addr(sock, name, SIOCSIFNETMASK, netmask, error);
    close(sock);
    return ok;
}

int up(const char *name, int *error)
{
    struct ifreq ifr;
    int sock = socket(AF_INET, SOCK_DGRAM, 0), ok = 0;
    if (sock < 0) { *error = errno; return 0; }
    set_name(&ifr, name);
    if (ioctl(sock, SIOCGIFFLAGS, &ifr) < 0) *error = errno;
    else
    {
        ifr.ifr_flags |= IFF_UP | IFF_RUNNING;
        if (ioctl(sock, SIOCSIFFLAGS, &ifr) < 0) *error = errno; else ok = 1;
    }
    close(sock);
    return ok;
}
