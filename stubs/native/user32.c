/* Stand-in for user32.dll and dwmapi.dll, which Mono does not have off Windows: the functions CalnoZo
 * calls, doing nothing. There is no capture to release, no window manager to send messages to, the
 * system metrics are 0 and there are no top-level windows to list. App.config maps both DLLs here. */
#include <stdint.h>

int ReleaseCapture(void) { return 1; }
intptr_t SendMessage(intptr_t h, int msg, intptr_t w, intptr_t l) { return 0; }
int GetSystemMetrics(int index) { return 0; }
int GetWindowLong(intptr_t h, int index) { return 0; }
int SetWindowLong(intptr_t h, int index, int value) { return 0; }
int EnumWindows(void *callback, intptr_t l) { return 1; }
uint32_t GetWindowThreadProcessId(intptr_t h, uint32_t *pid) { *pid = 0; return 0; }
int GetWindowText(intptr_t h, uint16_t *text, int max) { if (max > 0) text[0] = 0; return 0; }
int DwmSetWindowAttribute(intptr_t h, int attribute, void *value, int size) { return 0; }
