/* Stand-in for Windows' kernel32.dll: the console window and the AC line state.
   The AC state is the first character of $STUB_STATE/ac: '0' AC out, '1' AC in (no file: AC in). */
#include <stdio.h>
#include <stdlib.h>

typedef struct
{
    unsigned char ACLineStatus, BatteryFlag, BatteryLifePercent, SystemStatusFlag;
    unsigned int BatteryLifeTime, BatteryFullLifeTime;
} SYSTEM_POWER_STATUS;

void *GetConsoleWindow(void)
{
    return (void *)1;
}

int GetSystemPowerStatus(SYSTEM_POWER_STATUS *status)
{
    char path[4096];
    const char *state = getenv("STUB_STATE");
    snprintf(path, sizeof path, "%s/ac", state ? state : ".");
    FILE *f = fopen(path, "r");
    int c = f ? fgetc(f) : '1';
    if (f)
        fclose(f);
    *status = (SYSTEM_POWER_STATUS){ c == '0' ? 0 : 1, 1, 100, 0, -1, -1 };
    return 1;
}
