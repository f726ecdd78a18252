/* Stand-in for the parts of Windows' kernel32 that this program calls, for Linux under
   Mono, which finds libkernel32.so for "kernel32.dll". */
#include <dlfcn.h>

void *LoadLibrary(const char *path)
{
    return dlopen(path, RTLD_NOW);
}

void *GetProcAddress(void *lib, const char *funName)
{
    return dlsym(lib, funName);
}

int FreeLibrary(void *lib)
{
    return dlclose(lib) == 0;
}
