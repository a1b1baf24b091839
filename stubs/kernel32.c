/* Stand-in for kernel32.dll's GetDriveType, built as libkernel32.dll.so. There are no drive
   letters here: a drive is given as a directory path, to which the wrapper appends a backslash. */
#include <stdio.h>
#include <string.h>
#include <sys/stat.h>

#define DRIVE_NO_ROOT_DIR 1
#define DRIVE_FIXED 3

int GetDriveType(const char *root_path)
{
    char path[4096];
    struct stat st;
    int n = (int)strlen(root_path);
    if (n > 0 && root_path[n - 1] == '\\')
        n--;
    snprintf(path, sizeof path, "%.*s", n, root_path);
    return stat(path, &st) == 0 && S_ISDIR(st.st_mode) ? DRIVE_FIXED : DRIVE_NO_ROOT_DIR;
}
