/*
 * Shows a system-modal Windows message box whose icon comes from TsaResource.dll. The constructor
 * loads that library as a data file and keeps its handle, Show passes the handle with a resource
 * icon ID and button style to MessageBoxIndirect, and the finalizer releases the handle.
 */
using System;
using System.Runtime.InteropServices;

namespace TsaClientApplication
{
    public class TsaMsgBox
    {
        /// <summary>
        /// Module handle from LoadLibraryEx; it is 0 when loading failed, and every Show call
        /// shares it until finalization.
        /// </summary>
        private int hResource = 0;
        private const int MB_USERICON = 0x00000080;
        private const int LOAD_LIBRARY_AS_DATAFILE = 0x00000002;
        private const int MB_SYSTEMMODAL = 0x00000400;

        [DllImport("kernel32.dll")]
        private static extern int LoadLibraryEx(string lpFileName, int hFile, int dwFlags);

        [DllImport("kernel32.dll")]
        private static extern int FreeLibrary(int hLibModule);

        [DllImport("user32.dll")]
        private static extern int MessageBoxIndirect(ref MSGBOXPARAMS msg);

        public struct MSGBOXPARAMS
        {
            public int cbSize;
            public int hwndOwner;
            public int hInstance;
            public string lpszText;
            public string lpszCaption;
            public uint dwStyle;
            public int lpszIcon;
            public IntPtr dwContextHelpId;
            public IntPtr lpfnMsgBoxCallback;
            public uint dwLanguageId;
        };

        public TsaMsgBox()
        {
            // Data-file mode maps the library only for resource lookup, without running its code.
            hResource = LoadLibraryEx(@"TsaResource.dll", 0, LOAD_LIBRARY_AS_DATAFILE);
        }

        ~TsaMsgBox()
        {
            FreeLibrary(hResource);
        }

        public int Show(string message, string caption, TsaMsgBoxIcon IconId, TsaMsgBoxButton flags)
        {
            MSGBOXPARAMS oMSG = new MSGBOXPARAMS();

            // 40 equals ten four-byte fields, which is the struct's size in a 32-bit process.
            oMSG.cbSize = 40;
            // MB_USERICON makes the box load the icon named by lpszIcon from hInstance.
            oMSG.dwStyle = (uint)MB_SYSTEMMODAL | (uint)MB_USERICON | (uint)flags;
            oMSG.hInstance = hResource;
            oMSG.lpszCaption = caption;
            oMSG.lpszIcon = (int)IconId;
            oMSG.lpszText = message;

            return MessageBoxIndirect(ref oMSG);
        }
    }

    public enum TsaMsgBoxIcon : int
    {
        Succed = 101,
    }

    public enum TsaMsgBoxButton : uint
    {
        Ok = 0x00000100,
        OkCancel = 0x00000101,
        AbortRetryIgnore = 0x00000102,
        YesNoCancel = 0x00000103,
        YesNo = 0x00000104,
        RetryCancel = 0x00000105,
        CancelTryAgainContinue = 0x00000106
    }
}
