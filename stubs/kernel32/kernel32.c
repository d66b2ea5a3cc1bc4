/* Stand-in for kernel32's GetPrivateProfileString: reads a value from an INI file (backslashes are path
 * separators), section and key ignoring case, and copies the value, or the default, cut to size-1
 * characters. Returns the length copied. Built into libkernel32.so for [DllImport("kernel32")]. */
#include <ctype.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>

static char *trim(char *text)
{
    char *end;
    while (isspace((unsigned char)*text))
        text++;
    end = text + strlen(text);
    while (end > text && isspace((unsigned char)end[-1]))
        *--end = '\0';
    return text;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *retVal, int size,
                            const char *filePath)
{
    char path[4096], line[1024], *text, *mark;
    const char *value = NULL;
    int inSection = 0, length;
    FILE *file;

    snprintf(path, sizeof path, "%s", filePath);
    for (text = path; *text; text++)
        if (*text == '\\')
            *text = '/';
    file = fopen(path, "r");
    while (file && !value && fgets(line, sizeof line, file)) {
        text = trim(line);
        if (*text == '[' && (mark = strchr(text, ']'))) {
            *mark = '\0';
            inSection = strcasecmp(trim(text + 1), section) == 0;
        } else if (inSection && (mark = strchr(text, '='))) {
            *mark = '\0';
            if (strcasecmp(trim(text), key) == 0)
                value = trim(mark + 1);
        }
    }
    if (file)
        fclose(file);
    if (!value)
        value = def;
    length = strlen(value);
    if (length > size - 1)
        length = size - 1;
    memcpy(retVal, value, length);
    retVal[length] = '\0';
    return length;
}
