/*
 * Stand-in for the Windows shell (shell32.dll and shlwapi.dll) on a machine that has none. It is
 * not the shell: it opens, explores and shows nothing. It holds only the functions ShellLib binds
 * and its jobs reach, built by stubs/shell-stub.targets into libshell32.so and libshlwapi.so
 * beside each program and test that loads ShellLib.
 *   - ShellExecuteW, ShellExecuteExW: fail as the shell does for a missing file; else append
 *     "verb<TAB>path" to the file named by SHELL_STUB_LOG (standard output when unset).
 *   - SHAddToRecentDocs: keeps the recent documents, a path a line, in the file named by
 *     SHELL_STUB_RECENT.
 *   - SHGetFileInfo (8-bit, as Mono marshals CharSet.Auto): the type name only.
 *   - StrRetToBSTR: a BSTR laid out as Mono frees one (a byte length before the UTF-16 text).
 */
#include <ctype.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

typedef uint16_t WCHAR;
typedef int BOOL;

#define SE_ERR_FNF 2
#define SE_SUCCESS 42
#define SHARD_PIDL 1
#define SHARD_PATHW 3
#define SHGFI_TYPENAME 0x400
#define SHGFI_USEFILEATTRIBUTES 0x10
#define FILE_ATTRIBUTE_DIRECTORY 0x10
#define STRRET_WSTR 0
#define STRRET_OFFSET 1
#define STRRET_CSTR 2
#define E_INVALIDARG ((int32_t)0x80070057)

typedef struct {
    uint32_t cbSize;
    uint32_t fMask;
    void *hwnd;
    const WCHAR *lpVerb;
    const WCHAR *lpFile;
    const WCHAR *lpParameters;
    const WCHAR *lpDirectory;
    int nShow;
    void *hInstApp;
    void *lpIDList;
    const WCHAR *lpClass;
    void *hkeyClass;
    uint32_t dwHotKey;
    void *hIcon;
    void *hProcess;
} SHELLEXECUTEINFOW;

typedef struct {
    void *hIcon;
    int iIcon;
    uint32_t dwAttributes;
    char szDisplayName[260];
    char szTypeName[80];
} SHFILEINFOA;

typedef struct {
    uint32_t uType;
    union {
        WCHAR *pOleStr;
        uint32_t uOffset;
        char cStr[260];
    };
} STRRET;

/* UTF-16 to a new UTF-8 string; NULL gives NULL. */
static char *utf8_from_utf16(const WCHAR *s)
{
    size_t n = 0, i = 0;
    char *out;
    if (!s)
        return NULL;
    while (s[n])
        n++;
    out = malloc(n * 3 + 1);
    for (size_t k = 0; k < n; k++) {
        uint32_t c = s[k];
        if (c >= 0xD800 && c < 0xDC00 && k + 1 < n && s[k + 1] >= 0xDC00 && s[k + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++k] - 0xDC00);
        if (c < 0x80) {
            out[i++] = (char)c;
        } else if (c < 0x800) {
            out[i++] = (char)(0xC0 | c >> 6);
            out[i++] = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            out[i++] = (char)(0xE0 | c >> 12);
            out[i++] = (char)(0x80 | (c >> 6 & 0x3F));
            out[i++] = (char)(0x80 | (c & 0x3F));
        } else {
            out[i++] = (char)(0xF0 | c >> 18);
            out[i++] = (char)(0x80 | (c >> 12 & 0x3F));
            out[i++] = (char)(0x80 | (c >> 6 & 0x3F));
            out[i++] = (char)(0x80 | (c & 0x3F));
        }
    }
    out[i] = 0;
    return out;
}

/* A BSTR of len UTF-16 units from UTF-16 text. */
static WCHAR *bstr_from_utf16(const WCHAR *s, size_t len)
{
    char *block = malloc(4 + len * 2 + 2);
    WCHAR *b = (WCHAR *)(block + 4);
    *(uint32_t *)block = (uint32_t)(len * 2);
    memcpy(b, s, len * 2);
    b[len] = 0;
    return b;
}

/* A BSTR from 8-bit UTF-8 text. */
static WCHAR *bstr_from_utf8(const char *s)
{
    size_t n = strlen(s), len = 0;
    WCHAR *tmp = malloc((n + 1) * 2), *b;
    for (size_t i = 0; i < n;) {
        unsigned char c = (unsigned char)s[i];
        uint32_t cp;
        int extra = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        cp = extra ? c & (0x3F >> extra) : c;
        for (i++; extra-- > 0 && i < n; i++)
            cp = cp << 6 | ((unsigned char)s[i] & 0x3F);
        if (cp >= 0x10000) {
            cp -= 0x10000;
            tmp[len++] = (WCHAR)(0xD800 + (cp >> 10));
            tmp[len++] = (WCHAR)(0xDC00 + (cp & 0x3FF));
        } else {
            tmp[len++] = (WCHAR)cp;
        }
    }
    b = bstr_from_utf16(tmp, len);
    free(tmp);
    return b;
}

static int path_exists(const char *path)
{
    struct stat st;
    return path && stat(path, &st) == 0;
}

/* Records one shell request; 0 when it could not be written. */
static int record(const WCHAR *verb, const char *path)
{
    const char *log = getenv("SHELL_STUB_LOG");
    char *v = verb ? utf8_from_utf16(verb) : strdup("open");
    FILE *f = log ? fopen(log, "a") : stdout;
    int ok = f != NULL;
    if (f) {
        fprintf(f, "%s\t%s\n", v, path);
        if (log)
            fclose(f);
        else
            fflush(f);
    }
    free(v);
    return ok;
}

/* Returns a value above 32 on success, SE_ERR_FNF for a missing file. */
void *ShellExecuteW(void *hwnd, const WCHAR *operation, const WCHAR *file, const WCHAR *parameters,
                    const WCHAR *directory, int show)
{
    char *path = utf8_from_utf16(file);
    intptr_t result = path_exists(path) && record(operation, path) ? SE_SUCCESS : SE_ERR_FNF;
    free(path);
    return (void *)result;
}

BOOL ShellExecuteExW(SHELLEXECUTEINFOW *info)
{
    char *path;
    BOOL ok;
    if (!info || info->cbSize != sizeof(SHELLEXECUTEINFOW))
        return 0;
    path = utf8_from_utf16(info->lpFile);
    ok = path_exists(path) && record(info->lpVerb, path);
    info->hInstApp = (void *)(intptr_t)(ok ? SE_SUCCESS : SE_ERR_FNF);
    free(path);
    return ok;
}

void SHAddToRecentDocs(uint32_t flags, const void *pv)
{
    const char *name = getenv("SHELL_STUB_RECENT");
    FILE *f;
    if (!name)
        return;
    if (flags == SHARD_PATHW && pv) {
        char *path = utf8_from_utf16(pv);
        if ((f = fopen(name, "a"))) {
            fprintf(f, "%s\n", path);
            fclose(f);
        }
        free(path);
    } else if (flags == SHARD_PIDL && !pv) {
        if ((f = fopen(name, "w")))
            fclose(f);
    }
}

uintptr_t SHGetFileInfo(const char *path, uint32_t attributes, SHFILEINFOA *info, uint32_t size, uint32_t flags)
{
    int is_folder;
    struct stat st;
    memset(info, 0, size < sizeof(SHFILEINFOA) ? size : sizeof(SHFILEINFOA));
    if (flags & SHGFI_USEFILEATTRIBUTES) {
        is_folder = (attributes & FILE_ATTRIBUTE_DIRECTORY) != 0;
    } else {
        if (!path || stat(path, &st) != 0)
            return 0;
        is_folder = S_ISDIR(st.st_mode);
    }
    if (flags & SHGFI_TYPENAME) {
        const char *base = path ? path : "", *dot;
        for (const char *p = base; *p; p++)
            if (*p == '/' || *p == '\\')
                base = p + 1;
        dot = strrchr(base, '.');
        if (is_folder) {
            strcpy(info->szTypeName, "File folder");
        } else if (dot && dot[1] && strlen(dot + 1) < sizeof(info->szTypeName) - 6) {
            size_t i = 0;
            for (const char *p = dot + 1; *p; p++)
                info->szTypeName[i++] = (char)toupper((unsigned char)*p);
            strcpy(info->szTypeName + i, " File");
        } else {
            strcpy(info->szTypeName, "File");
        }
    }
    return 1;
}

int32_t StrRetToBSTR(STRRET *strret, const void *pidl, WCHAR **bstr)
{
    if (!strret || !bstr)
        return E_INVALIDARG;
    switch (strret->uType) {
    case STRRET_WSTR: {
        size_t len = 0;
        while (strret->pOleStr[len])
            len++;
        *bstr = bstr_from_utf16(strret->pOleStr, len);
        /* The shell frees the string, as CoTaskMemFree does (Mono allocates it with malloc). */
        free(strret->pOleStr);
        strret->pOleStr = NULL;
        return 0;
    }
    case STRRET_OFFSET:
        *bstr = bstr_from_utf8((const char *)pidl + strret->uOffset);
        return 0;
    case STRRET_CSTR:
        *bstr = bstr_from_utf8(strret->cStr);
        return 0;
    }
    *bstr = NULL;
    return E_INVALIDARG;
}
