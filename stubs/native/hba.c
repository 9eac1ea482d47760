/*
 * hba.c - stand-in for the native HBA library that src/HBAs/LSI loads through kernel32
 * (lsidll.dll, or OSVInterLib.dll when DeviceDllTypes.HBA is OS, the default).
 *
 * There is no HBA and no drive here: the drives are simulated from drive folders. The
 * build copies this one library beside GaldaBex.exe under both names. All exports are
 * cdecl with C linkage.
 *
 * Drive folders
 *   The folder named by the environment variable GALDABEX_DRIVES (read on every call),
 *   else "drives/" beside this library. Every sub-folder that holds a drive.txt is a
 *   drive; sorted by name (strcmp), the devHandle of a drive is its 1-based index in that
 *   list, counting SAS, SATA and NVMe drives alike (the managed NVMe stand-in uses the
 *   same numbering), so the SAS/SATA handles may skip numbers. The folder is read again
 *   on every call, so drives may be added or changed while the program runs.
 *   drive.txt holds key=value lines ('#' starts a comment):
 *     interface=SAS|SATA|NVMe   blocks=<count>   blocksize=<bytes, default 512>
 *     smart_tripped=1           (optional: SMART RETURN STATUS reports a threshold exceeded)
 *
 * Answers
 *   A data-in command is answered with the file named by the longest prefix of its key
 *   (lower-case hex, no separators) that exists as <prefix>.hex: text, whitespace-separated
 *   hex bytes, '#' to the end of a line is a comment. min(file length, inLen) bytes are
 *   copied, the rest of bufIn is zeroed.
 *     SCSI key: CDB bytes 0..3 (12.hex, 120180.hex, 5a0008.hex, 4d004d.hex, a2010001.hex).
 *       An INQUIRY with EVPD set needs at least 3 key bytes (1201xx), so a missing VPD page
 *       is not answered with the standard data of 12.hex.
 *     ATA key: command, feature, LBA low (ec.hex, b0d0.hex, b0d5XX.hex, 2f00XX.hex).
 *   Numbered replay: if <prefix>.1.hex exists, the n-th call (counted per drive folder and
 *   prefix, in memory) takes <prefix>.<n>.hex; when those run out, <prefix>.hex if it
 *   exists, else the last numbered file.
 *   Refusals (SCSI): <prefix>.sense (or <prefix>.<n>.sense in a numbered replay) in place of
 *   the .hex file holds sense data (hex bytes, e.g. 70 00 05 00 00 00 00 0a 00 00 00 00 24
 *   00): the drive answers CHECK CONDITION with it in the status buffer. Non-data and
 *   data-out commands (media access aside) look for one too (key as above, any prefix
 *   length) and otherwise run as below.
 *   No file: SCSI CHECK CONDITION, ILLEGAL REQUEST 05h/20h/00h; ATA ABORT (51h/04h).
 *   Non-data commands succeed. Data-out commands succeed and their data is written to
 *   <key>.out in the folder (SCSI: 4 key bytes, ATA: 3 key bytes); WRITE BUFFER (3Bh) and
 *   DOWNLOAD MICROCODE (92h/93h) write at their offset, so a whole image lands in one file
 *   (their offset/count bytes are zeroed in the key: 3b<mode><id>00.out, 92<feature>00.out;
 *   offset 0 starts the file afresh).
 *   Built in: SCSI READ/WRITE/VERIFY (6/10/12/16), WRITE AND VERIFY, READ CAPACITY (10) and
 *   (16) when no file exists, REQUEST SENSE (no sense) when no 03.hex exists, FORMAT UNIT
 *   and SANITIZE (clear the media, an overwrite writes the pattern of its parameter list);
 *   ATA READ/WRITE (DMA) (EXT), READ FPDMA/WRITE FPDMA, READ VERIFY, SMART RETURN STATUS,
 *   CHECK POWER MODE, READ NATIVE MAX ADDRESS (EXT), SECURITY ERASE UNIT (clears the media)
 *   and SANITIZE (block and crypto erase clear the media, an overwrite writes the pattern
 *   of LBA 31:0, high byte first). Every ATA SANITIZE answers the drive's sanitize state in
 *   the count register (15:8): completed without error after an erase or overwrite, frozen
 *   after a FREEZE LOCK, which then aborts erases and overwrites; the state is kept in
 *   memory, so a new program run (a power cycle) clears it. An overwrite repeats its pattern
 *   from the start of each block over all of media.bin, inverted when the invert bit is set
 *   and the count of passes is even: give such a drive few blocks; when the file system
 *   can't hold the media, the media is only cleared and the drive answers a file error.
 *   READ LOG EXT (2Fh) and READ LOG DMA EXT (47h, falls back to the 2F files) skip
 *   page-number * 512 bytes of the file, so a file holds all pages of its log.
 *   MODE SENSE(10)/(6) and LOG SENSE, when no file matches the exact key, also try the key
 *   with CDB byte 1 cleared and the page control normalised (MODE SENSE: default/saved use
 *   the current-values files; LOG SENSE: any page control uses the PC=1 files), then (MODE
 *   SENSE) the page is cut out of the all-pages answer 5a00<pc|3f>. DBD strips the block
 *   descriptors and MODE SENSE(6) gets a 6-byte header.
 *   Blocks are read from and written to media.bin (sparse, blocks x blocksize), created
 *   on the first write.
 *   A SAS drive answers every ATA pass-through command with ABORT (51h/04h).
 *
 * Status buffer (64 bytes, zeroed on every call)
 *   SCSI: fixed-format sense data at 0 (70h, key [2], additional length [7]=10, ASC [12],
 *   ASCQ [13]). ATA: D2H register FIS at 20: [20]=34h, [22] status, [23] error, [24..26]
 *   LBA low/mid/high, [27] device, [28..30] LBA exp, [32] count, [33] count exp. (The ATA
 *   pass-through takes the registers as seven 16-bit values, feature, count, LBA low, mid,
 *   high, device, command; a 48-bit command has its previous bytes in bits 15:8.)
 *   Read/WriteSectors_DMA_to_devHandle fill the sense, and for a SATA drive the FIS too.
 *
 * Return codes: see GetErrorString.
 */
#define _GNU_SOURCE
#include <dirent.h>
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <limits.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <sys/vfs.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))

#define ST_OK 0
#define ST_CHECK 2     /* SCSI CHECK CONDITION or ATA error: details in the status buffer */
#define ST_NODEV (-1)  /* no SAS/SATA drive with that handle */
#define ST_FILEIO (-2) /* a file in the drive folder could not be read or written */
#define ST_BADFILE (-3)/* an answer file holds something that is not hex bytes */
#define ST_BADARG (-4) /* missing buffer or command */

#define STATUS_LEN 64
#define FIS 20
#define DEVNAME_LEN 80
#define DEVHANDLE_BUF 512
#define MAX_DRIVES 1024

enum { IF_UNKNOWN = -1, IF_SAS = 0, IF_SATA = 1, IF_NVME = 2 };

typedef struct {
    char name[256];
    char dir[PATH_MAX];
    int iface;
    uint64_t blocks;
    uint32_t blocksize;
    int smart_tripped;
} drive_t;

static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;

/* ------------------------------------------------------------------ drive folders */

static void drives_root(char *out, size_t n)
{
    const char *env = getenv("GALDABEX_DRIVES");
    if (env != NULL && *env != '\0') {
        snprintf(out, n, "%s", env);
        return;
    }
    Dl_info info;
    if (dladdr((void *)&drives_root, &info) && info.dli_fname != NULL && strchr(info.dli_fname, '/') != NULL) {
        char tmp[PATH_MAX];
        snprintf(tmp, sizeof tmp, "%s", info.dli_fname);
        *strrchr(tmp, '/') = '\0';
        snprintf(out, n, "%s/drives", tmp[0] ? tmp : "/");
        return;
    }
    snprintf(out, n, "drives");
}

static int is_file(const char *path)
{
    struct stat st;
    return stat(path, &st) == 0 && S_ISREG(st.st_mode);
}

static int cmp_names(const void *a, const void *b)
{
    return strcmp(*(char *const *)a, *(char *const *)b);
}

/* Sorted names of the drive folders; returns the count (names must be freed with free_names). */
static int scan_names(const char *root, char ***names_out)
{
    *names_out = NULL;
    DIR *dir = opendir(root);
    if (dir == NULL)
        return 0;
    char **names = calloc(MAX_DRIVES, sizeof *names);
    int count = 0;
    struct dirent *e;
    while (names != NULL && count < MAX_DRIVES && (e = readdir(dir)) != NULL) {
        if (strcmp(e->d_name, ".") == 0 || strcmp(e->d_name, "..") == 0)
            continue;
        char path[PATH_MAX];
        snprintf(path, sizeof path, "%s/%s/drive.txt", root, e->d_name);
        if (!is_file(path))
            continue;
        names[count] = strdup(e->d_name);
        if (names[count] != NULL)
            count++;
    }
    closedir(dir);
    if (names == NULL)
        return 0;
    qsort(names, count, sizeof *names, cmp_names);
    *names_out = names;
    return count;
}

static void free_names(char **names, int count)
{
    for (int i = 0; i < count; i++)
        free(names[i]);
    free(names);
}

static char *trim(char *s)
{
    while (*s == ' ' || *s == '\t' || *s == '\r' || *s == '\n')
        s++;
    char *end = s + strlen(s);
    while (end > s && (end[-1] == ' ' || end[-1] == '\t' || end[-1] == '\r' || end[-1] == '\n'))
        *--end = '\0';
    return s;
}

static void load_drive(const char *root, const char *name, drive_t *d)
{
    memset(d, 0, sizeof *d);
    snprintf(d->name, sizeof d->name, "%s", name);
    snprintf(d->dir, sizeof d->dir, "%s/%s", root, name);
    d->iface = IF_UNKNOWN;
    d->blocksize = 512;

    char path[PATH_MAX];
    snprintf(path, sizeof path, "%s/drive.txt", d->dir);
    FILE *f = fopen(path, "r");
    if (f == NULL)
        return;
    char line[1024];
    while (fgets(line, sizeof line, f) != NULL) {
        char *hash = strchr(line, '#');
        if (hash != NULL)
            *hash = '\0';
        char *eq = strchr(line, '=');
        if (eq == NULL)
            continue;
        *eq = '\0';
        char *key = trim(line), *val = trim(eq + 1);
        if (strcasecmp(key, "interface") == 0) {
            if (strcasecmp(val, "SAS") == 0)
                d->iface = IF_SAS;
            else if (strcasecmp(val, "SATA") == 0)
                d->iface = IF_SATA;
            else if (strcasecmp(val, "NVMe") == 0)
                d->iface = IF_NVME;
        } else if (strcasecmp(key, "blocks") == 0) {
            d->blocks = strtoull(val, NULL, 0);
        } else if (strcasecmp(key, "blocksize") == 0) {
            unsigned long bs = strtoul(val, NULL, 0);
            if (bs > 0)
                d->blocksize = (uint32_t)bs;
        } else if (strcasecmp(key, "smart_tripped") == 0) {
            d->smart_tripped = atoi(val) != 0;
        }
    }
    fclose(f);
}

/* Finds the drive with that handle (any interface). 0 if found, ST_NODEV otherwise. */
static int find_drive(int handle, drive_t *d)
{
    char root[PATH_MAX];
    drives_root(root, sizeof root);
    char **names;
    int count = scan_names(root, &names);
    int rc = ST_NODEV;
    if (handle >= 1 && handle <= count) {
        load_drive(root, names[handle - 1], d);
        rc = ST_OK;
    }
    free_names(names, count);
    return rc;
}

/* A SAS or SATA drive with that handle, or ST_NODEV. */
static int find_block_drive(int handle, drive_t *d)
{
    if (find_drive(handle, d) != ST_OK || (d->iface != IF_SAS && d->iface != IF_SATA))
        return ST_NODEV;
    return ST_OK;
}

/* ------------------------------------------------------------------ answer files */

typedef struct {
    char *id; /* drive folder + '\n' + prefix */
    unsigned calls;
} counter_t;

static counter_t *g_counters;
static size_t g_ncounters;

static unsigned next_call(const char *dir, const char *prefix)
{
    size_t len = strlen(dir) + strlen(prefix) + 2;
    char *id = malloc(len);
    if (id == NULL)
        return 1;
    snprintf(id, len, "%s\n%s", dir, prefix);
    for (size_t i = 0; i < g_ncounters; i++) {
        if (strcmp(g_counters[i].id, id) == 0) {
            free(id);
            return ++g_counters[i].calls;
        }
    }
    counter_t *grown = realloc(g_counters, (g_ncounters + 1) * sizeof *grown);
    if (grown == NULL) {
        free(id);
        return 1;
    }
    g_counters = grown;
    g_counters[g_ncounters].id = id;
    g_counters[g_ncounters].calls = 1;
    g_ncounters++;
    return 1;
}

static void hex_of(const uint8_t *key, int len, char *out)
{
    static const char digits[] = "0123456789abcdef";
    for (int i = 0; i < len; i++) {
        out[2 * i] = digits[key[i] >> 4];
        out[2 * i + 1] = digits[key[i] & 15];
    }
    out[2 * len] = '\0';
}

/* The answer file <dir>/<name>.hex, else <name>.sense, into path; 0 when neither exists. */
static int answer_path(const char *dir, const char *name, char *path, size_t n)
{
    snprintf(path, n, "%s/%s.hex", dir, name);
    if (is_file(path))
        return 1;
    snprintf(path, n, "%s/%s.sense", dir, name);
    return is_file(path);
}

static int answer_exists(const char *dir, const char *prefix)
{
    char path[PATH_MAX], name[PATH_MAX];
    snprintf(name, sizeof name, "%s.1", prefix);
    return answer_path(dir, prefix, path, sizeof path) || answer_path(dir, name, path, sizeof path);
}

/* Chooses the file for this call of prefix (numbered replay), into path. */
static void pick_file(const drive_t *d, const char *prefix, char *path, size_t n)
{
    char name[PATH_MAX];
    snprintf(name, sizeof name, "%s.1", prefix);
    if (!answer_path(d->dir, name, path, n)) {
        answer_path(d->dir, prefix, path, n);
        return;
    }
    unsigned call = next_call(d->dir, prefix);
    snprintf(name, sizeof name, "%s.%u", prefix, call);
    if (answer_path(d->dir, name, path, n))
        return;
    if (answer_path(d->dir, prefix, path, n))
        return;
    unsigned last = 1;
    for (;;) {
        snprintf(name, sizeof name, "%s.%u", prefix, last + 1);
        if (!answer_path(d->dir, name, path, n))
            break;
        last++;
    }
    snprintf(name, sizeof name, "%s.%u", prefix, last);
    answer_path(d->dir, name, path, n);
}

static int hexval(int c)
{
    if (c >= '0' && c <= '9')
        return c - '0';
    if (c >= 'a' && c <= 'f')
        return c - 'a' + 10;
    if (c >= 'A' && c <= 'F')
        return c - 'A' + 10;
    return -1;
}

/* Reads a .hex file: whitespace-separated hex bytes ("0x" allowed, "a1b2" = two bytes),
 * '#' to the end of the line is a comment. */
static int load_hex(const char *path, uint8_t **data, size_t *len)
{
    *data = NULL;
    *len = 0;
    FILE *f = fopen(path, "r");
    if (f == NULL)
        return ST_FILEIO;
    size_t cap = 4096, n = 0;
    uint8_t *buf = malloc(cap);
    char tok[512];
    int rc = ST_OK, c = 0;
    while (buf != NULL && rc == ST_OK && c != EOF) {
        /* read one token */
        size_t t = 0;
        while ((c = fgetc(f)) != EOF) {
            if (c == '#') {
                while ((c = fgetc(f)) != EOF && c != '\n')
                    ;
                if (t > 0 || c == EOF)
                    break;
                continue;
            }
            if (c == ' ' || c == '\t' || c == '\r' || c == '\n' || c == ',') {
                if (t > 0)
                    break;
                continue;
            }
            if (t + 1 >= sizeof tok) {
                rc = ST_BADFILE;
                break;
            }
            tok[t++] = (char)c;
        }
        if (rc != ST_OK || t == 0)
            continue;
        tok[t] = '\0';
        char *p = tok;
        if (p[0] == '0' && (p[1] == 'x' || p[1] == 'X') && p[2] != '\0')
            p += 2;
        size_t plen = strlen(p);
        if (plen % 2 != 0) {
            if (plen == 1) { /* a lone digit "5" means 05 */
                if (hexval(p[0]) < 0) {
                    rc = ST_BADFILE;
                    break;
                }
                if (n + 1 > cap) {
                    uint8_t *g = realloc(buf, cap *= 2);
                    if (g == NULL) {
                        rc = ST_FILEIO;
                        break;
                    }
                    buf = g;
                }
                buf[n++] = (uint8_t)hexval(p[0]);
                continue;
            }
            rc = ST_BADFILE;
            break;
        }
        for (size_t i = 0; i < plen; i += 2) {
            int hi = hexval(p[i]), lo = hexval(p[i + 1]);
            if (hi < 0 || lo < 0) {
                rc = ST_BADFILE;
                break;
            }
            if (n + 1 > cap) {
                uint8_t *g = realloc(buf, cap *= 2);
                if (g == NULL) {
                    rc = ST_FILEIO;
                    break;
                }
                buf = g;
            }
            buf[n++] = (uint8_t)(hi << 4 | lo);
        }
    }
    fclose(f);
    if (buf == NULL)
        return ST_FILEIO;
    if (rc != ST_OK) {
        free(buf);
        return rc;
    }
    *data = buf;
    *len = n;
    return ST_OK;
}

/* Looks up the answer for key (longest prefix of at least minlen bytes).
 * 1: found, data loaded (caller frees); 2: a .sense answer, its sense data loaded; 0: no file;
 * <0: error. */
static int find_answer(const drive_t *d, const uint8_t *key, int keylen, int minlen, uint8_t **data, size_t *len)
{
    char prefix[2 * 16 + 1];
    if (minlen < 1)
        minlen = 1;
    for (int l = keylen; l >= minlen; l--) {
        hex_of(key, l, prefix);
        if (!answer_exists(d->dir, prefix))
            continue;
        char path[PATH_MAX];
        pick_file(d, prefix, path, sizeof path);
        int rc = load_hex(path, data, len);
        size_t plen = strlen(path);
        return rc != ST_OK ? rc : plen > 6 && strcmp(path + plen - 6, ".sense") == 0 ? 2 : 1;
    }
    return 0;
}

static void copy_in(uint8_t *bufIn, int inLen, const uint8_t *data, size_t len)
{
    if (bufIn == NULL || inLen <= 0)
        return;
    size_t n = len < (size_t)inLen ? len : (size_t)inLen;
    if (n > 0)
        memcpy(bufIn, data, n);
    if (n < (size_t)inLen)
        memset(bufIn + n, 0, (size_t)inLen - n);
}

/* Writes data-out to <keyhex>.out: whole (truncating) or at an offset (offset 0 truncates). */
static int write_out(const drive_t *d, const char *keyhex, const uint8_t *data, size_t len, int at_offset, uint64_t offset)
{
    char path[PATH_MAX];
    snprintf(path, sizeof path, "%s/%s.out", d->dir, keyhex);
    int flags = O_WRONLY | O_CREAT;
    if (!at_offset || offset == 0)
        flags |= O_TRUNC;
    if (!at_offset)
        offset = 0;
    int fd = open(path, flags, 0644);
    if (fd < 0)
        return ST_FILEIO;
    size_t done = 0;
    while (done < len) {
        ssize_t w = pwrite(fd, data + done, len - done, (off_t)(offset + done));
        if (w <= 0) {
            close(fd);
            return ST_FILEIO;
        }
        done += (size_t)w;
    }
    close(fd);
    return ST_OK;
}

/* ------------------------------------------------------------------ media */

#define MEDIA_RANGE 1
#define MEDIA_MISCOMPARE 2

static uint64_t media_bytes(const drive_t *d)
{
    return d->blocks * (uint64_t)d->blocksize;
}

static int media_open_rw(const drive_t *d, int truncate)
{
    char path[PATH_MAX];
    snprintf(path, sizeof path, "%s/media.bin", d->dir);
    int fd = open(path, O_RDWR | O_CREAT | (truncate ? O_TRUNC : 0), 0644);
    if (fd < 0)
        return -1;
    struct stat st;
    if (fstat(fd, &st) != 0 || ((uint64_t)st.st_size < media_bytes(d) && ftruncate(fd, (off_t)media_bytes(d)) != 0)) {
        close(fd);
        return -1;
    }
    return fd;
}

/* op: 'r' read into buf, 'w' write from buf, 'c' compare with buf, 'n' range check only.
 * Transfers min(nblocks * blocksize, buflen) bytes. */
static int media_io(const drive_t *d, int op, uint64_t lba, uint64_t nblocks, uint8_t *buf, size_t buflen)
{
    if (lba > d->blocks || nblocks > d->blocks - lba)
        return MEDIA_RANGE;
    if (op == 'n' || buf == NULL || buflen == 0 || nblocks == 0)
        return ST_OK;
    uint64_t bytes = nblocks * d->blocksize;
    size_t xfer = bytes < buflen ? (size_t)bytes : buflen;
    off_t off = (off_t)(lba * d->blocksize);

    if (op == 'w') {
        int fd = media_open_rw(d, 0);
        if (fd < 0)
            return ST_FILEIO;
        size_t done = 0;
        while (done < xfer) {
            ssize_t w = pwrite(fd, buf + done, xfer - done, off + (off_t)done);
            if (w <= 0) {
                close(fd);
                return ST_FILEIO;
            }
            done += (size_t)w;
        }
        close(fd);
        return ST_OK;
    }

    uint8_t *dst = buf;
    if (op == 'c') {
        dst = malloc(xfer);
        if (dst == NULL)
            return ST_FILEIO;
    }
    memset(dst, 0, xfer);
    char path[PATH_MAX];
    snprintf(path, sizeof path, "%s/media.bin", d->dir);
    int fd = open(path, O_RDONLY);
    if (fd < 0 && errno != ENOENT) {
        if (dst != buf)
            free(dst);
        return ST_FILEIO;
    }
    if (fd >= 0) {
        size_t done = 0;
        while (done < xfer) {
            ssize_t r = pread(fd, dst + done, xfer - done, off + (off_t)done);
            if (r < 0) {
                close(fd);
                if (dst != buf)
                    free(dst);
                return ST_FILEIO;
            }
            if (r == 0)
                break; /* past the end of a short file: zeros */
            done += (size_t)r;
        }
        close(fd);
    }
    int rc = ST_OK;
    if (op == 'c') {
        rc = memcmp(dst, buf, xfer) == 0 ? ST_OK : MEDIA_MISCOMPARE;
        free(dst);
    }
    return rc;
}

static int media_clear(const drive_t *d)
{
    int fd = media_open_rw(d, 1);
    if (fd < 0)
        return ST_FILEIO;
    close(fd);
    return ST_OK;
}

/* Overwrites the whole media with the pattern, repeated from the start of each block (bytes
 * inverted when invert is set). The media is cleared first and stays sparse for a pattern of
 * zeros; otherwise the file system must hold blocks x blocksize bytes, else ST_FILEIO and
 * nothing more is written. */
static int media_fill(const drive_t *d, const uint8_t *pat, size_t patlen, int invert)
{
    int zero = !invert;
    for (size_t i = 0; i < patlen; i++)
        zero = zero && pat[i] == 0;
    int fd = media_open_rw(d, 1);
    if (fd < 0)
        return ST_FILEIO;
    if (zero || patlen == 0) {
        close(fd);
        return ST_OK;
    }
    struct statfs vfs;
    if (fstatfs(fd, &vfs) != 0 || (uint64_t)vfs.f_bavail * (uint64_t)vfs.f_bsize < media_bytes(d)) {
        close(fd);
        return ST_FILEIO;
    }
    size_t chunk = d->blocksize * (size_t)(d->blocksize < (1u << 20) ? (1u << 20) / d->blocksize : 1);
    uint8_t *buf = malloc(chunk);
    if (buf == NULL) {
        close(fd);
        return ST_FILEIO;
    }
    for (size_t i = 0; i < chunk; i++)
        buf[i] = (uint8_t)(pat[i % d->blocksize % patlen] ^ (invert ? 0xFF : 0));
    int rc = ST_OK;
    for (uint64_t off = 0; rc == ST_OK && off < media_bytes(d);) {
        uint64_t left = media_bytes(d) - off;
        ssize_t w = pwrite(fd, buf, left < chunk ? (size_t)left : chunk, (off_t)off);
        if (w <= 0)
            rc = ST_FILEIO;
        else
            off += (uint64_t)w - (uint64_t)w % d->blocksize;
    }
    free(buf);
    close(fd);
    return rc;
}

/* ------------------------------------------------------------------ SATA sanitize state */

/* The sanitize state of a SATA drive, per drive folder, in memory (a new program run is a power
 * cycle): the bits of the count register (15:8) of the sanitize normal output, 80h completed
 * without error, 20h frozen. */
typedef struct {
    char *dir;
    uint8_t bits;
} sanitize_t;

static sanitize_t *g_sanitize;
static size_t g_nsanitize;

static uint8_t *sanitize_state(const char *dir)
{
    for (size_t i = 0; i < g_nsanitize; i++) {
        if (strcmp(g_sanitize[i].dir, dir) == 0)
            return &g_sanitize[i].bits;
    }
    sanitize_t *grown = realloc(g_sanitize, (g_nsanitize + 1) * sizeof *grown);
    if (grown == NULL)
        return NULL;
    g_sanitize = grown;
    g_sanitize[g_nsanitize].dir = strdup(dir);
    if (g_sanitize[g_nsanitize].dir == NULL)
        return NULL;
    g_sanitize[g_nsanitize].bits = 0;
    return &g_sanitize[g_nsanitize++].bits;
}

/* ------------------------------------------------------------------ status helpers */

static void set_sense(uint8_t *st, uint8_t key, uint8_t asc, uint8_t ascq)
{
    if (st == NULL)
        return;
    st[0] = 0x70;
    st[2] = key;
    st[7] = 10;
    st[12] = asc;
    st[13] = ascq;
}

static void set_fis(uint8_t *st, uint8_t status, uint8_t error)
{
    if (st == NULL)
        return;
    st[FIS + 0] = 0x34;
    st[FIS + 1] = 0x40; /* I bit */
    st[FIS + 2] = status;
    st[FIS + 3] = error;
}

static void fis_regs(uint8_t *st, const uint16_t *regs)
{
    if (st == NULL)
        return;
    st[FIS + 4] = (uint8_t)regs[2];
    st[FIS + 5] = (uint8_t)regs[3];
    st[FIS + 6] = (uint8_t)regs[4];
    st[FIS + 7] = (uint8_t)regs[5];
    st[FIS + 8] = (uint8_t)(regs[2] >> 8);
    st[FIS + 9] = (uint8_t)(regs[3] >> 8);
    st[FIS + 10] = (uint8_t)(regs[4] >> 8);
    st[FIS + 12] = (uint8_t)regs[1];
    st[FIS + 13] = (uint8_t)(regs[1] >> 8);
}

/* Maps a media_io / file result onto SCSI status. */
static int scsi_media_result(int rc, uint8_t *status)
{
    switch (rc) {
    case ST_OK:
        return ST_OK;
    case MEDIA_RANGE:
        set_sense(status, 0x05, 0x21, 0x00); /* LOGICAL BLOCK ADDRESS OUT OF RANGE */
        return ST_CHECK;
    case MEDIA_MISCOMPARE:
        set_sense(status, 0x0E, 0x1D, 0x00); /* MISCOMPARE DURING VERIFY OPERATION */
        return ST_CHECK;
    default:
        set_sense(status, 0x04, 0x44, 0x00); /* INTERNAL TARGET FAILURE */
        return rc;
    }
}

static uint32_t be16(const uint8_t *p) { return (uint32_t)p[0] << 8 | p[1]; }
static uint32_t be24(const uint8_t *p) { return (uint32_t)p[0] << 16 | (uint32_t)p[1] << 8 | p[2]; }
static uint32_t be32(const uint8_t *p) { return (uint32_t)p[0] << 24 | (uint32_t)p[1] << 16 | (uint32_t)p[2] << 8 | p[3]; }
static uint64_t be64(const uint8_t *p) { return (uint64_t)be32(p) << 32 | be32(p + 4); }
static void put_be32(uint8_t *p, uint32_t v) { p[0] = v >> 24; p[1] = v >> 16; p[2] = v >> 8; p[3] = v; }
static void put_be64(uint8_t *p, uint64_t v) { put_be32(p, (uint32_t)(v >> 32)); put_be32(p + 4, (uint32_t)v); }

/* ------------------------------------------------------------------ MODE SENSE helpers */

/* Mode parameter data (10-byte header): keeps only page/subpage of an all-pages answer. */
static int mode_extract(uint8_t *data, size_t *len, int page, int subpage)
{
    if (*len < 8)
        return 0;
    size_t start = 8 + be16(data + 6), out = start;
    size_t off = start;
    int found = 0;
    while (off + 2 <= *len) {
        int spf = data[off] & 0x40;
        int code = data[off] & 0x3F;
        int sub = spf ? data[off + 1] : 0;
        size_t plen = spf ? (off + 4 <= *len ? be16(data + off + 2) + 4 : *len) : (size_t)data[off + 1] + 2;
        if (off + plen > *len)
            plen = *len - off;
        if (code == page && (subpage == 0xFF || sub == subpage)) {
            memmove(data + out, data + off, plen);
            out += plen;
            found = 1;
        }
        off += plen;
    }
    if (!found)
        return 0;
    *len = out;
    data[0] = (uint8_t)((out - 2) >> 8);
    data[1] = (uint8_t)(out - 2);
    return 1;
}

static void mode_strip_descriptors(uint8_t *data, size_t *len)
{
    if (*len < 8)
        return;
    size_t bdl = be16(data + 6);
    if (bdl == 0 || 8 + bdl > *len)
        return;
    memmove(data + 8, data + 8 + bdl, *len - 8 - bdl);
    *len -= bdl;
    data[4] &= (uint8_t)~1; /* LONGLBA */
    data[6] = data[7] = 0;
    data[0] = (uint8_t)((*len - 2) >> 8);
    data[1] = (uint8_t)(*len - 2);
}

/* 10-byte mode parameter header -> 6-byte header (MODE SENSE(6)). */
static void mode_to_6(uint8_t *data, size_t *len)
{
    if (*len < 8)
        return;
    size_t bdl = be16(data + 6);
    size_t n = *len - 4;
    uint8_t medium = data[2], dsp = data[3];
    memmove(data + 4, data + 8, *len - 8);
    data[0] = (uint8_t)(n - 1 > 255 ? 255 : n - 1);
    data[1] = medium;
    data[2] = dsp;
    data[3] = (uint8_t)(bdl > 255 ? 255 : bdl);
    *len = n;
}

/* ------------------------------------------------------------------ SCSI */

/* A .sense answer for the key refuses a command: its sense data into status. */
static int scsi_refused(const drive_t *d, const uint8_t *c, int keylen, uint8_t *status)
{
    uint8_t *data = NULL;
    size_t len = 0;
    int found = find_answer(d, c, keylen, 1, &data, &len);
    if (found == 2 && status != NULL)
        memcpy(status, data, len < STATUS_LEN ? len : STATUS_LEN);
    free(data);
    return found == 2;
}

static int scsi_exec(const drive_t *d, const uint8_t *cdb, int cdbLen, int dataIn, const uint8_t *bufOut, int outLen,
                     uint8_t *bufIn, int inLen, uint8_t *status)
{
    uint8_t c[16] = {0};
    memcpy(c, cdb, cdbLen < 16 ? (size_t)cdbLen : 16);
    uint8_t op = c[0];
    int keylen = cdbLen < 4 ? cdbLen : 4;
    char keyhex[2 * 4 + 1];
    uint8_t *data = NULL;
    size_t len = 0;
    int rc;

    /* Media access */
    uint64_t lba = 0, n = 0;
    int media = 0;
    switch (op) {
    case 0x08: case 0x0A:
        lba = (uint64_t)(c[1] & 0x1F) << 16 | be16(c + 2);
        n = c[4] ? c[4] : 256;
        media = 1;
        break;
    case 0x28: case 0x2A: case 0x2E: case 0x2F:
        lba = be32(c + 2);
        n = be16(c + 7);
        media = 1;
        break;
    case 0xA8: case 0xAA: case 0xAE: case 0xAF:
        lba = be32(c + 2);
        n = be32(c + 6);
        media = 1;
        break;
    case 0x88: case 0x8A: case 0x8E: case 0x8F:
        lba = be64(c + 2);
        n = be32(c + 10);
        media = 1;
        break;
    }
    if (media) {
        switch (op) {
        case 0x08: case 0x28: case 0xA8: case 0x88:
            rc = media_io(d, dataIn ? 'r' : 'n', lba, n, bufIn, (size_t)inLen);
            break;
        case 0x2F: case 0xAF: case 0x8F: /* VERIFY: BYTCHK 01b compares the data-out */
            rc = media_io(d, ((c[1] >> 1) & 3) == 1 && !dataIn ? 'c' : 'n', lba, n, (uint8_t *)bufOut, (size_t)outLen);
            break;
        default: /* WRITE, WRITE AND VERIFY */
            rc = media_io(d, dataIn ? 'n' : 'w', lba, n, (uint8_t *)bufOut, (size_t)outLen);
            break;
        }
        return scsi_media_result(rc, status);
    }

    if ((!dataIn || inLen <= 0) && scsi_refused(d, c, keylen, status))
        return ST_CHECK;

    /* Data-out */
    if (!dataIn && outLen > 0) {
        uint8_t key[4] = {0};
        memcpy(key, c, 4);
        int at_offset = 0;
        uint64_t offset = 0;
        if (op == 0x3B) { /* WRITE BUFFER: data at its buffer offset */
            key[3] = 0;
            at_offset = 1;
            offset = be24(c + 3);
        }
        hex_of(key, keylen, keyhex);
        rc = write_out(d, keyhex, bufOut, (size_t)outLen, at_offset, offset);
        if (rc == ST_OK && op == 0x48 && (c[1] & 0x1F) == 1 && outLen >= 4) { /* SANITIZE overwrite: its parameter list */
            size_t patlen = be16(bufOut + 2) < (uint32_t)outLen - 4 ? be16(bufOut + 2) : (size_t)outLen - 4;
            rc = media_fill(d, bufOut + 4, patlen, (bufOut[0] & 0x80) && (bufOut[0] & 0x1F) % 2 == 0);
        } else if (rc == ST_OK && (op == 0x04 || (op == 0x48 && (c[1] & 0x1F) >= 1 && (c[1] & 0x1F) <= 3)))
            rc = media_clear(d);
        return scsi_media_result(rc, status);
    }

    /* Non-data */
    if (!dataIn || inLen <= 0) {
        rc = ST_OK;
        if (op == 0x04 || (op == 0x48 && (c[1] & 0x1F) >= 1 && (c[1] & 0x1F) <= 3))
            rc = media_clear(d); /* FORMAT UNIT, SANITIZE overwrite/block/crypto erase */
        return scsi_media_result(rc, status);
    }

    /* Data-in */
    int minlen = (op == 0x12 && (c[1] & 1)) ? 3 : 1;
    int found = find_answer(d, c, keylen, minlen, &data, &len);
    int from10 = op == 0x5A;

    if (found == 0 && (op == 0x5A || op == 0x1A)) {
        int pc = c[2] >> 6;
        uint8_t alt[4] = {0x5A, 0, (uint8_t)((pc == 2 || pc == 3) ? (c[2] & 0x3F) : c[2]), c[3]};
        found = find_answer(d, alt, 4, 3, &data, &len);
        if (found == 0 && (c[2] & 0x3F) != 0x3F) {
            uint8_t all[4] = {0x5A, 0, (uint8_t)((alt[2] & 0xC0) | 0x3F), 0};
            found = find_answer(d, all, 3, 3, &data, &len);
            if (found == 1 && !mode_extract(data, &len, c[2] & 0x3F, c[3])) {
                free(data);
                data = NULL;
                found = 0;
            }
        }
        from10 = 1;
    } else if (found == 0 && op == 0x4D) {
        uint8_t alt[4] = {0x4D, 0, (uint8_t)(0x40 | (c[2] & 0x3F)), c[3]};
        found = find_answer(d, alt, 4, 3, &data, &len);
    }

    if (found == 2) {
        if (status != NULL)
            memcpy(status, data, len < STATUS_LEN ? len : STATUS_LEN);
        free(data);
        return ST_CHECK;
    }
    if (found == 0) {
        if (op == 0x03) { /* REQUEST SENSE: no sense */
            uint8_t sense[18] = {0};
            if (c[1] & 1) {
                sense[0] = 0x72;
                copy_in(bufIn, inLen, sense, 8);
            } else {
                sense[0] = 0x70;
                sense[7] = 10;
                copy_in(bufIn, inLen, sense, 18);
            }
            return ST_OK;
        }
        if (op == 0x25) { /* READ CAPACITY(10) */
            uint8_t cap[8];
            uint64_t last = d->blocks ? d->blocks - 1 : 0;
            put_be32(cap, last > 0xFFFFFFFFull ? 0xFFFFFFFFu : (uint32_t)last);
            put_be32(cap + 4, d->blocksize);
            copy_in(bufIn, inLen, cap, sizeof cap);
            return ST_OK;
        }
        if (op == 0x9E && (c[1] & 0x1F) == 0x10) { /* READ CAPACITY(16) */
            uint8_t cap[32] = {0};
            put_be64(cap, d->blocks ? d->blocks - 1 : 0);
            put_be32(cap + 8, d->blocksize);
            copy_in(bufIn, inLen, cap, sizeof cap);
            return ST_OK;
        }
        set_sense(status, 0x05, 0x20, 0x00); /* INVALID COMMAND OPERATION CODE */
        return ST_CHECK;
    }
    if (found < 0) {
        set_sense(status, 0x04, 0x44, 0x00);
        return found;
    }

    if (from10 && (op == 0x5A || op == 0x1A)) {
        if (c[1] & 0x08)
            mode_strip_descriptors(data, &len);
        if (op == 0x1A)
            mode_to_6(data, &len);
    }
    copy_in(bufIn, inLen, data, len);
    free(data);
    return ST_OK;
}

/* ------------------------------------------------------------------ ATA */

static int ata_media_result(int rc, uint8_t *status)
{
    switch (rc) {
    case ST_OK:
        return ST_OK;
    case MEDIA_RANGE:
        set_fis(status, 0x51, 0x10); /* IDNF */
        return ST_CHECK;
    case MEDIA_MISCOMPARE:
        set_fis(status, 0x51, 0x40); /* UNC */
        return ST_CHECK;
    default:
        set_fis(status, 0x51, 0x04);
        return rc;
    }
}

static int ata_exec(const drive_t *d, const uint16_t *r, int dataIn, const uint8_t *bufOut, int outLen,
                    uint8_t *bufIn, int inLen, uint8_t *status)
{
    uint8_t feat = (uint8_t)r[0], cnt = (uint8_t)r[1], lo = (uint8_t)r[2], mid = (uint8_t)r[3], hi = (uint8_t)r[4],
            dev = (uint8_t)r[5], cmd = (uint8_t)r[6];
    set_fis(status, 0x50, 0x00);
    fis_regs(status, r);
    uint8_t key[3] = {cmd, feat, lo};
    char keyhex[2 * 3 + 1];
    uint8_t *data = NULL;
    size_t len = 0;
    int rc;

    /* Media access */
    int rd = 0, wr = 0, vf = 0, ext = 1;
    switch (cmd) {
    case 0x20: case 0x21: case 0xC8: case 0xC9: rd = 1; ext = 0; break;
    case 0x24: case 0x25: case 0x60: rd = 1; break;
    case 0x30: case 0x31: case 0xCA: case 0xCB: wr = 1; ext = 0; break;
    case 0x34: case 0x35: case 0x61: wr = 1; break;
    case 0x40: case 0x41: vf = 1; ext = 0; break;
    case 0x42: vf = 1; break;
    }
    if (rd || wr || vf) {
        uint64_t lba = (uint64_t)lo | (uint64_t)mid << 8 | (uint64_t)hi << 16;
        if (!ext)
            lba |= (uint64_t)(dev & 0x0F) << 24;
        else
            lba |= (uint64_t)(r[2] >> 8) << 24 | (uint64_t)(r[3] >> 8) << 32 | (uint64_t)(r[4] >> 8) << 40;
        uint64_t n = (cmd == 0x60 || cmd == 0x61) ? r[0] : ext ? r[1] : cnt;
        size_t buflen = rd ? (size_t)inLen : wr ? (size_t)outLen : 0;
        if (n == 0)
            n = buflen ? (buflen + d->blocksize - 1) / d->blocksize : (ext ? 65536 : 256);
        if (rd)
            rc = media_io(d, dataIn ? 'r' : 'n', lba, n, bufIn, (size_t)inLen);
        else if (wr)
            rc = media_io(d, dataIn ? 'n' : 'w', lba, n, (uint8_t *)bufOut, (size_t)outLen);
        else
            rc = media_io(d, 'n', lba, n, NULL, 0);
        return ata_media_result(rc, status);
    }

    switch (cmd) {
    case 0xB0: /* SMART RETURN STATUS */
        if (feat == 0xDA) {
            if (status != NULL) {
                status[FIS + 5] = d->smart_tripped ? 0xF4 : 0x4F;
                status[FIS + 6] = d->smart_tripped ? 0x2C : 0xC2;
            }
            return ST_OK;
        }
        break;
    case 0xE5: case 0x98: /* CHECK POWER MODE: active or idle */
        if (status != NULL)
            status[FIS + 12] = 0xFF;
        return ST_OK;
    case 0xF8: case 0x27: { /* READ NATIVE MAX ADDRESS (EXT) */
        uint64_t max = d->blocks ? d->blocks - 1 : 0;
        if (status != NULL) {
            status[FIS + 4] = (uint8_t)max;
            status[FIS + 5] = (uint8_t)(max >> 8);
            status[FIS + 6] = (uint8_t)(max >> 16);
            if (cmd == 0xF8) {
                status[FIS + 7] = (uint8_t)((dev & 0xF0) | ((max >> 24) & 0x0F));
            } else {
                status[FIS + 8] = (uint8_t)(max >> 24);
                status[FIS + 9] = (uint8_t)(max >> 32);
                status[FIS + 10] = (uint8_t)(max >> 40);
            }
        }
        return ST_OK;
    }
    case 0xB4: { /* SANITIZE DEVICE: answers its state in the count register, progress 0 */
        uint8_t *state = sanitize_state(d->dir);
        if (state == NULL) {
            set_fis(status, 0x51, 0x04);
            return ST_FILEIO;
        }
        if ((feat == 0x11 || feat == 0x12 || feat == 0x14) && (*state & 0x20)) {
            set_fis(status, 0x51, 0x04); /* frozen: ABORT */
            return ST_CHECK;
        }
        rc = ST_OK;
        if (feat == 0x11 || feat == 0x12) {
            rc = media_clear(d);
        } else if (feat == 0x14) { /* OVERWRITE EXT: pattern in LBA 31:0, written high byte first */
            uint8_t pattern[4] = {(uint8_t)(r[2] >> 8), hi, mid, lo};
            int passes = (cnt & 0x0F) ? (cnt & 0x0F) : 16;
            rc = media_fill(d, pattern, 4, (cnt & 0x80) && passes % 2 == 0);
        } else if (feat == 0x20) {
            *state |= 0x20;
        }
        if (rc == ST_OK && (feat == 0x11 || feat == 0x12 || feat == 0x14))
            *state |= 0x80;
        if (rc == ST_OK && status != NULL) {
            status[FIS + 4] = status[FIS + 5] = 0;
            status[FIS + 12] = 0;
            status[FIS + 13] = *state;
        }
        return ata_media_result(rc, status);
    }
    }

    int erase = cmd == 0xF4; /* SECURITY ERASE UNIT */

    /* Data-out */
    if (!dataIn && outLen > 0) {
        int at_offset = 0;
        uint64_t offset = 0;
        if (cmd == 0x92 || cmd == 0x93) { /* DOWNLOAD MICROCODE (DMA): offset in 512-byte blocks */
            key[2] = 0;
            at_offset = 1;
            offset = ((uint64_t)mid | (uint64_t)hi << 8) * 512;
        }
        hex_of(key, 3, keyhex);
        rc = write_out(d, keyhex, bufOut, (size_t)outLen, at_offset, offset);
        if (rc == ST_OK && erase)
            rc = media_clear(d);
        return ata_media_result(rc, status);
    }

    /* Non-data */
    if (!dataIn || inLen <= 0) {
        rc = erase ? media_clear(d) : ST_OK;
        return ata_media_result(rc, status);
    }

    /* Data-in */
    int found = find_answer(d, key, 3, 1, &data, &len);
    if (found == 0 && cmd == 0x47) { /* READ LOG DMA EXT: the READ LOG EXT files */
        uint8_t alt[3] = {0x2F, feat, lo};
        found = find_answer(d, alt, 3, 2, &data, &len);
    }
    if (found == 0) {
        set_fis(status, 0x51, 0x04); /* ABORT */
        return ST_CHECK;
    }
    if (found < 0) {
        set_fis(status, 0x51, 0x04);
        return found;
    }
    size_t skip = 0;
    if (cmd == 0x2F || cmd == 0x47) /* page number in LBA mid/high */
        skip = ((size_t)mid | (size_t)hi << 8) * 512;
    if (skip >= len)
        copy_in(bufIn, inLen, data, 0);
    else
        copy_in(bufIn, inLen, data + skip, len - skip);
    free(data);
    return ST_OK;
}

/* ------------------------------------------------------------------ exports */

EXPORT int Initialize(const char *logPath, int logLevel)
{
    (void)logPath;
    (void)logLevel;
    return ST_OK;
}

EXPORT int SetLogLevel(int logLevel)
{
    (void)logLevel;
    return ST_OK;
}

EXPORT int ResetPort(int port)
{
    (void)port;
    return ST_OK;
}

EXPORT void GetErrorString(int status, char *buf, unsigned size)
{
    if (buf == NULL || size == 0)
        return;
    const char *text;
    switch (status) {
    case ST_OK: text = "Success"; break;
    case ST_CHECK: text = "Check condition / ATA error (see the sense data or the register FIS)"; break;
    case ST_NODEV: text = "No such device"; break;
    case ST_FILEIO: text = "File I/O error in the drive folder"; break;
    case ST_BADFILE: text = "Malformed answer file in the drive folder (expected hex bytes)"; break;
    case ST_BADARG: text = "Invalid argument (missing buffer or command)"; break;
    default:
        snprintf(buf, size, "Unknown status %d", status);
        return;
    }
    snprintf(buf, size, "%s", text);
}

EXPORT void GetDeviceName(int devId, char *buf)
{
    if (buf == NULL)
        return;
    memset(buf, 0, DEVNAME_LEN);
    pthread_mutex_lock(&g_lock);
    drive_t d;
    if (find_drive(devId, &d) == ST_OK)
        snprintf(buf, DEVNAME_LEN, "%s", d.name);
    pthread_mutex_unlock(&g_lock);
}

EXPORT int GetDevHandle(int hba, unsigned char *buf)
{
    (void)hba;
    if (buf == NULL)
        return ST_BADARG;
    memset(buf, 0, DEVHANDLE_BUF);
    pthread_mutex_lock(&g_lock);
    char root[PATH_MAX];
    drives_root(root, sizeof root);
    char **names;
    int count = scan_names(root, &names);
    int listed = 0;
    for (int i = 0; i < count && listed < (DEVHANDLE_BUF - 1) / 4; i++) {
        drive_t d;
        load_drive(root, names[i], &d);
        if (d.iface != IF_SAS && d.iface != IF_SATA)
            continue;
        unsigned char *e = buf + 1 + 4 * listed;
        e[0] = 0; /* port, uint16 LE */
        e[1] = 0;
        e[2] = (unsigned char)((i + 1) & 0xFF); /* devHandle, uint16 LE */
        e[3] = (unsigned char)((i + 1) >> 8);
        listed++;
    }
    buf[0] = (unsigned char)listed;
    free_names(names, count);
    pthread_mutex_unlock(&g_lock);
    return ST_OK;
}

EXPORT int Get_Interface_Type_from_devHandle(int port, int devHandle)
{
    (void)port;
    pthread_mutex_lock(&g_lock);
    drive_t d;
    int rc = find_block_drive(devHandle, &d) == ST_OK ? (d.iface == IF_SATA ? 1 : 0) : -1;
    pthread_mutex_unlock(&g_lock);
    return rc;
}

EXPORT int SoftReset_to_devHandle(int port, int devHandle, unsigned char *status)
{
    (void)port;
    if (status != NULL)
        memset(status, 0, STATUS_LEN);
    pthread_mutex_lock(&g_lock);
    drive_t d;
    if (find_block_drive(devHandle, &d) == ST_OK && d.iface == IF_SATA)
        set_fis(status, 0x50, 0x00);
    pthread_mutex_unlock(&g_lock);
    return ST_OK;
}

static int sectors_io(int devHandle, int write, uint64_t lba, uint64_t num, uint64_t sectorSize, unsigned char *buf,
                      unsigned char *status)
{
    if (status != NULL)
        memset(status, 0, STATUS_LEN);
    if (buf == NULL && num > 0)
        return ST_BADARG;
    pthread_mutex_lock(&g_lock);
    drive_t d;
    int rc = find_block_drive(devHandle, &d);
    if (rc == ST_OK) {
        uint64_t ss = sectorSize ? sectorSize : d.blocksize;
        uint64_t bytes = num * ss;
        if (write) {
            /* the caller's buffer is num * sectorSize bytes; offsets use the drive's block size */
            rc = media_io(&d, 'w', lba, bytes / d.blocksize + (bytes % d.blocksize != 0), buf, (size_t)bytes);
        } else {
            if (buf != NULL)
                memset(buf, 0, (size_t)bytes);
            rc = media_io(&d, 'r', lba, bytes / d.blocksize + (bytes % d.blocksize != 0), buf, (size_t)bytes);
        }
        uint8_t fisstat = rc == ST_OK ? 0x50 : 0x51;
        uint8_t fiserr = rc == ST_OK ? 0x00 : rc == MEDIA_RANGE ? 0x10 : 0x04;
        rc = scsi_media_result(rc, status);
        if (d.iface == IF_SATA) {
            set_fis(status, fisstat, fiserr);
            if (status != NULL) {
                status[FIS + 4] = (uint8_t)lba;
                status[FIS + 5] = (uint8_t)(lba >> 8);
                status[FIS + 6] = (uint8_t)(lba >> 16);
                status[FIS + 7] = 0x40;
                status[FIS + 8] = (uint8_t)(lba >> 24);
                status[FIS + 9] = (uint8_t)(lba >> 32);
                status[FIS + 10] = (uint8_t)(lba >> 40);
                status[FIS + 12] = (uint8_t)num;
                status[FIS + 13] = (uint8_t)(num >> 8);
            }
        }
    }
    pthread_mutex_unlock(&g_lock);
    return rc;
}

EXPORT int WriteSectors_DMA_to_devHandle(int port, int devHandle, uint64_t startLba, uint32_t numSectors, uint32_t sectorSize,
                                         const unsigned char *data, unsigned char *status)
{
    (void)port;
    return sectors_io(devHandle, 1, startLba, numSectors, sectorSize, (unsigned char *)data, status);
}

EXPORT int ReadSectors_DMA_to_devHandle(int port, int devHandle, uint64_t startLba, uint64_t numSectors, uint64_t sectorSize,
                                        unsigned char *bufIn, unsigned char *status)
{
    (void)port;
    return sectors_io(devHandle, 0, startLba, numSectors, sectorSize, bufIn, status);
}

EXPORT int ScsiPassThrough_to_devHandle(int port, int devHandle, const unsigned char *cdb, int cdbLen, int dataIn,
                                        const unsigned char *bufOut, int outLen, unsigned char *bufIn, int inLen,
                                        unsigned char *status)
{
    (void)port;
    if (status != NULL)
        memset(status, 0, STATUS_LEN);
    if (bufIn == NULL || inLen < 0)
        inLen = 0;
    if (bufOut == NULL || outLen < 0)
        outLen = 0;
    if (dataIn && inLen > 0)
        memset(bufIn, 0, (size_t)inLen);
    if (cdb == NULL || cdbLen < 1)
        return ST_BADARG;
    pthread_mutex_lock(&g_lock);
    drive_t d;
    int rc = find_block_drive(devHandle, &d);
    if (rc == ST_OK)
        rc = scsi_exec(&d, cdb, cdbLen, dataIn, bufOut, outLen, bufIn, inLen, status);
    pthread_mutex_unlock(&g_lock);
    return rc;
}

EXPORT int AtaPassThrough_to_devHandle(int port, int devHandle, const uint16_t *regs, int dataIn,
                                       const unsigned char *bufOut, int outLen, unsigned char *bufIn, int inLen,
                                       unsigned char *status)
{
    (void)port;
    if (status != NULL)
        memset(status, 0, STATUS_LEN);
    if (bufIn == NULL || inLen < 0)
        inLen = 0;
    if (bufOut == NULL || outLen < 0)
        outLen = 0;
    if (dataIn && inLen > 0)
        memset(bufIn, 0, (size_t)inLen);
    if (regs == NULL)
        return ST_BADARG;
    pthread_mutex_lock(&g_lock);
    drive_t d;
    int rc = find_block_drive(devHandle, &d);
    if (rc == ST_OK && d.iface == IF_SAS) { /* a SAS drive refuses ATA commands: ABORT */
        set_fis(status, 0x51, 0x04);
        rc = ST_CHECK;
    }
    if (rc == ST_OK)
        rc = ata_exec(&d, regs, dataIn, bufOut, outLen, bufIn, inLen, status);
    pthread_mutex_unlock(&g_lock);
    return rc;
}
