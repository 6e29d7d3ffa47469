/* Stand-in for the Windows calls of TsaMsgBox (kernel32 LoadLibraryEx/FreeLibrary, user32 MessageBoxIndirect)
 * on a host without them. The build compiles it into libtsamsgbox.so and maps kernel32.dll and user32.dll to it in
 * TsaClientApplication.exe.config. There is no TsaResource.dll here: LoadLibraryEx loads nothing. */
#include <stdint.h>
#include <stdio.h>

/* MSGBOXPARAMS as TsaMsgBox declares it */
typedef struct {
    int32_t cbSize;
    int32_t hwndOwner;
    int32_t hInstance;
    const char *lpszText;
    const char *lpszCaption;
    uint32_t dwStyle;
    int32_t lpszIcon;
    intptr_t dwContextHelpId;
    intptr_t lpfnMsgBoxCallback;
    uint32_t dwLanguageId;
} MSGBOXPARAMS;

#define IDOK 1

int32_t LoadLibraryEx(const char *lpFileName, int32_t hFile, int32_t dwFlags)
{
    (void)lpFileName; (void)hFile; (void)dwFlags;
    return 0;
}

int32_t FreeLibrary(int32_t hLibModule)
{
    (void)hLibModule;
    return 1;
}

/* The message box: its caption and text go to standard error */
int32_t MessageBoxIndirect(MSGBOXPARAMS *msg)
{
    fprintf(stderr, "%s: %s\n", msg->lpszCaption, msg->lpszText);
    return IDOK;
}
