/* Заглушка kernel32: API профилей Windows (GetPrivateProfileString / WritePrivateProfileString),
 * которым ConfigManager читает и пишет файл настроек. Под Mono на Linux kernel32 нет; эта библиотека
 * собирается gcc в libkernel32.so рядом с программой и повторяет поведение Windows:
 * список секций при section == NULL, список ключей при key == NULL (строки через '\0', в конце два '\0'),
 * усечение до размера буфера, обрезка пробелов значения; удаление ключа при value == NULL,
 * удаление секции при key == NULL, создание файла и секции при записи. */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct { char **lines; int count; } Ini;

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s)) s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1])) *--end = '\0';
    return s;
}

static void ini_load(Ini *ini, const char *file)
{
    char buf[4096];
    FILE *f = fopen(file, "r");
    ini->lines = NULL;
    ini->count = 0;
    if (!f) return;
    while (fgets(buf, sizeof buf, f)) {
        buf[strcspn(buf, "\r\n")] = '\0';
        ini->lines = realloc(ini->lines, (ini->count + 1) * sizeof(char *));
        ini->lines[ini->count++] = strdup(buf);
    }
    fclose(f);
}

static int ini_save(Ini *ini, const char *file)
{
    int i;
    FILE *f = fopen(file, "w");
    if (!f) return 0;
    for (i = 0; i < ini->count; i++) fprintf(f, "%s\r\n", ini->lines[i]);
    fclose(f);
    return 1;
}

static void ini_free(Ini *ini)
{
    int i;
    for (i = 0; i < ini->count; i++) free(ini->lines[i]);
    free(ini->lines);
}

/* Имя секции строки "[name]" в buf или NULL */
static char *section_name(const char *line, char *buf, size_t size)
{
    char *end;
    snprintf(buf, size, "%s", line);
    line = trim(buf);
    if (*line != '[' || !(end = strchr(line, ']'))) return NULL;
    *end = '\0';
    return trim((char *)line + 1);
}

/* Имя ключа строки "key=value" в buf, значение в *value, или NULL */
static char *key_name(const char *line, char *buf, size_t size, char **value)
{
    char *eq;
    snprintf(buf, size, "%s", line);
    eq = strchr(buf, '=');
    if (!eq || *trim(buf) == ';' || *trim(buf) == '[') return NULL;
    *eq = '\0';
    if (value) *value = trim(eq + 1);
    return trim(buf);
}

/* Индекс строки заголовка секции или -1; конец секции в *end */
static int find_section(Ini *ini, const char *section, int *end)
{
    char buf[4096], *name;
    int i, start = -1;
    for (i = 0; i < ini->count; i++) {
        if (!(name = section_name(ini->lines[i], buf, sizeof buf))) continue;
        if (start >= 0) break;
        if (strcasecmp(name, section) == 0) start = i;
    }
    *end = i;
    return start;
}

static int find_key(Ini *ini, int start, int end, const char *key)
{
    char buf[4096], *name;
    int i;
    for (i = start + 1; i < end; i++)
        if ((name = key_name(ini->lines[i], buf, sizeof buf, NULL)) && strcasecmp(name, key) == 0) return i;
    return -1;
}

/* Добавить имя в список "a\0b\0\0"; при нехватке места - усечение */
static int append_name(char *out, int size, int pos, const char *name, int *full)
{
    int len = strlen(name);
    if (*full) return pos;
    if (pos + len + 2 > size) {
        len = size - pos - 2;
        *full = 1;
    }
    if (len < 0) return pos;
    memcpy(out + pos, name, len);
    out[pos + len] = '\0';
    return pos + len + 1;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *out, int size, const char *file)
{
    Ini ini;
    char buf[4096], *name, *value = NULL;
    int i, start, end, pos = 0, full = 0, len;

    if (!out || size <= 0) return 0;
    ini_load(&ini, file);
    if (!section || !key) {
        start = section ? find_section(&ini, section, &end) : -1;
        for (i = section ? start + 1 : 0; (section ? start >= 0 && i < end : i < ini.count); i++) {
            name = section ? key_name(ini.lines[i], buf, sizeof buf, NULL) : section_name(ini.lines[i], buf, sizeof buf);
            if (name) pos = append_name(out, size, pos, name, &full);
        }
        ini_free(&ini);
        if (size == 1) { out[0] = '\0'; return 0; }
        out[pos] = '\0';
        if (pos == 0) out[1] = '\0';
        return full ? size - 2 : pos;
    }
    start = find_section(&ini, section, &end);
    if (start >= 0 && (i = find_key(&ini, start, end, key)) >= 0) key_name(ini.lines[i], buf, sizeof buf, &value);
    if (!value) {
        snprintf(buf, sizeof buf, "%s", def ? def : "");
        value = trim(buf);
    }
    len = strlen(value);
    if (len > size - 1) len = size - 1;
    memcpy(out, value, len);
    out[len] = '\0';
    ini_free(&ini);
    return len;
}

long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    Ini ini;
    char line[4096];
    int i, start, end, result;

    if (!section) return 0;
    ini_load(&ini, file);
    start = find_section(&ini, section, &end);
    if (!key) {
        /* удалить секцию целиком */
        if (start >= 0) {
            for (i = start; i < end; i++) free(ini.lines[i]);
            memmove(ini.lines + start, ini.lines + end, (ini.count - end) * sizeof(char *));
            ini.count -= end - start;
        }
    } else {
        i = start >= 0 ? find_key(&ini, start, end, key) : -1;
        if (!value) {
            /* удалить ключ */
            if (i >= 0) {
                free(ini.lines[i]);
                memmove(ini.lines + i, ini.lines + i + 1, (ini.count - i - 1) * sizeof(char *));
                ini.count--;
            }
        } else {
            snprintf(line, sizeof line, "%s=%s", key, value);
            if (i >= 0) {
                free(ini.lines[i]);
                ini.lines[i] = strdup(line);
            } else {
                ini.lines = realloc(ini.lines, (ini.count + 2) * sizeof(char *));
                if (start < 0) {
                    snprintf(line, sizeof line, "[%s]", section);
                    ini.lines[ini.count++] = strdup(line);
                    start = ini.count - 1;
                    end = ini.count;
                    snprintf(line, sizeof line, "%s=%s", key, value);
                }
                /* новый ключ - после последнего непустого ключа секции */
                while (end > start + 1 && ini.lines[end - 1][strspn(ini.lines[end - 1], " \t")] == '\0') end--;
                memmove(ini.lines + end + 1, ini.lines + end, (ini.count - end) * sizeof(char *));
                ini.lines[end] = strdup(line);
                ini.count++;
            }
        }
    }
    result = ini_save(&ini, file);
    ini_free(&ini);
    return result;
}
