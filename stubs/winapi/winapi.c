/* Stand-in for the Windows DLLs that the program's port classes call (winspool.drv, hid.dll,
 * setupapi.dll, kernel32.dll file calls, winmm PlaySound). One library, laid under each DLL's
 * name in a folder on LD_LIBRARY_PATH. Only the functions the program calls, with their Windows
 * signatures. A printer driver handle, an LPTn file handle and the one stand-in USB printer
 * (vendor 0xA43, product 0x201, serial 12345) each open a TCP connection to the stand-in printer
 * (127.0.0.1, port TP_PRINTER_PORT or 9100). PlaySound records the sound's name in the file
 * TP_SOUND_LOG (sounds.log by default) and plays nothing. */
#include <arpa/inet.h>
#include <errno.h>
#include <netinet/in.h>
#include <poll.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

typedef int BOOL;
typedef uint32_t DWORD;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;

enum kind { FREE, PRINTER, LPT, HID, DEVINFO };
static struct { enum kind kind; int fd; int doc; char name[128]; } objs[64];
#define HANDLE_BASE 0x100
#define INVALID_HANDLE ((void *)(intptr_t)-1)
static const GUID hid_guid = { 0x4d1e55b2, 0xf16f, 0x11cf, { 0x88, 0xcb, 0x00, 0x11, 0x11, 0x00, 0x00, 0x30 } };
static const char hid_path[] = "\\\\?\\hid#vid_0a43&pid_0201#stub#{4d1e55b2-f16f-11cf-88cb-001111000030}";

static int connect_printer(void)
{
    const char *p = getenv("TP_PRINTER_PORT");
    struct sockaddr_in a = { .sin_family = AF_INET, .sin_port = htons((unsigned short)(p ? atoi(p) : 9100)) };
    int fd = socket(AF_INET, SOCK_STREAM, 0);
    a.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    if (fd >= 0 && connect(fd, (struct sockaddr *)&a, sizeof a) == 0) return fd;
    if (fd >= 0) close(fd);
    return -1;
}

static void *new_handle(enum kind k, int fd)
{
    for (int i = 0; i < 64; i++)
        if (objs[i].kind == FREE) {
            objs[i].kind = k; objs[i].fd = fd; objs[i].doc = 0; objs[i].name[0] = 0;
            return (void *)(intptr_t)(HANDLE_BASE + i);
        }
    return NULL;
}

static int slot(void *h, enum kind k)
{
    intptr_t i = (intptr_t)h - HANDLE_BASE;
    return (i >= 0 && i < 64 && objs[i].kind == k) ? (int)i : -1;
}

static int any_slot(void *h)
{
    intptr_t i = (intptr_t)h - HANDLE_BASE;
    return (i >= 0 && i < 64 && objs[i].kind != FREE) ? (int)i : -1;
}

static BOOL send_all(int fd, const void *b, size_t n)
{
    while (n > 0) {
        ssize_t w = send(fd, b, n, MSG_NOSIGNAL);
        if (w <= 0) return 0;
        b = (const char *)b + w; n -= (size_t)w;
    }
    return 1;
}

/* What the printer has sent, waiting at most wait_ms for the first byte. */
static int receive(int fd, void *b, size_t n, int wait_ms)
{
    struct pollfd p = { .fd = fd, .events = POLLIN };
    if (poll(&p, 1, wait_ms) <= 0) return 0;
    ssize_t r = recv(fd, b, n, MSG_DONTWAIT);
    return r > 0 ? (int)r : 0;
}

static void close_slot(int i)
{
    if (objs[i].fd >= 0) close(objs[i].fd);
    objs[i].kind = FREE;
}

/* ---- winspool.drv ---- */
/* Handles opened on the same printer share one connection, so one can read what the printer
 * answers to what the other wrote. */
BOOL OpenPrinterA(const char *name, void **h, void *defaults)
{
    int fd = -1, i;
    if (!name) return 0;
    for (i = 0; i < 64 && fd < 0; i++)
        if (objs[i].kind == PRINTER && !strncmp(objs[i].name, name, sizeof objs[i].name - 1)) fd = dup(objs[i].fd);
    if (fd < 0) fd = connect_printer();
    *h = fd < 0 ? NULL : new_handle(PRINTER, fd);
    if (*h) strncpy(objs[(intptr_t)*h - HANDLE_BASE].name, name, sizeof objs[0].name - 1);
    return *h != NULL;
}
BOOL ClosePrinter(void *h) { int i = slot(h, PRINTER); if (i < 0) return 0; close_slot(i); return 1; }
DWORD StartDocPrinterA(void *h, DWORD level, void *docinfo)
{
    int i = slot(h, PRINTER);
    if (i < 0 || objs[i].doc) return 0;
    objs[i].doc = 1;
    return 1;
}
BOOL EndDocPrinter(void *h) { int i = slot(h, PRINTER); if (i < 0 || !objs[i].doc) return 0; objs[i].doc = 0; return 1; }
BOOL StartPagePrinter(void *h) { int i = slot(h, PRINTER); return i >= 0 && objs[i].doc; }
BOOL EndPagePrinter(void *h) { int i = slot(h, PRINTER); return i >= 0 && objs[i].doc; }
BOOL WritePrinter(void *h, const void *buf, DWORD n, DWORD *written)
{
    int i = slot(h, PRINTER);
    *written = 0;
    if (i < 0 || !objs[i].doc || !send_all(objs[i].fd, buf, n)) return 0;
    *written = n;
    return 1;
}
BOOL ReadPrinter(void *h, void *buf, DWORD n, DWORD *read)
{
    int i = slot(h, PRINTER);
    *read = 0;
    if (i < 0) return 0;
    *read = (DWORD)receive(objs[i].fd, buf, n, 0);
    return 1;
}
/* Level 6 (PRINTER_INFO_6) only: the status word, 0 while the stand-in printer is reachable. */
BOOL GetPrinterA(void *h, DWORD level, unsigned char *buf, DWORD size, DWORD *needed)
{
    int i = slot(h, PRINTER);
    *needed = 4;
    if (i < 0 || level != 6 || size < 4) return 0;
    int fd = connect_printer();
    DWORD status = fd < 0 ? 0x80 : 0;
    if (fd >= 0) close(fd);
    memcpy(buf, &status, 4);
    return 1;
}

/* ---- setupapi.dll: one HID device interface, the stand-in USB printer ---- */
void *SetupDiGetClassDevs(const GUID *guid, const char *enumerator, void *parent, DWORD flags)
{
    void *h = new_handle(DEVINFO, -1);
    return h ? h : INVALID_HANDLE;
}
BOOL SetupDiEnumDeviceInterfaces(void *set, void *info, const GUID *guid, DWORD index, unsigned char *data)
{
    if (slot(set, DEVINFO) < 0 || index > 0 || memcmp(guid, &hid_guid, sizeof hid_guid)) return 0;
    memcpy(data + 4, &hid_guid, sizeof hid_guid); /* SP_DEVICE_INTERFACE_DATA.InterfaceClassGuid */
    return 1;
}
BOOL SetupDiGetDeviceInterfaceDetailA(void *set, void *data, unsigned char *detail, DWORD size, DWORD *required, void *info)
{
    DWORD need = 4 + sizeof hid_path;
    if (required) *required = need;
    if (slot(set, DEVINFO) < 0 || !detail || size < need) return 0;
    memcpy(detail + 4, hid_path, sizeof hid_path);
    return 1;
}
BOOL SetupDiDestroyDeviceInfoList(void *set) { int i = slot(set, DEVINFO); if (i < 0) return 0; close_slot(i); return 1; }

/* ---- hid.dll ---- */
typedef struct { DWORD Size; uint16_t VendorID, ProductID, VersionNumber; } HIDD_ATTRIBUTES;
typedef struct { uint16_t Usage, UsagePage, InputReportByteLength, OutputReportByteLength, FeatureReportByteLength, Rest[27]; } HIDP_CAPS;
#define REPORT 65
static char preparsed;

void HidD_GetHidGuid(GUID *g) { *g = hid_guid; }
BOOL HidD_GetAttributes(void *h, HIDD_ATTRIBUTES *a)
{
    if (slot(h, HID) < 0) return 0;
    a->VendorID = 0xA43; a->ProductID = 0x201; a->VersionNumber = 1;
    return 1;
}
BOOL HidD_GetSerialNumberString(void *h, void *buf, DWORD len)
{
    const char *sn = "12345";
    uint16_t *w = buf;
    if (slot(h, HID) < 0 || len < 2 * (strlen(sn) + 1)) return 0;
    for (size_t i = 0; i <= strlen(sn); i++) w[i] = (uint16_t)sn[i];
    return 1;
}
BOOL HidD_GetPreparsedData(void *h, void **p) { if (slot(h, HID) < 0) return 0; *p = &preparsed; return 1; }
BOOL HidD_FreePreparsedData(void *p) { return p == &preparsed; }
int HidP_GetCaps(void *p, HIDP_CAPS *c)
{
    if (p != &preparsed) return (int)0xC0110001; /* HIDP_STATUS_INVALID_PREPARSED_DATA */
    memset(c, 0, sizeof *c);
    c->InputReportByteLength = c->OutputReportByteLength = REPORT;
    c->FeatureReportByteLength = 2;
    return 0x00110000; /* HIDP_STATUS_SUCCESS */
}
/* Input report: id 0, the count of data bytes, then what the printer sent. */
BOOL HidD_GetInputReport(void *h, unsigned char *buf, DWORD len)
{
    int i = slot(h, HID);
    if (i < 0 || len < 3) return 0;
    memset(buf, 0, len);
    buf[1] = (unsigned char)receive(objs[i].fd, buf + 2, len - 2 > 255 ? 255 : len - 2, 0);
    return 1;
}
/* Feature report: id 0 and the status byte, from the printer's answer to a status request:
 * X-On gives 24 (ready), Out of Tickets 32, any other answer 16 (error). */
BOOL HidD_GetFeature(void *h, unsigned char *buf, DWORD len)
{
    int i = slot(h, HID);
    unsigned char c;
    if (i < 0 || len < 2 || !send_all(objs[i].fd, "<S1>", 4)) return 0;
    for (int tries = 0; tries < 10; tries++) {
        if (!receive(objs[i].fd, &c, 1, 100)) continue;
        if (c == 0x06) continue; /* a ticket's ACK is not a status */
        buf[0] = 0;
        buf[1] = c == 0x11 ? 24 : c == 0x10 ? 32 : 16;
        return 1;
    }
    return 0;
}

/* ---- kernel32.dll: LPT1-LPT4 and the stand-in USB printer's device path ---- */
void *CreateFileA(const char *name, DWORD access, DWORD share, void *sa, DWORD disposition, DWORD flags, void *tmpl)
{
    enum kind k = !strcasecmp(name, "LPT1") || !strcasecmp(name, "LPT2") || !strcasecmp(name, "LPT3") ||
                  !strcasecmp(name, "LPT4") ? LPT : !strcmp(name, hid_path) ? HID : FREE;
    int fd = k == FREE ? -1 : connect_printer();
    void *h = fd < 0 ? NULL : new_handle(k, fd);
    if (!h) { if (fd >= 0) close(fd); errno = ENOENT; return INVALID_HANDLE; }
    return h;
}
BOOL WriteFile(void *h, const unsigned char *buf, DWORD n, DWORD *written, void *overlapped)
{
    int i = any_slot(h);
    *written = 0;
    if (i < 0) return 0;
    if (objs[i].kind == HID) { /* output report: id 0, count, data */
        if (n < 2 || buf[1] > n - 2 || !send_all(objs[i].fd, buf + 2, buf[1])) return 0;
    } else if (objs[i].kind != LPT || !send_all(objs[i].fd, buf, n)) return 0;
    *written = n;
    return 1;
}
BOOL ReadFile(void *h, void *buf, DWORD n, DWORD *read, void *overlapped)
{
    int i = slot(h, LPT);
    *read = 0;
    if (i < 0) return 0;
    *read = (DWORD)receive(objs[i].fd, buf, n, 0);
    return 1;
}
BOOL CloseHandle(void *h) { int i = any_slot(h); if (i < 0) return 0; close_slot(i); return 1; }

/* ---- winmm.dll ---- */
BOOL PlaySound(const uint16_t *name, void *module, DWORD flags)
{
    const char *log = getenv("TP_SOUND_LOG");
    FILE *f = fopen(log ? log : "sounds.log", "a");
    if (!f) return 0;
    for (; name && *name; name++) fputc(*name < 128 ? *name : '?', f);
    fputc('\n', f);
    fclose(f);
    return 1;
}
