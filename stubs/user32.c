/* Stand-in for Windows' user32.dll: keyboard input and the console window.
   keybd_event prints each key event it receives, so a user sees what was sent. */
#include <stdio.h>

#define KEYEVENTF_KEYUP 0x0002

void keybd_event(unsigned char bVk, unsigned char bScan, unsigned int dwFlags, int dwExtraInfo)
{
    printf("keybd_event %d %s\n", bVk, (dwFlags & KEYEVENTF_KEYUP) ? "up" : "down");
    fflush(stdout);
}

int ShowWindow(void *hWnd, int nCmdShow)
{
    return 0;
}
