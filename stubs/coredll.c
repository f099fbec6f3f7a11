/* Stand-in for coredll.dll, the Windows CE system library, as libcoredll.so: the calls that the
 * program makes, on this machine. The device's file system is the folder that holds this
 * library. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <libgen.h>
#include <spawn.h>
#include <stdint.h>
#include <unistd.h>
#include "devicepath.h"

extern char **environ;

#define LOGPIXELSX 88

/* The screen's logical DPI for LOGPIXELSX; 0 for what this stand-in does not know. */
int GetDeviceCaps(void *hdc, int index)
{
    return index == LOGPIXELSX ? 96 : 0;
}

/* Starts the program at the device path with the command line as its one argument, and writes its
 * process id into the process information. Nonzero only when the program was started. */
int CreateProcess(const char *image_name, const char *command_line, void *process_attributes,
                  void *thread_attributes, int inherit_handles, int create_flags, void *environment,
                  void *current_directory, unsigned char *startup_info, int32_t *process_information)
{
    Dl_info info;
    char root[PATH_MAX];
    char program[PATH_MAX];
    pid_t pid;
    if (image_name == NULL || !dladdr((void *)CreateProcess, &info)) {
        return 0;
    }
    snprintf(root, sizeof root, "%s", info.dli_fname);
    if (!map_device_path(dirname(root), image_name, program) || access(program, X_OK) != 0) {
        return 0;
    }
    char *argv[] = { program, (char *)command_line, NULL };
    if (command_line == NULL || command_line[0] == '\0') {
        argv[1] = NULL;
    }
    if (posix_spawn(&pid, program, NULL, NULL, argv, environ) != 0) {
        return 0;
    }
    if (process_information != NULL) {
        process_information[0] = pid;
        process_information[2] = pid;
    }
    return 1;
}
