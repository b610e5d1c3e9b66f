/* Stand-in for the two kernel32 calls that iniConfigClass imports, GetPrivateProfileString and
   WritePrivateProfileString, for machines without Windows. It reads and writes INI files itself.
   On non-Windows builds the library compiles it into libkernel32.so beside BRARENEX.Common.dll,
   where Mono finds it for [DllImport("kernel32")]. Strings arrive as UTF-8. */
#include <ctype.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* The whole file as a string; an empty one when the file is missing. */
static char *read_file(const char *path)
{
    FILE *f = fopen(path, "rb");
    long n = 0;
    char *text;
    if (f) {
        fseek(f, 0, SEEK_END);
        n = ftell(f);
        fseek(f, 0, SEEK_SET);
    }
    text = malloc(n + 1);
    if (f) {
        n = (long)fread(text, 1, n, f);
        fclose(f);
    }
    text[n] = '\0';
    return text;
}

static void trim(const char **b, const char **e)
{
    while (*b < *e && isspace((unsigned char)**b)) (*b)++;
    while (*e > *b && isspace((unsigned char)(*e)[-1])) (*e)--;
}

static int same(const char *b, const char *e, const char *name)
{
    size_t n = strlen(name);
    return (size_t)(e - b) == n && strncasecmp(b, name, n) == 0;
}

/* Looks for key in [section], both case-insensitive. Found: its line and its value, and 1.
   Not found: 0, and *insert is where a key of that section goes (after its last entry), or NULL with no such section. */
static int find(const char *text, const char *section, const char *key, const char **line, const char **line_end,
                const char **value, const char **value_end, const char **insert)
{
    int in_section = 0;
    const char *p = text;
    *insert = NULL;
    while (*p) {
        const char *end = strchr(p, '\n');
        const char *next = end ? end + 1 : p + strlen(p);
        const char *b = p, *e = next;
        trim(&b, &e);
        if (b < e && *b == '[') {
            const char *sb = b + 1, *se = memchr(sb, ']', e - sb);
            in_section = 0;
            if (se) {
                trim(&sb, &se);
                in_section = same(sb, se, section);
            }
            if (in_section) *insert = next;
        } else if (in_section && b < e) {
            const char *eq = memchr(b, '=', e - b);
            *insert = next;
            if (eq) {
                const char *kb = b, *ke = eq, *vb = eq + 1, *ve = e;
                trim(&kb, &ke);
                trim(&vb, &ve);
                if (same(kb, ke, key)) {
                    *line = p;
                    *line_end = next;
                    *value = vb;
                    *value_end = ve;
                    return 1;
                }
            }
        }
        p = next;
    }
    return 0;
}

/* Copies the value of key in [section] of the file, else def, into ret (size chars with the NUL); returns its length. */
int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *path)
{
    char *text = read_file(path);
    const char *line, *line_end, *value, *value_end, *insert;
    int n;
    if (!find(text, section, key, &line, &line_end, &value, &value_end, &insert)) {
        value = def ? def : "";
        value_end = value + strlen(value);
    }
    n = (int)(value_end - value);
    if (n > size - 1) n = size - 1;
    memcpy(ret, value, n);
    ret[n] = '\0';
    free(text);
    return n;
}

/* Sets key=val in [section] of the file, replacing the key's line or adding it, and the section and the file when missing. */
int64_t WritePrivateProfileString(const char *section, const char *key, const char *val, const char *path)
{
    char *text = read_file(path);
    const char *line, *line_end, *value, *value_end, *insert;
    const char *head, *tail;
    int found = find(text, section, key, &line, &line_end, &value, &value_end, &insert);
    FILE *f;
    if (found) {
        head = line;
        tail = line_end;
    } else {
        head = tail = insert ? insert : text + strlen(text);
    }
    f = fopen(path, "wb");
    if (!f) {
        free(text);
        return 0;
    }
    fwrite(text, 1, head - text, f);
    if (head > text && head[-1] != '\n') fputc('\n', f);
    if (!found && !insert) fprintf(f, "[%s]\n", section);
    fprintf(f, "%s=%s\n", key, val);
    fputs(tail, f);
    fclose(f);
    free(text);
    return 1;
}
