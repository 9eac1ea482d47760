/*
 * kernel32.c - stand-in for the Windows kernel32 loader calls, on Linux.
 *
 * src/CustomClasses/WindowsNativeMethods.cs declares [DllImport("kernel32.dll")]
 * LoadLibraryEx, GetProcAddress, FreeLibrary and SetDllDirectory. Under Mono on
 * Linux that import is served by this library, built as libkernel32.so and placed
 * beside GaldaBex.exe. The calls map onto dlopen/dlsym/dlclose; the backslashes of
 * the code's Windows paths (Globals._APP_PATH + "\\lsidll.dll") become slashes.
 *
 * Set GALDABEX_NATIVE_DEBUG to any value to see why a load failed (on stderr).
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))

/* HMODULE LoadLibraryEx(LPCSTR path, HANDLE hFile, DWORD flags); hFile and flags are ignored. */
EXPORT void *LoadLibraryEx(const char *path, void *hFile, unsigned flags)
{
    (void)hFile;
    (void)flags;
    if (path == NULL || *path == '\0')
        return NULL;

    char *p = strdup(path);
    if (p == NULL)
        return NULL;
    for (char *q = p; *q; q++)
        if (*q == '\\')
            *q = '/';

    void *h = dlopen(p, RTLD_NOW | RTLD_LOCAL);
    if (h == NULL && getenv("GALDABEX_NATIVE_DEBUG") != NULL)
        fprintf(stderr, "kernel32 stand-in: LoadLibraryEx(\"%s\") failed: %s\n", p, dlerror());
    free(p);
    return h;
}

/* FARPROC GetProcAddress(HMODULE module, LPCSTR name) */
EXPORT void *GetProcAddress(void *module, const char *name)
{
    if (module == NULL || name == NULL)
        return NULL;
    return dlsym(module, name);
}

/* BOOL FreeLibrary(HMODULE module): nonzero on success. */
EXPORT int FreeLibrary(void *module)
{
    if (module == NULL)
        return 0;
    return dlclose(module) == 0;
}

/* BOOL SetDllDirectory(LPCSTR path): nothing to do on Linux; reports success. */
EXPORT void *SetDllDirectory(const char *path)
{
    (void)path;
    return (void *)1;
}
