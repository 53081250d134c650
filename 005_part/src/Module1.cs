/*
 * Holds the static state that the startup, unload, lock and at-exit code shares, and declares the
 * native functions this class calls. Each field carries FixedAddressValueType, so its address
 * stays fixed for its lifetime. EncodePointer and DecodePointer come from KERNEL32 by name and are
 * used in pairs: _atexit_helper decodes the stored list bounds, works on them and encodes them
 * again. The remaining externs are marked MethodImplOptions.Unmanaged and run as native code.
 * Those declared ThisCall take the object pointer first, and their bool results and flags are
 * marshaled as one byte (U1).
 */
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1 {
	/// <summary>
	/// Moves from 0 to 1 once, through Interlocked.Exchange in DomainUnload, so only the first
	/// unload event runs the shutdown work; ResetUnloadStarted puts it back to 0. It is an int
	/// because Interlocked.Exchange has no bool overload.
	/// </summary>
	[FixedAddressValueType]
	internal static int unloadStarted;
	/// <summary>
	/// ResetVtablesState sets this back to b.Progress.State.Undefined; nativeState, perProcessState
	/// and perAppDomainState below have matching reset methods.
	/// </summary>
	[FixedAddressValueType]
	internal static b.Progress.State vtablesState;
	/// <summary>
	/// ResetInitializedFlag sets this back to false.
	/// </summary>
	[FixedAddressValueType]
	internal static bool initializedFlag;
	/// <summary>
	/// ResetNativeState sets this back to Undefined.
	/// </summary>
	[FixedAddressValueType]
	internal static b.Progress.State nativeState;
	/// <summary>
	/// DomainUnload does nothing while this is 0, so unload events that arrive before it is set are
	/// ignored. ResetDomainInitialized sets it back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int domainInitialized;
	/// <summary>
	/// ResetPerProcessState sets this back to Undefined.
	/// </summary>
	[FixedAddressValueType]
	internal static b.Progress.State perProcessState;
	/// <summary>
	/// ResetPerAppDomainState sets this back to Undefined.
	/// </summary>
	[FixedAddressValueType]
	internal static b.Progress.State perAppDomainState;
	/// <summary>
	/// Slot count of the app-domain exit list, with each slot 4 bytes. _initatexit_app_domain sets
	/// it to 32 for its 128-byte block, and _atexit_helper raises it through its pointer parameter
	/// when the block grows.
	/// </summary>
	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;
	/// <summary>
	/// Start of the app-domain exit list, stored as encoded by EncodePointer. It must pass through
	/// DecodePointer before any use, as _atexit_helper does.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;
	/// <summary>
	/// One past the last stored entry, also encoded. It equals the begin value while the list is
	/// empty, which is how _initatexit_app_domain leaves it.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_app_domain;
	/// <summary>
	/// Raw GCHandle value that GetLockGCHandle rebuilds into a GCHandle; SetLockObject sets it to
	/// null before handing the new lock object to bpe.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void* lockHandle;
	/// <summary>
	/// Number of AddLockReference calls not yet matched by ReleaseLockReference. It resets to 0
	/// when a new lock object is created, and bpg runs when it falls back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int lockRefCount;
	/// <summary>
	/// Win32 call that reverses EncodePointer within the same process. ReliabilityContract allows
	/// calls from constrained regions, and SuppressUnmanagedCodeSecurity skips the runtime's
	/// per-call security stack walk.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint="DecodePointer", ExactSpelling=false), ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success), SuppressUnmanagedCodeSecurity, SecurityCritical]
	public static extern unsafe void* DecodePointer(void* Ptr);
	/// <summary>
	/// Encodes a pointer with a process-specific value, so the result is not a usable address;
	/// every stored list bound must be decoded before arithmetic or dereference.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint="EncodePointer", ExactSpelling=false), SecurityCritical, ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success), SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* EncodePointer(void* Ptr);
	/// <summary>
	/// Takes the object memory as self, two datasource factory pointers and the metadata manager.
	/// MethodImplOptions.Unmanaged marks it as native code, as for the other constructors declared
	/// this way.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe CacheDatasourceFactory* CacheDatasourceFactoryCtor(CacheDatasourceFactory* self, MIDatasourceFactory* firstFactory, MIDatasourceFactory* secondFactory, DATableMetadataManager* metadataManager);
	/// <summary>
	/// These MSVC C++ exception helpers use Cdecl, except _CxxThrowException, which uses StdCall.
	/// SetLastError makes the runtime save the last Win32 error after each call for
	/// Marshal.GetLastWin32Error.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern int __CxxQueryExceptionSize();
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxDetectRethrow(void* exceptionPointers);
	/// <summary>
	/// Throws the native exception object described by throwInfo; under StdCall, the callee removes
	/// its own arguments.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.StdCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void _CxxThrowException(void* exceptionObject, _s__ThrowInfo* throwInfo);
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __CxxUnregisterExceptionObject(void* exceptionStorage, int frameInfo);
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxExceptionFilter(void* exceptionPointers, void* type, int adjectives, void* buildCopy);
	/// <summary>
	/// Compares two strings through comparer and returns a one-byte bool.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool CompareStrings(mtl.aa* comparer, mtl.@string* left, mtl.@string* right);
	/// <summary>
	/// Native constructor entry whose only input besides self is the metadata manager.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe RDBDatasourceFactory* RDBDatasourceFactoryCtor(RDBDatasourceFactory* self, DATableMetadataManager* metadataManager);
	/// <summary>
	/// The spatial schema factory constructor also takes a
	/// SpatialSchemaDatasourceFactory.eSchemaServiceType value.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe SpatialSchemaDatasourceFactory* SpatialSchemaDatasourceFactoryCtor(SpatialSchemaDatasourceFactory* self, SpatialSchemaDatasourceFactory.eSchemaServiceType serviceType, DATableMetadataManager* metadataManager);
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxRegisterExceptionObject(void* exceptionPointers, void* frameInfo);
	/// <summary>
	/// Takes a byte size, returns the block through memory, and accepts two one-byte bool flags;
	/// success comes back as a one-byte bool.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool falloc_(uint size, void** memory, [MarshalAs(UnmanagedType.U1)] bool zeroFill, [MarshalAs(UnmanagedType.U1)] bool fatalOnFailure);
	/// <summary>
	/// Takes the address of the pointer to release rather than the pointer itself.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ffree(void** memory);
	/// <summary>
	/// CRT memmove: copies count bytes and handles overlapping ranges. The count is 32-bit here.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* memmove(void* destination, void* source, uint count);
	/// <summary>
	/// Both take a narrow, sbyte-based C string message.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ThrowLengthError(sbyte* message);
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ThrowOutOfRange(sbyte* message);
	/// <summary>
	/// ThisCall constructors and destructor that receive self as the object pointer. The second
	/// ExceptionCtor takes a pointer to the message pointer and an int flag.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.exception* ExceptionCtor(std.exception* self, std.exception* other);
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.exception* ExceptionCtor(std.exception* self, sbyte** message, int flag);
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ExceptionDtor(std.exception* self);
	/// <summary>
	/// Win32 call that releases the resources of a critical section no thread owns; the section
	/// must not be used again until it is reinitialized.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.StdCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DeleteCriticalSection(_RTL_CRITICAL_SECTION* criticalSection);
	/// <summary>
	/// CRT split of a wide path into drive, directory, file name and extension; each output buffer
	/// must be large enough, or null where that part is not wanted.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void _wsplitpath(char* path, char* drive, char* directory, char* fileName, char* extension);
	/// <summary>
	/// Writes up to size wide chars of the module's path and returns the count written; size counts
	/// chars, not bytes.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.StdCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint GetModuleFileNameW(HINSTANCE__* module, char* fileName, uint size);
	/// <summary>
	/// Returns the handle of a loaded module by name; a null name gives the executable's own
	/// module.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.StdCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HINSTANCE__* GetModuleHandleW(char* moduleName);
	/// <summary>
	/// Drops one load reference on the module; a nonzero result means success.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.StdCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int FreeLibrary(HINSTANCE__* module);
	/// <summary>
	/// Sets the process error mode and returns the previous one, so callers can restore it
	/// afterwards.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.StdCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern uint SetErrorMode(uint mode);
	/// <summary>
	/// Session metadata constructor that takes the Metadata it is built from.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe MITableSessionMetadata* MITableSessionMetadataCtor(MITableSessionMetadata* self, Metadata* metadata);
	/// <summary>
	/// Inverse of _wsplitpath: joins the four parts into path, which must be large enough.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void _wmakepath(char* path, char* drive, char* directory, char* fileName, char* extension);
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* _getFiberPtrId();
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern void _amsg_exit(int errorNumber);
	/// <summary>
	/// Sets up the buffer-overrun check cookie; it has to run before code that relies on the
	/// cookie.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern void __security_init_cookie();
	/// <summary>
	/// Suspends the calling thread for the given number of milliseconds.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.StdCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern void Sleep(uint milliseconds);
	/// <summary>
	/// CRT exit-time cleanup that does not end the process; UninitializeDefaultDomain calls it only
	/// while qk is set.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern void _cexit();
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* exceptionPointers);
	/// <summary>
	/// Standard C++ termination: runs the terminate handler, which by default aborts.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern void terminate();
	/// <summary>
	/// Color object built with ThisCall from a cColor.clrEnum value and ended by cColorDtor.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe cColor* cColorCtor(cColor* self, cColor.clrEnum color);
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void cColorDtor(cColor* self);
	/// <summary>
	/// Native MISpecification setup from a wide name.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void MISpecificationInit(MISpecification* self, char* name);
	/// <summary>
	/// GetTableMetadata takes the manager, a specification and a Metadata pointer;
	/// ReleaseTableMetadata takes the manager and a specification.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe DATableMetadata* GetTableMetadata(DATableMetadataManager* self, MISpecification* specification, Metadata* metadata);
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ReleaseTableMetadata(DATableMetadataManager* self, MISpecification* specification);
	/// <summary>
	/// Clear(std.fa*), Clear(std.ee*) and Clear(std.kh*) call this before moving last back to
	/// begin.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.ThisCall, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ContainerOrphanAll(std._Container_base0* self);
	/// <summary>
	/// StringKeyIndexKey has two constructors: one for several columns given as type, width and
	/// inverted vectors, and one for a single type and width.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe StringKeyIndexKey* StringKeyIndexKeyCtor(StringKeyIndexKey* self, mtl.dk* types, mtl.dl* widths, mtl.dm* inverted);
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe StringKeyIndexKey* StringKeyIndexKeyCtor(StringKeyIndexKey* self, ALLTYPE_TYPE type, uint width);
	/// <summary>
	/// Wide-string equality test that returns a one-byte bool.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool striequ(char* left, char* right);
	/// <summary>
	/// The StringKeyIndex constructors mirror the key constructors and add the DAIndex and a
	/// one-byte unique flag.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe StringKeyIndex* StringKeyIndexCtor(StringKeyIndex* self, DAIndex* index, ALLTYPE_TYPE type, uint width, [MarshalAs(UnmanagedType.U1)] bool unique);
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe StringKeyIndex* StringKeyIndexCtor(StringKeyIndex* self, DAIndex* index, mtl.dk* types, mtl.dl* widths, mtl.dm* inverted, [MarshalAs(UnmanagedType.U1)] bool unique);
	/// <summary>
	/// CRT parse of a wide string as a long in the given radix; the stop position goes to end when
	/// end is non-null.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int wcstol(char* text, char** end, int radix);
	/// <summary>
	/// CRT conversion of an unsigned value to wide text in the given radix; buffer must be long
	/// enough for the result.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe char* _ultow(uint value, char* buffer, int radix);
	/// <summary>
	/// Creates an AllType value and returns a pointer to it.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe AllType* CreateAllType();
	/// <summary>
	/// Copies at most count wide chars; when the source has count or more chars, no terminating
	/// '\0' is written.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe char* wcsncpy(char* destination, char* source, uint count);
	/// <summary>
	/// Returns the current time as a 32-bit value and also stores it through time when time is
	/// non-null.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int _time32(int* time);
	/// <summary>
	/// Records an error with a level, a module number, a code and two optional wide-text arguments.
	/// The dataset and cursor methods call it with ERR_CRITICAL, 16 and two null arguments.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void SetError(eErrorLevel level, int module, int code, char* firstArgument, char* secondArgument);
	/// <summary>
	/// Case-insensitive wide compare; 0 means equal.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int _wcsicmp(char* left, char* right);
	/// <summary>
	/// CRT conversion of a signed value to wide text in the given radix.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe char* _itow(int value, char* buffer, int radix);
	/// <summary>
	/// Parses text into *value and reports success as a one-byte bool; Deserialize passes null for
	/// end.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool StringToInt(char* text, int* value, char** end);
	/// <summary>
	/// The two list lookups take the list and the value in opposite orders, so check the argument
	/// order at each call.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool StringListContains(mtl.eq* list, mtl.@string* value);
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool StringInList(mtl.@string* value, mtl.eq* list);
	/// <summary>
	/// CRT decimal parse of wide text; text that does not start with a number yields 0.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int _wtoi(char* text);
	/// <summary>
	/// Native getter that returns a numeric key's value as a uint.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint DANumericKeyGetValue(DANumericKey* self);
	/// <summary>
	/// CreateDateTime builds a value from a 64-bit number, while the FromString variants below
	/// parse wide text.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe miDateTime* CreateDateTime(long value);
	/// <summary>
	/// These two getters return the dataset and the ordinal of a base column.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe MIDataset* DABaseColumnGetDataset(DABaseColumn* self);
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint DABaseColumnGetOrdinal(DABaseColumn* self);
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe MITableEventSink* GetMITableEventSink(MIChangeManager* changeManager);
	/// <summary>
	/// GetMetadata runs this before reading the loaded Metadata pointer.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void MITableMetadataLoad(MITableMetadata* self);
	/// <summary>
	/// The two CreateDBLayer overloads differ in the extra bool flags, temporary flag and unit that
	/// the longer one takes; every bool is marshaled as one byte.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe DBLayer* CreateDBLayer(DBL_TYPE type, char* path, [MarshalAs(UnmanagedType.U1)] bool readOnly, FILETYPE fileType, MICHARSET charset, CSYS* coordSys, cToolSettings* settings, [MarshalAs(UnmanagedType.U1)] bool temporary, FILETYPE indexFileType, DBLayerEvents* events, WindowPortCallback* callback, [MarshalAs(UnmanagedType.U1)] bool firstOption, [MarshalAs(UnmanagedType.U1)] bool secondOption, MIUNIT unit);
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe DBLayer* CreateDBLayer(DBL_TYPE type, char* path, [MarshalAs(UnmanagedType.U1)] bool readOnly, FILETYPE fileType, MICHARSET charset, CSYS* coordSys, cToolSettings* settings, FILETYPE indexFileType, DBLayerEvents* events, WindowPortCallback* callback);
	/// <summary>
	/// Copies a DB layer given a new path and name, two one-byte flags and a character set.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe DBLayer* CopyDBLayer(DBLayer* source, char* path, char* name, [MarshalAs(UnmanagedType.U1)] bool firstOption, [MarshalAs(UnmanagedType.U1)] bool secondOption, MICHARSET charset);
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe CSYS* InitCSYS(CSYS* coordSys);
	/// <summary>
	/// Fills columnInfo for the given ordinal and reports success as a one-byte bool.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool GetColumnInfoAt(DATableMetadata* self, uint ordinal, MIColumnInfo* columnInfo);
	/// <summary>
	/// Takes an int handle, a buffer and a 32-bit byte count.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int write2(int handle, void* buffer, uint count);
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe miTimeSpan* CreateTimeSpanFromString(char* text);
	/// <summary>
	/// CRT decimal parse of wide text into a long; as with _wtoi, text that does not start with a
	/// number yields 0.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int _wtol(char* text);
	/// <summary>
	/// register_file returns an int, and fileremove, fileopen and unregister_file each take an int
	/// file id.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool fileremove(int fileId);
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int register_file(char* path, FILETYPE fileType, [MarshalAs(UnmanagedType.U1)] bool temporary);
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe miDateTime* CreateDateTimeFromString(char* text);
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern MICHARSET system_charset();
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern int filelength2(int handle);
	/// <summary>
	/// Two tempname overloads fill buffer from a prefix, one of them also taking a FILETYPE.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void tempname(char* buffer, char* prefix, FILETYPE fileType);
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void tempname(char* buffer, char* prefix);
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern int close2(int handle);
	/// <summary>
	/// Takes an eOpenMode such as GetOpenMode returns and writes an int handle through handle.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int fileopen(int fileId, eOpenMode mode, int* handle);
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern void unregister_file(int fileId);
	/// <summary>
	/// Takes wide text and a caller-supplied miDATE, and returns an miDATE pointer.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe miDATE* Str2Date(char* text, miDATE* date);
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int read2(int handle, void* buffer, uint count);
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern int lseek2(int handle, int offset, int origin);
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe miTime* CreateTimeFromString(char* text);
	/// <summary>
	/// Index resource manager constructor; GetIndexResource looks up a resource by name or by
	/// generator, with create passed as a one-byte bool.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe DAIndexResourceManager* DAIndexResourceManagerCtor(DAIndexResourceManager* self);
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe DAIndexResource* GetIndexResource(DAIndexResourceManager* self, mtl.@string* name, [MarshalAs(UnmanagedType.U1)] bool create);
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe DAIndexResource* GetIndexResource(DAIndexResourceManager* self, DAIndexResource.DAIndexGenerator* generator, [MarshalAs(UnmanagedType.U1)] bool create);
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe DAIndexResource* DAIndexResourceAddRef(DAIndexResource* self);
	/// <summary>
	/// Both OptimizeCursor overloads hand a remaining filter back through remainingFilter; the
	/// longer one also takes an index resource, columns and ordering.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool OptimizeCursor(DACursorOptimizer* self, AttributeIndexCursor** cursor, DAIndexResource* indexResource, mtl.em* columns, MIOrderBy* orderBy, ExprPacket* filter, ExprPacket** remainingFilter);
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool OptimizeCursor(DACursorOptimizer* self, DAIndexCursor** cursor, ExprPacket* filter, ExprPacket** remainingFilter);
	/// <summary>
	/// Returns the default string normalizer.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe StringNormalizer* GetDefaultNormalizer();
	/// <summary>
	/// IsSimpleKeyExpr forwards to this without consulting its own state.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool IsExprSimpleMIKey(ExprPacket* expression);
	/// <summary>
	/// Opens an index at path with a FILETYPE and a one-byte readOnly flag.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe DAIndex* OpenDAIndex(char* path, FILETYPE fileType, [MarshalAs(UnmanagedType.U1)] bool readOnly);
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool DABaseColumnGetValue(DABaseColumn* self, AllType* value);
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool DABaseColumnIsNull(DABaseColumn* self);
	/// <summary>
	/// Takes the columns, ordinals and order-by that DADatasetCommonCursor exposes through
	/// GetColumnList, GetOrderByOrdinals and GetOrderBy.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool IsDefaultOrderBy(mtl.em* columns, uint* ordinals, MIOrderBy* orderBy);
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ExprPacket* CreateInterpreterExprPacket();
	/// <summary>
	/// Takes a column info array and its element count.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void DestroyColumnInfo(MIColumnInfo* columnInfo, uint count);
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe AllType* CreateAllType(MIDataKey* key, ALLTYPE_OWNERSHIP ownership);
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe StyleFromGeoObjectExprPacketItem* StyleFromGeoObjectExprPacketItemCtor(StyleFromGeoObjectExprPacketItem* self, DAIndexCursor* cursor, ExprPacket* expression, uint ordinal);
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool CreateAndPopulateCursorCacheTable(MISequentialCursor* cursor, MIDataAccessEngine* engine, MITable** table, MITableMetadata** metadata, char* name);
	/// <summary>
	/// Takes the same columns, filter, order-by and ordinals that a cursor is created from.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool CursorInputsAreValid(mtl.em* columns, ExprPacket* filter, MIOrderBy* orderBy, uint* ordinals);
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ExprPacket* CreateAllTypeInterpreterExprPacket(AllType* value, char* name, [MarshalAs(UnmanagedType.U1)] bool flag, ALLTYPE_TYPE type);
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool IsAggregating(mtl.em* columns, uint* ordinals);
	/// <summary>
	/// Builds a column info array from a column list and returns its length through count.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool CreateColumnInfo(mtl.em* columns, MIColumnInfo** columnInfo, uint* count);
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe DABaseColumn* QueryDABaseColumnInterface(ExprPacket* expression);
	/// <summary>
	/// Reports whether the order-by is descending, as a one-byte bool.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool IsOderByDesc(MIOrderBy* orderBy);
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool HaveErrors();
	/// <summary>
	/// SetName passes 32 as count when copying a column name.
	/// </summary>
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe char* strcpyn(char* destination, char* source, uint count);
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe cAllStyle* CreateAllStyle();
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe GeoObject* CreateGeoObject(OBJECT_TYPE type);
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe MIColumnInfo* DAColumnGetColumnInfo(DAColumn* self);
	[DllImport("", EntryPoint="", ExactSpelling=false, CallingConvention=CallingConvention.Cdecl, SetLastError=true), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
	internal static extern void ClearErrors();
	/// <summary>
	/// Base column constructor that takes the table, dataset, column info and ordinal.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe DABaseColumn* DABaseColumnCtor(DABaseColumn* self, MITable* table, MIDataset* dataset, MIColumnInfo* columnInfo, uint ordinal);
	/// <summary>
	/// Block-close sink constructor that takes a change manager, a table, a one-byte bool flag and
	/// an int.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe MITableBlockCloseEventSink* MITableBlockCloseEventSinkCtor(MITableBlockCloseEventSink* self, MIChangeManager* changeManager, MITable* table, [MarshalAs(UnmanagedType.U1)] bool flag, int value);
}
