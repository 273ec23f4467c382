/* Stand-in for Windows' kernel32 on Linux, built to libkernel32.so by INIProcess.csproj.
   It holds only WritePrivateProfileString, the one call of INI_Codec.vfIniWriteValue:
   DllImport("kernel32", CharSet = CharSet.Unicode) hands it UTF-16 strings and reads a long back. */
#include <ctype.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char *utf8(const uint16_t *s)
{
    size_t n = 0;
    while (s[n])
        n++;
    char *out = malloc(n * 3 + 1), *p = out;
    for (size_t i = 0; i < n; i++)
    {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80)
            *p++ = c;
        else if (c < 0x800)
            *p++ = 0xC0 | c >> 6;
        else if (c < 0x10000)
            *p++ = 0xE0 | c >> 12, *p++ = 0x80 | (c >> 6 & 0x3F);
        else
            *p++ = 0xF0 | c >> 18, *p++ = 0x80 | (c >> 12 & 0x3F), *p++ = 0x80 | (c >> 6 & 0x3F);
        if (c >= 0x80)
            *p++ = 0x80 | (c & 0x3F);
    }
    *p = 0;
    return out;
}

static void trim(char **b, char **e)
{
    while (*b < *e && isspace((unsigned char)**b))
        (*b)++;
    while (*e > *b && isspace((unsigned char)(*e)[-1]))
        (*e)--;
}

/* names of sections and keys match without regard to case, as on Windows */
static int same(char *b, char *e, const char *name)
{
    trim(&b, &e);
    return (size_t)(e - b) == strlen(name) && strncasecmp(b, name, e - b) == 0;
}

int64_t WritePrivateProfileString(const uint16_t *pwSection, const uint16_t *pwKey, const uint16_t *pwValue, const uint16_t *pwFile)
{
    if (!pwSection || !pwKey || !pwValue || !pwFile)
        return 0;
    char *section = utf8(pwSection), *key = utf8(pwKey), *value = utf8(pwValue), *path = utf8(pwFile);
    char *text = NULL;
    long len = 0;
    int64_t ok = 0;
    FILE *f = fopen(path, "rb");
    if (f)
    {
        fseek(f, 0, SEEK_END);
        len = ftell(f);
        rewind(f);
        text = malloc(len + 1);
        len = fread(text, 1, len, f);
        fclose(f);
    }
    if ((f = fopen(path, "wb")))
    {
        int in = 0, done = 0;
        for (char *line = text, *next; line < text + len; line = next)
        {
            char *eol = memchr(line, '\n', text + len - line), *b = line, *e;
            next = e = eol ? eol + 1 : text + len;
            trim(&b, &e);
            char *close = memchr(b, ']', e - b), *eq = memchr(b, '=', e - b);
            if (b < e && *b == '[' && close)
            {
                if (in && !done)
                    fprintf(f, "%s=%s\n", key, value), done = 1;
                in = same(b + 1, close, section);
            }
            else if (in && !done && eq && same(b, eq, key))
            {
                fprintf(f, "%s=%s", key, value), done = 1;
                line = e;
            }
            fwrite(line, 1, next - line, f);
        }
        if (!done)
        {
            if (len && text[len - 1] != '\n')
                fputc('\n', f);
            /* still in the section only when it is the file's last one */
            if (!in)
                fprintf(f, "[%s]\n", section);
            fprintf(f, "%s=%s\n", key, value);
        }
        ok = fclose(f) == 0;
    }
    free(text);
    free(section);
    free(key);
    free(value);
    free(path);
    return ok;
}
