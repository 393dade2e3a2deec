/*
 * Stand-in for the one call that CynoTo makes into Windows' shell32.dll: SHGetKnownFolderPath,
 * asked for the LocalLow folder. It answers $HOME/AppData/LocalLow, allocated with malloc as the
 * caller frees it with Marshal.FreeCoTaskMem, and refuses any other folder id. Built with gcc as
 * libshell32.dll.so, the name .NET looks for on Linux when code imports "shell32.dll".
 */
#include <stdlib.h>
#include <string.h>

typedef struct { unsigned int data1; unsigned short data2, data3; unsigned char data4[8]; } guid_t;

static const guid_t local_low = { 0xA520A1A4, 0x1780, 0x4FF6, { 0xBD, 0x18, 0x16, 0x73, 0x43, 0xC5, 0xAF, 0x16 } };

int SHGetKnownFolderPath(const guid_t *rfid, unsigned int flags, void *token, char **path)
{
    const char *home = getenv("HOME");
    const char *tail = "/AppData/LocalLow";
    (void)flags;
    (void)token;
    *path = NULL;
    if (rfid == NULL || memcmp(rfid, &local_low, sizeof local_low) != 0 || home == NULL)
        return (int)0x80070057; /* E_INVALIDARG */
    *path = malloc(strlen(home) + strlen(tail) + 1);
    if (*path == NULL)
        return (int)0x8007000E; /* E_OUTOFMEMORY */
    strcpy(*path, home);
    strcat(*path, tail);
    return 0;
}
