/* Stand-in for \windows\peghelp.exe, the Windows CE help viewer: given a topic such as
 * \Windows\painthelp.htm#Main_Contents, it finds the page in the folder that stands for the
 * device's file system (two levels above this program) and writes that section, from its anchor
 * to the next one, as plain text on the standard output. */
#include <stdlib.h>
#include <unistd.h>
#include "devicepath.h"

/* Where the named anchor starts in the page, or NULL. */
static const char *find_anchor(const char *page, const char *anchor)
{
    char pattern[256];
    const char *found;
    snprintf(pattern, sizeof pattern, "name=\"%s\"", anchor);
    if ((found = strstr(page, pattern)) != NULL) {
        return found;
    }
    snprintf(pattern, sizeof pattern, "id=\"%s\"", anchor);
    return strstr(page, pattern);
}

int main(int argc, char **argv)
{
    char root[PATH_MAX];
    char topic[PATH_MAX];
    char page_path[PATH_MAX];
    char *anchor;
    if (argc < 2 || realpath("/proc/self/exe", root) == NULL) {
        fprintf(stderr, "peghelp: no topic\n");
        return 1;
    }
    *strrchr(root, '/') = '\0';
    *strrchr(root, '/') = '\0';
    snprintf(topic, sizeof topic, "%s", argv[1]);
    if ((anchor = strchr(topic, '#')) != NULL) {
        *anchor++ = '\0';
    }
    FILE *file = map_device_path(root, topic, page_path) ? fopen(page_path, "r") : NULL;
    if (file == NULL) {
        printf("Unknown help page: %s\n", topic);
        return 1;
    }
    char *page = calloc(1, 1 << 20);
    fread(page, 1, (1 << 20) - 1, file);
    fclose(file);
    const char *start = anchor != NULL ? find_anchor(page, anchor) : page;
    if (start == NULL) {
        printf("Unknown help section: %s\n", anchor);
        return 1;
    }
    /* The section ends where the next anchor begins. */
    const char *end = strstr(start + 1, "<a name=");
    int in_tag = anchor != NULL;
    int last = '\n';
    for (const char *c = start; *c != '\0' && c != end; c++) {
        if (*c == '<') {
            in_tag = 1;
        } else if (*c == '>') {
            in_tag = 0;
        } else if (!in_tag && !(*c == '\n' && last == '\n')) {
            putchar(last = *c);
        }
    }
    free(page);
    return 0;
}
