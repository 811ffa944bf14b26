/*
 * Stand-in for the handset: the native calls the program makes into coredll, phone.dll, sms.dll,
 * cellcore.dll and the PocketOutlook.dll wrapper, in one library (libhandset.so) that Mono's
 * dllmap entries point at. Its state is plain text in the folder named by HANDSET_DIR:
 *   handset.log   sounds played, programs started and numbers dialled, one a line
 *   calls.txt     the call log, oldest first: type,start,end,number,name (times UTC,
 *                 "YYYY-MM-DD hh:mm:ss", type Missed, Incoming or Outgoing)
 *   outbox.txt    each SMS sent: number,report|no report,text
 *   contacts.txt  one contact a line: first,last,mobile,home,business
 *   number.txt    the handset's own number;  provider.txt  the SIM's service provider
 * Strings cross as UTF-16, files are UTF-8.
 */
#include <errno.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

#define S_OK 0
#define S_FALSE 1
#define E_FAIL ((int32_t)0x80004005)
#define E_INVALIDARG ((int32_t)0x80070057)

static FILE *handset_file(const char *name, const char *mode)
{
    char path[4096];
    const char *dir = getenv("HANDSET_DIR");
    snprintf(path, sizeof path, "%s/%s", dir ? dir : ".", name);
    return fopen(path, mode);
}

/* Reads a whole text file into lines without their line ends; returns the count or -1. */
static int read_lines(const char *name, char ***lines)
{
    FILE *f = handset_file(name, "r");
    char buf[4096];
    int n = 0;
    *lines = NULL;
    if (!f)
        return -1;
    while (fgets(buf, sizeof buf, f)) {
        buf[strcspn(buf, "\r\n")] = 0;
        if (!buf[0])
            continue;
        *lines = realloc(*lines, (n + 1) * sizeof(char *));
        (*lines)[n++] = strdup(buf);
    }
    fclose(f);
    return n;
}

static void free_lines(char **lines, int n)
{
    while (n > 0)
        free(lines[--n]);
    free(lines);
}

/* The field'th comma-separated field of line, copied into out. */
static void field(const char *line, int index, char *out, size_t size)
{
    while (index-- > 0 && line)
        if ((line = strchr(line, ',')))
            line++;
    size_t len = line ? strcspn(line, ",") : 0;
    if (len >= size)
        len = size - 1;
    memcpy(out, line ? line : "", len);
    out[len] = 0;
}

/* UTF-8 to a NUL-terminated UTF-16 string, allocated with `extra` bytes in front of it. */
static uint16_t *widen(const char *s, size_t extra)
{
    const unsigned char *p = (const unsigned char *)s;
    char *block = malloc(extra + 2 * (strlen(s) + 1));
    uint16_t *w = (uint16_t *)(block + extra), *o = w;
    while (*p) {
        uint32_t c = *p++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        c &= more ? 0x3F >> more : 0x7F;
        while (more-- > 0 && (*p & 0xC0) == 0x80)
            c = (c << 6) | (*p++ & 0x3F);
        if (c > 0xFFFF) {
            c -= 0x10000;
            *o++ = 0xD800 | (c >> 10);
            c = 0xDC00 | (c & 0x3FF);
        }
        *o++ = c;
    }
    *o = 0;
    if (extra >= 4)
        *(uint32_t *)(block + extra - 4) = (uint32_t)(2 * (o - w));
    return w;
}

/* Writes n UTF-16 units (up to a NUL when n < 0) to f as UTF-8. */
static void narrow(const uint16_t *w, long n, FILE *f)
{
    for (long i = 0; n < 0 ? w[i] != 0 : i < n; i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && (n < 0 || i + 1 < n) && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
        if (c < 0x80)
            fputc(c, f);
        else if (c < 0x800)
            fprintf(f, "%c%c", 0xC0 | (c >> 6), 0x80 | (c & 0x3F));
        else if (c < 0x10000)
            fprintf(f, "%c%c%c", 0xE0 | (c >> 12), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
        else
            fprintf(f, "%c%c%c%c", 0xF0 | (c >> 18), 0x80 | ((c >> 12) & 0x3F), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
    }
}

static void note(const char *format, ...)
{
    FILE *f = handset_file("handset.log", "a");
    va_list args;
    if (!f)
        return;
    va_start(args, format);
    vfprintf(f, format, args);
    va_end(args);
    fputc('\n', f);
    fclose(f);
}

/* ---- coredll ---- */

int PlaySound(const char *sound, void *module, int flags)
{
    note("PlaySound %s", sound ? sound : "");
    return 1;
}

int CreateProcess(const char *image, const char *cmdLine, void *pa, void *ta, int inherit, int flags,
                  void *env, void *dir, unsigned char *startupInfo, void *processInfo)
{
    note("CreateProcess %s %s", image, cmdLine ? cmdLine : "");
    return 1;
}

int GetLastError(void) { return errno; }

int WaitForSingleObject(void *handle, int milliseconds) { return 0; }

void *LocalFree(void *memory)
{
    free(memory);
    return NULL;
}

#define IOCTL_HAL_GET_DEVICEID 0x01010054
#define PRESET_ID_BYTES 4
#define PLATFORM_ID_BYTES 6

/* DEVICE_ID: size, preset id offset and bytes, platform id offset and bytes, then the ids,
 * taken from this machine's id (or its host name). */
int KernelIoControl(int code, void *in, int inSize, unsigned char *out, int outSize, int *returned)
{
    uint32_t header[5] = {20 + PRESET_ID_BYTES + PLATFORM_ID_BYTES, 20, PRESET_ID_BYTES,
                          20 + PRESET_ID_BYTES, PLATFORM_ID_BYTES};
    char id[64] = "";
    FILE *f;
    if (code != IOCTL_HAL_GET_DEVICEID) {
        errno = 50;
        return 0;
    }
    if ((int)header[0] > outSize) {
        if (outSize >= 4)
            memcpy(out, header, 4);
        errno = 122;
        return 0;
    }
    if ((f = fopen("/etc/machine-id", "r"))) {
        if (!fgets(id, sizeof id, f))
            id[0] = 0;
        fclose(f);
    }
    if (strlen(id) < PRESET_ID_BYTES + PLATFORM_ID_BYTES)
        gethostname(id, sizeof id - 1);
    while (strlen(id) < PRESET_ID_BYTES + PLATFORM_ID_BYTES)
        strcat(id, "0");
    memcpy(out, header, sizeof header);
    memcpy(out + 20, id, PRESET_ID_BYTES + PLATFORM_ID_BYTES);
    *returned = header[0];
    return 1;
}

/* ---- phone.dll ---- */

typedef struct { uint32_t low, high; } filetime;

typedef struct {
    uint32_t cbSize;
    filetime start, end;
    int32_t iom;
    uint32_t flags;
    int32_t callerIdType;
    uint16_t *number, *name, *nameType, *note;
} calllogentry;

typedef struct { char **lines; int count, position; } calllog;

static const char *call_types[] = {"Missed", "Incoming", "Outgoing"};

static filetime to_filetime(const char *text)
{
    struct tm t = {0};
    filetime ft = {0, 0};
    if (sscanf(text, "%d-%d-%d %d:%d:%d", &t.tm_year, &t.tm_mon, &t.tm_mday, &t.tm_hour, &t.tm_min, &t.tm_sec) == 6) {
        t.tm_year -= 1900;
        t.tm_mon -= 1;
        uint64_t ticks = ((uint64_t)timegm(&t) + 11644473600ULL) * 10000000ULL;
        ft.low = (uint32_t)ticks;
        ft.high = (uint32_t)(ticks >> 32);
    }
    return ft;
}

intptr_t PhoneMakeCall(intptr_t *info)
{
    const uint16_t *number = (const uint16_t *)info[2];
    char now[32];
    time_t t = time(NULL);
    FILE *f = handset_file("calls.txt", "a");
    strftime(now, sizeof now, "%Y-%m-%d %H:%M:%S", gmtime(&t));
    if (f) {
        fprintf(f, "Outgoing,%s,%s,", now, now);
        narrow(number, -1, f);
        fputs(",\n", f);
        fclose(f);
    }
    f = handset_file("handset.log", "a");
    if (f) {
        fputs("PhoneMakeCall ", f);
        narrow(number, -1, f);
        fputc('\n', f);
        fclose(f);
    }
    return 0;
}

int32_t PhoneOpenCallLog(calllog **handle)
{
    calllog *log = calloc(1, sizeof *log);
    log->count = read_lines("calls.txt", &log->lines);
    if (log->count < 0) {
        free(log);
        return E_FAIL;
    }
    *handle = log;
    return S_OK;
}

#define CALLLOGSEEK_END 4

int32_t PhoneSeekCallLog(calllog *log, int seek, uint32_t record, uint32_t *position)
{
    log->position = seek == CALLLOGSEEK_END ? log->count - (int)record : (int)record;
    if (position)
        *position = log->position;
    return S_OK;
}

/* Entries come newest first: the last line of calls.txt is entry 0. */
int32_t PhoneGetCallLogEntry(calllog *log, calllogentry *entry)
{
    char text[1024];
    const char *line;
    int i;
    if (log->position < 0 || log->position >= log->count)
        return S_FALSE;
    line = log->lines[log->count - 1 - log->position++];
    memset(entry, 0, sizeof *entry);
    entry->cbSize = sizeof *entry;
    field(line, 0, text, sizeof text);
    for (i = 0; i < 3; i++)
        if (strcmp(text, call_types[i]) == 0)
            entry->iom = i;
    field(line, 1, text, sizeof text);
    entry->start = to_filetime(text);
    field(line, 2, text, sizeof text);
    entry->end = to_filetime(text);
    field(line, 3, text, sizeof text);
    entry->number = text[0] ? widen(text, 0) : NULL;
    field(line, 4, text, sizeof text);
    entry->name = text[0] ? widen(text, 0) : NULL;
    return S_OK;
}

int32_t PhoneCloseCallLog(calllog *log)
{
    free_lines(log->lines, log->count);
    free(log);
    return S_OK;
}

/* ---- sms.dll ---- */

static int sms_handle, sim_handle;

intptr_t SmsOpen(const char *protocol, intptr_t modes, void **handle, void *event)
{
    *handle = &sms_handle;
    return 0;
}

intptr_t SmsClose(void *handle) { return 0; }

#define TEXT_OPTION_STATUS_REPORT 2

intptr_t SmsSendMessage(void *handle, void *smsc, const unsigned char *destination, void *validity,
                        const unsigned char *data, intptr_t dataSize, const unsigned char *providerData,
                        intptr_t providerDataSize, int encoding, intptr_t options, void *messageId)
{
    const uint16_t *number = (const uint16_t *)(destination + 4);
    uint32_t textOptions;
    FILE *f;
    if (number[0] == 0)
        return E_INVALIDARG;
    if (!(f = handset_file("outbox.txt", "a")))
        return E_FAIL;
    memcpy(&textOptions, providerData, 4);
    narrow(number, -1, f);
    fputs(textOptions & TEXT_OPTION_STATUS_REPORT ? ",report," : ",no report,", f);
    narrow((const uint16_t *)data, dataSize / 2, f);
    fputc('\n', f);
    fclose(f);
    return 0;
}

/* An address: a 4-byte type (unknown), then the number in UTF-16. */
intptr_t SmsGetPhoneNumber(unsigned char *address)
{
    char **lines;
    int n = read_lines("number.txt", &lines);
    if (n <= 0)
        return E_FAIL;
    uint16_t *number = widen(lines[0], 0);
    memset(address, 0, 4);
    memcpy(address + 4, number, 2 * (strlen(lines[0]) + 1) > 512 ? 512 : 2 * (strlen(lines[0]) + 1));
    free(number);
    free_lines(lines, n);
    return 0;
}

/* ---- cellcore.dll ---- */

#define SIM_SERVICE_PROVIDER 0x6f46
#define SPN_BYTES 17

typedef struct { intptr_t cbSize, params, recordType, itemCount, size; } simrecordinfo;

intptr_t SimInitialize(intptr_t flags, void *callback, intptr_t param, void **sim)
{
    *sim = &sim_handle;
    return 0;
}

intptr_t SimDeinitialize(void *sim) { return 0; }

intptr_t SimGetRecordInfo(void *sim, intptr_t address, simrecordinfo *info)
{
    if (address != SIM_SERVICE_PROVIDER)
        return E_INVALIDARG;
    info->recordType = 1;
    info->itemCount = 1;
    info->size = SPN_BYTES;
    return 0;
}

/* The service provider record: a display byte, the name, 0xFF padding. */
intptr_t SimReadRecord(void *sim, intptr_t address, intptr_t type, intptr_t index, unsigned char *data,
                       intptr_t size, intptr_t *read)
{
    unsigned char record[SPN_BYTES];
    char **lines;
    int n = read_lines("provider.txt", &lines);
    if (address != SIM_SERVICE_PROVIDER || n <= 0)
        return E_FAIL;
    memset(record, 0xFF, sizeof record);
    record[0] = 1;
    memcpy(record + 1, lines[0], strlen(lines[0]) > SPN_BYTES - 1 ? SPN_BYTES - 1 : strlen(lines[0]));
    free_lines(lines, n);
    memcpy(data, record, size < SPN_BYTES ? size : SPN_BYTES);
    *read = size < SPN_BYTES ? size : SPN_BYTES;
    return 0;
}

/* ---- PocketOutlook.dll: the application, its contacts folder and items, each a handle ---- */

#define FOLDER_CONTACTS 10

typedef struct poom {
    struct poom *app;
    char **lines;
    int count;
    char *line;
} poom;

static poom *poom_new(poom *app, const char *line)
{
    poom *p = calloc(1, sizeof *p);
    p->app = app ? app : p;
    p->line = line ? strdup(line) : NULL;
    return p;
}

uint32_t PocketOutlook_IsFailure(int32_t result) { return result < 0; }

uint32_t PocketOutlook_ReleaseCOMPtr(poom *p)
{
    if (p->app == p)
        free_lines(p->lines, p->count);
    free(p->line);
    free(p);
    return 0;
}

void BSTR_SysFreeString(uint16_t *text)
{
    if (text)
        free((char *)text - 4);
}

int32_t PocketOutlook_CreateApplication(poom **app)
{
    *app = poom_new(NULL, NULL);
    return S_OK;
}

int32_t Application_Logoff(poom *app)
{
    free_lines(app->lines, app->count);
    app->lines = NULL;
    app->count = 0;
    return S_OK;
}

int32_t Application_Logon(poom *app, intptr_t window)
{
    Application_Logoff(app);
    app->count = read_lines("contacts.txt", &app->lines);
    if (app->count < 0)
        app->count = 0;
    return S_OK;
}

int32_t Application_GetDefaultFolder(poom *app, int folder, poom **result)
{
    if (folder != FOLDER_CONTACTS)
        return E_INVALIDARG;
    *result = poom_new(app, NULL);
    return S_OK;
}

int32_t Folder_get_Items(poom *folder, poom **items)
{
    *items = poom_new(folder->app, NULL);
    return S_OK;
}

int32_t Items_get_Count(poom *items, int32_t *count)
{
    *count = items->app->count;
    return S_OK;
}

/* Items are numbered from 1. */
int32_t Items_Item(poom *items, int32_t index, poom **contact)
{
    if (index < 1 || index > items->app->count)
        return E_INVALIDARG;
    *contact = poom_new(items->app, items->app->lines[index - 1]);
    return S_OK;
}

/* Property: 0 first name, 1 last name, 2 mobile, 3 home, 4 business number; a BSTR. */
int32_t Contact_get_Property(poom *contact, int32_t property, uint16_t **value)
{
    char text[1024];
    if (property < 0 || property > 4)
        return E_INVALIDARG;
    field(contact->line, property, text, sizeof text);
    *value = widen(text, 4);
    return S_OK;
}
