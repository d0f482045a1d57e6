/*
 * STAND-IN, not the real thing: the Windows HID stack (setupapi, hid, kernel32) with one USB
 * magnetic-stripe card reader plugged in, for running SecureMagDemo under Mono where there is no
 * reader and no HID device. It exports just the Windows functions that Hid.cs imports, with Windows'
 * signatures, and plays the reader with the report layout written in Hid.cs:
 * - it lists one device, and opens only that path;
 * - each command frame written as feature reports is checked (STX/ETX or SI/SO, XOR over all bytes
 *   before it) and answered on the next feature reads, in the same framing: ACK for a good frame of a
 *   command it knows (with a version text for Read FW, 52 22), NAK otherwise; each answer is read once,
 *   and what is left unread when the device is closed is gone;
 * - each line of track text written to the named pipe that READER_SWIPE_PIPE names is a swipe, sent
 *   as one input report. Closing the handle ends a pending read.
 * Built into one library, reached as libkernel32.so, libhid.so and libsetupapi.so (see Makefile).
 */
#include <fcntl.h>
#include <poll.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

typedef int BOOL;
typedef uint32_t DWORD;
typedef void *HANDLE;
typedef struct { uint32_t Data1; uint16_t Data2, Data3; uint8_t Data4[8]; } GUID;
typedef struct { DWORD cbSize; GUID InterfaceClassGuid; DWORD Flags; uintptr_t Reserved; } SP_DEVICE_INTERFACE_DATA;
typedef struct { DWORD cbSize; char DevicePath[1]; } SP_DEVICE_INTERFACE_DETAIL_DATA_A;
typedef struct { uint16_t Usage, UsagePage, InputReportByteLength, OutputReportByteLength, FeatureReportByteLength, Rest[27]; } HIDP_CAPS;

#define INVALID_HANDLE_VALUE ((HANDLE)(intptr_t)-1)
#define HIDP_STATUS_SUCCESS 0x00110000
#define FEATURE_LENGTH 64
#define INPUT_LENGTH 256
#define HANDLES 16
#define ACK 0x06
#define NAK 0x15

static const GUID hid_guid = { 0x4d1e55b2, 0xf16f, 0x11cf, { 0x88, 0xcb, 0x00, 0x11, 0x11, 0x00, 0x00, 0x30 } };
static const char device_path[] = "\\\\?\\hid#vid_0acd&pid_3810#6&2b4f1a7c&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}";
static const char version[] = "STAND-IN READER V1.0";
/* Commands it knows: command byte, data byte, and the payload length (0: any from 3 on). */
static const unsigned char commands[][3] = {
    { 0x53, 0x18, 2 }, { 0x52, 0x22, 2 }, { 0x52, 0x1f, 2 }, { 0x53, 0x1a, 4 },
    { 0x53, 0x11, 4 }, { 0x53, 0x23, 4 }, { 0x53, 0x4e, 0 },
};

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static intptr_t opened[HANDLES], last_handle; /* handles open now, and the last one given out */
static unsigned char frame[2048], answers[4096];
static size_t frame_length, answers_length;

/* The slot of an open handle, or of a free one for h NULL; -1 if there is none. */
static int slot(HANDLE h)
{
    int i;
    for (i = 0; i < HANDLES; i++)
        if (opened[i] == (intptr_t)h)
            return i;
    return -1;
}

static int is_open(HANDLE h)
{
    int result;
    pthread_mutex_lock(&lock);
    result = h && slot(h) >= 0;
    pthread_mutex_unlock(&lock);
    return result;
}

static void answer(unsigned char start, unsigned char code, const char *text, unsigned char end)
{
    size_t first = answers_length, length = strlen(text), i;
    unsigned char xor = 0;
    if (answers_length + length + 4 > sizeof answers)
        return;
    answers[answers_length++] = start;
    answers[answers_length++] = code;
    memcpy(answers + answers_length, text, length);
    answers_length += length;
    answers[answers_length++] = end;
    for (i = first; i < answers_length; i++)
        xor ^= answers[i];
    answers[answers_length++] = xor;
}

static void take_frame(void)
{
    int si = frame_length >= 3 && frame[0] == 0x0f && frame[frame_length - 2] == 0x0e;
    int stx = frame_length >= 3 && frame[0] == 0x02 && frame[frame_length - 2] == 0x03;
    unsigned char xor = 0, *payload = frame + 1;
    size_t length = frame_length - 3, i;
    int known = 0;
    for (i = 0; i + 1 < frame_length; i++)
        xor ^= frame[i];
    if ((si || stx) && xor == frame[frame_length - 1] && length >= 2)
        for (i = 0; i < sizeof commands / sizeof commands[0]; i++)
            if (payload[0] == commands[i][0] && payload[1] == commands[i][1])
                known = commands[i][2] ? length == commands[i][2] : length >= 3;
    answer(si ? 0x0f : 0x02, known ? ACK : NAK, known && payload[0] == 0x52 && payload[1] == 0x22 ? version : "",
           si ? 0x0e : 0x03);
}

void HidD_GetHidGuid(GUID *guid)
{
    *guid = hid_guid;
}

HANDLE SetupDiGetClassDevsA(const GUID *guid, const char *enumerator, void *parent, DWORD flags)
{
    static int device_set;
    return &device_set;
}

BOOL SetupDiEnumDeviceInterfaces(HANDLE set, void *info, const GUID *guid, DWORD index, SP_DEVICE_INTERFACE_DATA *data)
{
    if (index != 0 || memcmp(guid, &hid_guid, sizeof hid_guid) != 0)
        return 0;
    data->InterfaceClassGuid = *guid;
    data->Flags = 1;
    return 1;
}

BOOL SetupDiGetDeviceInterfaceDetailA(HANDLE set, SP_DEVICE_INTERFACE_DATA *data,
                                      SP_DEVICE_INTERFACE_DETAIL_DATA_A *detail, DWORD size, DWORD *required, void *info)
{
    DWORD needed = sizeof(DWORD) + sizeof device_path;
    if (required)
        *required = needed;
    if (!detail || size < needed)
        return 0;
    strcpy(detail->DevicePath, device_path);
    return 1;
}

BOOL SetupDiDestroyDeviceInfoList(HANDLE set)
{
    return 1;
}

HANDLE CreateFileA(const char *name, DWORD access, DWORD share, void *security, DWORD disposition, DWORD flags, HANDLE template)
{
    HANDLE h = INVALID_HANDLE_VALUE;
    int i;
    if (strcmp(name, device_path) != 0)
        return h;
    pthread_mutex_lock(&lock);
    for (i = 0; i < HANDLES && !opened[i]; i++)
        ;
    if (i == HANDLES) /* a new session: what the last one left unread is gone */
        answers_length = frame_length = 0;
    i = slot(NULL);
    if (i >= 0)
        h = (HANDLE)(opened[i] = ++last_handle);
    pthread_mutex_unlock(&lock);
    return h;
}

BOOL CloseHandle(HANDLE h)
{
    int i;
    pthread_mutex_lock(&lock);
    i = h ? slot(h) : -1;
    if (i >= 0)
        opened[i] = 0;
    pthread_mutex_unlock(&lock);
    return i >= 0;
}

BOOL HidD_GetPreparsedData(HANDLE h, void **preparsed)
{
    *preparsed = (void *)device_path;
    return is_open(h);
}

BOOL HidD_FreePreparsedData(void *preparsed)
{
    return 1;
}

int32_t HidP_GetCaps(void *preparsed, HIDP_CAPS *caps)
{
    memset(caps, 0, sizeof *caps);
    caps->UsagePage = 0xff00;
    caps->InputReportByteLength = INPUT_LENGTH;
    caps->FeatureReportByteLength = FEATURE_LENGTH;
    return HIDP_STATUS_SUCCESS;
}

BOOL HidD_SetFeature(HANDLE h, unsigned char *report, DWORD length)
{
    size_t count;
    if (!is_open(h) || length != FEATURE_LENGTH || report[1] > length - 2)
        return 0;
    pthread_mutex_lock(&lock);
    count = report[1];
    if (frame_length + count <= sizeof frame) {
        memcpy(frame + frame_length, report + 2, count);
        frame_length += count;
    }
    if (count < length - 2) {
        take_frame();
        frame_length = 0;
    }
    pthread_mutex_unlock(&lock);
    return 1;
}

BOOL HidD_GetFeature(HANDLE h, unsigned char *report, DWORD length)
{
    size_t count;
    if (!is_open(h) || length != FEATURE_LENGTH)
        return 0;
    pthread_mutex_lock(&lock);
    count = answers_length < length - 2 ? answers_length : length - 2;
    memset(report, 0, length);
    report[1] = count;
    memcpy(report + 2, answers, count);
    memmove(answers, answers + count, answers_length - count);
    answers_length -= count;
    pthread_mutex_unlock(&lock);
    return 1;
}

/* Waits for a line on the swipe pipe and hands it on as one input report, while the handle is open. */
BOOL ReadFile(HANDLE h, unsigned char *report, DWORD length, DWORD *bytes_read, void *overlapped)
{
    static int pipe_fd = -1;
    static char line[INPUT_LENGTH];
    static size_t line_length;
    const char *path = getenv("READER_SWIPE_PIPE");
    BOOL done = 0;
    if (length != INPUT_LENGTH)
        return 0;
    pthread_mutex_lock(&lock);
    if (pipe_fd < 0 && path) {
        mkfifo(path, 0666);
        /* Opened for writing too, so that the pipe never reports its writers gone. */
        pipe_fd = open(path, O_RDWR | O_NONBLOCK);
    }
    pthread_mutex_unlock(&lock);
    while (!done && is_open(h)) {
        struct pollfd wait = { pipe_fd, POLLIN, 0 };
        int ready = poll(&wait, 1, 100) > 0;
        char *end;
        pthread_mutex_lock(&lock);
        if (ready && line_length < sizeof line) {
            ssize_t got = read(pipe_fd, line + line_length, sizeof line - line_length);
            line_length += got > 0 ? got : 0;
        }
        end = memchr(line, '\n', line_length);
        if (!end && line_length == sizeof line)
            end = line + line_length - 1;
        if (end && slot(h) >= 0) {
            size_t text = end - line < length - 6 ? end - line : length - 6;
            memset(report, 0, length);
            report[1] = 4 + text;
            report[2] = 0x09;
            memcpy(report + 6, line, text);
            line_length -= end + 1 - line;
            memmove(line, end + 1, line_length);
            *bytes_read = length;
            done = 1;
        }
        pthread_mutex_unlock(&lock);
    }
    return done;
}
