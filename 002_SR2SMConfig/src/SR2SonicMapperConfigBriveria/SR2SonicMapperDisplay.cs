/*
 * Declares the entry points of the native display client DLL for platform invoke. All use the C
 * calling convention and return a pointer-sized value. Init and OnPaint take no client pointer,
 * while every other function takes a pgfxClient pointer as its first argument.
 */
using System;
using System.Runtime.InteropServices;

namespace PellaRen
{
    public class SonicMapperDisplay
    {
        /// <summary>
        /// The DLL is located by name only when the first of these functions is called. A missing
        /// DLL raises DllNotFoundException at that call, not at startup.
        /// </summary>
        const string SMDisplayDLLName = "SR2SMDisplayClient.dll";

        /// <summary>
        /// By default a bool is marshalled as a 4-byte Win32 BOOL, so the native side must accept
        /// an int-sized value.
        /// </summary>
        [DllImport(SMDisplayDLLName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr Init(bool bFitToClient);

        [DllImport(SMDisplayDLLName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr Uninit(IntPtr pgfxClient);

        [DllImport(SMDisplayDLLName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr Start(IntPtr pgfxClient);

        [DllImport(SMDisplayDLLName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr Stop(IntPtr pgfxClient);

        [DllImport(SMDisplayDLLName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr OnPaint();

        [DllImport(SMDisplayDLLName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr SetTarget(IntPtr pgfxClient, IntPtr hWnd, IntPtr ParenthWnd, Int32 Width, Int32 Height);

        /// <summary>
        /// pImageData is passed as a raw address with no pinning or copying, so the caller must
        /// keep that memory valid for the duration of the call.
        /// </summary>
        [DllImport(SMDisplayDLLName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr SetBackground(IntPtr pgfxClient, IntPtr pImageData, Int32 Width, Int32 Height);

        /// <summary>
        /// Width and height are passed by reference, so the native code can both read and overwrite
        /// them.
        /// </summary>
        [DllImport(SMDisplayDLLName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetCurrentImage(IntPtr pgfxClient, ref Int32 puWidth, ref Int32 puHeight, IntPtr pImageData);

        /// <summary>
        /// puBytes is passed by reference, so the native call can write a value back into it.
        /// </summary>
        [DllImport(SMDisplayDLLName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetCurrentImageBytes(IntPtr pgfxClient, ref Int32 puBytes);

        [DllImport(SMDisplayDLLName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr SetPosition(IntPtr pgfxClient, float fXPosRatio, float fYPosRatio);

        [DllImport(SMDisplayDLLName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr SetSize(IntPtr pgfxClient, float fSizeRatio);

        [DllImport(SMDisplayDLLName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr SetOpacity(IntPtr pgfxClient, float fOpacity);

        [DllImport(SMDisplayDLLName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr SetBarModel(IntPtr pgfxClient, Int32 uBarModel);

        [DllImport(SMDisplayDLLName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr SetBarOpacity(IntPtr pgfxClient, float fBarOpacity);

        [DllImport(SMDisplayDLLName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr SetBarColor(IntPtr pgfxClient, Int32 uBarRGBColor);

        /// <summary>
        /// CharSet.Unicode marshals the application name as a UTF-16 wide string, so the native
        /// parameter must be a wide-character pointer.
        /// </summary>
        [DllImport(SMDisplayDLLName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ApplicationDetected(IntPtr pgfxClient, string szApplicationName);

        /// <summary>
        /// Out parameters carry no input value: the managed side reads back whatever the native
        /// function writes into uUnboundActionId and uKeys.
        /// </summary>
        [DllImport(SMDisplayDLLName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr CaptureShortcut(IntPtr pgfxClient, Int32 uBindActionId, out Int32 uUnboundActionId, out Int32 uKeys);

        [DllImport(SMDisplayDLLName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr CaptureShortcutCancel(IntPtr pgfxClient);

        /// <summary>
        /// uKeys and uBindActionId are passed in by value, and uUnboundActionId comes back through
        /// an out parameter.
        /// </summary>
        [DllImport(SMDisplayDLLName, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr BindShortcut(IntPtr pgfxClient, Int32 uKeys, Int32 uBindActionId, out Int32 uUnboundActionId);
    }
}
