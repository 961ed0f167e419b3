/* Stand-in for the imager's native API (ITCIMAGER_*), which this machine lacks: a device with no
 * sensor. It keeps what it is told (attributes by id, configuration by group/field id, button
 * actions) and reads it back; a snapshot writes a blank (white) 8-bit BMP of the viewfinder
 * rectangle's size (640x480 when none is set) as "<location>\<template with its zeros replaced by
 * the sequence number>" and posts SNAPSHOT_CAPTURE with that file name; video frames and
 * GetImageBufferEx are blank images of the same size; ending a signature capture
 * (CancelGetSignatureCapture) posts SIGNATURE_CAPTURE with a blank signature image: no strokes.
 * Device paths are host paths with '\' read as '/'. Built by stubs/Intermec/Intermec.csproj. */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define OK 0
#define E_FAIL ((int)0x80004005)
#define E_NOT_OPEN ((int)0x80070006)
#define E_CANCELLED ((int)0x800704C7)
#define E_RESPONSE_TOO_BIG ((int)0xC104001B)
#define MSG_IMAGE_READY 0x401
#define RAW_GRAYSCALE 4
#define SENSOR_W 640
#define SENSOR_H 480

enum { A_FILE_LOC = 1, A_SNAP_SPEC = 3, A_SIG_SPEC = 4, A_SNAP_NOTIFY = 6, A_SIG_NOTIFY = 7,
       A_SIG_MAX = 9, A_SNAP_MAX = 10, A_SIG_NEXT = 12, A_SNAP_NEXT = 13, A_VIEW_RECT = 16,
       A_CAPABILITY = 17, N_ATTR = 32 };
enum { EV_SNAPSHOT = 3, EV_SIGNATURE = 4 };

static pthread_mutex_t mu = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t cv = PTHREAD_COND_INITIALIZER;
static int is_open, stopped, video_running, video_cancel;
static char attr[N_ATTR][260];
static unsigned char *config[256][256];   /* group, field -> length-prefixed parameter bytes */
static int buttons[64];
static struct { int id, size; unsigned char data[1024]; } events[8];
static int ev_head, ev_count;

static void image_size(int *w, int *h)
{
    int l, t, r, b;
    *w = SENSOR_W; *h = SENSOR_H;
    if (sscanf(attr[A_VIEW_RECT], "%d,%d,%d,%d", &l, &t, &r, &b) == 4 && r > l && b > t) {
        *w = r - l < SENSOR_W ? r - l : SENSOR_W;
        *h = b - t < SENSOR_H ? b - t : SENSOR_H;
    }
}

static int bmp_size(int w, int h) { return 54 + 1024 + ((w + 3) & ~3) * h; }

static void put32(unsigned char *p, int v) { p[0] = v; p[1] = v >> 8; p[2] = v >> 16; p[3] = v >> 24; }

/* A blank 8-bit grayscale BMP: header, grey palette, white rows. */
static void blank_bmp(unsigned char *p, int w, int h)
{
    int i, size = bmp_size(w, h);
    memset(p, 0, 54);
    p[0] = 'B'; p[1] = 'M'; put32(p + 2, size); put32(p + 10, 54 + 1024);
    put32(p + 14, 40); put32(p + 18, w); put32(p + 22, h); p[26] = 1; p[28] = 8;
    put32(p + 34, size - 54 - 1024); put32(p + 46, 256);
    for (i = 0; i < 256; i++) { p[54 + 4 * i] = p[55 + 4 * i] = p[56 + 4 * i] = i; p[57 + 4 * i] = 0; }
    memset(p + 54 + 1024, 255, size - 54 - 1024);
}

static void post_event(int id, const unsigned char *data, int size)
{
    int slot;
    if (ev_count == 8) return;
    slot = (ev_head + ev_count++) % 8;
    events[slot].id = id; events[slot].size = size;
    memcpy(events[slot].data, data, size);
    pthread_cond_broadcast(&cv);
}

/* Writes a blank image named from the location and template attributes, advancing the sequence
 * number; posts the event with the file name in UTF-16 and its terminator (size 0: no file). */
static void capture_to_file(int ev, int spec, int next, int max, int w, int h)
{
    char path[600], name[260];
    unsigned char msg[1024];
    char *z, *s;
    unsigned seq = (unsigned)strtoul(attr[next], NULL, 10), m = (unsigned)strtoul(attr[max], NULL, 10);
    int n = 0, len;
    FILE *f = NULL;
    unsigned char *img;

    strcpy(name, attr[spec]);
    if ((z = strrchr(name, '0')) != NULL) {   /* the last run of zeros */
        for (len = 1; z > name && z[-1] == '0'; z--, len++);
        sprintf(path, "%0*u%s", len, seq, z + len);
        strcpy(z, path);
    }
    snprintf(path, sizeof path, "%s%s%s", attr[A_FILE_LOC], attr[A_FILE_LOC][0] ? "\\" : "", name);
    for (s = z = path; *s; s++)   /* '\' read as '/', runs of them as one */
        if ((*s != '\\' && *s != '/') || z == path || z[-1] != '/') *z++ = *s == '\\' ? '/' : *s;
    *z = 0;
    if (name[0] && (f = fopen(path, "wb")) != NULL) {
        img = malloc(bmp_size(w, h));
        blank_bmp(img, w, h);
        fwrite(img, 1, bmp_size(w, h), f);
        fclose(f);
        free(img);
        seq = (m > 0 && seq + 1 > m) ? 0 : seq + 1;
        sprintf(attr[next], "%u", seq);
        /* UTF-8 to UTF-16LE */
        for (s = path; *s && n < 1020; n += 2) {
            unsigned c = (unsigned char)*s++;
            if (c >= 0xE0 && s[0] && s[1]) { c = ((c & 0x0F) << 12) | ((s[0] & 0x3F) << 6) | (s[1] & 0x3F); s += 2; }
            else if (c >= 0xC0 && s[0]) { c = ((c & 0x1F) << 6) | (s[0] & 0x3F); s++; }
            msg[n] = c; msg[n + 1] = c >> 8;
        }
        msg[n++] = 0; msg[n++] = 0;
    }
    post_event(ev, msg, n);
}

int ITCIMAGER_Open(const char *port)
{
    pthread_mutex_lock(&mu);
    is_open = 1; stopped = 0; video_cancel = 0; ev_count = 0;
    if (!attr[A_CAPABILITY][0]) strcpy(attr[A_CAPABILITY], "ImageCapture,SignatureCapture");
    pthread_mutex_unlock(&mu);
    return port ? OK : E_FAIL;
}

int ITCIMAGER_Close(void)
{
    pthread_mutex_lock(&mu);
    is_open = 0; video_running = 0;
    pthread_cond_broadcast(&cv);
    pthread_mutex_unlock(&mu);
    return OK;
}

int ITCIMAGER_WinAsyncRead(int *handle) { *handle = is_open ? 1 : 0; return is_open ? OK : E_NOT_OPEN; }

int ITCIMAGER_VideoStartSetting(int *size) { *size = bmp_size(SENSOR_W, SENSOR_H); return is_open ? OK : E_NOT_OPEN; }

int ITCIMAGER_SetVideoRunning(int running)
{
    pthread_mutex_lock(&mu);
    video_running = running;
    pthread_cond_broadcast(&cv);
    pthread_mutex_unlock(&mu);
    return is_open ? OK : E_NOT_OPEN;
}

/* Blocks until the video runs, then gives one blank frame about every 100 ms. */
int ITCIMAGER_GetVideoMessage(int handle, int *msg, int *size, unsigned char *data)
{
    int w, h;
    struct timespec pause = { 0, 100000000 };
    pthread_mutex_lock(&mu);
    while (is_open && !video_cancel && !video_running) pthread_cond_wait(&cv, &mu);
    if (!is_open || video_cancel) { pthread_mutex_unlock(&mu); return E_CANCELLED; }
    image_size(&w, &h);
    pthread_mutex_unlock(&mu);
    nanosleep(&pause, NULL);
    blank_bmp(data, w, h);
    *size = bmp_size(w, h);
    *msg = MSG_IMAGE_READY;
    return OK;
}

int ITCIMAGER_CancelReadImage(void)
{
    pthread_mutex_lock(&mu);
    video_cancel = 1;
    pthread_cond_broadcast(&cv);
    pthread_mutex_unlock(&mu);
    return OK;
}

int ITCIMAGER_StopAsync(void)
{
    pthread_mutex_lock(&mu);
    stopped = 1;
    pthread_cond_broadcast(&cv);
    pthread_mutex_unlock(&mu);
    return OK;
}

int ITCIMAGER_GetImageEventData(int *event, unsigned char *data, int size, int *retsize)
{
    int rc = OK;
    pthread_mutex_lock(&mu);
    while (is_open && !stopped && ev_count == 0) pthread_cond_wait(&cv, &mu);
    if (!is_open || stopped) rc = E_CANCELLED;
    else if (events[ev_head].size > size) { *retsize = events[ev_head].size; rc = E_RESPONSE_TOO_BIG; }
    else {
        *event = events[ev_head].id; *retsize = events[ev_head].size;
        memcpy(data, events[ev_head].data, events[ev_head].size);
        ev_head = (ev_head + 1) % 8; ev_count--;
    }
    pthread_mutex_unlock(&mu);
    return rc;
}

int ITCIMAGER_SetSnapShotReadyEvent(void) { return OK; }

int ITCIMAGER_ImageSnapShot(void)
{
    int w, h;
    pthread_mutex_lock(&mu);
    if (!is_open) { pthread_mutex_unlock(&mu); return E_NOT_OPEN; }
    image_size(&w, &h);
    if (strcmp(attr[A_SNAP_NOTIFY], "0") != 0)
        capture_to_file(EV_SNAPSHOT, A_SNAP_SPEC, A_SNAP_NEXT, A_SNAP_MAX, w, h);
    pthread_mutex_unlock(&mu);
    return OK;
}

int ITCIMAGER_GetImageBufferEx(unsigned char *data, int size, int *bytes, int *w, int *h, int *bpp, int *type)
{
    if (!is_open) return E_NOT_OPEN;
    image_size(w, h);
    if (*w * *h > size) { *bytes = 0; return E_RESPONSE_TOO_BIG; }
    memset(data, 255, *w * *h);
    *bytes = *w * *h; *bpp = 8; *type = RAW_GRAYSCALE;
    return OK;
}

/* Ends the signature capture in progress; no strokes were drawn, so its image is blank. */
int ITCIMAGER_CancelGetSignatureCapture(void)
{
    pthread_mutex_lock(&mu);
    if (is_open && strcmp(attr[A_SIG_NOTIFY], "0") != 0)
        capture_to_file(EV_SIGNATURE, A_SIG_SPEC, A_SIG_NEXT, A_SIG_MAX, SENSOR_W / 2, SENSOR_H / 4);
    pthread_mutex_unlock(&mu);
    return OK;
}

int ITCIMAGER_GetAttribute(int id, char *buf, int size, int *retsize)
{
    int len, rc = OK;
    if (id <= 0 || id >= N_ATTR) return E_FAIL;
    pthread_mutex_lock(&mu);
    len = (int)strlen(attr[id]);
    *retsize = len + 1;
    if (len + 1 > size) rc = E_RESPONSE_TOO_BIG;
    else memcpy(buf, attr[id], len + 1);
    pthread_mutex_unlock(&mu);
    return rc;
}

int ITCIMAGER_SetAttribute(int id, const char *value)
{
    if (id <= 0 || id >= N_ATTR || id == A_CAPABILITY || strlen(value) >= sizeof attr[0]) return E_FAIL;
    pthread_mutex_lock(&mu);
    strcpy(attr[id], value);
    pthread_mutex_unlock(&mu);
    return OK;
}

/* Commands are group id, field id, parameter bytes; a read answers group, field and the
 * parameters last written (none when never written). */
static int config_set(const unsigned char *cmd, int size)
{
    unsigned char *p;
    if (size < 2 || size > 258) return 0;
    pthread_mutex_lock(&mu);
    p = realloc(config[cmd[0]][cmd[1]], 1 + size - 2);
    p[0] = size - 2;
    memcpy(p + 1, cmd + 2, size - 2);
    config[cmd[0]][cmd[1]] = p;
    pthread_mutex_unlock(&mu);
    return 1;
}

static int config_get(const unsigned char *cmd, int size, unsigned char *ret, int *retsize)
{
    unsigned char *p;
    if (size < 2) return 0;
    pthread_mutex_lock(&mu);
    p = config[cmd[0]][cmd[1]];
    ret[0] = cmd[0]; ret[1] = cmd[1];
    *retsize = 2;
    if (p) { memcpy(ret + 2, p + 1, p[0]); *retsize += p[0]; }
    pthread_mutex_unlock(&mu);
    return 1;
}

int ITCIMAGER_SetConfigInfo(const unsigned char *cmd, int size) { return config_set(cmd, size); }
int ITCIMAGER_SetConfigInfo2(const unsigned char *cmd, int size) { return config_set(cmd, size) ? OK : E_FAIL; }
int ITCIMAGER_ControlCommandSettings(const unsigned char *cmd, int size) { return config_set(cmd, size); }
int ITCIMAGER_GetConfigInfo(const unsigned char *cmd, int size, unsigned char *ret, int *retsize) { return config_get(cmd, size, ret, retsize); }
int ITCIMAGER_StatusReadCommand(const unsigned char *cmd, int size, unsigned char *ret, int *retsize) { return config_get(cmd, size, ret, retsize); }
int ITCIMAGER_GetImageConditioningStatus(const unsigned char *cmd, int size, unsigned char *ret, int *retsize) { return config_get(cmd, size, ret, retsize); }

int ITCIMAGER_SetDeviceButtonAction(int button, int action)
{
    if (button < 0 || button >= 64) return E_FAIL;
    buttons[button] = action;
    return OK;
}

int ITCIMAGER_GetDeviceButtonAction(int button, int *action)
{
    if (button < 0 || button >= 64) return E_FAIL;
    *action = buttons[button];
    return OK;
}
