/* Stand-in for Windows kernel32's GetShortPathName, built as libkernel32.so for PrinoRa under
 * Mono (src/App.config maps kernel32.dll to it). Linux has no short names: the short form of an
 * existing path is the path itself. A missing path, or one that does not fit the buffer, leaves
 * the buffer empty and returns 0; otherwise the length copied is returned. */
#include <string.h>
#include <sys/stat.h>

int GetShortPathName(const char *path, char *shortPath, int shortPathLength)
{
    struct stat st;
    size_t len = strlen(path);

    if (shortPathLength > 0)
        shortPath[0] = '\0';
    if (stat(path, &st) != 0 || len + 1 > (size_t) shortPathLength)
        return 0;
    memcpy(shortPath, path, len + 1);
    return (int) len;
}
