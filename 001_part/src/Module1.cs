/*
 * Connects managed code to a native raster, grid and WMS library. It declares native entry points
 * and reads and writes native objects at fixed byte offsets. It also keeps managed objects
 * (WmsClient, WmsClientEventReceiver and failure-message strings) alive through GCHandles whose
 * integer values are stored inside native memory. Pointers and handles are always written as
 * 4-byte ints, so every offset here assumes a 32-bit process. Module start-up goes through
 * Initialize, which raises a shared reference count and records a failure message; DomainUnload
 * and Cleanup lower that count and run exit callbacks. Exit callbacks are collected in a growable
 * list whose bounds are kept encoded and guarded by a reference-counted monitor lock.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using MapInfo.Wms;

internal partial class Module1
{
	/// <summary>
	/// DomainUnload sets this to 1 with Interlocked.Exchange, and only the caller that saw 0 goes
	/// on to tear down. Later calls therefore skip the work until ResetUninitialized puts it back
	/// to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int uninitialized;

	/// <summary>
	/// This and the other e.Progress.State fields record how far each start-up stage got; the Reset
	/// methods below return each one to Unknown.
	/// </summary>
	[FixedAddressValueType]
	internal static e.Progress.State initStateVtables;

	[FixedAddressValueType]
	internal static bool isDefaultDomain;

	[FixedAddressValueType]
	internal static e.Progress.State initStateNative;

	/// <summary>
	/// DomainUnload does nothing while this is 0, so unload handling never runs before
	/// initialization has marked the module as initialized.
	/// </summary>
	[FixedAddressValueType]
	internal static int initialized;

	[FixedAddressValueType]
	internal static e.Progress.State initStatePerProcess;

	[FixedAddressValueType]
	internal static e.Progress.State initStatePerAppDomain;

	/// <summary>
	/// Holds the capacity of the app-domain exit list counted in 4-byte entries, not bytes;
	/// _initatexit_app_domain starts it at 32 for a 128-byte block.
	/// </summary>
	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	/// <summary>
	/// This field and the next are the start and end of the app-domain exit list. Both are stored
	/// encoded by EncodePointer and must go through DecodePointer before being dereferenced or
	/// subtracted. Equal start and end means the list is empty.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;

	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Raw value of a GCHandle to the lock object. GetLockHandle turns it back into a GCHandle, and
	/// null means no handle is recorded.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void* lockHandle;

	/// <summary>
	/// Counts InitializeLock calls not yet matched by ReleaseLock. AddLockRef resets it to 0
	/// whenever it has to create a new lock object, so the count restarts with each new lock.
	/// </summary>
	[FixedAddressValueType]
	internal static int lockRefCount;

	/// <summary>
	/// DecodePointer and EncodePointer are the kernel32 pair used on the exit-list bounds. A value
	/// encoded by one must be decoded by the other in the same process before it is used as an
	/// address.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[SecurityCritical]
	[SuppressUnmanagedCodeSecurity]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public static extern unsafe void* DecodePointer(void* Ptr);

	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public static extern unsafe void* EncodePointer(void* Ptr);

	/// <summary>
	/// The declarations from here on bind native routines that take raw pointers. The ThisCall ones
	/// receive the object they act on as their first argument, so p0 in those is the object being
	/// constructed, assigned or queried.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int _wcsicmp(char* left, char* right);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __CxxUnregisterExceptionObject(void* exceptionStorage, int frameInfo);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int __CxxQueryExceptionSize();

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxDetectRethrow(void* exceptionPointers);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxRegisterExceptionObject(void* exceptionPointers, void* frameInfo);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int __CxxExceptionFilter(void* exceptionPointers, void* type, int adjectives, void* buildCopy);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern tagRGBQUAD MakeRgbQuad(byte p0, byte p1, byte p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void _CxxThrowException(void* exceptionObject, _s__ThrowInfo* throwInfo);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe GridStyles* GetDefaultGridStyles();

	/// <summary>
	/// The ColorConstruct overloads build a cColor in place at p0 and return it. They build it from
	/// another color, an enumerated color, three uint components, or, in the overload further down,
	/// a single uint. ColorDestruct is the matching teardown.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe cColor* ColorConstruct(cColor* p0, cColor* p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe cColor* ColorConstruct(cColor* p0, cColor.clrEnum p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe cColor* ColorConstruct(cColor* p0, uint p1, uint p2, uint p3);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void ColorDestruct(cColor* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool MatchUnitKeyword(char* p0, MIUNIT* p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe char* unquotestring(char* p0, char* p1, uint p2, char* p3);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe char* miNextChar(char* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool StringToDouble(char* p0, double* p1, char** p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe char* wcstok(char* text, char* delimiters);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe CSYS* InitCSYSFromPRJString(char* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int _wcsnicmp(char* left, char* right, uint count);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void MergeRectWithPoint(LRECT* p0, LPNT* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe void InitRectForMerging(LRECT* p0);

	/// <summary>
	/// ffree takes the address of the pointer rather than the pointer itself, and so do falloc_,
	/// frealloc_ and GetMem_. The typed wrappers below therefore cast their double pointers to
	/// void** before the call.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void ffree(void** memory);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool falloc_(uint p0, void** p1, [MarshalAs(UnmanagedType.U1)] bool p2, [MarshalAs(UnmanagedType.U1)] bool p3);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void DeleteCriticalSection(_RTL_CRITICAL_SECTION* criticalSection);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void InitializeCriticalSection(_RTL_CRITICAL_SECTION* criticalSection);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe cColor* ColorAssign(cColor* p0, cColor* p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe char* wcsncpy(char* destination, char* source, uint count);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool frealloc_(uint p0, void** p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe CSYS* InitCSYSFromMetadata(Metadata* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe char* strcpyn(char* destination, char* source, uint count);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe CSYS* InitCSYS(CSYS* coordSys);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void SetError(eErrorLevel p0, char* p1, _GUID* p2, int p3, char* p4, char* p5);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void SetError(eErrorLevel p0, int p1, char* p2, _GUID* p3, int p4, char* p5, char* p6);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool LoadMILibrary(char* p0, char* p1, HINSTANCE__** p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HINSTANCE__* LoadLibraryW(char* fileName);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool search_for_file(char* p0, FILETYPE p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.U1)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe bool CalcAffineAlphas(AFFINE_INFO* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ClipUserPoint(DPNT* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe uint GetColorRed(cColor* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint GetColorGreen(cColor* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe uint GetColorBlue(cColor* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe std.locale.id* LocaleIdConstruct(std.locale.id* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void ThrowBadAlloc();

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void ThrowLengthError(sbyte* message);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe CSYS* InitCSYSFromEPSGCode(int p0, [MarshalAs(UnmanagedType.U1)] bool p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void SetRect(LRECT* p0, int p1, int p2, int p3, int p4);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void DoubleToLongRect(DRECT* p0, LRECT* p1, int p2, int p3);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void ExpandRect(DRECT* p0, double p1, double p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ExpandRect(LRECT* p0, int p1, int p2, int p3, int p4);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ThrowOutOfRange(sbyte* message);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe sbyte* GetSystemErrorMessage(int p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe sbyte* GetWindowsErrorMessage(int p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.exception* ExceptionCopy(std.exception* p0, std.exception* p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void LockitDestruct(std._Lockit* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe std._Lockit* LockitConstruct(std._Lockit* p0, int p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void __ExceptionPtrCopy(void* p0, void* p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ExceptionDestruct(std.exception* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* memmove(void* destination, void* source, uint count);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool GetMem_(uint p0, void** p1, [MarshalAs(UnmanagedType.U1)] bool p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int DoubleToLong(double p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ImageStyles* GetDefaultImageStyles();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern void ClearErrors();

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* __RTDynamicCast(void* p0, int p1, void* p2, void* p3, int p4);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe cColor* ColorConstruct(cColor* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void SetRect(DRECT* p0, double p1, double p2, double p3, double p4);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void GetDatumInfo(short p0, DATUM_INFO* p1);

	/// <summary>
	/// This is the Windows conversion from a multibyte code page to UTF-16. Counts are in bytes for
	/// the input and in wide chars for the output.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int MultiByteToWideChar(uint codePage, uint flags, sbyte* multiByteText, int multiByteCount, char* wideText, int wideCount);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe CSYS* InitCSYSFromCodeSpaceCodeString(char* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool RectIsEmpty(LRECT* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe void IntersectRects(LRECT* p0, LRECT* p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool RectIsEmpty(DRECT* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void IntersectRects(DRECT* p0, DRECT* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe int fclose2(_iobuf* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint fwrite2(void* p0, uint p1, uint p2, _iobuf* p3);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe _iobuf* ffileopen(_iobuf* p0, eOpenMode p1, int* p2);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe _iobuf* fregister_file(char* p0, FILETYPE p1, [MarshalAs(UnmanagedType.U1)] bool p2);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void tempname(char* buffer, char* prefix);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern unsafe int remove2(char* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool file_exists(char* p0, FILETYPE p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void funregister_file(_iobuf* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void InitRectForMerging(DRECT* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* _getFiberPtrId();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern void _amsg_exit(int errorNumber);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void __security_init_cookie();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void Sleep(uint milliseconds);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void _cexit();

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* exceptionPointers);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	internal static extern void terminate();

	/// <summary>
	/// Reads the engine pointer stored as a 4-byte value at byte 1048 of the writer and casts it
	/// back; no check is made that the slot is non-null.
	/// </summary>
	internal static unsafe MIGridEngine* GetGridEngine(ContinuousGridWriteImpl* self)
	{
		return (MIGridEngine*)*(int*)((byte*)self + 1048L);
	}

	/// <summary>
	/// Returns the address of an inline wide-char buffer, not a copy. The secondary name starts at
	/// 524 and the primary name at 4, so each name buffer has 520 bytes, which is 260 UTF-16 chars
	/// including the terminator.
	/// </summary>
	internal static unsafe char* GetSecondaryFileName(ContinuousGridWriteImpl* self)
	{
		return (char*)((byte*)self + 524L);
	}

	internal static unsafe char* GetFileName(ContinuousGridWriteImpl* self)
	{
		return (char*)((byte*)self + 4L);
	}

	/// <summary>
	/// An LPNT is two 4-byte ints, x at 0 and y at 4. The DPNT overload below uses the same order
	/// with 8-byte doubles at 0 and 8.
	/// </summary>
	internal static unsafe void SetPoint(LPNT* point, int x, int y)
	{
		*(int*)point = x;
		*(int*)((byte*)point + 4L) = y;
	}

	internal unsafe static void SetPoint(DPNT* point, double x, double y)
	{
		*(double*)point = x;
		*(double*)((byte*)point + 8L) = y;
	}

	/// <summary>
	/// ImageInfoImpl accessors use negative offsets: the fields they read lie before the address
	/// passed in. Here the engine pointer is at -1096, the registration info at -1092, the styles
	/// at -1088 and the raster type at -1052.
	/// </summary>
	internal static unsafe ImageRegistrationInfo* GetRegistrationInfo(ImageInfoImpl* self)
	{
		return (ImageRegistrationInfo*)*(int*)((byte*)self - 1092L);
	}

	internal static unsafe ImageStyles* GetImageStyles(ImageInfoImpl* self)
	{
		return (ImageStyles*)*(int*)((byte*)self - 1088L);
	}

	internal static unsafe MIRasterEngine* GetRasterEngine(ImageInfoImpl* self)
	{
		return (MIRasterEngine*)*(int*)((byte*)self - 1096L);
	}

	internal static unsafe eRasterType GetRasterType(ImageInfoImpl* self)
	{
		return (eRasterType)(*(int*)((byte*)self - 1052L));
	}

	/// <summary>
	/// The handler name buffer runs from -1048 up to the file name at -528. That is 520 bytes, or
	/// 260 wide chars, the same count SetHandlerName passes to wcsncpy.
	/// </summary>
	internal static unsafe char* GetHandlerName(ImageInfoImpl* self)
	{
		return (char*)((byte*)self - 1048L);
	}

	internal static unsafe char* GetFileName(ImageInfoImpl* self)
	{
		return (char*)((byte*)self - 528L);
	}

	/// <summary>
	/// RasterImageInfoImpl keeps image type, width, height and color depth as consecutive ints at
	/// -540, -536, -532 and -528. The image data pointer sits just before them at -544, and the
	/// file name buffer follows them at -524.
	/// </summary>
	internal static unsafe RasterImageInfo.eImageType GetImageType(RasterImageInfoImpl* self)
	{
		return (RasterImageInfo.eImageType)(*(int*)((byte*)self - 540L));
	}

	internal static unsafe int GetWidth(RasterImageInfoImpl* self)
	{
		return *(int*)((byte*)self - 536L);
	}

	internal static unsafe int GetHeight(RasterImageInfoImpl* self)
	{
		return *(int*)((byte*)self - 532L);
	}

	internal static unsafe int GetColorDepth(RasterImageInfoImpl* self)
	{
		return *(int*)((byte*)self - 528L);
	}

	internal static unsafe void* GetImageData(RasterImageInfoImpl* self)
	{
		return (void*)*(int*)((byte*)self - 544L);
	}

	internal static unsafe char* GetFileName(RasterImageInfoImpl* self)
	{
		return (char*)((byte*)self - 524L);
	}

	/// <summary>
	/// Any nonzero byte at -547 counts as open. That byte lies three bytes before the image data
	/// pointer at -544.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsOpen(RasterImageInfoImpl* self)
	{
		return *(byte*)((byte*)self - 547L) != 0;
	}

	/// <summary>
	/// Ignores all of its arguments and reports success. Its partner RemoveChangeListener below
	/// does nothing either, so no listener state is kept here.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AddChangeListener(RasterImageInfoImpl* self, MIChangeManager* changeManager, MIWMSEventSink* clientId)
	{
		return true;
	}

	internal static unsafe void RemoveChangeListener(RasterImageInfoImpl* self, MIChangeManager* changeManager, MIWMSEventSink* clientId)
	{
	}

	/// <summary>
	/// Both rectangles are returned by address, so writes through the result change the native
	/// object. The clip rect at -1628 lies 16 bytes before the image rect at -1612, which is
	/// exactly one LRECT of four ints.
	/// </summary>
	internal static unsafe LRECT* GetImageRect(RasterImageInfoImpl* self)
	{
		return (LRECT*)((byte*)self - 1612L);
	}

	internal static unsafe LRECT* GetClipRect(RasterImageInfoImpl* self)
	{
		return (LRECT*)((byte*)self - 1628L);
	}

	/// <summary>
	/// GridImageInfoImpl keeps the data pointer at -52, the engine at -48 and the styles at -44.
	/// Min and max follow as 8-byte doubles at -36 and -28, read directly rather than through a
	/// pointer.
	/// </summary>
	internal static unsafe GridStyles* GetGridStyles(GridImageInfoImpl* self)
	{
		return (GridStyles*)*(int*)((byte*)self - 44L);
	}

	internal static unsafe void* GetGridData(GridImageInfoImpl* self)
	{
		return (void*)*(int*)((byte*)self - 52L);
	}

	internal static unsafe double GetMinValue(GridImageInfoImpl* self)
	{
		return *(double*)((byte*)self - 36L);
	}

	internal static unsafe double GetMaxValue(GridImageInfoImpl* self)
	{
		return *(double*)((byte*)self - 28L);
	}

	internal static unsafe MIGridEngine* GetGridEngine(GridImageInfoImpl* self)
	{
		return (MIGridEngine*)*(int*)((byte*)self - 48L);
	}

	/// <summary>
	/// Returns 1 for space, tab, newline, carriage return and form feed, and 0 for anything else.
	/// The result is a char, not a bool. Vertical tab and non-ASCII spaces give 0.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U2)]
	internal static char miIsSpace([MarshalAs(UnmanagedType.U2)] char ch)
	{
		return (char)(ch switch
		{
			' ' => 1, 
			'\t' => 1, 
			'\n' => 1, 
			'\r' => 1, 
			'\f' => 1, 
			_ => 0, 
		});
	}

	/// <summary>
	/// This wrapper, and AllocControlPoints, AllocChars and AllocNodes, pass the caller's pointer
	/// by address so falloc_ can store the new block there. Pool and zeroMem go through unchanged,
	/// and the bool result is falloc_'s own.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AllocMemory(uint size, void** pPtr, [MarshalAs(UnmanagedType.U1)] bool Pool, [MarshalAs(UnmanagedType.U1)] bool zeroMem)
	{
		return falloc_(size, pPtr, Pool, zeroMem);
	}

	internal unsafe static void FreeControlPoints(ControlPoint** ptr)
	{
		ffree((void**)ptr);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AllocControlPoints(uint size, ControlPoint** pPtr, [MarshalAs(UnmanagedType.U1)] bool Pool, [MarshalAs(UnmanagedType.U1)] bool zeroMem)
	{
		return falloc_(size, (void**)pPtr, Pool, zeroMem);
	}

	/// <summary>
	/// Uses the same layout as the ContinuousGridWriteImpl accessors except that the engine pointer
	/// sits 4 bytes earlier, at 1044. The two name buffers keep offsets 4 and 524.
	/// </summary>
	internal static unsafe MIGridEngine* GetGridEngine(HillshadeWriteImpl* self)
	{
		return (MIGridEngine*)*(int*)((byte*)self + 1044L);
	}

	internal static unsafe char* GetFileName(HillshadeWriteImpl* self)
	{
		return (char*)((byte*)self + 4L);
	}

	internal static unsafe char* GetSecondaryFileName(HillshadeWriteImpl* self)
	{
		return (char*)((byte*)self + 524L);
	}

	/// <summary>
	/// Converts degrees to radians: 180 gives π, 90 gives about 1.5708, and negative angles stay
	/// negative.
	/// </summary>
	internal static double DEG_TO_RAD(double a)
	{
		return a * Math.PI / 180.0;
	}

	/// <summary>
	/// A null name leaves the stored handler name as it was. Otherwise at most 260 wide chars are
	/// copied into the buffer that GetHandlerName returns.
	/// </summary>
	internal unsafe static void SetHandlerName(ImageInfoImpl* self, char* pszHandlerName)
	{
		if (pszHandlerName != null)
		{
			wcsncpy((char*)((byte*)self - 1048L), pszHandlerName, 260u);
		}
	}

	/// <summary>
	/// Creates the reprojector lazily. The slot at -8 stays 0 until the first call, which stores
	/// bkh()'s result there, and later calls return that cached pointer. HasReprojector reads the
	/// same slot without creating anything, so it reports false until GetReprojector has run with a
	/// non-null result from bkh.
	/// </summary>
	internal unsafe static RasterReprojector* GetReprojector(ImageInfoImpl* self)
	{
		if (*(int*)((byte*)self - 8L) == 0)
		{
			*(int*)((byte*)self - 8L) = (int)bkh();
		}
		return (RasterReprojector*)*(int*)((byte*)self - 8L);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasReprojector(ImageInfoImpl* self)
	{
		return *(int*)((byte*)self - 8L) != 0;
	}

	/// <summary>
	/// The CSYS pointer at +4 is returned as stored. The control-point collection, by contrast, is
	/// embedded at +8, so both GetControlPoints and GetControlPointsConst return its address rather
	/// than a pointer read from memory.
	/// </summary>
	internal static unsafe CSYS* GetCSys(ImageRegistrationInfoImpl* self)
	{
		return (CSYS*)*(int*)((byte*)self + 4L);
	}

	internal static unsafe ControlPointCollection* GetControlPoints(ImageRegistrationInfoImpl* self)
	{
		return (ControlPointCollection*)((byte*)self + 8L);
	}

	internal unsafe static ControlPointCollection* GetControlPointsConst(ImageRegistrationInfoImpl* self)
	{
		return (ControlPointCollection*)((byte*)self + 8L);
	}

	/// <summary>
	/// Passes the caller's pointer by address so frealloc_ can replace it. The bool result is
	/// passed back unchanged.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ReallocControlPoints(uint size, ControlPoint** pPtrInOut)
	{
		return frealloc_(size, (void**)pPtrInOut);
	}

	/// <summary>
	/// Reorders the arguments into the seven-parameter SetError. The resource id moves to second
	/// place, the third slot gets null, and the GUID, error id and both messages follow.
	/// </summary>
	internal unsafe static void SetError(eErrorLevel iErrorLevel, _GUID* ComponentGUID, int iErrorID, int iResourceID, char* pMsg0, char* pMsg1)
	{
		SetError(iErrorLevel, iResourceID, null, ComponentGUID, iErrorID, pMsg0, pMsg1);
	}

	internal static unsafe std._Wrap_int* WrapIntConstruct(std._Wrap_int* self, int unused)
	{
		return self;
	}

	[SpecialName]
	internal static unsafe std.exception_ptr* ExceptionPtrAssign(std.exception_ptr* self, std.exception_ptr* _Rhs)
	{
		__ExceptionPtrCopy(self, _Rhs);
		return self;
	}

	/// <summary>
	/// This placement form of new returns the given address unchanged, and the matching delete does
	/// nothing. The Construct helpers below therefore only write into memory the caller already
	/// owns and never allocate.
	/// </summary>
	internal static unsafe void* @new(uint size, void* _Where)
	{
		return _Where;
	}

	internal static unsafe void delete(void* pointer, void* place)
	{
	}

	/// <summary>
	/// The count is in characters and memmove wants bytes, so 5 chars become 10 bytes. A zero count
	/// returns the destination without calling memmove. Overlapping source and destination are
	/// allowed because memmove handles overlap.
	/// </summary>
	internal unsafe static char* MoveWideChars(char* _First1, char* _First2, uint _Count)
	{
		char* result;
		if (_Count == 0)
		{
			result = _First1;
		}
		else
		{
			result = (char*)memmove(_First1, _First2, _Count << 1);
		}
		return result;
	}

	internal static unsafe void AssignWideChar(char* _Left, char* _Right)
	{
		*(short*)_Left = *(short*)_Right;
	}

	/// <summary>
	/// Counts bytes before the first zero: "abc" gives 3, and an empty string gives 0 without
	/// entering the loop. The pointer must not be null, because the first byte is read
	/// unconditionally.
	/// </summary>
	internal unsafe static uint StringLength(sbyte* _First)
	{
		uint result;
		if (*_First == 0)
		{
			result = 0u;
		}
		else
		{
			sbyte* ptr = _First;
			do
			{
				ptr++;
			}
			while (*ptr != 0);
			result = (uint)(int)(ptr - _First);
		}
		return result;
	}

	/// <summary>
	/// The narrow counterpart of MoveWideChars. Here the count is already in bytes, so it reaches
	/// memmove unscaled, and a zero count again returns the destination untouched.
	/// </summary>
	internal unsafe static sbyte* MoveChars(sbyte* _First1, sbyte* _First2, uint _Count)
	{
		sbyte* result;
		if (_Count == 0)
		{
			result = _First1;
		}
		else
		{
			result = (sbyte*)memmove(_First1, _First2, _Count);
		}
		return result;
	}

	internal static unsafe void AssignChar(sbyte* _Left, sbyte* _Right)
	{
		*(sbyte*)_Left = *(sbyte*)_Right;
	}

	/// <summary>
	/// Zeroes both words of the new iterator before handing it and _Right to bac, so bac starts
	/// from a cleared object rather than leftover memory.
	/// </summary>
	[SpecialName]
	internal unsafe static std._Iterator_base12* IteratorBaseCopy(std._Iterator_base12* self, std._Iterator_base12* _Right)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4L) = 0;
		bac(self, _Right);
		return self;
	}

	internal static unsafe void IteratorBaseDestruct(std._Iterator_base12* self)
	{
	}

	[SpecialName]
	internal unsafe static std.fu* AssignEmpty(std.fu* self, std.fu* other)
	{
		return self;
	}

	internal unsafe static void RuntimeErrorDestruct(std.runtime_error* self)
	{
		ExceptionDestruct((std.exception*)self);
	}

	/// <summary>
	/// Categories compare by address. Two distinct category objects are unequal even if they
	/// describe the same errors.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool CategoryEquals(std.error_category* self, std.error_category* _Right)
	{
		return self == _Right;
	}

	/// <summary>
	/// An error_code is laid out as the value at 0 followed by a category pointer at 4;
	/// error_condition below uses the same layout.
	/// </summary>
	internal static unsafe int ErrorCodeValue(std.error_code* self)
	{
		return *(int*)self;
	}

	internal static unsafe std.error_category* ErrorCodeCategory(std.error_code* self)
	{
		return (std.error_category*)*(int*)((byte*)self + 4L);
	}

	internal unsafe static std.error_condition* ErrorConditionConstruct(std.error_condition* self, int _Val, std.error_category* _Cat)
	{
		*(int*)self = _Val;
		*(int*)((byte*)self + 4L) = (int)_Cat;
		return self;
	}

	internal static unsafe int ErrorConditionValue(std.error_condition* self)
	{
		return *(int*)self;
	}

	internal static unsafe std.error_category* ErrorConditionCategory(std.error_condition* self)
	{
		return (std.error_category*)*(int*)((byte*)self + 4L);
	}

	/// <summary>
	/// Equal only when both the category pointer at +4 and the value at 0 match, and the category
	/// is checked first. For example, value 2 in two different categories gives false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ErrorConditionEquals(std.error_condition* self, std.error_condition* _Right)
	{
		int result;
		if (*(int*)((byte*)self + 4L) == *(int*)((byte*)_Right + 4L))
		{
			result = ((*(int*)self == *(int*)_Right) ? 1 : 0);
		}
		else
		{
			result = 0;
		}
		return (byte)result != 0;
	}

	/// <summary>
	/// Fills result with the given value and this category, so a code converts to a condition in
	/// its own category with the value unchanged.
	/// </summary>
	internal unsafe static std.error_condition* DefaultErrorCondition(std.error_category* self, std.error_condition* result, int _Errval)
	{
		*(int*)result = _Errval;
		*(int*)((byte*)result + 4L) = (int)self;
		return result;
	}

	/// <summary>
	/// True only when _Code belongs to this category (its pointer at +4 equals self) and its value
	/// equals _Errval. A matching value in another category gives false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool CategoryEquivalent(std.error_category* self, std.error_code* _Code, int _Errval)
	{
		int result;
		if ((int)self == *(int*)((byte*)_Code + 4L))
		{
			result = ((*(int*)_Code == _Errval) ? 1 : 0);
		}
		else
		{
			result = 0;
		}
		return (byte)result != 0;
	}

	/// <summary>
	/// Like RuntimeErrorDestruct and IosFailureDestruct, this passes self to ExceptionDestruct
	/// without adjusting the pointer. The exception part is therefore taken to start at offset 0 of
	/// these objects.
	/// </summary>
	internal unsafe static void SystemErrorDestruct(std.system_error* self)
	{
		ExceptionDestruct((std.exception*)self);
	}

	internal unsafe static void IosFailureDestruct(std.ios_base.failure* self)
	{
		ExceptionDestruct((std.exception*)self);
	}

	/// <summary>
	/// Copies of mtl strings and wide strings both go through BasicStringCopyConstruct on the
	/// std.hh layout, with the pointers cast directly.
	/// </summary>
	[SpecialName]
	internal unsafe static mtl.@string* StringCopyConstruct(mtl.@string* self, mtl.@string* str)
	{
		BasicStringCopyConstruct((std.hh*)self, (std.hh*)str);
		return self;
	}

	[SpecialName]
	internal unsafe static mtl.wstring* WideStringCopyConstruct(mtl.wstring* self, mtl.wstring* str)
	{
		BasicStringCopyConstruct((std.hh*)self, (std.hh*)str);
		return self;
	}

	/// <summary>
	/// Always writes the result into *pCSys, null included, so the caller's pointer is overwritten
	/// even on failure; the return value tells which case happened. self is never read.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool InitCSysFromEpsg(RasterImageInfoImpl* self, int lPCSCode, CSYS** pCSys)
	{
		bool result = false;
		CSYS* ptr = InitCSYSFromEPSGCode(lPCSCode, true);
		*(int*)pCSys = (int)ptr;
		result = ptr != null;
		return result;
	}

	/// <summary>
	/// Zeroes size (+16) and capacity (+20), then calls bcs(self, false, 0). It then measures _Ptr
	/// up to its terminator ("map" gives 3) and hands pointer and length to bcq. _Ptr must not be
	/// null, because its first byte is read unconditionally.
	/// </summary>
	internal unsafe static std.fv* NarrowStringConstruct(std.fv* self, sbyte* _Ptr)
	{
		*(int*)((byte*)self + 16L) = 0;
		*(int*)((byte*)self + 20L) = 0;
		bcs(self, false, 0u);
		uint length;
		if (*_Ptr == 0)
		{
			length = 0u;
		}
		else
		{
			sbyte* end = _Ptr;
			do
			{
				end++;
			}
			while (*end != 0);
			length = (uint)(int)(end - _Ptr);
		}
		bcq(self, _Ptr, length);
		return self;
	}

	/// <summary>
	/// Calls bcs with true, where the constructor passed false. Every constructed string should
	/// reach this once.
	/// </summary>
	internal unsafe static void NarrowStringDestruct(std.fv* self)
	{
		bcs(self, true, 0u);
	}

	/// <summary>
	/// Uses the same set-up as the narrow constructor: size and capacity are zeroed before
	/// bcz(self, false, 0). bcy then receives _Right, offset 0 and uint.MaxValue as the count.
	/// </summary>
	[SpecialName]
	internal unsafe static std.hh* BasicStringCopyConstruct(std.hh* self, std.hh* _Right)
	{
		*(int*)((byte*)self + 16L) = 0;
		*(int*)((byte*)self + 20L) = 0;
		bcz(self, false, 0u);
		bcy(self, _Right, 0u, uint.MaxValue);
		return self;
	}

	internal unsafe static void BasicStringDestruct(std.hh* self)
	{
		bcz(self, true, 0u);
	}

	/// <summary>
	/// Uses the same length scan as NarrowStringConstruct but skips the reset. The result is
	/// whatever bcq returns for self.
	/// </summary>
	internal unsafe static std.fv* NarrowStringAssign(std.fv* self, sbyte* _Ptr)
	{
		uint length;
		if (*_Ptr == 0)
		{
			length = 0u;
		}
		else
		{
			sbyte* end = _Ptr;
			do
			{
				end++;
			}
			while (*end != 0);
			length = (uint)(int)(end - _Ptr);
		}
		return bcq(self, _Ptr, length);
	}

	/// <summary>
	/// Both narrow and wide strings keep their length at +16 and their capacity at +20, in
	/// characters.
	/// </summary>
	internal unsafe static uint NarrowStringSize(std.fv* self)
	{
		return (uint)*(int*)((byte*)self + 16L);
	}

	internal unsafe static std.hi* AllocatorConstruct(std.hi* self)
	{
		return self;
	}

	/// <summary>
	/// The StringValConstruct overloads zero only size and capacity. The first 16 bytes, which hold
	/// either inline chars or a heap pointer, are left as they are.
	/// </summary>
	internal unsafe static std.hj* StringValConstruct(std.hj* self, std.hi* allocator)
	{
		*(int*)((byte*)self + 16L) = 0;
		*(int*)((byte*)self + 20L) = 0;
		return self;
	}

	internal static unsafe std.hk* GetAllocator(std.hj* self, std.hk* result)
	{
		return result;
	}

	internal unsafe static mtl.hw* AllocatorConstruct(mtl.hw* self)
	{
		return self;
	}

	internal unsafe static std.hz* StringValConstruct(std.hz* self, mtl.hw* allocator)
	{
		*(int*)((byte*)self + 16L) = 0;
		*(int*)((byte*)self + 20L) = 0;
		return self;
	}

	internal static unsafe std.ia* GetAllocator(std.hz* self, std.ia* result)
	{
		return result;
	}

	internal static unsafe std.ia* RebindAllocator(std.ia* self, std.ia* result)
	{
		return result;
	}

	internal static unsafe std.hk* AllocatorConstruct(std.hk* self)
	{
		return self;
	}

	internal unsafe static std.hn* StringValConstruct(std.hn* self)
	{
		*(int*)((byte*)self + 16L) = 0;
		*(int*)((byte*)self + 20L) = 0;
		return self;
	}

	internal unsafe static std.hv* StringValConstruct(std.hv* self)
	{
		*(int*)((byte*)self + 16L) = 0;
		*(int*)((byte*)self + 20L) = 0;
		return self;
	}

	internal unsafe static uint WideStringSize(std.hh* self)
	{
		return (uint)*(int*)((byte*)self + 16L);
	}

	/// <summary>
	/// Sets the size and writes a 2-byte zero after the last char. The capacity at +20 picks the
	/// buffer: 8 or more means heap storage whose pointer is at offset 0, and less means the
	/// 16-byte inline area at offset 0, which holds 7 chars plus the terminator. Example: new size
	/// 3 with capacity 7 writes the zero at bytes 6 and 7 of the inline area.
	/// </summary>
	internal unsafe static void WideStringEos(std.hh* self, uint _Newsize)
	{
		*(int*)((byte*)self + 16L) = (int)_Newsize;
		byte* ptr = ((8u <= (uint)*(int*)((byte*)self + 20L)) ? ((byte*)(*(int*)self)) : ((byte*)self));
		*(short*)(ptr + (int)(_Newsize * 2u)) = 0;
	}

	internal unsafe static std.ia* AllocatorConstruct(std.ia* self)
	{
		return self;
	}

	internal unsafe static std.ia* AllocatorConstruct(std.ia* self, mtl.hw* _Right)
	{
		return self;
	}

	internal unsafe static mtl.hw* AllocatorRebindCopy(mtl.hw* self, mtl.hw* _Al)
	{
		return self;
	}

	/// <summary>
	/// The narrow form uses a threshold of 16, because the same 16 inline bytes hold 15 chars plus
	/// a terminator. Returns true when _Ptr lies in [begin, begin + size), so a pointer to the
	/// terminator itself counts as outside; null gives false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsInside(std.fv* self, sbyte* _Ptr)
	{
		if (_Ptr != null)
		{
			sbyte* begin = ((16u <= (uint)*(int*)((byte*)self + 20L)) ? ((sbyte*)(*(int*)self)) : ((sbyte*)self));
			if (_Ptr >= begin && begin + *(int*)((byte*)self + 16L) > _Ptr)
			{
				return true;
			}
		}
		return false;
	}

	[SpecialName]
	internal unsafe static std.hi* AllocatorCopy(std.hi* self, std.hi* other)
	{
		return self;
	}

	[SpecialName]
	internal unsafe static std.hq* AllocatorCopy(std.hq* self, std.hq* other)
	{
		return self;
	}

	/// <summary>
	/// These limits are fixed constants. The wide string's 2147483646 is one below the 2147483647
	/// of the 2-byte char allocators, and the narrow string's 4294967294 is one below
	/// uint.MaxValue.
	/// </summary>
	internal static unsafe uint MaxSize(std.hh* self)
	{
		return 2147483646u;
	}

	[SpecialName]
	internal static unsafe mtl.hw* AllocatorCopy(mtl.hw* self, mtl.hw* other)
	{
		return self;
	}

	internal static unsafe uint MaxSize(std.fv* self)
	{
		return 4294967294u;
	}

	internal static unsafe uint MaxSize(std.ia* self)
	{
		return 2147483647u;
	}

	internal static unsafe uint MaxSize(std.hk* self)
	{
		return uint.MaxValue;
	}

	internal static unsafe uint MaxSize(mtl.hw* _Al)
	{
		return 2147483647u;
	}

	internal static unsafe uint MaxSize(std.hi* _Al)
	{
		return uint.MaxValue;
	}

	internal unsafe static uint GetMaxSize(std.hi* self)
	{
		return uint.MaxValue;
	}

	/// <summary>
	/// Copies the 4-byte value at _V0 into *_Ptr when _Ptr is not null; constructed becomes true
	/// either way. The finally branch with its empty delete is taken only if the copy throws. The
	/// other Construct and ConstructValue overloads repeat this pattern for other element types.
	/// </summary>
	internal unsafe static void Construct(std.hk* self, sbyte** _Ptr, sbyte** _V0)
	{
		sbyte** _Ptr2 = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)_V0;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(_Ptr2, _Ptr);
			}
		}
	}

	/// <summary>
	/// The Destroy overloads are empty because the elements involved are plain pointers or pairs of
	/// pointers, which need no teardown.
	/// </summary>
	internal unsafe static void Destroy(std.hk* self, sbyte** _Ptr)
	{
	}

	/// <summary>
	/// Unfancy, like the Forward, Move, Identity and AddressOf overloads, returns its argument
	/// unchanged.
	/// </summary>
	internal unsafe static sbyte* Unfancy(sbyte* _Val)
	{
		return _Val;
	}

	internal unsafe static char* Unfancy(char* _Val)
	{
		return _Val;
	}

	internal unsafe static void Destroy(std.ia* self, char** _Ptr)
	{
	}

	internal static unsafe mtl.hw* SelectOnCopy(mtl.hw* self, std._Wrap_int tag, mtl.hw* _Al)
	{
		return self;
	}

	internal unsafe static void Construct(std.ia* self, char** _Ptr, char** _V0)
	{
		char** _Ptr2 = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)_V0;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(_Ptr2, _Ptr);
			}
		}
	}

	internal static unsafe uint MaxSize(int tag, mtl.hw* _Al)
	{
		return 2147483647u;
	}

	internal static unsafe uint GetMaxSize(mtl.hw* self)
	{
		return 2147483647u;
	}

	internal static unsafe sbyte** Forward(sbyte** _Arg)
	{
		return _Arg;
	}

	internal unsafe static void Construct(std.hi* _Al, sbyte** _Ptr, sbyte** _V0)
	{
		sbyte** _Ptr2 = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)_V0;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(_Ptr2, _Ptr);
			}
		}
	}

	internal unsafe static void Destroy(std.hi* _Al, sbyte** _Ptr)
	{
	}

	internal unsafe static char** Forward(char** _Arg)
	{
		return _Arg;
	}

	internal unsafe static void Destroy(mtl.hw* _Al, char** _Ptr)
	{
	}

	internal unsafe static void Construct(mtl.hw* _Al, char** _Ptr, char** _V0)
	{
		char** _Ptr2 = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)_V0;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(_Ptr2, _Ptr);
			}
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AllocChars(uint size, char** pPtr, [MarshalAs(UnmanagedType.U1)] bool Pool, [MarshalAs(UnmanagedType.U1)] bool zeroMem)
	{
		return falloc_(size, (void**)pPtr, Pool, zeroMem);
	}

	internal unsafe static void ConstructValue(std.hi* self, sbyte** _Ptr, sbyte** _V0)
	{
		sbyte** _Ptr2 = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)_V0;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(_Ptr2, _Ptr);
			}
		}
	}

	internal unsafe static void DestroyValue(std.hi* self, sbyte** _Ptr)
	{
	}

	internal static unsafe void Destroy(std._Wrap_int tag, mtl.hw* allocator, char** _Ptr)
	{
	}

	internal unsafe static void Construct(std._Wrap_int tag, mtl.hw* allocator, char** _Ptr, char** _V0)
	{
		char** _Ptr2 = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)_V0;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(_Ptr2, _Ptr);
			}
		}
	}

	/// <summary>
	/// Works like MoveWideChars but without the zero-count shortcut: memmove is called even for a
	/// count of 0, with a byte count of 0.
	/// </summary>
	internal unsafe static char* wmemmove(char* _S1, char* _S2, uint _N)
	{
		return (char*)memmove(_S1, _S2, _N << 1);
	}

	/// <summary>
	/// Always reports at E_ERROR_SEVERE; the caller cannot choose the severity.
	/// </summary>
	internal unsafe static void Raster_SetError(int iErrorNum, int iResID, char* pchErrorString)
	{
		SetError(eErrorLevel.E_ERROR_SEVERE, iErrorNum, iResID, pchErrorString, 0);
	}

	/// <summary>
	/// RasterReprojectorImpl keeps the mesh table at -40 and the reprojected points at -36. The
	/// reprojection and resampling methods follow as 4-byte enums at -12 and -8. The setters store
	/// the enum's int value with no range check.
	/// </summary>
	internal unsafe static MESH_NODE_TABLE* GetMeshNodeTable(RasterReprojectorImpl* self)
	{
		return (MESH_NODE_TABLE*)*(int*)((byte*)self - 40L);
	}

	internal unsafe static RE_DPNT* GetReprojectedPoints(RasterReprojectorImpl* self)
	{
		return (RE_DPNT*)*(int*)((byte*)self - 36L);
	}

	internal unsafe static void SetReprojectionMethod(RasterReprojectorImpl* self, RASTER_REPROJECTION_METHOD eValue)
	{
		*(int*)((byte*)self - 12L) = (int)eValue;
	}

	internal unsafe static void SetResamplingMethod(RasterReprojectorImpl* self, RASTER_REPROJECTION_RESAMPLING_METHOD eValue)
	{
		*(int*)((byte*)self - 8L) = (int)eValue;
	}

	internal unsafe static RASTER_REPROJECTION_METHOD GetReprojectionMethod(RasterReprojectorImpl* self)
	{
		return (RASTER_REPROJECTION_METHOD)(*(int*)((byte*)self - 12L));
	}

	internal unsafe static RASTER_REPROJECTION_RESAMPLING_METHOD GetResamplingMethod(RasterReprojectorImpl* self)
	{
		return (RASTER_REPROJECTION_RESAMPLING_METHOD)(*(int*)((byte*)self - 8L));
	}

	/// <summary>
	/// Ignores self and fills pRect in the order left, top, right, bottom, each as a 4-byte int.
	/// </summary>
	internal unsafe static void SetRectangle(RasterReprojectorImpl* self, RectType* pRect, int left, int top, int right, int bottom)
	{
		*(int*)pRect = left;
		*(int*)((byte*)pRect + 4L) = top;
		*(int*)((byte*)pRect + 8L) = right;
		*(int*)((byte*)pRect + 12L) = bottom;
	}

	/// <summary>
	/// Like GetMeshMemory, this passes the caller's pointer by address to GetMem_ and passes
	/// bOnlyGrow through unchanged.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool GetPointMemory(uint size, DPNT** pPtrInOut, [MarshalAs(UnmanagedType.U1)] bool bOnlyGrow)
	{
		return GetMem_(size, (void**)pPtrInOut, bOnlyGrow);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool GetMeshMemory(uint size, MESH_NODE_TABLE** pPtrInOut, [MarshalAs(UnmanagedType.U1)] bool bOnlyGrow)
	{
		return GetMem_(size, (void**)pPtrInOut, bOnlyGrow);
	}

	internal unsafe static Init* InitConstruct(Init* self)
	{
		return self;
	}

	internal static void DllEnsureInit()
	{
	}

	internal static void DllForceTerm()
	{
	}

	internal unsafe static void FreeChars(char** ptr)
	{
		ffree((void**)ptr);
	}

	/// <summary>
	/// Gets the WmsClient behind the map definition's handle and builds a WmsClientEventReceiver
	/// for it and pClientID. A new normal GCHandle to the receiver is stored in the wrapper's first
	/// word, keeping the receiver alive until EventReceiverHandleDestruct frees it.
	/// </summary>
	internal unsafe static WmsClientEventReceiverWrapper* EventReceiverWrapperConstruct(WmsClientEventReceiverWrapper* self, WMSMapDefinition* pWMSMapDefinition, MIWMSEventSink* pClientID)
	{
		IntPtr handle = (IntPtr)GCHandle.Alloc(new WmsClientEventReceiver(GetWmsClient((md*)pWMSMapDefinition), pClientID));
		*(int*)self = (int)handle.ToPointer();
		return self;
	}

	/// <summary>
	/// Each flag getter and setter below recovers the receiver from the handle in the wrapper's
	/// first word and forwards to the WmsClientEventReceiver method of the same name.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool NeedNewImage(WmsClientEventReceiverWrapper* self)
	{
		return GetEventReceiver((mc*)self).NeedNewImage();
	}

	internal unsafe static void SetNeedNewImage(WmsClientEventReceiverWrapper* self, [MarshalAs(UnmanagedType.U1)] bool bNeedNewImage)
	{
		GetEventReceiver((mc*)self).NeedNewImage(bNeedNewImage);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool NeedNewCSys(WmsClientEventReceiverWrapper* self)
	{
		return GetEventReceiver((mc*)self).NeedNewCSys();
	}

	internal unsafe static void SetNeedNewCSys(WmsClientEventReceiverWrapper* self, [MarshalAs(UnmanagedType.U1)] bool bNeedNewCSys)
	{
		GetEventReceiver((mc*)self).NeedNewCSys(bNeedNewCSys);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool NeedNewBounds(WmsClientEventReceiverWrapper* self)
	{
		return GetEventReceiver((mc*)self).NeedNewBounds();
	}

	internal unsafe static void SetNeedNewBounds(WmsClientEventReceiverWrapper* self, [MarshalAs(UnmanagedType.U1)] bool bNeedNewBounds)
	{
		GetEventReceiver((mc*)self).NeedNewBounds(bNeedNewBounds);
	}

	/// <summary>
	/// Stores a new handle to t in the first word. Any handle already held there is overwritten
	/// without being freed.
	/// </summary>
	internal unsafe static mc* EventReceiverHandleConstruct(mc* self, WmsClientEventReceiver t)
	{
		IntPtr handle = (IntPtr)GCHandle.Alloc(t);
		*(int*)self = (int)handle.ToPointer();
		return self;
	}

	/// <summary>
	/// Frees the handle and zeroes the slot, so the freed handle value no longer sits in native
	/// memory. Each allocated handle must go through a destructor exactly once.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void EventReceiverHandleDestruct(mc* self)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)self);
		handle.Free();
		*(int*)self = 0;
	}

	/// <summary>
	/// Identical to GetEventReceiver: both cast the handle's target back to WmsClientEventReceiver.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static WmsClientEventReceiver EventReceiverValue(mc* self)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)self);
		return (WmsClientEventReceiver)handle.Target;
	}

	[SecuritySafeCritical]
	internal unsafe static WmsClientEventReceiver GetEventReceiver(mc* self)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)self);
		return (WmsClientEventReceiver)handle.Target;
	}

	/// <summary>
	/// Allocates a second handle to the same WmsClient instead of sharing r's handle. The copy and
	/// the original each own one handle and must each be destroyed, and the client stays reachable
	/// while either exists.
	/// </summary>
	[SpecialName]
	internal unsafe static md* MapDefinitionHandleCopy(md* self, md* r)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)r);
		IntPtr copy = (IntPtr)GCHandle.Alloc(handle.Target);
		*(int*)self = (int)copy.ToPointer();
		return self;
	}

	[SecuritySafeCritical]
	internal unsafe static WmsClient GetWmsClient(md* self)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)self);
		return (WmsClient)handle.Target;
	}

	/// <summary>
	/// Compares the 32 bytes of two DRECTs one byte at a time and stops at the first difference.
	/// Equality is therefore of bit patterns: 0.0 and -0.0 count as different, and a NaN compares
	/// equal to an identical NaN.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool RectsEqual(DRECT* lhs, DRECT* rhs)
	{
		uint remaining = 32u;
		byte* left = (byte*)lhs;
		byte* right = (byte*)rhs;
		while (*left >= *right)
		{
			if (*left > *right)
			{
				return false;
			}
			if (remaining == 1)
			{
				return true;
			}
			remaining--;
			left++;
			right++;
		}
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool RectsDiffer(DRECT* lhs, DRECT* rhs)
	{
		return !RectsEqual(lhs, rhs);
	}

	internal unsafe static void IteratorBaseAdopt(std._Iterator_base0* self, void* parent)
	{
	}

	/// <summary>
	/// A WMSInstanceInfo keeps the file name at +4 (520 bytes up to 524) and the registered file at
	/// 524. Cached width and height are at 528 and 532, and the area DRECT at 536 fills 32 bytes up
	/// to 568. The raster info pointer is at 568 and the receiver wrapper pointer at 572.
	/// </summary>
	internal unsafe static RasterImageInfoImpl* GetRasterImageInfo(WMSImageInfoImpl.WMSInstanceInfo* self)
	{
		return (RasterImageInfoImpl*)*(int*)((byte*)self + 568L);
	}

	/// <summary>
	/// Overwrites the pointer at 568 without touching the old one and returns the new one.
	/// </summary>
	internal static unsafe RasterImageInfoImpl* SetRasterImageInfo(WMSImageInfoImpl.WMSInstanceInfo* self, RasterImageInfoImpl* pRasterImageInfoImpl)
	{
		*(int*)((byte*)self + 568L) = (int)pRasterImageInfoImpl;
		return pRasterImageInfoImpl;
	}

	internal static unsafe char* GetFileName(WMSImageInfoImpl.WMSInstanceInfo* self)
	{
		return (char*)((byte*)self + 4L);
	}

	/// <summary>
	/// In WMSImageInfoImpl the file name is at -556 and the map definition pointer at -24. The
	/// client id used as the instance key is at +1656.
	/// </summary>
	internal unsafe static char* GetFileName(WMSImageInfoImpl* self)
	{
		return (char*)((byte*)self - 556L);
	}

	internal unsafe static WMSMapDefinition* GetMapDefinition(WMSImageInfoImpl* self)
	{
		return (WMSMapDefinition*)*(int*)((byte*)self - 24L);
	}

	internal unsafe static void SetClientId(WMSImageInfoImpl* self, MIWMSEventSink* pClientID)
	{
		*(int*)((byte*)self + 1656L) = (int)pClientID;
	}

	internal unsafe static MIWMSEventSink* GetClientId(WMSImageInfoImpl* self)
	{
		return (MIWMSEventSink*)*(int*)((byte*)self + 1656L);
	}

	/// <summary>
	/// Looks up the instance whose key is the client id stored at +1656, so SetClientId decides
	/// which instance this returns.
	/// </summary>
	internal unsafe static WMSImageInfoImpl.WMSInstanceInfo* GetCurrentInstance(WMSImageInfoImpl* self)
	{
		MIWMSEventSink* pClientID = (MIWMSEventSink*)*(int*)((byte*)self + 1656L);
		return bxk(self, pClientID);
	}

	/// <summary>
	/// Registers at most once. If no file is stored at 524, the name buffer at 4 is used, and when
	/// its first char is 0 tempname fills it in first. The result of fregister_file is stored
	/// either way, so a failed registration leaves 0 and the next call tries again.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool RegisterCacheFile(WMSImageInfoImpl.WMSInstanceInfo* self)
	{
		if (0 == *(int*)((byte*)self + 524L))
		{
			char* fileName = (char*)((byte*)self + 4L);
			if (0 == *(ushort*)fileName)
			{
				tempname(fileName, null);
			}
			*(int*)((byte*)self + 524L) = (int)fregister_file(fileName, FILETYPE.WRITEBINARY, true);
		}
		return 0 != *(int*)((byte*)self + 524L);
	}

	/// <summary>
	/// Returns false when the registered file cannot be opened. Otherwise it writes one record of
	/// nLen bytes, counts success as fwrite2 reporting a nonzero record count, and closes the file
	/// before returning.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool WriteCacheFile(WMSImageInfoImpl.WMSInstanceInfo* self, void* pBuf, uint nLen)
	{
		bool result = false;
		if (ffileopen((_iobuf*)*(int*)((byte*)self + 524L), eOpenMode.WRITE, null) != null)
		{
			result = 0u != fwrite2(pBuf, nLen, 1u, (_iobuf*)*(int*)((byte*)self + 524L));
			fclose2((_iobuf*)*(int*)((byte*)self + 524L));
		}
		return result;
	}

	/// <summary>
	/// Reports that no new image is needed only when all of these hold: the receiver's flag is
	/// clear, the cache file exists, the stored width and height match, and the stored area equals
	/// aoi bit for bit. Example: the same 512x512 request over the same rect reuses the cache,
	/// while 512x513 forces a new image.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool NeedNewImage(WMSImageInfoImpl.WMSInstanceInfo* self, int width, int height, DRECT* aoi)
	{
		int result;
		if (!NeedNewImage((WmsClientEventReceiverWrapper*)*(int*)((byte*)self + 572L)) && file_exists((char*)((byte*)self + 4L), FILETYPE.WRITEBINARY) && *(int*)((byte*)self + 528L) == width && *(int*)((byte*)self + 532L) == height && RectsEqual((DRECT*)((byte*)self + 536L), aoi))
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return (byte)result != 0;
	}

	/// <summary>
	/// Forwards to the receiver wrapper stored at 572, so the flag is shared with anything else
	/// holding that receiver.
	/// </summary>
	internal unsafe static void SetNeedNewImage(WMSImageInfoImpl.WMSInstanceInfo* self, [MarshalAs(UnmanagedType.U1)] bool bNeedNewImage)
	{
		SetNeedNewImage((WmsClientEventReceiverWrapper*)*(int*)((byte*)self + 572L), bNeedNewImage);
	}

	/// <summary>
	/// Copies through MapDefinitionHandleCopy, so the copy gets its own handle to the same
	/// WmsClient.
	/// </summary>
	[SpecialName]
	internal unsafe static WMSMapDefinition* MapDefinitionCopy(WMSMapDefinition* self, WMSMapDefinition* other)
	{
		MapDefinitionHandleCopy((md*)self, (md*)other);
		return self;
	}

	/// <summary>
	/// This and the next thunk receive an address 1684 bytes into the object. Subtracting 1684
	/// gives the same pointer GetImageBounds and GetValidBounds take, and the returned rects are at
	/// the same offsets, 36 and 20.
	/// </summary>
	internal unsafe static LRECT* GetImageBoundsThunk(WMSImageInfoImpl* self)
	{
		WMSImageInfoImpl* impl = (WMSImageInfoImpl*)((byte*)self - 1684L);
		boa(impl);
		return (LRECT*)((byte*)impl + 36L);
	}

	internal unsafe static LRECT* GetValidBoundsThunk(WMSImageInfoImpl* self)
	{
		WMSImageInfoImpl* impl = (WMSImageInfoImpl*)((byte*)self - 1684L);
		boa(impl);
		return (LRECT*)((byte*)impl + 20L);
	}

	/// <summary>
	/// Applies the same 1684-byte shift and returns whatever bnt gives for the adjusted object.
	/// </summary>
	internal unsafe static CSYS* GetCSysThunk(WMSImageInfoImpl* self)
	{
		return bnt((WMSImageInfoImpl*)((byte*)self - 1684L));
	}

	internal unsafe static void MapDefinitionDestruct(WMSMapDefinition* self)
	{
		MapDefinitionHandleDestruct((md*)self);
	}

	/// <summary>
	/// Each bounds getter calls boa on the object before returning an address inside it. World
	/// bounds are a DRECT at 1104; image and valid bounds are LRECTs at 36 and 20.
	/// </summary>
	internal unsafe static DRECT* GetWorldBounds(WMSImageInfoImpl* self)
	{
		boa(self);
		return (DRECT*)((byte*)self + 1104L);
	}

	internal unsafe static LRECT* GetImageBounds(WMSImageInfoImpl* self)
	{
		boa(self);
		return (LRECT*)((byte*)self + 36L);
	}

	internal unsafe static LRECT* GetValidBounds(WMSImageInfoImpl* self)
	{
		boa(self);
		return (LRECT*)((byte*)self + 20L);
	}

	/// <summary>
	/// Zeroes the head pointer and the element count, then stores bqk's node as the head. Every
	/// TreeConstruct overload below repeats these three steps, so each tree starts with a count of
	/// 0 and a new head.
	/// </summary>
	internal static unsafe mtl.mh* MapConstruct(mtl.mh* self, std.mj* _pred)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4L) = 0;
		*(int*)self = (int)bqk((std.mt*)self);
		return self;
	}

	/// <summary>
	/// Both Begin overloads copy the tree's first word, its head pointer, into the iterator.
	/// </summary>
	internal unsafe static std.me* Begin(std.mk* self, std.me* result)
	{
		*(int*)result = *(int*)self;
		return result;
	}

	internal unsafe static std.mf* Begin(std.mk* self, std.mf* result)
	{
		*(int*)result = *(int*)self;
		return result;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void MapDefinitionHandleDestruct(md* self)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)self);
		handle.Free();
		*(int*)self = 0;
	}

	[SecuritySafeCritical]
	internal unsafe static WmsClient WmsClientValue(md* self)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)self);
		return (WmsClient)handle.Target;
	}

	/// <summary>
	/// Tree nodes keep left at 0, parent at 4, right at 8, a color byte at 12, a nil flag at 13 and
	/// the stored pair at 16. Iterators hold a node pointer, so the value is node + 16.
	/// </summary>
	internal unsafe static std.ml* Dereference(std.me* self)
	{
		return (std.ml*)(*(int*)self + 16);
	}

	internal unsafe static std.ml* Dereference(std.mf* self)
	{
		return (std.ml*)(*(int*)self + 16);
	}

	/// <summary>
	/// Iterators compare by the node pointer they hold and nothing else.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IteratorNotEquals(std.mf* self, std.mf* _Right)
	{
		return *(int*)self != *(int*)_Right;
	}

	/// <summary>
	/// Every TreeDestruct overload passes the tree and its head node to bpk.
	/// </summary>
	internal unsafe static void TreeDestruct(std.mm* self)
	{
		bpk((std.mt*)self, (std.ms*)*(int*)self);
	}

	internal unsafe static void TreeDestruct(std.mn* self)
	{
		bpk((std.mt*)self, (std.ms*)*(int*)self);
	}

	internal static unsafe std.mi* MapConstruct(std.mi* self, std.mj* _Pred, mtl.mo* _Al)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4L) = 0;
		*(int*)self = (int)bqk((std.mt*)self);
		return self;
	}

	/// <summary>
	/// Stores the node pointer returned by bxl, or by bpi in the overload below, as the iterator's
	/// only word.
	/// </summary>
	internal unsafe static std.me* Find(std.mk* self, std.me* result, MIWMSEventSink** _Keyval)
	{
		*(int*)result = (int)bxl(self, _Keyval);
		return result;
	}

	internal unsafe static std.mf* Find(std.mk* self, std.mf* result, MIWMSEventSink** _Keyval)
	{
		*(int*)result = (int)bpi(self, _Keyval);
		return result;
	}

	internal unsafe static MIWMSEventSink** KeyOfNode(std.mk* self, std.ms* _Pnode)
	{
		return (MIWMSEventSink**)((byte*)_Pnode + 16L);
	}

	/// <summary>
	/// Orders keys by address as unsigned 32-bit values, so the map sorts event sinks by pointer.
	/// Two distinct sinks never compare as equivalent.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool KeyLess(std.mj* self, MIWMSEventSink** _Left, MIWMSEventSink** _Right)
	{
		return (uint)*(int*)_Left < (uint)*(int*)_Right;
	}

	internal static unsafe std.mj* GetComparator(std.mm* self, std.mj* result)
	{
		return result;
	}

	internal static unsafe mtl.mo* AllocatorConstruct(mtl.mo* self)
	{
		return self;
	}

	internal unsafe static void TreeDestruct(std.mt* self)
	{
		bpk(self, (std.ms*)*(int*)self);
	}

	internal static unsafe std.ml* Forward(std.ml* _Val)
	{
		return _Val;
	}

	internal unsafe static std.me* IteratorConstruct(std.me* self, std.ms* _Pnode, std.my* _Plist)
	{
		*(int*)self = (int)_Pnode;
		return self;
	}

	internal unsafe static std.ml* GetValuePointer(std.me* self)
	{
		return (std.ml*)(*(int*)self + 16);
	}

	internal unsafe static std.mf* IteratorConstruct(std.mf* self, std.ms* _Pnode, std.my* _Plist)
	{
		*(int*)self = (int)_Pnode;
		return self;
	}

	internal unsafe static std.ml* GetValuePointer(std.mf* self)
	{
		return (std.ml*)(*(int*)self + 16);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IteratorEquals(std.mf* self, std.mf* _Right)
	{
		return *(int*)self == *(int*)_Right;
	}

	internal unsafe static std.ms* GetNode(std.mz* self)
	{
		return (std.ms*)*(int*)self;
	}

	internal static unsafe std.ml* Move(std.ml* _Val)
	{
		return _Val;
	}

	internal static unsafe std.mk* TreeConstruct(std.mk* self, std.mj* _Parg, mtl.mo* _Al)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4L) = 0;
		*(int*)self = (int)bqk((std.mt*)self);
		return self;
	}

	internal unsafe static MIWMSEventSink** KeyOfValue(std.mk* self, std.ml* _Val)
	{
		return (MIWMSEventSink**)_Val;
	}

	internal static unsafe std.ml* ValueOf(std.ms* _Pnode)
	{
		return (std.ml*)((byte*)_Pnode + 16L);
	}

	internal unsafe static std.mz* IteratorConstruct(std.mz* self, std.ms* _Pnode, std.my* _Plist)
	{
		*(int*)self = (int)_Pnode;
		return self;
	}

	/// <summary>
	/// The head node's left, parent and right slots hold the leftmost node, the root and the
	/// rightmost node. These return the slot addresses, so callers can both read and update them.
	/// </summary>
	internal unsafe static std.ms** LeftMost(std.mk* self)
	{
		return (std.ms**)*(int*)self;
	}

	internal unsafe static std.ms** RightMost(std.mk* self)
	{
		return (std.ms**)(*(int*)self + 8);
	}

	internal unsafe static std.ms** Root(std.mk* self)
	{
		return (std.ms**)(*(int*)self + 4);
	}

	internal unsafe static std.mm* TreeConstruct(std.mm* self, std.mj* comparator, mtl.mo* _Al)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4L) = 0;
		*(int*)self = (int)bqk((std.mt*)self);
		return self;
	}

	internal static unsafe std.nb* GetAllocator(std.mt* self, std.nb* result)
	{
		return result;
	}

	internal static unsafe sbyte* ColorOf(std.ms* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode + 12L);
	}

	internal unsafe static sbyte* IsNilOf(std.ms* _Pnode)
	{
		return (sbyte*)((byte*)_Pnode + 13L);
	}

	internal unsafe static std.ms** LeftOf(std.ms* _Pnode)
	{
		return (std.ms**)_Pnode;
	}

	internal unsafe static std.ms** ParentOf(std.ms* _Pnode)
	{
		return (std.ms**)((nint)(byte*)_Pnode + (nint)4);
	}

	internal unsafe static std.ms** RightOf(std.ms* _Pnode)
	{
		return (std.ms**)((nint)(byte*)_Pnode + (nint)8);
	}

	internal unsafe static std.mf* IteratorInit(std.mf* self)
	{
		bqh((std.mz*)self);
		return self;
	}

	internal unsafe static std.mn* TreeConstruct(std.mn* self, mtl.mo* _Al)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4L) = 0;
		*(int*)self = (int)bqk((std.mt*)self);
		return self;
	}

	internal unsafe static std.nb* AllocatorConstruct(std.nb* self)
	{
		return self;
	}

	internal unsafe static std.mt* TreeConstruct(std.mt* self, mtl.mo* allocator)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4L) = 0;
		*(int*)self = (int)bqk(self);
		return self;
	}

	internal static unsafe mtl.nc* AllocatorConstruct(mtl.nc* self)
	{
		return self;
	}

	internal unsafe static std.my* ContainerBaseConstruct(std.my* self)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4L) = 0;
		return self;
	}

	internal unsafe static std.ml* AddressOf(std.ml* _Val)
	{
		return _Val;
	}

	internal unsafe static std.ml* Unfancy(std.ml* _Val)
	{
		return _Val;
	}

	internal unsafe static void SwapChars(sbyte* _Left, sbyte* _Right)
	{
		sbyte b = *(sbyte*)_Left;
		*(sbyte*)_Left = *(sbyte*)_Right;
		*(sbyte*)_Right = b;
	}

	internal static unsafe void Destroy(std.nb* self, std.ml* _Ptr)
	{
	}

	internal unsafe static MIWMSEventSink** KeyOf(std.ml* _Val)
	{
		return (MIWMSEventSink**)_Val;
	}

	internal static unsafe std.ms** Unfancy(std.ms** _Val)
	{
		return _Val;
	}

	internal static unsafe void Destroy(std.nb* self, std.ms** _Ptr)
	{
	}

	internal static unsafe void Construct(std.nb* self, std.ms** _Ptr, std.ms** _V0)
	{
		std.ms** _Ptr2 = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)_V0;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(_Ptr2, _Ptr);
			}
		}
	}

	internal unsafe static MIWMSEventSink** Forward(MIWMSEventSink** _Arg)
	{
		return _Arg;
	}

	internal unsafe static WMSImageInfoImpl.WMSInstanceInfo** Forward(WMSImageInfoImpl.WMSInstanceInfo** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// The pair is 8 bytes: the event-sink key at 0 and the instance pointer at 4. That matches the
	/// 16 + 8 bytes read through ValueOf and KeyOf.
	/// </summary>
	internal unsafe static std.nd* PairConstruct(std.nd* self, MIWMSEventSink** _Val1, WMSImageInfoImpl.WMSInstanceInfo** _Val2, void** unused)
	{
		*(int*)self = *(int*)_Val1;
		*(int*)((byte*)self + 4L) = *(int*)_Val2;
		return self;
	}

	internal unsafe static std.nd* PairCopy(std.nd* self, std.nd* _Right, void** unused)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((byte*)self + 4L) = *(int*)((byte*)_Right + 4L);
		return self;
	}

	internal unsafe static std.nd* Forward(std.nd* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.me* Forward(std.me* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.bidirectional_iterator_tag* IteratorCategory(std.bidirectional_iterator_tag* self, std.me* iterator)
	{
		return self;
	}

	internal unsafe static sbyte* Forward(sbyte* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void Destroy(mtl.nc* _Al, std.ml* _Ptr)
	{
	}

	internal unsafe static std.me* Move(std.me* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void Destroy(mtl.nc* _Al, std.ms** _Ptr)
	{
	}

	internal static unsafe std.ms** Forward(std.ms** _Arg)
	{
		return _Arg;
	}

	internal static unsafe void Construct(mtl.nc* _Al, std.ms** _Ptr, std.ms** _V0)
	{
		std.ms** _Ptr2 = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)_V0;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(_Ptr2, _Ptr);
			}
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AllocNodes(uint size, std.ms** pPtr, [MarshalAs(UnmanagedType.U1)] bool Pool, [MarshalAs(UnmanagedType.U1)] bool zeroMem)
	{
		return falloc_(size, (void**)pPtr, Pool, zeroMem);
	}

	internal unsafe static std.me* IteratorInit(std.me* self)
	{
		bqh((std.mz*)self);
		return self;
	}

	internal unsafe static std.me* IteratorDestruct(std.me* self)
	{
		bsa((std.mz*)self);
		return self;
	}

	internal unsafe static std.mf* IteratorDestruct(std.mf* self)
	{
		bsa((std.mz*)self);
		return self;
	}

	internal static unsafe MIWMSEventSink** Move(MIWMSEventSink** _Arg)
	{
		return _Arg;
	}

	internal static unsafe WMSImageInfoImpl.WMSInstanceInfo** Move(WMSImageInfoImpl.WMSInstanceInfo** _Arg)
	{
		return _Arg;
	}

	internal static unsafe void Construct(std.nb* self, std.ml* _Ptr, std.nd* _V0)
	{
		std.ml* _Ptr2 = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)_V0;
				*(int*)((byte*)_Ptr + 4L) = *(int*)((byte*)_V0 + 4L);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(_Ptr2, _Ptr);
			}
		}
	}

	internal static unsafe std.ml* Identity(std.ml* _Arg)
	{
		return _Arg;
	}

	internal unsafe static bool* Forward(bool* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void Destroy(std._Wrap_int tag, mtl.nc* allocator, std.ml* _Ptr)
	{
	}

	internal static unsafe void Destroy(std._Wrap_int tag, mtl.nc* allocator, std.ms** _Ptr)
	{
	}

	internal static unsafe void Construct(std._Wrap_int tag, mtl.nc* allocator, std.ms** _Ptr, std.ms** _V0)
	{
		std.ms** _Ptr2 = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)_V0;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(_Ptr2, _Ptr);
			}
		}
	}

	/// <summary>
	/// 178956970 is uint.MaxValue / 24 rounded down, and 24 bytes is one node: 16 bytes of links
	/// and flags plus the 8-byte pair.
	/// </summary>
	internal unsafe static uint MaxSize(std.mk* self)
	{
		return 178956970u;
	}

	internal unsafe static uint MaxSize(std.nb* self)
	{
		return 178956970u;
	}

	internal unsafe static uint MaxSize(mtl.nc* _Al)
	{
		return 178956970u;
	}

	internal static unsafe void Construct(mtl.nc* _Al, std.ml* _Ptr, std.nd* _V0)
	{
		std.ml* _Ptr2 = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)_V0;
				*(int*)((byte*)_Ptr + 4L) = *(int*)((byte*)_V0 + 4L);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(_Ptr2, _Ptr);
			}
		}
	}

	internal unsafe static std.ms* ConstructNodeValue(std.mk* self, std.ms* _Node, std.ml* value)
	{
		return _Node;
	}

	internal unsafe static uint MaxSize(int tag, mtl.nc* _Al)
	{
		return 178956970u;
	}

	internal unsafe static uint GetMaxSize(mtl.nc* self)
	{
		return 178956970u;
	}

	internal unsafe static void Construct(std._Wrap_int tag, mtl.nc* allocator, std.ml* _Ptr, std.nd* _V0)
	{
		std.ml* _Ptr2 = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)_V0;
				*(int*)((byte*)_Ptr + 4L) = *(int*)((byte*)_V0 + 4L);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(_Ptr2, _Ptr);
			}
		}
	}

	internal unsafe static std.ml* PairCopy(std.ml* self, std.nd* _Right, void** unused)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((byte*)self + 4L) = *(int*)((byte*)_Right + 4L);
		return self;
	}

	/// <summary>
	/// Reads the null-terminated wide name into a managed string, wraps it in FileInfo and builds a
	/// WmsClient from it. The handle is allocated only after the client constructor returns, so an
	/// exception there leaves self unwritten.
	/// </summary>
	internal unsafe static WMSMapDefinition* MapDefinitionConstruct(WMSMapDefinition* self, char* pchMapDefinitionFileName)
	{
		IntPtr handle = (IntPtr)GCHandle.Alloc(new WmsClient(new FileInfo(new string(pchMapDefinitionFileName))));
		*(int*)self = (int)handle.ToPointer();
		return self;
	}

	internal unsafe static md* MapDefinitionHandleConstruct(md* self, WmsClient t)
	{
		IntPtr handle = (IntPtr)GCHandle.Alloc(t);
		*(int*)self = (int)handle.ToPointer();
		return self;
	}

	/// <summary>
	/// uint.MaxValue means no DllMain reason is recorded. In the Windows codes 1 is process attach
	/// and 0 is process detach, which the next two checks test.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasNativeDllMainReason()
	{
		return __native_dllmain_reason != uint.MaxValue;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsProcessAttach()
	{
		return __native_dllmain_reason == 1;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsProcessDetach()
	{
		return __native_dllmain_reason == 0;
	}

	/// <summary>
	/// True when no reason is recorded, or when the recorded reason is neither attach (1) nor
	/// detach (0).
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsManagedCodeSafe()
	{
		if (__native_dllmain_reason == uint.MaxValue)
		{
			return true;
		}
		return (__native_dllmain_reason != 1) && (__native_dllmain_reason != 0);
	}

	/// <summary>
	/// These helpers always throw. The nested form keeps both the first failure and the one raised
	/// while cleaning up after it.
	/// </summary>
	internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
	{
		throw new e.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void ThrowModuleLoadException(string errorMessage)
	{
		throw new e.ModuleLoadException(errorMessage);
	}

	internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
	{
		throw new e.ModuleLoadException(errorMessage, innerException);
	}

	internal static void RegisterModuleUninitializer(EventHandler handler)
	{
		e.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	/// <summary>
	/// Reads a native 16-byte GUID: a uint at 0, two ushorts at 4 and 6, then eight single bytes at
	/// 8 to 15, in the field order the Guid constructor expects.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static Guid ToGuid(_GUID* guid)
	{
		return new Guid((uint)*(int*)guid, *(ushort*)((byte*)guid + 4L), *(ushort*)((byte*)guid + 6L), *(byte*)((byte*)guid + 8L), *(byte*)((byte*)guid + 9L), *(byte*)((byte*)guid + 10L), *(byte*)((byte*)guid + 11L), *(byte*)((byte*)guid + 12L), *(byte*)((byte*)guid + 13L), *(byte*)((byte*)guid + 14L), *(byte*)((byte*)guid + 15L));
	}

	/// <summary>
	/// Returns 0 with no other lasting effect.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static int EmptyCallback(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	/// <summary>
	/// True when bum() holds and anh is false. It is also true when bun() holds, anj is false and
	/// native start-up is still uninitialized.
	/// </summary>
	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool NeedsInitialization()
	{
		int result;
		if ((bum() && !anh) || (bun() && !anj && __native_startup_state == __enative_startup_state.__uninitialized))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return (byte)result != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNativeInitialized()
	{
		return ani;
	}

	/// <summary>
	/// These Reset helpers each restore one field to its starting value: 0, false or Unknown.
	/// </summary>
	internal static void ResetInitialized()
	{
		initialized = 0;
	}

	internal static void ResetUninitialized()
	{
		uninitialized = 0;
	}

	internal static void ResetIsDefaultDomain()
	{
		isDefaultDomain = false;
	}

	internal static void ResetInitStatePerProcess()
	{
		initStatePerProcess = e.Progress.State.Unknown;
	}

	internal static void ResetInitStateNative()
	{
		initStateNative = e.Progress.State.Unknown;
	}

	internal static void ResetInitStatePerAppDomain()
	{
		initStatePerAppDomain = e.Progress.State.Unknown;
	}

	internal static void ResetInitStateVtables()
	{
		initStateVtables = e.Progress.State.Unknown;
	}

	/// <summary>
	/// Sets the failure message before calling buq, so a failure inside buq is reported with this
	/// stage's text.
	/// </summary>
	[SecurityCritical]
	internal unsafe static void InitializeDefaultAppDomain(e.LanguageSupport* self)
	{
		HandleAssign((ns*)self, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		buq();
	}

	/// <summary>
	/// Sets this stage's message and then registers DomainUnload, so unload events reach the
	/// teardown logic above.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void InitializeUninitializer(e.LanguageSupport* self)
	{
		HandleAssign((ns*)self, "The C++ module failed to load during registration for the unload events.\n");
		RegisterModuleUninitializer(DomainUnload);
	}

	[SecurityCritical]
	internal static void RunAppExitCallback()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Runs _exit_callback and clears anh. _cexit runs only when ans is set, and native start-up
	/// returns to uninitialized only after that call. anj is cleared last, and the method always
	/// returns 0.
	/// </summary>
	[SecurityCritical]
	internal unsafe static int NativeExitCallback(void* cookie)
	{
		_exit_callback();
		anh = false;
		if (ans)
		{
			_cexit();
			__native_startup_state = __enative_startup_state.__uninitialized;
			ans = false;
		}
		anj = false;
		return 0;
	}

	/// <summary>
	/// The Exchange lets only the first caller proceed once initialized is nonzero. Decrementing
	/// ank before running the callbacks fixes whether this is the last reference; only then is bvh
	/// called.
	/// </summary>
	[SecurityCritical]
	[PrePrepareMethod]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static void DomainUnload(object source, EventArgs arguments)
	{
		if (initialized != 0 && Interlocked.Exchange(ref uninitialized, 1) == 0)
		{
			bool lastReference = Interlocked.Decrement(ref ank) == 0;
			RunAppExitCallback();
			if (lastReference)
			{
				bvh();
			}
		}
	}

	/// <summary>
	/// Undoes Initialize's increment of ank in the same order as DomainUnload. Any exception raised
	/// here is thrown together with the original one rather than replacing it.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void Cleanup(e.LanguageSupport* self, Exception innerException)
	{
		try
		{
			bool lastReference = Interlocked.Decrement(ref ank) == 0;
			RunAppExitCallback();
			if (lastReference)
			{
				bvh();
			}
		}
		catch (Exception nestedException)
		{
			ThrowNestedModuleLoadException(innerException, nestedException);
		}
	}

	/// <summary>
	/// Allocates the message handle with a null target; HandleAssign must run before HandleValue
	/// returns a message.
	/// </summary>
	[SecurityCritical]
	internal unsafe static e.LanguageSupport* LanguageSupportConstruct(e.LanguageSupport* self)
	{
		HandleConstruct((ns*)self);
		return self;
	}

	[SecurityCritical]
	internal unsafe static void LanguageSupportDestruct(e.LanguageSupport* self)
	{
		HandleDestruct((ns*)self);
	}

	/// <summary>
	/// Initialize sets a generic message and then runs bve. The exception it throws carries
	/// whatever message the last HandleAssign left, possibly one set by a later stage such as
	/// InitializeDefaultAppDomain.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void Initialize(e.LanguageSupport* self)
	{
		bool referenced = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			HandleAssign((ns*)self, "The C++ module failed to load.\n");
			// The increment runs in the finally of a constrained region, so it cannot be
			// interrupted halfway. referenced then tells the catch whether Cleanup must undo it.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref ank);
				referenced = true;
			}
			bve(self);
		}
		catch (Exception ex)
		{
			if (referenced)
			{
				Cleanup(self, ex);
			}
			ThrowModuleLoadException(HandleValue((ns*)self), ex);
		}
	}

	/// <summary>
	/// The HandleConstruct, Assign, Value and Destruct methods keep a string in a GCHandle whose
	/// raw value is the first word of self. Assign replaces the target in place, so the handle
	/// value never changes.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static ns* HandleConstruct(ns* self)
	{
		IntPtr handle = (IntPtr)GCHandle.Alloc(null);
		*(int*)self = (int)handle.ToPointer();
		return self;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void HandleDestruct(ns* self)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)self);
		handle.Free();
		*(int*)self = 0;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ns* HandleAssign(ns* self, string t)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)self);
		handle.Target = t;
		return self;
	}

	[SecuritySafeCritical]
	internal unsafe static string HandleValue(ns* self)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)self);
		return (string)handle.Target;
	}

	/// <summary>
	/// Returns a boxed GCHandle rebuilt from lockHandle, or null when none is recorded.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ValueType GetLockHandle()
	{
		if (lockHandle != null)
		{
			return GCHandle.FromIntPtr(new IntPtr(lockHandle));
		}
		return null;
	}

	/// <summary>
	/// Clears the stored handle before passing the new object to bvu.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void SetLockObject(object value)
	{
		lockHandle = null;
		bvu(value);
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool LockExists()
	{
		int result;
		if (bvv() == null)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return (byte)result != 0;
	}

	/// <summary>
	/// Creates a lock object only when none exists and restarts the count at 0, so the first caller
	/// after creation ends with a count of 1.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void AddLockRef()
	{
		if (!LockExists())
		{
			SetLockObject(new object());
			lockRefCount = 0;
		}
		lockRefCount++;
	}

	/// <summary>
	/// When the count reaches 0 the lock is handed to bvw; each ReleaseLockRef must follow one
	/// AddLockRef.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ReleaseLockRef()
	{
		lockRefCount--;
		if (lockRefCount == 0)
		{
			bvw();
		}
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void EnterLock()
	{
		Monitor.Enter(bvv());
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void ExitLock()
	{
		Monitor.Exit(bvv());
	}

	/// <summary>
	/// Returns false without blocking when no lock object exists, and otherwise waits on
	/// Monitor.Enter. TryExitLock below mirrors this.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryEnterLock()
	{
		bool result = false;
		if (LockExists())
		{
			EnterLock();
			result = true;
		}
		return result;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryExitLock()
	{
		bool result = false;
		if (LockExists())
		{
			ExitLock();
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Adds a reference and then reports whether a lock object is present afterwards.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool InitializeLock()
	{
		AddLockRef();
		return LockExists();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ReleaseLock()
	{
		ReleaseLockRef();
	}

	[SecurityCritical]
	internal static unsafe int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e)
	{
		bool lockExpected = true;
		delegate*<void> registered = null;
		// A null callback is rejected with -1 before the lock is touched. A missing lock also
		// returns -1, without registering anything.
		if (func == null)
		{
			return -1;
		}
		if (TryEnterLock() == lockExpected)
		{
			try
			{
				try
				{
					delegate*<void>* begin = (delegate*<void>*)DecodePointer(*__ponexitbegin_e);
					delegate*<void>* end = (delegate*<void>*)DecodePointer(*__ponexitend_e);
					int usedBytes = (int)((nint)end - (nint)begin);
					// Grows when the list is full: used entries are used bytes / 4, and the list
					// is full once capacity - 1 is below that. With capacity 32 and 32 entries
					// used, 31 < 32 triggers growth; with 31 used, the 32nd entry is written
					// directly.
					if (*__pexit_list_size - 1u < (uint)usedBytes >> 2)
					{
						try
						{
							// Adds min(current bytes, 2048) bytes, which doubles small lists and
							// adds 512 entries to large ones. Capacity 32 becomes 256 bytes and 64
							// entries; capacity 1024 becomes 6144 bytes and 1536 entries.
							uint currentBytes = *__pexit_list_size * 4u;
							uint extraBytes = currentBytes < 2048u ? currentBytes : 2048u;
							IntPtr resized = Marshal.ReAllocHGlobal(new IntPtr(begin), new IntPtr((int)(currentBytes + extraBytes)));
							end = (delegate*<void>*)((byte*)resized.ToPointer() + usedBytes);
							begin = (delegate*<void>*)resized.ToPointer();
							uint count = *__pexit_list_size;
							*__pexit_list_size = count + (512u < count ? 512u : count);
						}
						catch (OutOfMemoryException)
						{
							// If the larger block cannot be allocated, this retries with only 8
							// more bytes (2 entries) and shifts end by the distance the block
							// moved. If this retry also fails, the outer catch leaves registered
							// null and the method returns -1.
							IntPtr resized = Marshal.ReAllocHGlobal(new IntPtr(begin), new IntPtr((int)(*__pexit_list_size * 4u + 8u)));
							end = (delegate*<void>*)((byte*)end + ((byte*)resized.ToPointer() - (byte*)begin));
							begin = (delegate*<void>*)resized.ToPointer();
							*__pexit_list_size += 2u;
						}
					}
					*(int*)end = (int)(void*)func;
					// The new entry is written at end, and both bounds are re-encoded before the
					// lock is released, so later callers decode a consistent list.
					end = (delegate*<void>*)((byte*)end + 4);
					registered = func;
					*__ponexitbegin_e = (delegate*<void>*)EncodePointer(begin);
					*__ponexitend_e = (delegate*<void>*)EncodePointer(end);
				}
				catch (OutOfMemoryException)
				{
				}
			}
			finally
			{
				TryExitLock();
			}
			// Success is reported only if the entry was written; TryExitLock has already run
			// whatever happened.
			if (registered != null)
			{
				return 0;
			}
		}
		return -1;
	}

	/// <summary>
	/// Allocates 128 bytes for 32 entries; anx and any both get the same encoded pointer, so the
	/// list starts empty, and anw holds the capacity. Returns 0 when the lock cannot be set up.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static int _initatexit_m()
	{
		bool lockExpected = true;
		int result = 0;
		if (InitializeLock() == lockExpected)
		{
			anx = (delegate*<void>*)EncodePointer(Marshal.AllocHGlobal(128).ToPointer());
			any = anx;
			anw = 32u;
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Performs the same set-up for the app-domain list but returns 1 even when InitializeLock
	/// fails, leaving the list fields untouched in that case.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_app_domain()
	{
		bool lockExpected = true;
		if (InitializeLock() == lockExpected)
		{
			__onexitbegin_app_domain = (delegate*<void>*)EncodePointer(Marshal.AllocHGlobal(128).ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32u;
		}
		return 1;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		return typeof(e.ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// Treats the pointer's value as a metadata token, resolves it in this module and returns the
	/// native entry point of the resolved method.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
	{
		ModuleHandle moduleHandle = GetThisModuleHandle();
		RuntimeMethodHandle runtimeMethodHandle = moduleHandle.ResolveMethodHandle((int)(void*)methodToken);
		IntPtr functionPointer = runtimeMethodHandle.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}
}
