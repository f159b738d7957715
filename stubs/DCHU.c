/* Stand-in for the BIOS interface library (DCHU.dll) behind the DCHU class.
   App settings are kept in $STUB_STATE/appsettings, one byte at page * 256 + index.
   WMI package N is read from the 256-byte file $STUB_STATE/wmiN (zeros where there is none). */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static FILE *open_state(const char *name, const char *mode)
{
    char path[4096];
    const char *state = getenv("STUB_STATE");
    snprintf(path, sizeof path, "%s/%s", state ? state : ".", name);
    return fopen(path, mode);
}

void ReadAppSettings(int page, int index, int length, unsigned char *data)
{
    memset(data, 0, length);
    FILE *f = open_state("appsettings", "rb");
    if (!f)
        return;
    fseek(f, page * 256 + index, SEEK_SET);
    fread(data, 1, length, f);
    fclose(f);
}

void WriteAppSettings(int page, int index, int length, const unsigned char *data)
{
    FILE *f = open_state("appsettings", "r+b");
    if (!f)
        f = open_state("appsettings", "w+b");
    fseek(f, 0, SEEK_END);
    for (long end = ftell(f); end < page * 256 + index; end++)
        fputc(0, f);
    fseek(f, page * 256 + index, SEEK_SET);
    fwrite(data, 1, length, f);
    fclose(f);
}

void GetWMIPackage(int package, unsigned char *data)
{
    char name[32];
    snprintf(name, sizeof name, "wmi%d", package);
    memset(data, 0, 256);
    FILE *f = open_state(name, "rb");
    if (!f)
        return;
    fread(data, 1, 256, f);
    fclose(f);
}
