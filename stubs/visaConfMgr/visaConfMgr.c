/*
 * Stand-in for the VISA conflict manager, the native library (libvisaConfMgr.so) that Calvarix.Visa
 * calls through ConflictManager/Internal/NativeMethods.cs. It exports exactly the 24 VISACM_*
 * functions declared there and keeps a real conflict table: in memory, shared by every nested
 * Initialize/Close, and in the plain-text file named by the environment variable
 * CALVARIX_VISACM_TABLE. Installed implementations are "installed" lines of that file, written by
 * whoever installs one; no function here adds one. File format (fields separated by tabs, with
 * \t, \n, \r and \\ escaped inside text; '#' lines are comments):
 *   installed <api> <vendor id> <guid> <enabled 0|1> <location> <friendly name> [<comments>]
 *   preferred <api> <guid>
 *   resource  <api> <interface type> <interface number> <resource class>
 *   handler   <guid> <handler type 0..2> [<comments>]   (belongs to the resource line above it)
 */
#include <errno.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <sys/types.h>

#define EXPORT __attribute__((visibility("default")))

#define VI_SUCCESS 0
#define VI_ERROR_SYSTEM_ERROR (-1073807360)
#define VI_ERROR_RSRC_NFOUND (-1073807343)
#define VI_ERROR_INV_RSRC_NAME (-1073807342)
#define VI_ERROR_INV_SETUP (-1073807302)
#define VI_ERROR_ALLOC (-1073807300)
#define VI_ERROR_USER_BUF (-1073807247)
#define VI_ERROR_INV_PARAMETER (-1073807240)

#define TABLE_ENV "CALVARIX_VISACM_TABLE"
#define MAX_TEXT 255 /* callers' text buffers hold 256 chars, GUID buffers 39 */
#define GUID_LEN 36
#define CHOSEN_BY_RM 1
#define CHOSEN_BY_USER 2
#define FLUSH_OVERWRITE_ALWAYS 0

typedef unsigned short ushort;
typedef struct { char guid[GUID_LEN + 1]; short type; char *comments; } Handler;
typedef struct { short api; ushort intfType, intfNum; char *rsrcClass; Handler *h; int nh; } Resource;
typedef struct { short api; ushort vendor, enabled; char guid[GUID_LEN + 1]; char *location, *name, *comments; } Visa;
typedef struct { short api; char guid[GUID_LEN + 1]; } Preferred;
typedef struct { Visa *v; int nv; Preferred *p; int np; Resource *r; int nr; } Table;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Table table;
static int initCount, dirty, storeConflictsOnly, haveStamp;
static char path[MAX_TEXT + 1];
static struct stat stamp; /* the file as last loaded or written */

#define BEGIN int rc = VI_SUCCESS; pthread_mutex_lock(&lock); if (initCount == 0) FAIL(VI_ERROR_INV_SETUP);
#define END done: pthread_mutex_unlock(&lock); return rc;
#define FAIL(code) do { rc = (code); goto done; } while (0)
#define CHECK(expr) do { if ((rc = (expr)) != VI_SUCCESS) goto done; } while (0)

static void freeResource(Resource *r)
{
    for (int i = 0; i < r->nh; i++) free(r->h[i].comments);
    free(r->h);
    free(r->rsrcClass);
}

static void freeTable(Table *t)
{
    for (int i = 0; i < t->nv; i++) { free(t->v[i].location); free(t->v[i].name); free(t->v[i].comments); }
    for (int i = 0; i < t->nr; i++) freeResource(&t->r[i]);
    free(t->v); free(t->p); free(t->r);
    memset(t, 0, sizeof *t);
}

/* Makes room for one more element; the new element is zeroed. */
static void *grow(void **array, int count, size_t size)
{
    char *a = realloc(*array, (count + 1) * size);
    if (!a) return NULL;
    *array = a;
    return memset(a + count * size, 0, size);
}

/* Accepts a GUID with or without braces and stores it lower-case without them. */
static int readGuid(const char *in, char out[GUID_LEN + 1])
{
    size_t n = strlen(in);
    if (n == GUID_LEN + 2 && in[0] == '{' && in[n - 1] == '}') { in++; n -= 2; }
    if (n != GUID_LEN) return VI_ERROR_INV_PARAMETER;
    for (int i = 0; i < GUID_LEN; i++) {
        char c = in[i];
        int dash = (i == 8 || i == 13 || i == 18 || i == 23);
        if (dash ? c != '-' : !((c >= '0' && c <= '9') || ((c | 0x20) >= 'a' && (c | 0x20) <= 'f')))
            return VI_ERROR_INV_PARAMETER;
        out[i] = dash ? c : (char)(c >= 'A' && c <= 'F' ? c | 0x20 : c);
    }
    out[GUID_LEN] = '\0';
    return VI_SUCCESS;
}

static int checkText(const char *s)
{
    return !s ? VI_ERROR_USER_BUF : strlen(s) > MAX_TEXT ? VI_ERROR_INV_PARAMETER : VI_SUCCESS;
}

static int checkRsrcClass(const char *s)
{
    if (!s) return VI_ERROR_USER_BUF;
    if (!*s || strlen(s) > MAX_TEXT) return VI_ERROR_INV_RSRC_NAME;
    for (; *s; s++) if ((unsigned char)*s <= ' ') return VI_ERROR_INV_RSRC_NAME;
    return VI_SUCCESS;
}

static int dupText(char **dst, const char *s)
{
    char *copy = strdup(s ? s : "");
    if (!copy) return VI_ERROR_ALLOC;
    free(*dst);
    *dst = copy;
    return VI_SUCCESS;
}

static Visa *findVisa(Table *t, short api, const char *guid)
{
    for (int i = 0; i < t->nv; i++) if (t->v[i].api == api && !strcmp(t->v[i].guid, guid)) return &t->v[i];
    return NULL;
}

static Preferred *findPreferred(Table *t, short api)
{
    for (int i = 0; i < t->np; i++) if (t->p[i].api == api) return &t->p[i];
    return NULL;
}

static int findResource(Table *t, short api, ushort type, ushort num, const char *cls)
{
    for (int i = 0; i < t->nr; i++) {
        Resource *r = &t->r[i];
        if (r->api == api && r->intfType == type && r->intfNum == num && !strcasecmp(r->rsrcClass, cls)) return i;
    }
    return -1;
}

/* The index-th resource of one API type, as an index into the whole table, or -1. */
static int nthResource(short api, int index)
{
    for (int i = 0; i < table.nr; i++) if (table.r[i].api == api && index-- == 0) return i;
    return -1;
}

static void removeResource(Table *t, int i)
{
    freeResource(&t->r[i]);
    memmove(&t->r[i], &t->r[i + 1], (t->nr - i - 1) * sizeof *t->r);
    t->nr--;
}

static void removeHandler(Table *t, int ri, int hi)
{
    Resource *r = &t->r[ri];
    free(r->h[hi].comments);
    memmove(&r->h[hi], &r->h[hi + 1], (r->nh - hi - 1) * sizeof *r->h);
    if (--r->nh == 0) removeResource(t, ri);
}

static int addResource(Table *t, short api, ushort type, ushort num, const char *cls, int *index)
{
    int rc;
    if ((*index = findResource(t, api, type, num, cls)) >= 0) return VI_SUCCESS;
    Resource *r = grow((void **)&t->r, t->nr, sizeof *t->r);
    if (!r) return VI_ERROR_ALLOC;
    if ((rc = dupText(&r->rsrcClass, cls)) != VI_SUCCESS) return rc;
    r->api = api; r->intfType = type; r->intfNum = num;
    *index = t->nr++;
    return VI_SUCCESS;
}

/* A handler already recorded for the GUID keeps its place and takes the new type and comments. */
static int setHandler(Resource *r, const char *guid, short type, const char *comments)
{
    Handler *h = NULL;
    for (int i = 0; i < r->nh && !h; i++) if (!strcmp(r->h[i].guid, guid)) h = &r->h[i];
    if (!h) {
        if (!(h = grow((void **)&r->h, r->nh, sizeof *r->h))) return VI_ERROR_ALLOC;
        strcpy(h->guid, guid);
        r->nh++;
    }
    h->type = type;
    return dupText(&h->comments, comments);
}

static int setPreferred(Table *t, short api, const char *guid)
{
    Preferred *p = findPreferred(t, api);
    if (!p && !(p = grow((void **)&t->p, t->np++, sizeof *t->p))) { t->np--; return VI_ERROR_ALLOC; }
    p->api = api;
    strcpy(p->guid, guid);
    return VI_SUCCESS;
}

/* ---- the file ---- */

static int number(const char *s, long min, long max, long *out)
{
    char *end;
    errno = 0;
    *out = strtol(s, &end, 0);
    return (*s && !*end && !errno && *out >= min && *out <= max) ? VI_SUCCESS : VI_ERROR_INV_PARAMETER;
}

/* Splits a line at tabs in place and undoes the escapes; returns the field count. */
static int split(char *line, char **fields, int max)
{
    int n = 0;
    for (char *s = line;; s++) {
        if (n == max) return max + 1;
        fields[n++] = s;
        char *w = s;
        for (; *s && *s != '\t'; s++) {
            if (*s == '\\' && s[1]) { s++; *w++ = *s == 't' ? '\t' : *s == 'n' ? '\n' : *s == 'r' ? '\r' : *s; }
            else *w++ = *s;
        }
        int last = !*s;
        *w = '\0';
        if (last) return n;
    }
}

static int addRecord(Table *t, char **f, int n, int *lastResource)
{
    long api, a, b, c;
    char guid[GUID_LEN + 1];
    int rc;
    if (!strcmp(f[0], "installed") && (n == 7 || n == 8)) {
        if (number(f[1], 0, 32767, &api) || number(f[2], 0, 65535, &a) || readGuid(f[3], guid) ||
            number(f[4], 0, 1, &b) || checkText(f[5]) || checkText(f[6]) || (n == 8 && checkText(f[7])) ||
            findVisa(t, (short)api, guid))
            return VI_ERROR_INV_SETUP;
        Visa *v = grow((void **)&t->v, t->nv, sizeof *t->v);
        if (!v) return VI_ERROR_ALLOC;
        t->nv++;
        v->api = (short)api; v->vendor = (ushort)a; v->enabled = (ushort)b;
        strcpy(v->guid, guid);
        if ((rc = dupText(&v->location, f[5])) || (rc = dupText(&v->name, f[6]))) return rc;
        return dupText(&v->comments, n == 8 ? f[7] : "");
    } else if (!strcmp(f[0], "preferred") && n == 3) {
        if (number(f[1], 0, 32767, &api) || readGuid(f[2], guid)) return VI_ERROR_INV_SETUP;
        return setPreferred(t, (short)api, guid);
    } else if (!strcmp(f[0], "resource") && n == 5) {
        if (number(f[1], 0, 32767, &api) || number(f[2], 0, 65535, &a) || number(f[3], 0, 65535, &b) ||
            checkRsrcClass(f[4]))
            return VI_ERROR_INV_SETUP;
        return addResource(t, (short)api, (ushort)a, (ushort)b, f[4], lastResource);
    } else if (!strcmp(f[0], "handler") && (n == 3 || n == 4) && *lastResource >= 0) {
        if (readGuid(f[1], guid) || number(f[2], 0, CHOSEN_BY_USER, &c) || (n == 4 && checkText(f[3])))
            return VI_ERROR_INV_SETUP;
        return setHandler(&t->r[*lastResource], guid, (short)c, n == 4 ? f[3] : "");
    }
    return VI_ERROR_INV_SETUP;
}

static int changedOnDisk(void)
{
    struct stat st;
    if (stat(path, &st) != 0) return 0;
    return !haveStamp || st.st_ino != stamp.st_ino || st.st_size != stamp.st_size ||
        st.st_mtim.tv_sec != stamp.st_mtim.tv_sec || st.st_mtim.tv_nsec != stamp.st_mtim.tv_nsec;
}

/* Reads the file named by the environment variable; a missing file is an empty table. The
   current table is replaced only when the whole file was read. */
static int loadTable(void)
{
    const char *p = getenv(TABLE_ENV);
    if (!p || !*p || strlen(p) > MAX_TEXT) return VI_ERROR_INV_SETUP;
    Table t = { 0 };
    struct stat st;
    int rc = VI_SUCCESS, have = 0, lastResource = -1;
    FILE *f = fopen(p, "r");
    if (!f && errno != ENOENT) return VI_ERROR_INV_SETUP;
    if (f) {
        char *line = NULL, *fields[9];
        size_t cap = 0;
        ssize_t len;
        while (rc == VI_SUCCESS && (len = getline(&line, &cap, f)) >= 0) {
            while (len > 0 && (line[len - 1] == '\n' || line[len - 1] == '\r')) line[--len] = '\0';
            if (len == 0 || line[0] == '#') continue;
            rc = addRecord(&t, fields, split(line, fields, 8), &lastResource);
        }
        if (rc == VI_SUCCESS && ferror(f)) rc = VI_ERROR_INV_SETUP;
        have = fstat(fileno(f), &st) == 0;
        free(line);
        fclose(f);
    }
    if (rc != VI_SUCCESS) { freeTable(&t); return rc; }
    freeTable(&table);
    table = t;
    strcpy(path, p);
    haveStamp = have;
    if (have) stamp = st;
    dirty = 0;
    return VI_SUCCESS;
}

static void putText(FILE *f, const char *s)
{
    for (; *s; s++) {
        if (*s == '\t' || *s == '\n' || *s == '\r' || *s == '\\') fputc('\\', f);
        fputc(*s == '\t' ? 't' : *s == '\n' ? 'n' : *s == '\r' ? 'r' : *s, f);
    }
}

/* With store-conflicts-only set, only resources with more than one handler are written. */
static int writeTable(void)
{
    FILE *f = fopen(path, "w");
    if (!f) return VI_ERROR_SYSTEM_ERROR;
    fputs("# Conflict table of the visaConfMgr stand-in (stubs/visaConfMgr), not of a VISA installation.\n", f);
    for (int i = 0; i < table.nv; i++) {
        Visa *v = &table.v[i];
        fprintf(f, "installed\t%d\t0x%04X\t%s\t%u\t", v->api, v->vendor, v->guid, v->enabled);
        putText(f, v->location); fputc('\t', f);
        putText(f, v->name); fputc('\t', f);
        putText(f, v->comments); fputc('\n', f);
    }
    for (int i = 0; i < table.np; i++) fprintf(f, "preferred\t%d\t%s\n", table.p[i].api, table.p[i].guid);
    for (int i = 0; i < table.nr; i++) {
        Resource *r = &table.r[i];
        if (storeConflictsOnly && r->nh < 2) continue;
        fprintf(f, "resource\t%d\t%u\t%u\t", r->api, r->intfType, r->intfNum);
        putText(f, r->rsrcClass); fputc('\n', f);
        for (int j = 0; j < r->nh; j++) {
            fprintf(f, "handler\t%s\t%d\t", r->h[j].guid, r->h[j].type);
            putText(f, r->h[j].comments); fputc('\n', f);
        }
    }
    int failed = ferror(f);
    if (fclose(f) != 0 || failed) return VI_ERROR_SYSTEM_ERROR;
    haveStamp = stat(path, &stamp) == 0;
    dirty = 0;
    return VI_SUCCESS;
}

/* ---- exported functions ---- */

/* The first Initialize loads the file; a nested one reloads it when the environment names another
   file, or when the file changed on disk and the table holds no unsaved change. */
EXPORT int VISACM_Initialize(void)
{
    pthread_mutex_lock(&lock);
    const char *p = getenv(TABLE_ENV);
    int rc = VI_SUCCESS;
    if (initCount == 0 || !p || strcmp(p, path) != 0 || (!dirty && changedOnDisk())) rc = loadTable();
    if (rc == VI_SUCCESS) initCount++;
    pthread_mutex_unlock(&lock);
    return rc;
}

/* The last Close drops the table and whatever was not flushed. */
EXPORT int VISACM_Close(void)
{
    BEGIN
    if (--initCount == 0) { freeTable(&table); dirty = storeConflictsOnly = 0; }
    END
}

EXPORT int VISACM_SetStoreConflictsOnly(ushort storeConflicts)
{
    BEGIN
    storeConflictsOnly = storeConflicts != 0;
    END
}

EXPORT int VISACM_GetStoreConflictsOnly(ushort *storeConflicts)
{
    BEGIN
    if (!storeConflicts) FAIL(VI_ERROR_USER_BUF);
    *storeConflicts = (ushort)storeConflictsOnly;
    END
}

EXPORT int VISACM_GetConflictTableFilename(char *filename)
{
    BEGIN
    if (!filename) FAIL(VI_ERROR_USER_BUF);
    strcpy(filename, path);
    END
}

EXPORT int VISACM_GetResourceCount2(short apiType, int *numberRsrcs)
{
    BEGIN
    if (apiType < 0) FAIL(VI_ERROR_INV_PARAMETER);
    if (!numberRsrcs) FAIL(VI_ERROR_USER_BUF);
    *numberRsrcs = 0;
    for (int i = 0; i < table.nr; i++) if (table.r[i].api == apiType) ++*numberRsrcs;
    END
}

EXPORT int VISACM_ClearResourceHandlersFromTable2(short apiType)
{
    BEGIN
    if (apiType < 0) FAIL(VI_ERROR_INV_PARAMETER);
    for (int i = table.nr - 1; i >= 0; i--) if (table.r[i].api == apiType) removeResource(&table, i);
    dirty = 1;
    END
}

EXPORT int VISACM_CreateHandler2(short apiType, ushort interfaceType, ushort interfaceNumber, const char *sessionType,
    const char *guid_SRM, short conflictHandlerType, const char *comments)
{
    BEGIN
    char guid[GUID_LEN + 1];
    int index;
    if (apiType < 0 || conflictHandlerType < 0 || conflictHandlerType > CHOSEN_BY_USER) FAIL(VI_ERROR_INV_PARAMETER);
    if (!guid_SRM) FAIL(VI_ERROR_USER_BUF);
    CHECK(checkRsrcClass(sessionType));
    CHECK(readGuid(guid_SRM, guid));
    CHECK(checkText(comments));
    CHECK(addResource(&table, apiType, interfaceType, interfaceNumber, sessionType, &index));
    dirty = 1;
    CHECK(setHandler(&table.r[index], guid, conflictHandlerType, comments));
    END
}

EXPORT int VISACM_DeleteHandler2(short apiType, ushort interfaceType, ushort interfaceNumber, const char *sessionType,
    const char *guid_SRM)
{
    BEGIN
    char guid[GUID_LEN + 1];
    if (apiType < 0) FAIL(VI_ERROR_INV_PARAMETER);
    if (!guid_SRM) FAIL(VI_ERROR_USER_BUF);
    CHECK(checkRsrcClass(sessionType));
    CHECK(readGuid(guid_SRM, guid));
    int ri = findResource(&table, apiType, interfaceType, interfaceNumber, sessionType);
    for (int hi = 0; ri >= 0 && hi < table.r[ri].nh; hi++) {
        if (!strcmp(table.r[ri].h[hi].guid, guid)) { removeHandler(&table, ri, hi); dirty = 1; goto done; }
    }
    FAIL(VI_ERROR_RSRC_NFOUND);
    END
}

/* Removes the GUID's handlers from every resource of the API type, and the GUID as preferred. */
EXPORT int VISACM_DeleteHandlerByGUID2(short apiType, const char *guid_SRM)
{
    BEGIN
    char guid[GUID_LEN + 1];
    if (apiType < 0) FAIL(VI_ERROR_INV_PARAMETER);
    if (!guid_SRM) FAIL(VI_ERROR_USER_BUF);
    CHECK(readGuid(guid_SRM, guid));
    for (int ri = table.nr - 1; ri >= 0; ri--) {
        for (int hi = table.r[ri].nh - 1; table.r[ri].api == apiType && hi >= 0; hi--) {
            if (strcmp(table.r[ri].h[hi].guid, guid)) continue;
            int last = table.r[ri].nh == 1;
            removeHandler(&table, ri, hi);
            dirty = 1;
            if (last) break;
        }
    }
    Preferred *p = findPreferred(&table, apiType);
    if (p && !strcmp(p->guid, guid)) { *p = table.p[--table.np]; dirty = 1; }
    END
}

EXPORT int VISACM_DeleteResourceByIndex2(short apiType, int resourceIndex)
{
    BEGIN
    if (apiType < 0 || resourceIndex < 0) FAIL(VI_ERROR_INV_PARAMETER);
    int ri = nthResource(apiType, resourceIndex);
    if (ri < 0) FAIL(VI_ERROR_RSRC_NFOUND);
    removeResource(&table, ri);
    dirty = 1;
    END
}

/* Answers the first handler chosen by the user, else the first chosen by the resource manager. */
EXPORT int VISACM_FindChosenHandler2(short apiType, ushort interfaceType, ushort interfaceNumber, const char *sessionType,
    char *guid_SRM, short *conflictHandlerType)
{
    BEGIN
    if (apiType < 0) FAIL(VI_ERROR_INV_PARAMETER);
    if (!guid_SRM || !conflictHandlerType || !sessionType) FAIL(VI_ERROR_USER_BUF);
    int ri = findResource(&table, apiType, interfaceType, interfaceNumber, sessionType);
    Handler *found = NULL;
    for (int hi = 0; ri >= 0 && hi < table.r[ri].nh; hi++) {
        Handler *h = &table.r[ri].h[hi];
        if (h->type == CHOSEN_BY_USER) { found = h; break; }
        if (h->type == CHOSEN_BY_RM && !found) found = h;
    }
    if (!found) FAIL(VI_ERROR_RSRC_NFOUND);
    strcpy(guid_SRM, found->guid);
    *conflictHandlerType = found->type;
    END
}

EXPORT int VISACM_QueryResource2(short apiType, int resourceIndex, ushort *interfaceType, ushort *interfaceNumber,
    char *sessionType, short *numHandlers)
{
    BEGIN
    if (apiType < 0 || resourceIndex < 0) FAIL(VI_ERROR_INV_PARAMETER);
    if (!interfaceType || !interfaceNumber || !sessionType || !numHandlers) FAIL(VI_ERROR_USER_BUF);
    int ri = nthResource(apiType, resourceIndex);
    if (ri < 0) FAIL(VI_ERROR_RSRC_NFOUND);
    Resource *r = &table.r[ri];
    *interfaceType = r->intfType;
    *interfaceNumber = r->intfNum;
    strcpy(sessionType, r->rsrcClass);
    *numHandlers = (short)r->nh;
    END
}

EXPORT int VISACM_QueryResourceHandler2(short apiType, int resourceIndex, int handlerIndex, char *guid_SRM,
    short *conflictHandlerType, char *comments)
{
    BEGIN
    if (apiType < 0 || resourceIndex < 0 || handlerIndex < 0) FAIL(VI_ERROR_INV_PARAMETER);
    if (!guid_SRM || !conflictHandlerType || !comments) FAIL(VI_ERROR_USER_BUF);
    int ri = nthResource(apiType, resourceIndex);
    if (ri < 0 || handlerIndex >= table.r[ri].nh) FAIL(VI_ERROR_RSRC_NFOUND);
    Handler *h = &table.r[ri].h[handlerIndex];
    strcpy(guid_SRM, h->guid);
    *conflictHandlerType = h->type;
    strcpy(comments, h->comments);
    END
}

EXPORT int VISACM_GetVisaPreferred2(short apiType, char *guid_SRM)
{
    BEGIN
    if (apiType < 0) FAIL(VI_ERROR_INV_PARAMETER);
    if (!guid_SRM) FAIL(VI_ERROR_USER_BUF);
    Preferred *p = findPreferred(&table, apiType);
    if (!p) FAIL(VI_ERROR_RSRC_NFOUND);
    strcpy(guid_SRM, p->guid);
    END
}

EXPORT int VISACM_SetVisaPreferred2(short apiType, const char *guid_SRM)
{
    BEGIN
    char guid[GUID_LEN + 1];
    if (apiType < 0) FAIL(VI_ERROR_INV_PARAMETER);
    if (!guid_SRM) FAIL(VI_ERROR_USER_BUF);
    CHECK(readGuid(guid_SRM, guid));
    CHECK(setPreferred(&table, apiType, guid));
    dirty = 1;
    END
}

EXPORT int VISACM_GetInstalledVisaCount2(short apiType, int *numberOfVisas)
{
    BEGIN
    if (apiType < 0) FAIL(VI_ERROR_INV_PARAMETER);
    if (!numberOfVisas) FAIL(VI_ERROR_USER_BUF);
    *numberOfVisas = 0;
    for (int i = 0; i < table.nv; i++) if (table.v[i].api == apiType) ++*numberOfVisas;
    END
}

EXPORT int VISACM_GetInstalledVisa2(short apiType, int index, ushort *vendorID, char *guid_SRM, char *visaPathLocation,
    char *visaFriendlyName, char *comments)
{
    BEGIN
    if (apiType < 0 || index < 0) FAIL(VI_ERROR_INV_PARAMETER);
    if (!vendorID || !guid_SRM || !visaPathLocation || !visaFriendlyName || !comments) FAIL(VI_ERROR_USER_BUF);
    for (int i = 0; i < table.nv; i++) {
        Visa *v = &table.v[i];
        if (v->api != apiType || index-- != 0) continue;
        *vendorID = v->vendor;
        strcpy(guid_SRM, v->guid);
        strcpy(visaPathLocation, v->location);
        strcpy(visaFriendlyName, v->name);
        strcpy(comments, v->comments);
        goto done;
    }
    FAIL(VI_ERROR_RSRC_NFOUND);
    END
}

EXPORT int VISACM_GetVisaEnabled2(short apiType, const char *guid_SRM, ushort *enabled)
{
    BEGIN
    char guid[GUID_LEN + 1];
    if (apiType < 0) FAIL(VI_ERROR_INV_PARAMETER);
    if (!guid_SRM || !enabled) FAIL(VI_ERROR_USER_BUF);
    CHECK(readGuid(guid_SRM, guid));
    Visa *v = findVisa(&table, apiType, guid);
    if (!v) FAIL(VI_ERROR_RSRC_NFOUND);
    *enabled = v->enabled;
    END
}

EXPORT int VISACM_SetVisaEnabled2(short apiType, const char *guid_SRM, ushort enabled)
{
    BEGIN
    char guid[GUID_LEN + 1];
    if (apiType < 0) FAIL(VI_ERROR_INV_PARAMETER);
    if (!guid_SRM) FAIL(VI_ERROR_USER_BUF);
    CHECK(readGuid(guid_SRM, guid));
    Visa *v = findVisa(&table, apiType, guid);
    if (!v) FAIL(VI_ERROR_RSRC_NFOUND);
    v->enabled = enabled != 0;
    dirty = 1;
    END
}

/* Only OverwriteAlways exists: the table is written whether or not the file changed on disk since
   it was loaded or written, which fileOnDiskWasNewer reports. */
EXPORT int VISACM_FlushConflictFile(short behavior, ushort *fileOnDiskWasNewer)
{
    BEGIN
    if (behavior != FLUSH_OVERWRITE_ALWAYS) FAIL(VI_ERROR_INV_PARAMETER);
    if (!fileOnDiskWasNewer) FAIL(VI_ERROR_USER_BUF);
    *fileOnDiskWasNewer = (ushort)changedOnDisk();
    CHECK(writeTable());
    END
}

EXPORT int VISACM_GetIsDirty(ushort *isDirty)
{
    BEGIN
    if (!isDirty) FAIL(VI_ERROR_USER_BUF);
    *isDirty = (ushort)dirty;
    END
}

EXPORT int VISACM_ReloadFile(void)
{
    BEGIN
    CHECK(loadTable());
    END
}

/* Empties the whole table, installed implementations included. */
EXPORT int VISACM_ClearEntireTable(void)
{
    BEGIN
    freeTable(&table);
    dirty = 1;
    END
}
