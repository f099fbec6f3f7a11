/* Stand-in for the Windows CE file system, shared by the coredll and help viewer stand-ins:
 * a device path such as \Windows\painthelp.htm names, in any letter case, a file under a folder
 * of this machine that stands for the device's root. */
#include <dirent.h>
#include <limits.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>

/* Writes the path of this machine for the device path into out; returns 0 when a part of it is
 * missing. */
static int map_device_path(const char *root, const char *device_path, char *out)
{
    char parts[PATH_MAX];
    snprintf(out, PATH_MAX, "%s", root);
    snprintf(parts, sizeof parts, "%s", device_path);
    for (char *part = strtok(parts, "\\/"); part != NULL; part = strtok(NULL, "\\/")) {
        DIR *dir = opendir(out);
        struct dirent *entry;
        if (dir == NULL) {
            return 0;
        }
        while ((entry = readdir(dir)) != NULL && strcasecmp(entry->d_name, part) != 0) {
        }
        if (entry == NULL) {
            closedir(dir);
            return 0;
        }
        snprintf(out + strlen(out), PATH_MAX - strlen(out), "/%s", entry->d_name);
        closedir(dir);
    }
    return 1;
}
