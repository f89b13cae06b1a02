/* Stand-in for the device's native DLLs: esmdssh.dll (serial number), and Windows CE's
   coredll.dll and aygshell.dll. Built with gcc into libcestubs.so; <dllmap> maps the DLL names. */
#include <stdlib.h>
#include <string.h>

/* esmdssh.dll: the device serial number is read from CE_DEVICE_SERIAL; the caller's buffer holds
   8 characters. Returns 0, or 1 (the device answered nothing) when the variable is unset. */
int ReadESMdsshNo(char *buffer)
{
	const char *serial = getenv("CE_DEVICE_SERIAL");
	if (serial == NULL)
		return 1;
	strncpy(buffer, serial, 8);
	buffer[8] = '\0';
	return 0;
}

/* coredll.dll: there is no window with that title here. */
void *FindWindow(void *className, const char *windowName)
{
	return NULL;
}

int ShowWindow(void *hwnd, int state)
{
	return 0;
}

void *GetForegroundWindow(void)
{
	return NULL;
}

/* coredll.dll: there is no sound device here; the sound counts as played. */
int PlaySound(const void *sound, void *module, int flags)
{
	return 1;
}

/* aygshell.dll: the touch screen stand-in answers every gesture check as a tap-and-hold
   (GN_CONTEXTMENU), so the caller opens its context menu. */
int SHRecognizeGesture(void *info)
{
	return 1000;
}
