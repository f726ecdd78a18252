/* Stand-in for the parts of Windows' kernel32 that this program calls, for Linux under
   Mono, which finds libkernel32.so for "kernel32"; kernel32.dll.config maps "kernel32.dll" to it. */
#include <ctype.h>
#include <dlfcn.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>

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

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s))
        s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1]))
        *--end = 0;
    return s;
}

/* The value of key in [section] of the file, else def; names match without regard to case.
   Copies at most size - 1 characters and a null into retVal, and returns how many it copied. */
int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *retVal, int size, const char *filePath)
{
    char line[4096];
    const char *value = def;
    int inSection = 0, n;
    FILE *f = fopen(filePath, "r");

    while (f && value == def && fgets(line, sizeof line, f))
    {
        char *s = trim(line), *end;
        if (*s == '[')
        {
            if ((end = strchr(s, ']')) != NULL)
                *end = 0;
            inSection = strcasecmp(s + 1, section) == 0;
        }
        else if (inSection && (end = strchr(s, '=')) != NULL)
        {
            *end = 0;
            if (strcasecmp(trim(s), key) == 0)
                value = trim(end + 1);
        }
    }
    n = (int)strlen(value);
    if (n > size - 1)
        n = size - 1;
    memcpy(retVal, value, n);
    retVal[n] = 0;
    if (f)
        fclose(f);
    return n;
}
