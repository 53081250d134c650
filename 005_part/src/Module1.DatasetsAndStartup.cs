/*
 * Supplies the managed side of a mixed native module: startup and shutdown bookkeeping, a
 * reference-counted lock with an encoded at-exit function list, and small implementations of
 * datasource, dataset, cursor, key and container methods that work on raw structs through fixed
 * byte offsets. Managed objects reached from native structs (messages, DataTable, ArrayList,
 * IDbCommand, IDataReader, IEnumerator) sit behind a GCHandle kept in the struct's first word.
 * GcRootCtor allocates that handle, GcRootSet retargets it, GcRootGet or GcRootValue reads it and
 * GcRootDtor frees it. Startup runs LanguageSupportCtor, then Initialize, which records a failure
 * message, increments qh and calls boo; Cleanup and DomainUnload reverse that increment. Pointer
 * fields sit four bytes apart and are copied as int, so the layouts assume 4-byte pointers.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class Module1 {
	internal static unsafe void delete(void* pointer, void* place) {}

	/// <summary>
	/// The FlatFile, Mem, Raster and WMS factories report support without reading self, while
	/// ExtensibleFactoryIsSupported and AdoNetFactoryIsSupported further down report none. U1
	/// marshals each result as a one-byte bool rather than a 4-byte BOOL.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool FlatFileFactoryIsSupported(FlatFileDatasourceFactory* self) => true;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool MemFactoryIsSupported(MemDatasourceFactory* self) => true;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool RasterFactoryIsSupported(RasterDatasourceFactory* self) => true;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool WMSFactoryIsSupported(WMSDatasourceFactory* self) => true;

	/// <summary>
	/// Passes the string, viewed as std.z, to bly with true and 0. DestroyString(std.ae*),
	/// AllocatorDestroy, MIColumnInfoDtor, AdoNetColumnInfoDtor and DestroyRange end strings with
	/// the same call, so a change to how strings are ended belongs in all of them.
	/// </summary>
	internal static unsafe void DestroyString(mtl.@string* self) => bly((std.z*)self, true, 0u);

	/// <summary>
	/// The three factory getters read consecutive pointer slots at byte offsets 8, 12 and 16, four
	/// bytes apart, which holds only for the 4-byte pointer layout the rest of this class also
	/// assumes.
	/// </summary>
	internal static unsafe MIDatasourceFactory* GetFirstFactory(DSDatasourceCoManager* self) => *(MIDatasourceFactory**)((nint)self + 8);

	internal static unsafe MIDatasourceFactory* GetSecondFactory(DSDatasourceCoManager* self) => *(MIDatasourceFactory**)((nint)self + 12);

	internal static unsafe MIDatasourceFactory* GetThirdFactory(DSDatasourceCoManager* self) => *(MIDatasourceFactory**)((nint)self + 16);

	/// <summary>
	/// Copy-constructs self from _Right. The ints at offsets 16 and 20 are zeroed before bly(self,
	/// false, 0) runs, so bly never sees leftover memory in them. Then blx copies _Right starting
	/// at position 0, with uint.MaxValue as the count.
	/// </summary>
	[SpecialName]
	internal static unsafe std.z* WStringCtor(std.z* self, std.z* _Right) {
		*(int*)((nint)self + 16) = 0;
		*(int*)((nint)self + 20) = 0;
		bly(self, false, 0u);
		blx(self, _Right, 0u, uint.MaxValue);
		return self;
	}

	/// <summary>
	/// Constructs self from a '\0'-terminated UTF-16 buffer, doing the same zeroing and bly call as
	/// the copy overload before measuring. _Ptr must be non-null, since the first test dereferences
	/// it.
	/// </summary>
	internal static unsafe std.z* WStringCtor(std.z* self, char* _Ptr) {
		*(int*)((nint)self + 16) = 0;
		*(int*)((nint)self + 20) = 0;
		bly(self, false, 0u);
		uint length;

		// The length is counted in chars, not bytes, because subtracting char pointers yields an
		// element count: "abc" leaves end three chars past _Ptr, so blx gets 3. An empty string
		// skips the scan and passes 0.
		if (*_Ptr == '\0') {
			length = 0u;
		} else {
			char* end = _Ptr;
			do {
				end++;
			} while (*end != '\0');
			length = (uint)(end - _Ptr);
		}

		blx(self, _Ptr, length);
		return self;
	}

	/// <summary>
	/// Copies the single word at the start of self into result, so the iterator holds the same node
	/// pointer as the container's head field. Copying it as an int depends on 4-byte pointers.
	/// </summary>
	internal static unsafe std.ac* GetIterator(std.ab* self, std.ac* result) {
		*(int*)result = *(int*)self;
		return result;
	}

	internal static unsafe void DestroyString(std.ae* self) => bly((std.z*)self, true, 0u);

	/// <summary>
	/// Passes the list and the node pointer kept in its first word to bmh.
	/// </summary>
	internal static unsafe void DestroyList(std.af* self) => bmh((std.ai*)self, *(std.ah**)self);

	/// <summary>
	/// Replaces an already constructed string with the '\0'-terminated text at _Ptr. Unlike the
	/// constructor overload, it neither zeroes offsets 16 and 20 nor calls bly first, so self must
	/// already hold a valid string.
	/// </summary>
	internal static unsafe std.z* AssignChars(std.z* self, char* _Ptr) {
		uint length;

		if (*_Ptr == '\0') {
			length = 0u;
		} else {
			char* end = _Ptr;
			do {
				end++;
			} while (*end != '\0');
			length = (uint)(end - _Ptr);
		}

		return blx(self, _Ptr, length);
	}

	/// <summary>
	/// Iterators compare equal exactly when their first words, the node pointers, hold the same
	/// value. The container they came from is not checked.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IteratorEquals(std.r* self, std.r* _Right) => *(int*)self == *(int*)_Right;

	/// <summary>
	/// Builds a list iterator by storing the node pointer in the iterator's first word, the same
	/// word GetIterator copies and IteratorEquals compares.
	/// </summary>
	internal static unsafe std.ak* IteratorCtor(std.ak* self, std.ah* _Pnode, std.aj* _Plist) {
		*(std.ah**)self = _Pnode;
		return self;
	}

	/// <summary>
	/// Ends the element's string through bly with true and 0.
	/// </summary>
	internal static unsafe void AllocatorDestroy(mtl.am* _Al, std.ad* _Ptr) {
		bly((std.z*)_Ptr, true, 0u);
	}

	/// <summary>
	/// Copies the node pointer held at _V0 into the slot at _Ptr; a null _Ptr skips the copy but
	/// still counts as done. The constructed flag is set only after the copy, so the finally block
	/// reaches delete only when the copy itself threw. The same guard recurs in the other
	/// ConstructNodePointer overloads and in the PushBack methods.
	/// </summary>
	internal static unsafe void ConstructNodePointer(std._Wrap_int tag, mtl.am* allocator, std.ah** _Ptr, std.ah** _V0) {
		std.ah** target = _Ptr;
		bool constructed = false;

		try {
			if (_Ptr != null) {
				*_Ptr = *_V0;
			}

			constructed = true;
		}
		finally {
			if (!constructed) {
				delete(target, _Ptr);
			}
		}
	}

	/// <summary>
	/// The extensible factory is reported as unsupported regardless of self.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ExtensibleFactoryIsSupported(ExtensibleDatasourceFactory* self) => false;

	/// <summary>
	/// Returns true when __native_dllmain_reason still holds uint.MaxValue, and otherwise for every
	/// value except 0 and 1. A value of 3 gives true, while 0 or 1 gives false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsOutsideLoaderLock() {
		if (__native_dllmain_reason == uint.MaxValue) {
			return true;
		}

		return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
	}

	/// <summary>
	/// Keeps both exceptions: innerException is the one that made the load fail, and
	/// nestedException is the one raised while cleaning up after it. Cleanup passes null for
	/// nestedException when the cleanup failure was not an Exception.
	/// </summary>
	internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException) => throw new b.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);

	/// <summary>
	/// Throws b.ModuleLoadException carrying the message that Initialize reads back from its GC
	/// root.
	/// </summary>
	internal static void ThrowModuleLoadException(string errorMessage) => throw new b.ModuleLoadException(errorMessage);

	internal static void ThrowModuleLoadException(string errorMessage, Exception innerException) => throw new b.ModuleLoadException(errorMessage, innerException);

	/// <summary>
	/// InitializeUninitializer registers DomainUnload through this, which is how DomainUnload comes
	/// to run.
	/// </summary>
	internal static void RegisterModuleUninitializer(EventHandler handler) => b.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);

	/// <summary>
	/// Builds a managed Guid from a 16-byte native GUID read field by field: a uint at offset 0,
	/// ushorts at 4 and 6, then the single bytes at 8 through 15. The multi-byte fields are read in
	/// the machine's native byte order.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe Guid ToGuid(_GUID* guid) => new Guid(*(uint*)guid, *(ushort*)((nint)guid + 4), *(ushort*)((nint)guid + 6), *(byte*)((nint)guid + 8), *(byte*)((nint)guid + 9), *(byte*)((nint)guid + 10), *(byte*)((nint)guid + 11), *(byte*)((nint)guid + 12), *(byte*)((nint)guid + 13), *(byte*)((nint)guid + 14), *(byte*)((nint)guid + 15));

	[SecuritySafeCritical]
	internal static unsafe int DoNothing(void* cookie) {
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	/// <summary>
	/// True in two cases: bnw() holds and qe is false, or bnx() holds while qg is false and
	/// __native_startup_state is still uninitialized. UninitializeDefaultDomain clears qe and qg,
	/// so after it runs this can report true again.
	/// </summary>
	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool NeedsInitialization() => (bnw() && !qe) || (bnx() && !qg && __native_startup_state == __enative_startup_state.uninitialized);

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsAppDomainInitialized() => qf;

	/// <summary>
	/// Each of these Reset methods returns one flag, counter or progress state to its zero, false
	/// or Undefined value and touches nothing else. Callers therefore choose which pieces to reset
	/// and in what order.
	/// </summary>
	internal static void ResetDomainInitialized() => domainInitialized = 0;

	internal static void ResetUnloadStarted() => unloadStarted = 0;

	internal static void ResetInitializedFlag() => initializedFlag = false;

	internal static void ResetPerProcessState() => perProcessState = b.Progress.State.Undefined;

	internal static void ResetNativeState() => nativeState = b.Progress.State.Undefined;

	internal static void ResetPerAppDomainState() => perAppDomainState = b.Progress.State.Undefined;

	internal static void ResetVtablesState() => vtablesState = b.Progress.State.Undefined;

	/// <summary>
	/// Writes this step's failure text into self's GC root before calling boa. A later GcRootGet on
	/// self, such as the one in Initialize's catch blocks, then reports this text rather than the
	/// generic one.
	/// </summary>
	[SecurityCritical]
	internal static unsafe void InitializeDefaultAppDomain(b.LanguageSupport* self) {
		GcRootSet((co*)self, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		boa();
	}

	/// <summary>
	/// Follows the same message-first order as InitializeDefaultAppDomain, then registers
	/// DomainUnload so that it runs on module uninitialization.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void InitializeUninitializer(b.LanguageSupport* self) {
		GcRootSet((co*)self, "The C++ module failed to load during registration for the unload events.\n");
		RegisterModuleUninitializer(DomainUnload);
	}

	[SecurityCritical]
	internal static void CallAppExit() => _app_exit_callback();

	/// <summary>
	/// Runs _exit_callback, then clears qe. Only when qk is set does it call _cexit, return
	/// __native_startup_state to uninitialized and clear qk, so a repeated call does not run _cexit
	/// twice. qg is cleared either way, the result is always 0, and cookie is not read.
	/// </summary>
	[SecurityCritical]
	internal static unsafe int UninitializeDefaultDomain(void* cookie) {
		_exit_callback();
		qe = false;

		if (qk) {
			_cexit();
			__native_startup_state = __enative_startup_state.uninitialized;
			qk = false;
		}

		qg = false;
		return 0;
	}

	/// <summary>
	/// Runs its body only when domainInitialized is nonzero. Interlocked.Exchange lets through only
	/// the caller that swaps unloadStarted from 0 to 1, so repeated or concurrent unload events do
	/// the work at most once until ResetUnloadStarted. The decrement of qh is tested before
	/// CallAppExit runs, and bor follows only if that decrement reached 0; for example, qh at 2
	/// becomes 1 and bor is skipped.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[PrePrepareMethod]
	internal static void DomainUnload(object source, EventArgs arguments) {
		if (domainInitialized != 0 && Interlocked.Exchange(ref unloadStarted, 1) == 0) {
			bool lastReference = 0 == Interlocked.Decrement(ref qh);
			CallAppExit();
			if (lastReference) { bor(); }
		}
	}

	/// <summary>
	/// Reverses the qh increment Initialize made, using the same decrement, CallAppExit and
	/// conditional bor sequence as DomainUnload. A failure here is rethrown as a nested module-load
	/// exception holding both the original innerException and the new failure, so the original
	/// cause is kept.
	/// </summary>
	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	internal static unsafe void Cleanup(b.LanguageSupport* self, Exception innerException) {
		try {
			bool lastReference = 0 == Interlocked.Decrement(ref qh);
			CallAppExit();
			if (lastReference) { bor(); }
		}
		catch (Exception nestedException) {
			ThrowNestedModuleLoadException(innerException, nestedException);
		}
		catch {
			ThrowNestedModuleLoadException(innerException, null);
		}
	}

	/// <summary>
	/// Allocates the GC root for self's failure message. It has to run before Initialize, because
	/// GcRootSet and GcRootGet rebuild the GCHandle from the pointer this stores in self's first
	/// word.
	/// </summary>
	[SecurityCritical]
	internal static unsafe b.LanguageSupport* LanguageSupportCtor(b.LanguageSupport* self) {
		GcRootCtor((co*)self);
		return self;
	}

	/// <summary>
	/// Frees the message root. Afterwards self's first word is null, and GcRootSet or GcRootGet on
	/// self fail until LanguageSupportCtor runs again.
	/// </summary>
	[SecurityCritical]
	internal static unsafe void LanguageSupportDtor(b.LanguageSupport* self) => GcRootDtor((co*)self);

	/// <summary>
	/// Sets the generic failure message, takes one qh reference and calls boo. If anything throws,
	/// the reference is handed back through Cleanup, and the failure is rethrown as a module-load
	/// exception using the message stored at that moment.
	/// </summary>
	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	internal static unsafe void Initialize(b.LanguageSupport* self) {
		bool referenced = false;
		RuntimeHelpers.PrepareConstrainedRegions();

		try {
			GcRootSet((co*)self, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();

			// The empty try with the work in its finally, inside a constrained region, keeps an
			// asynchronous thread abort from landing between the increment and the setting of
			// referenced. The catch blocks therefore never miss a taken reference or release one
			// that was never taken.
			try {
			}
			finally {
				Interlocked.Increment(ref qh);
				referenced = true;
			}

			boo(self);
		}
		catch (Exception exception) {
			// Cleanup runs only if qh was actually incremented, so a failure in the first
			// GcRootSet leaves qh alone. The message comes from GcRootGet, so a step that stored
			// its own text before failing, as InitializeDefaultAppDomain does, is named in the
			// thrown exception.
			if (referenced) { Cleanup(self, exception); }
			ThrowModuleLoadException(GcRootGet((co*)self), exception);
		}
		catch {
			// Throws that are not Exception objects take the same path with a null inner
			// exception.
			if (referenced) { Cleanup(self, null); }
			ThrowModuleLoadException(GcRootGet((co*)self), null);
		}
	}

	/// <summary>
	/// Allocates a normal GCHandle with a null target and keeps its IntPtr value in self's first
	/// word. Each allocation must be matched by GcRootDtor; until then the handle stays allocated
	/// and keeps whatever target GcRootSet gave it alive.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe co* GcRootCtor(co* self) {
		IntPtr handle = (IntPtr)GCHandle.Alloc(null);
		*(void**)self = handle.ToPointer();
		return self;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void GcRootDtor(co* self) {
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		handle.Free();
		*(void**)self = null;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe co* GcRootSet(co* self, string value) {
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		handle.Target = value;
		return self;
	}

	/// <summary>
	/// Casts the handle's target to string. A root whose target is still null, as right after
	/// GcRootCtor, gives null.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe string GcRootGet(co* self) {
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		return (string)handle.Target;
	}

	/// <summary>
	/// Returns the GCHandle rebuilt from lockHandle, boxed as ValueType, or null while lockHandle
	/// is null.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe ValueType GetLockGCHandle() {
		if (lockHandle != null) {
			return GCHandle.FromIntPtr(new IntPtr(lockHandle));
		}

		return null;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void SetLockObject(object value) {
		lockHandle = null;
		bpe(value);
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsLockInitialized() => bpf() != null;

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void AddLockReference() {
		if (!IsLockInitialized()) {
			SetLockObject(new object());
			lockRefCount = 0;
		}

		lockRefCount++;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void ReleaseLockReference() {
		lockRefCount--;

		if (lockRefCount == 0) {
			bpg();
		}
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void EnterLock() => Monitor.Enter(bpf());

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void ExitLock() => Monitor.Exit(bpf());

	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryEnterLock() {
		bool entered = false;

		if (IsLockInitialized()) {
			EnterLock();
			entered = true;
		}

		return entered;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryExitLock() {
		bool exited = false;

		if (IsLockInitialized()) {
			ExitLock();
			exited = true;
		}

		return exited;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool InitializeLock() {
		AddLockReference();
		return IsLockInitialized();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void UninitializeLock() => ReleaseLockReference();

	/// <summary>
	/// Appends func to a function-pointer list. The list's bounds are stored encoded at
	/// *__ponexitbegin_e and *__ponexitend_e, and its capacity in 4-byte slots is
	/// *__pexit_list_size. Returns 0 once func is stored, and -1 when func is null, the lock does
	/// not exist, or growing the block ran out of memory.
	/// </summary>
	[SecurityCritical]
	internal static unsafe int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e) {
		delegate*<void> added = null;

		if (func == null) {
			return -1;
		}

		// The list is read and written only while holding the lock. The inner try absorbs an
		// OutOfMemoryException, and the outer finally releases the lock on every path.
		if (TryEnterLock()) {
			try {
				try {
					// Both bounds are decoded before any arithmetic, because the encoded values
					// are not addresses. usedBytes is their distance; for example, 12 stored
					// entries give 48 bytes.
					delegate*<void>* begin = (delegate*<void>*)DecodePointer(*__ponexitbegin_e);
					delegate*<void>* end = (delegate*<void>*)DecodePointer(*__ponexitend_e);
					int usedBytes = (int)((nint)end - (nint)begin);

					// Grows once every slot is used. With 32 slots and 32 entries, 32 - 1 = 31 is
					// below 128 >> 2 = 32, so it grows; with 31 entries, 31 is not below 31, so it
					// does not.
					if (*__pexit_list_size - 1u < (uint)usedBytes >> 2) {
						try {
							// Grows by as many bytes as the block already has, capped at 2048
							// bytes, and raises the slot count by the matching amount, capped at
							// 512. So 32 slots (128 bytes) become 64 slots (256 bytes), and 1024
							// slots (4096 bytes) become 1536 slots (6144 bytes).
							uint currentBytes = *__pexit_list_size * 4u;
							uint extraBytes = currentBytes < 2048u ? currentBytes : 2048u;
							IntPtr grown = Marshal.ReAllocHGlobal(new IntPtr(begin), new IntPtr((int)(currentBytes + extraBytes)));
							// end is rebuilt from the new block plus usedBytes because
							// ReAllocHGlobal may move the block, which would leave the old begin
							// and end pointing at released memory.
							end = (delegate*<void>*)((nint)grown.ToPointer() + usedBytes);
							begin = (delegate*<void>*)grown.ToPointer();
							uint size = *__pexit_list_size;
							*__pexit_list_size = size + (512u < size ? 512u : size);
						}
						catch (OutOfMemoryException) {
							// If the large step fails, retries with only 8 extra bytes (two more
							// slots) and places end at the same distance from the new block as it
							// had from the old one.
							IntPtr grown = Marshal.ReAllocHGlobal(new IntPtr(begin), new IntPtr((int)(*__pexit_list_size * 4u + 8u)));
							end = (delegate*<void>*)((nint)grown.ToPointer() - (nint)begin + (nint)end);
							begin = (delegate*<void>*)grown.ToPointer();
							*__pexit_list_size = *__pexit_list_size + 2u;
						}
					}

					*end = func;
					end++;
					// added marks success. The new bounds are encoded and stored only after func
					// is written, so an OutOfMemoryException caught below leaves the stored bounds
					// as they were, and the method falls through to -1.
					added = func;
					*__ponexitbegin_e = (delegate*<void>*)EncodePointer(begin);
					*__ponexitend_e = (delegate*<void>*)EncodePointer(end);
				}
				catch (OutOfMemoryException) {
				}
			}
			finally {
				// Runs whether or not the body threw, so the lock taken by TryEnterLock is always
				// released.
				TryExitLock();
			}

			if (added != null) {
				return 0;
			}
		}

		return -1;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe int _initatexit_m() {
		int result = 0;

		if (InitializeLock()) {
			IntPtr memory = Marshal.AllocHGlobal(128);
			qp = (delegate*<void>*)EncodePointer(memory.ToPointer());
			qq = qp;
			qo = 32u;
			result = 1;
		}

		return result;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe int _initatexit_app_domain() {
		if (InitializeLock()) {
			IntPtr memory = Marshal.AllocHGlobal(128);
			__onexitbegin_app_domain = (delegate*<void>*)EncodePointer(memory.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32u;
		}

		return 1;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle() => typeof(b.ThisModule).Module.ModuleHandle;

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe delegate*<void*> ResolveMethod(delegate*<void*> methodToken) {
		ModuleHandle module = GetThisModuleHandle();
		RuntimeMethodHandle method = module.ResolveMethodHandle((int)(void*)methodToken);
		IntPtr pointer = method.GetFunctionPointer();
		return (delegate*<void*>)pointer.ToPointer();
	}

	/// <summary>
	/// The ADO.NET factory reports no support regardless of self.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AdoNetFactoryIsSupported(AdoNetDatasourceFactory* self) => false;

	/// <summary>
	/// The two setters write the metadata processor at offset 8 and the data access engine at
	/// offset 12 of the datasource, overwriting any earlier pointer.
	/// </summary>
	internal static unsafe void SetMetadataProcessor(AdoNetDatasource* self, MIMetadataProcessor* pMetaDP) => *(MIMetadataProcessor**)((nint)self + 8) = pMetaDP;

	internal static unsafe void SetDataAccessEngine(AdoNetDatasource* self, MIDataAccessEngine* pDAE) => *(MIDataAccessEngine**)((nint)self + 12) = pDAE;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AdoNetDatasourceIsAvailable(AdoNetDatasource* self) => true;

	/// <summary>
	/// Copies a column description field by field instead of as one block: the int at 4, 32 UTF-16
	/// units at 8 (bytes 8 to 71), the bytes at 72 and 73, the ints at 76, 80 and 84, the string
	/// object at 88, the int at 112, the byte at 116, 32 units at 118 (bytes 118 to 181) and the
	/// int at 184. The word at offset 0 is left as it was in self.
	/// </summary>
	internal static unsafe MIColumnInfo* CopyColumnInfo(MIColumnInfo* self, MIColumnInfo* source) {
		*(int*)((nint)self + 4) = *(int*)((nint)source + 4);

		ushort* target = (ushort*)((nint)self + 8);
		ushort* from = (ushort*)((nint)source + 8);
		for (uint count = 32u; count > 0u; count--) {
			*target++ = *from++;
		}

		*(byte*)((nint)self + 72) = *(byte*)((nint)source + 72);
		*(byte*)((nint)self + 73) = *(byte*)((nint)source + 73);
		*(int*)((nint)self + 76) = *(int*)((nint)source + 76);
		*(int*)((nint)self + 80) = *(int*)((nint)source + 80);
		*(int*)((nint)self + 84) = *(int*)((nint)source + 84);
		// The string at 88 goes through AssignFrom rather than a byte copy because it is a
		// separate object that MIColumnInfoDtor ends through bly. Each column info therefore needs
		// its own copy, built by blx.
		AssignFrom((std.z*)((nint)self + 88), (std.z*)((nint)source + 88));
		*(int*)((nint)self + 112) = *(int*)((nint)source + 112);
		*(byte*)((nint)self + 116) = *(byte*)((nint)source + 116);

		target = (ushort*)((nint)self + 118);
		from = (ushort*)((nint)source + 118);
		for (uint count = 32u; count > 0u; count--) {
			*target++ = *from++;
		}

		*(int*)((nint)self + 184) = *(int*)((nint)source + 184);
		return self;
	}

	/// <summary>
	/// Initializes the base part with brl and then zeroes the int at 188, which lies past the last
	/// field CopyColumnInfo copies.
	/// </summary>
	internal static unsafe void InitAdoNetColumnInfo(AdoNetColumnInfo* self) {
		brl((MIColumnInfo*)self);
		*(int*)((nint)self + 188) = 0;
	}

	internal static unsafe void MIColumnInfoDtor(MIColumnInfo* self) => bly((std.z*)((nint)self + 88), true, 0u);

	internal static unsafe uint GetInsertedCount(AdoNetDataset* self) => 0u;

	internal static unsafe uint GetDeletedCount(AdoNetDataset* self) => 0u;

	internal static unsafe uint GetUpdatedCount(AdoNetDataset* self) => 0u;

	/// <summary>
	/// The dataset is read-only when the byte at offset 80 is nonzero.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsReadOnly(AdoNetDataset* self) => *(byte*)((nint)self + 80) != 0;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SupportsCursor(AdoNetDataset* self) => true;

	/// <summary>
	/// Reports no key list and leaves *keyList unwritten, so callers must not read it after false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetKeyList(AdoNetDataset* self, mtl.dc** keyList) => false;

	internal static unsafe void AdoNetColumnInfoDtor(AdoNetColumnInfo* self) => bly((std.z*)((nint)self + 88), true, 0u);

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool BeginAccess(AdoNetDataset* self, BeginAccessType type) {
		if (type == BeginAccessType.None) {
			SetError(eErrorLevel.ERR_CRITICAL, 16, 90, null, null);
			return false;
		} else if (type == BeginAccessType.Read) {
			return true;
		} else if (type == BeginAccessType.Write && GcRootGet(*(eb**)((nint)self + 96)) == null) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// The int at offset 48 is reinterpreted as unsigned, so a negative stored value comes back as
	/// a large count; for example, -1 becomes 4294967295.
	/// </summary>
	internal static unsafe uint GetRowCount(AdoNetDataset* self) => (uint)*(int*)((nint)self + 48);

	/// <summary>
	/// True when the command root at offset 96 has no target, the same test BeginAccess uses for
	/// Write.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool HasNoCommand(AdoNetDataset* self) => GcRootGet(*(eb**)((nint)self + 96)) == null;

	internal static unsafe int GetColumnCount(AdoNetDataset* self) => *(int*)((nint)self + 56);

	/// <summary>
	/// A light-weight pack request is refused outright. Otherwise packing is allowed when the int
	/// at offset 92 is nonzero, the same field Pack checks.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool CanPack(AdoNetDataset* self, ETablePackType ePackType) {
		if ((ePackType & ETablePackType.TPT_LIGHT_WEIGHT) != 0) {
			return false;
		}

		return *(int*)((nint)self + 92) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Pack(AdoNetDataset* self, void* pvoidPackInfo, bool* pKeysChanged) {
		if (*(int*)((nint)self + 92) == 0) {
			return false;
		}

		if ((*(int*)pvoidPackInfo & 16) != 0) {
			btj(self, pKeysChanged);
		}

		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetCoordSys(AdoNetDataset* self, CSYS** pCSys) {
		*pCSys = null;
		return false;
	}

	internal static unsafe CSYS* GetCoordSys(AdoNetDataset* self) => null;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetMBR(AdoNetDataset* self, LRECT* MBR, eMBRType MBRType) => false;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetDefaultMBR(AdoNetDataset* self, LRECT* MBR, eMBRType MBRType) => false;

	/// <summary>
	/// The five reserved getters return 0 regardless of self.
	/// </summary>
	internal static unsafe int GetReserved1(AdoNetDataset* self) => 0;

	internal static unsafe int GetReserved2(AdoNetDataset* self) => 0;

	internal static unsafe int GetReserved3(AdoNetDataset* self) => 0;

	internal static unsafe int GetReserved4(AdoNetDataset* self) => 0;

	internal static unsafe int GetReserved5(AdoNetDataset* self) => 0;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ProcessBinary(AdoNetDataset* self, AllType* pAllType, PROCESSBINARY_TYPE type) {
		switch (type) {
		case PROCESSBINARY_TYPE.PROCESSBINARY_SMALL:
			dz* table = *(dz**)((nint)self + 84);
			// The null test on the root comes first because GcRootGet dereferences it to rebuild
			// the handle.
			return table != null && GcRootGet(table) != null;
		case PROCESSBINARY_TYPE.PROCESSBINARY_MEDIUM:
			return buo(self, pAllType);
		case PROCESSBINARY_TYPE.PROCESSBINARY_ENORMOUS:
			return bup(self, pAllType);
		}

		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetReader(AdoNetDataset* self, MIAdoDotNetIDataReader** reader) {
		if (*(int*)((nint)self + 76) != 0 && reader != null) {
			if (GcRootValue(*(eb**)((nint)self + 96)).Connection.State == ConnectionState.Closed) {
				bus(self);
				return false;
			}

			*reader = *(MIAdoDotNetIDataReader**)((nint)self + 76);
			return true;
		}

		return false;
	}

	internal static unsafe void ReleaseReader(AdoNetDataset* self, MIAdoDotNetIDataReader* reader) {
		// bus runs only when reader is the exact reader stored at offset 76. A null or different
		// pointer is ignored, so releasing a stale reader does nothing.
		MIAdoDotNetIDataReader* current = *(MIAdoDotNetIDataReader**)((nint)self + 76);

		if (current != null && reader != null && current == reader) {
			bus(self);
		}
	}

	/// <summary>
	/// Self-assignment is skipped, so blx never copies a string onto itself.
	/// </summary>
	internal static unsafe std.z* AssignFrom(std.z* self, std.z* _Right) {
		if ((nint)self != (nint)_Right) {
			blx(self, _Right, 0u, uint.MaxValue);
		}

		return self;
	}

	/// <summary>
	/// Appends the '\0'-terminated text at _Ptr through bvu, passing its length in chars;
	/// AppendChars does exactly the same.
	/// </summary>
	internal static unsafe std.z* AppendFrom(std.z* self, char* _Ptr) {
		uint length;

		if (*_Ptr == '\0') {
			length = 0u;
		} else {
			char* end = _Ptr;
			do {
				end++;
			} while (*end != '\0');
			length = (uint)(end - _Ptr);
		}

		return bvu(self, _Ptr, length);
	}

	internal static unsafe void DestroyVector(mtl.dq* self) => bvy((std.dr*)self);

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void GcRootDtor(dz* self) {
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		handle.Free();
		*(void**)self = null;
	}

	/// <summary>
	/// GcRootGet and GcRootValue for dz read the same target and cast it to DataTable. A target of
	/// another type throws InvalidCastException, and a null target gives null.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe DataTable GcRootGet(dz* self) {
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		return (DataTable)handle.Target;
	}

	[SecuritySafeCritical]
	internal static unsafe DataTable GcRootValue(dz* self) {
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		return (DataTable)handle.Target;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe ea* GcRootCtor(ea* self) {
		IntPtr handle = (IntPtr)GCHandle.Alloc(null);
		*(void**)self = handle.ToPointer();
		return self;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void GcRootDtor(ea* self) {
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		handle.Free();
		*(void**)self = null;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe ea* GcRootSet(ea* self, ArrayList value) {
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		handle.Target = value;
		return self;
	}

	[SecuritySafeCritical]
	internal static unsafe ArrayList GcRootGet(ea* self) {
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		return (ArrayList)handle.Target;
	}

	[SecuritySafeCritical]
	internal static unsafe ArrayList GcRootValue(ea* self) {
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		return (ArrayList)handle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void GcRootDtor(eb* self) {
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		handle.Free();
		*(void**)self = null;
	}

	/// <summary>
	/// The eb root holds the IDbCommand that BeginAccess, HasNoCommand and GetReader read through
	/// the pointer at offset 96 of the dataset.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe IDbCommand GcRootGet(eb* self) {
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		return (IDbCommand)handle.Target;
	}

	[SecuritySafeCritical]
	internal static unsafe IDbCommand GcRootValue(eb* self) {
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		return (IDbCommand)handle.Target;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe ec* GcRootCtor(ec* self) {
		IntPtr handle = (IntPtr)GCHandle.Alloc(null);
		*(void**)self = handle.ToPointer();
		return self;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void GcRootDtor(ec* self) {
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		handle.Free();
		*(void**)self = null;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe ec* GcRootSet(ec* self, IDataReader value) {
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		handle.Target = value;
		return self;
	}

	[SecuritySafeCritical]
	internal static unsafe IDataReader GcRootGet(ec* self) {
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		return (IDataReader)handle.Target;
	}

	[SecuritySafeCritical]
	internal static unsafe IDataReader GcRootValue(ec* self) {
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		return (IDataReader)handle.Target;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe ed* GcRootCtor(ed* self) {
		IntPtr handle = (IntPtr)GCHandle.Alloc(null);
		*(void**)self = handle.ToPointer();
		return self;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void GcRootDtor(ed* self) {
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		handle.Free();
		*(void**)self = null;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe ed* GcRootSet(ed* self, object value) {
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		handle.Target = value;
		return self;
	}

	[SecuritySafeCritical]
	internal static unsafe object GcRootGet(ed* self) {
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		return handle.Target;
	}

	/// <summary>
	/// Works like AppendFrom: measures _Ptr up to its '\0' and appends that many chars through bvu.
	/// </summary>
	internal static unsafe std.z* AppendChars(std.z* self, char* _Ptr) {
		uint length;

		if (*_Ptr == '\0') {
			length = 0u;
		} else {
			char* end = _Ptr;
			do {
				end++;
			} while (*end != '\0');
			length = (uint)(end - _Ptr);
		}

		return bvu(self, _Ptr, length);
	}

	/// <summary>
	/// Picks a new capacity for a vector of 4-byte elements. The current capacity is (end of
	/// storage minus begin) &gt;&gt; 2, with the shift applied after the subtraction. It grows by
	/// half unless that would pass 1073741823, in which case grown is 0, and the larger of grown
	/// and _Count wins. With room for 10, _Count 11 returns 15, while _Count 20 returns 20.
	/// </summary>
	internal static unsafe uint GrowCapacity(std.dr* self, uint _Count) {
		uint capacity = (uint)(*(int*)((nint)self + 8) - *(int*)self >> 2);
		uint grown = 1073741823u - (capacity >> 1) < capacity ? 0u : capacity + (capacity >> 1);
		return grown >= _Count ? grown : _Count;
	}

	/// <summary>
	/// Writes the row id into the int at offset 8, the same field Deserialize and AssignKey fill,
	/// and always succeeds.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SetRowId(AdoNetKey* self, int rowid) {
		*(int*)((nint)self + 8) = rowid;
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Deserialize(AdoNetKey* self, char* pSerializedKey) {
		if (pSerializedKey == null) {
			return false;
		}

		int* rowId = (int*)((nint)self + 8);
		*rowId = 0;
		return StringToInt(pSerializedKey, rowId, null);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNullKey(AdoNetKey* self) => false;

	/// <summary>
	/// Copies the ints at offsets 4 and 8 from rhs; the word at offset 0 is left as it was in self.
	/// </summary>
	internal static unsafe AdoNetKey* AssignKey(AdoNetKey* self, AdoNetKey* rhs) {
		*(int*)((nint)self + 4) = *(int*)((nint)rhs + 4);
		*(int*)((nint)self + 8) = *(int*)((nint)rhs + 8);
		return self;
	}

	/// <summary>
	/// Changes only the row id at offset 8.
	/// </summary>
	internal static unsafe AdoNetKey* AssignKey(AdoNetKey* self, int rhs) {
		*(int*)((nint)self + 8) = rhs;
		return self;
	}

	/// <summary>
	/// A command key holds its dataset pointer at offset 12 and its row index at offset 16;
	/// PushBack(std.dx*) stores these keys 20 bytes apart.
	/// </summary>
	internal static unsafe AdoNetDataset* GetDataset(ADONetCommandKey* self) => *(AdoNetDataset**)((nint)self + 12);

	internal static unsafe uint GetRowIndex(ADONetCommandKey* self) => (uint)*(int*)((nint)self + 16);

	/// <summary>
	/// Replaces self with the '\0'-terminated text at _Ptr, using the same length scan and blx call
	/// as AssignChars.
	/// </summary>
	internal static unsafe std.z* AssignFrom(std.z* self, char* _Ptr) {
		uint length;

		if (*_Ptr == '\0') {
			length = 0u;
		} else {
			char* end = _Ptr;
			do {
				end++;
			} while (*end != '\0');
			length = (uint)(end - _Ptr);
		}

		return blx(self, _Ptr, length);
	}

	[SecuritySafeCritical]
	internal static unsafe object GcRootValue(ed* self) {
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		return handle.Target;
	}

	/// <summary>
	/// Passes the vector, viewed as std.er, to bxs.
	/// </summary>
	internal static unsafe void DestroyVector(mtl.eq* self) => bxs((std.er*)self);

	/// <summary>
	/// Appends a copy of *_Val to a vector of 24-byte strings whose words are begin at 0, last at 4
	/// and end of storage at 8. The copy is constructed in place at last with WStringCtor, and last
	/// then moves on 24 bytes.
	/// </summary>
	internal static unsafe void PushBack(std.er* self, mtl.@string* _Val) {
		mtl.@string* last = *(mtl.@string**)((nint)self + 4);
		// Detects a _Val that points into the vector's own live elements, between begin and last.
		// Such a value is located by index rather than by address across the bxm call.
		bool inside = (nuint)_Val < (nuint)last && (nuint)(*(mtl.@string**)self) <= (nuint)_Val;

		if (inside) {
			// Keeps the element's position rather than its address; for example, _Val at begin +
			// 48 gives index 2. The source can then be found again from begin after bxm.
			nint index = ((nint)_Val - (nint)(*(mtl.@string**)self)) / 24;

			// When last has reached the end of storage, bxm(self, 1) runs before anything else is
			// read.
			if (last == *(mtl.@string**)((nint)self + 8)) {
				bxm(self, 1u);
			}

			// The source and target are recomputed from the words as they stand after bxm, so the
			// copy uses the current begin and last.
			mtl.@string* source = (mtl.@string*)((nint)(*(mtl.@string**)self) + index * 24);
			mtl.@string* target = *(mtl.@string**)((nint)self + 4);
			bool constructed = false;

			try {
				if (target != null) {
					WStringCtor((std.z*)target, (std.z*)source);
				}

				constructed = true;
			}
			finally {
				if (!constructed) {
					delete(target, target);
				}
			}

			*(int*)((nint)self + 4) += 24;
		} else {
			// A _Val outside the live elements is used directly by address after the same bxm
			// check.
			if (last == *(mtl.@string**)((nint)self + 8)) {
				bxm(self, 1u);
			}

			mtl.@string* target = *(mtl.@string**)((nint)self + 4);
			bool constructed = false;

			try {
				if (target != null) {
					WStringCtor((std.z*)target, (std.z*)_Val);
				}

				constructed = true;
			}
			finally {
				if (!constructed) {
					delete(target, target);
				}
			}

			*(int*)((nint)self + 4) += 24;
		}
	}

	/// <summary>
	/// Uses the same growth rule as the other 4-byte vectors: capacity grows by half, falls to 0
	/// past 1073741823, and never ends below _Count.
	/// </summary>
	internal static unsafe uint GrowCapacity(std.ep* self, uint _Count) {
		uint capacity = (uint)(*(int*)((nint)self + 8) - *(int*)self >> 2);
		uint grown = 1073741823u - (capacity >> 1) < capacity ? 0u : capacity + (capacity >> 1);
		return grown >= _Count ? grown : _Count;
	}

	/// <summary>
	/// For 24-byte strings, capacity is the storage span divided by 24 and the cap is 178956970.
	/// Room for 4 gives grown 6. Room for 1 gives capacity &gt;&gt; 1 of 0, so grown stays 1 and a
	/// _Count of 2 wins.
	/// </summary>
	internal static unsafe uint GrowCapacity(std.er* self, uint _Count) {
		uint capacity = (uint)((*(int*)((nint)self + 8) - *(int*)self) / 24);
		uint grown = 178956970u - (capacity >> 1) < capacity ? 0u : capacity + (capacity >> 1);
		return grown >= _Count ? grown : _Count;
	}

	/// <summary>
	/// Ends each 24-byte string from _First up to, but not including, _Last through bly. An empty
	/// range, where _First equals _Last, does nothing.
	/// </summary>
	internal static unsafe void DestroyRange(mtl.@string* _First, mtl.@string* _Last, std.et* _Al) {
		for (mtl.@string* current = _First; current != _Last; current = (mtl.@string*)((nint)current + 24)) {
			bly((std.z*)current, true, 0u);
		}
	}

	/// <summary>
	/// Key comparison and range lookup are not offered for ADO.NET key lists: both report false and
	/// write nothing through their pointers.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool CompareKeys(AdoNetKeyList* self, MIDataKey* Item1, MIDataKey* Item2) => false;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetRange(AdoNetKeyList* self, MIDataKey* Min, MIDataKey* Max, bool* pFullRange) => false;

	/// <summary>
	/// The key vector pointer sits at offset 4. Its count is (last - begin) / 12, so a 36-byte span
	/// holds 3 keys.
	/// </summary>
	internal static unsafe uint GetCount(AdoNetKeyList* self) {
		std.du* keys = *(std.du**)((nint)self + 4);
		return (uint)((*(int*)((nint)keys + 4) - *(int*)keys) / 12);
	}

	/// <summary>
	/// Returns the same count clamped to 2: 0 and 1 come back as is, and any larger count gives 2,
	/// which is enough to tell none, one and several apart.
	/// </summary>
	internal static unsafe uint GetCountUpToTwo(AdoNetKeyList* self) {
		std.du* keys = *(std.du**)((nint)self + 4);
		int count = (*(int*)((nint)keys + 4) - *(int*)keys) / 12;
		return (uint)count > 1u ? 2u : (uint)count;
	}

	/// <summary>
	/// Uses the same append pattern as PushBack(std.er*) for 12-byte keys. A _Val inside the live
	/// keys is found by index across the byx growth call, and the copy is built at last with bwj
	/// before last moves on 12 bytes; for example, _Val at begin + 24 is index 2.
	/// </summary>
	internal static unsafe void PushBack(std.du* self, AdoNetKey* _Val) {
		AdoNetKey* last = *(AdoNetKey**)((nint)self + 4);
		bool inside = (nuint)_Val < (nuint)last && (nuint)(*(AdoNetKey**)self) <= (nuint)_Val;

		if (inside) {
			nint index = ((nint)_Val - (nint)(*(AdoNetKey**)self)) / 12;

			if (last == *(AdoNetKey**)((nint)self + 8)) {
				byx(self, 1u);
			}

			AdoNetKey* source = (AdoNetKey*)((nint)(*(AdoNetKey**)self) + index * 12);
			AdoNetKey* target = *(AdoNetKey**)((nint)self + 4);
			bool constructed = false;

			try {
				if (target != null) {
					bwj(target, source);
				}

				constructed = true;
			}
			finally {
				if (!constructed) {
					delete(target, target);
				}
			}

			*(int*)((nint)self + 4) += 12;
		} else {
			if (last == *(AdoNetKey**)((nint)self + 8)) {
				byx(self, 1u);
			}

			AdoNetKey* target = *(AdoNetKey**)((nint)self + 4);
			bool constructed = false;

			try {
				if (target != null) {
					bwj(target, _Val);
				}

				constructed = true;
			}
			finally {
				if (!constructed) {
					delete(target, target);
				}
			}

			*(int*)((nint)self + 4) += 12;
		}
	}

	/// <summary>
	/// Capacity is counted in 12-byte keys and grown by half unless that passes 357913941, then
	/// raised to _Count if still smaller. Room for 8 keys gives 12.
	/// </summary>
	internal static unsafe uint GrowCapacity(std.du* self, uint _Count) {
		uint capacity = (uint)((*(int*)((nint)self + 8) - *(int*)self) / 12);
		uint grown = 357913941u - (capacity >> 1) < capacity ? 0u : capacity + (capacity >> 1);
		return grown >= _Count ? grown : _Count;
	}

	/// <summary>
	/// Like ADO.NET key lists, command key lists report no comparison and no range.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool CompareKeys(AdoNetCommandKeyList* self, MIDataKey* Item1, MIDataKey* Item2) => false;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetRange(AdoNetCommandKeyList* self, MIDataKey* Min, MIDataKey* Max, bool* pFullRange) => false;

	/// <summary>
	/// Command keys are 20 bytes apart, so a 60-byte span holds 3.
	/// </summary>
	internal static unsafe uint GetCount(AdoNetCommandKeyList* self) {
		std.dx* keys = *(std.dx**)((nint)self + 4);
		return (uint)((*(int*)((nint)keys + 4) - *(int*)keys) / 20);
	}

	/// <summary>
	/// Returns the count clamped to at most 2.
	/// </summary>
	internal static unsafe uint GetCountUpToTwo(AdoNetCommandKeyList* self) {
		std.dx* keys = *(std.dx**)((nint)self + 4);
		int count = (*(int*)((nint)keys + 4) - *(int*)keys) / 20;
		return (uint)count > 1u ? 2u : (uint)count;
	}

	/// <summary>
	/// Uses the same append pattern for 20-byte command keys, with caa to grow and bws to copy;
	/// _Val at begin + 40 is index 2.
	/// </summary>
	internal static unsafe void PushBack(std.dx* self, ADONetCommandKey* _Val) {
		ADONetCommandKey* last = *(ADONetCommandKey**)((nint)self + 4);
		bool inside = (nuint)_Val < (nuint)last && (nuint)(*(ADONetCommandKey**)self) <= (nuint)_Val;

		if (inside) {
			nint index = ((nint)_Val - (nint)(*(ADONetCommandKey**)self)) / 20;

			if (last == *(ADONetCommandKey**)((nint)self + 8)) {
				caa(self, 1u);
			}

			ADONetCommandKey* source = (ADONetCommandKey*)((nint)(*(ADONetCommandKey**)self) + index * 20);
			ADONetCommandKey* target = *(ADONetCommandKey**)((nint)self + 4);
			bool constructed = false;

			try {
				if (target != null) {
					bws(target, source);
				}

				constructed = true;
			}
			finally {
				if (!constructed) {
					delete(target, target);
				}
			}

			*(int*)((nint)self + 4) += 20;
		} else {
			if (last == *(ADONetCommandKey**)((nint)self + 8)) {
				caa(self, 1u);
			}

			ADONetCommandKey* target = *(ADONetCommandKey**)((nint)self + 4);
			bool constructed = false;

			try {
				if (target != null) {
					bws(target, _Val);
				}

				constructed = true;
			}
			finally {
				if (!constructed) {
					delete(target, target);
				}
			}

			*(int*)((nint)self + 4) += 20;
		}
	}

	/// <summary>
	/// Capacity is counted in 20-byte keys and grown by half unless that passes 214748364; room for
	/// 10 keys gives 15.
	/// </summary>
	internal static unsafe uint GrowCapacity(std.dx* self, uint _Count) {
		uint capacity = (uint)((*(int*)((nint)self + 8) - *(int*)self) / 20);
		uint grown = 214748364u - (capacity >> 1) < capacity ? 0u : capacity + (capacity >> 1);
		return grown >= _Count ? grown : _Count;
	}

	/// <summary>
	/// Returns to the start by clearing the flag byte at 56, which IsAtStart tests, and the int at
	/// 60. It always succeeds.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Rewind(AdoNetSequentialRecordSet* self) {
		*(sbyte*)((nint)self + 56) = 0;
		*(int*)((nint)self + 60) = 0;
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsAtStart(AdoNetSequentialRecordSet* self) => *(byte*)((nint)self + 56) == 0;

	/// <summary>
	/// Each cursor type's ReleaseAccessor and ValidateAccessor treat self as a DPAccessor and call
	/// cvi or cvh. The cast has no offset, so the accessor part must lie at the start of each
	/// cursor.
	/// </summary>
	internal static unsafe void ReleaseAccessor(AdoNetSequentialRecordSet* self) => cvi((DPAccessor*)self);

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ValidateAccessor(AdoNetSequentialRecordSet* self) => cvh((DPAccessor*)self);

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool FetchNext(AdoNetCommandSequentialCursor* self) {
		if (GcRootValue(*(ec**)((nint)self + 68)).IsClosed) {
			SetError(eErrorLevel.ERR_CRITICAL, 16, 44, null, null);
			return false;
		}

		bool hasRow = GcRootValue(*(ec**)((nint)self + 68)).Read();
		*(byte*)((nint)self + 57) = hasRow ? (byte)1 : (byte)0;

		if (hasRow) {
			// The same pointer at offset 68 that served as the reader's GC root is passed to chc
			// as the native reader.
			bool fetched = chc((ADOCommandCommonCursor*)((nint)self + 8), *(MIAdoDotNetIDataReader**)((nint)self + 68));

			if (!fetched) {
				SetError(eErrorLevel.ERR_CRITICAL, 16, 44, null, null);
				return false;
			}

			if (*(byte*)((nint)self + 56) == 0) {
				*(sbyte*)((nint)self + 56) = 1;
			}

			return fetched;
		}

		return false;
	}

	/// <summary>
	/// The cursor is at the end whenever the byte at 57 is 0, which FetchNext sets when Read finds
	/// no row.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsAtEnd(AdoNetCommandSequentialCursor* self) => *(byte*)((nint)self + 57) == 0;

	/// <summary>
	/// The cursor is at the start until FetchNext has stored its first row and set the byte at 56.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsAtStart(AdoNetCommandSequentialCursor* self) => *(byte*)((nint)self + 56) == 0;

	internal static unsafe void ReleaseAccessor(AdoNetCommandSequentialCursor* self) => cvi((DPAccessor*)self);

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ValidateAccessor(AdoNetCommandSequentialCursor* self) => cvh((DPAccessor*)self);

	/// <summary>
	/// Resets the IEnumerator held at offset 56 and marks the cursor as at start (byte 48 set) and
	/// not at end (byte 49 cleared). These flags use the opposite sense from the command cursor,
	/// where a zero start byte means at start.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Rewind(AdoNetDataTableCursor* self) {
		GcRootGet(*(ez**)((nint)self + 56)).Reset();
		*(sbyte*)((nint)self + 48) = 1;
		*(sbyte*)((nint)self + 49) = 0;
		return true;
	}

	/// <summary>
	/// A nonzero byte 49 means at end, and a nonzero byte 48 means at start.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsAtEnd(AdoNetDataTableCursor* self) => *(byte*)((nint)self + 49) != 0;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsAtStart(AdoNetDataTableCursor* self) => *(byte*)((nint)self + 48) != 0;

	internal static unsafe void ReleaseAccessor(AdoNetDataTableCursor* self) => cvi((DPAccessor*)self);

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ValidateAccessor(AdoNetDataTableCursor* self) => cvh((DPAccessor*)self);

	/// <summary>
	/// The ez root family holds the IEnumerator that the data-table cursor resets in Rewind.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe ez* GcRootCtor(ez* self) {
		IntPtr handle = (IntPtr)GCHandle.Alloc(null);
		*(void**)self = handle.ToPointer();
		return self;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void GcRootDtor(ez* self) {
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		handle.Free();
		*(void**)self = null;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe ez* GcRootSet(ez* self, IEnumerator value) {
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		handle.Target = value;
		return self;
	}

	[SecuritySafeCritical]
	internal static unsafe IEnumerator GcRootGet(ez* self) {
		GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
		return (IEnumerator)handle.Target;
	}

	internal static unsafe void ReleaseAccessor(AdoNetRecordSelector* self) => cvi((DPAccessor*)self);

	internal static unsafe void ReleaseAccessor(AdoNetCommandKeyCursor* self) => cvi((DPAccessor*)self);

	internal static unsafe void ReleaseAccessor(AdoNetDataTableKeyCursor* self) => cvi((DPAccessor*)self);

	/// <summary>
	/// The table pointer sits at offset 4 of the modify object.
	/// </summary>
	internal static unsafe MITable* GetTable(AdoNetDatasetModify* self) => *(MITable**)((nint)self + 4);

	internal static unsafe void DestroyVector(mtl.dp* self) => cgd((std.fa*)self);

	/// <summary>
	/// Gives the element count of a 4-byte-element vector as (last - begin) &gt;&gt; 2; for
	/// example, 16 bytes give 4.
	/// </summary>
	internal static unsafe uint GetSize(std.fa* self) => (uint)(*(int*)((nint)self + 4) - *(int*)self >> 2);

	internal static unsafe void DestroyVector(mtl.dn* self) => cgh((std.ee*)self);

	/// <summary>
	/// Calls ContainerOrphanAll, then moves last back to begin. The end-of-storage word at 8 is
	/// untouched, so the capacity is kept for reuse.
	/// </summary>
	internal static unsafe void Clear(std.fa* self) {
		ContainerOrphanAll((std._Container_base0*)self);
		*(int*)((nint)self + 4) = *(int*)self;
	}

	internal static unsafe void Clear(std.ee* self) {
		ContainerOrphanAll((std._Container_base0*)self);
		*(int*)((nint)self + 4) = *(int*)self;
	}

	internal static unsafe uint GrowCapacity(std.ee* self, uint _Count) {
		uint capacity = (uint)(*(int*)((nint)self + 8) - *(int*)self >> 2);
		uint grown = 1073741823u - (capacity >> 1) < capacity ? 0u : capacity + (capacity >> 1);
		return grown >= _Count ? grown : _Count;
	}

	/// <summary>
	/// The DestroyRange overloads for pointer and uint elements have empty bodies, since such
	/// elements need no ending step.
	/// </summary>
	internal static unsafe void DestroyRange(AllType** _First, AllType** _Last, std.fe* _Al) {}

	internal static unsafe void DestroyRange(uint* _First, uint* _Last, std.ff* _Al) {}

	/// <summary>
	/// Fills a key only when one is given; the row id goes in through SetRowId, which always
	/// succeeds.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool FillKey(AdoNetCommonCursor* self, MIDataKey* pKey, int rowid) => pKey != null && SetRowId((AdoNetKey*)pKey, rowid);

	/// <summary>
	/// The command cursor fills the key from the current reader row through bxf; a null key gives
	/// false without calling it.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool FillKey(ADOCommandCommonCursor* self, MIDataKey* pKey, MIAdoDotNetIDataReader* pAdoNetReader) => pKey != null && bxf((ADONetCommandKey*)pKey, pAdoNetReader);

	/// <summary>
	/// The dataset base answers its optional features with fixed values: no packing, no column
	/// adding, no table views, and MITable as the object type.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool CanPack(MIDatasetImpl* self, ETablePackType ePackType) => false;

	internal static unsafe void AddColumns(MIDatasetImpl* self, mtl.dn* pColumns) {}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool CreateTableView(MIDatasetImpl* self, MITable** ppTable, char* pchAlias, mtl.em* pColList) => false;

	internal static unsafe EMIObjectType GetObjectType(MIDatasetImpl* self) => EMIObjectType.EMIObjectType_MITable;

	/// <summary>
	/// The dataset base keeps its index manager at offset 12 and its data access engine at offset
	/// 8.
	/// </summary>
	internal static unsafe DAIndexManager* GetIndexManager(MIDatasetImpl* self) => *(DAIndexManager**)((nint)self + 12);

	internal static unsafe MIDataAccessEngine* GetDataAccessEngine(MIDatasetImpl* self) => *(MIDataAccessEngine**)((nint)self + 8);

	/// <summary>
	/// None of the index key or index info factories build anything here. Each returns null, so
	/// callers must handle a null result.
	/// </summary>
	internal static unsafe DAIndexKey* CreateIndexKey(DPDataset* self, ALLTYPE_TYPE Type, uint nWidth) => null;

	internal static unsafe DAIndexKey* CreateIndexKey(DPDataset* self, mtl.dk* vctType, mtl.dl* vctWidth, mtl.dm* vctInverted) => null;

	internal static unsafe DAIInfo* CreateIndexInfo(DPDataset* self, DAIndex* pIndex, ALLTYPE_TYPE Type, uint Width, [MarshalAs(UnmanagedType.U1)] bool bUnique) => null;

	internal static unsafe DAIInfo* CreateIndexInfo(DPDataset* self, DAIndex* pIndex, mtl.dk* vctType, mtl.dl* vctWidth, mtl.dm* vctInverted, [MarshalAs(UnmanagedType.U1)] bool bUnique) => null;

	internal static unsafe DAIInfo* CreateNamedIndexInfo(DPDataset* self, DAIndex* pIndex, char* kpchName, ALLTYPE_TYPE Type, uint Width, [MarshalAs(UnmanagedType.U1)] bool bUnique) => null;

	/// <summary>
	/// Loads the table metadata before reading its Metadata pointer at offset 16, so the pointer is
	/// never read before MITableMetadataLoad has run.
	/// </summary>
	internal static unsafe Metadata* GetMetadata(DPDataset* self) {
		MITableMetadata* metadata = *(MITableMetadata**)((nint)self + 16);
		MITableMetadataLoad(metadata);
		return *(Metadata**)((nint)metadata + 16);
	}

	/// <summary>
	/// Name, path and session metadata all come from the MITableMetadata pointer at offset 16 of
	/// the dataset, through cik, cil and bro.
	/// </summary>
	internal static unsafe char* GetTableName(DPDataset* self) => cik(*(MITableMetadata**)((nint)self + 16));

	internal static unsafe char* GetTablePath(DPDataset* self) => cil(*(MITableMetadata**)((nint)self + 16));

	internal static unsafe MITableSessionMetadata* GetSessionMetadata(DPDataset* self) => bro(*(MITableMetadata**)((nint)self + 16));

	/// <summary>
	/// Column info and expression lookups report false and leave their out values unwritten.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetColumnInfo(DPDataset* self, uint ord, MIColumnInfo** columnInfo) => false;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetColumnInfo(DPDataset* self, char* pchColName, MIColumnInfo* pColumnInfo) => false;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetColumnExpr(DPDataset* self, uint ord, ExprPacket** ppExprPacket) => false;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetColumnExpr(DPDataset* self, char* pchColName, ExprPacket** ppExprPacket) => false;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsReadOnly(DPDataset* self) => false;

	/// <summary>
	/// The DPDataset base reports transaction and auto-commit support and echoes the requested
	/// auto-commit setting back as the result, while Commit and Rollback report failure.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SupportsTransactions(DPDataset* self) => true;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SupportsAutoCommit(DPDataset* self) => true;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SetAutoCommit(DPDataset* self, [MarshalAs(UnmanagedType.U1)] bool bAutoCommitOn) => bAutoCommitOn;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Commit(DPDataset* self) => false;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Rollback(DPDataset* self) => false;

	/// <summary>
	/// Creating, dropping and describing indexes are all refused, with no out value written.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool CreateIndex(DPDataset* self, uint ord, [MarshalAs(UnmanagedType.U1)] bool bUnique) => false;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DropIndex(DPDataset* self, uint ord) => false;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetIndexInfo(DPDataset* self, DAIInfo** pDAIInfo, uint ord, [MarshalAs(UnmanagedType.U1)] bool bUnique) => false;

	/// <summary>
	/// Reads the access type kept as an int at offset 36, the value BeginAccess and EndAccess test.
	/// </summary>
	internal static unsafe BeginAccessType GetBeginAccessType(DPDataset* self) => (BeginAccessType)(*(int*)((nint)self + 36));

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool BeginAccess(DPDataset* self, BeginAccessType type) {
		if (*(int*)((nint)self + 36) != 0) {
			SetError(eErrorLevel.ERR_CRITICAL, 16, 88, null, null);
			return false;
		}

		if (type == BeginAccessType.None) {
			SetError(eErrorLevel.ERR_CRITICAL, 16, 90, null, null);
			return false;
		}

		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool EndAccess(DPDataset* self) {
		if (*(int*)((nint)self + 36) == 0) {
			SetError(eErrorLevel.ERR_CRITICAL, 16, 89, null, null);
			return false;
		}

		return true;
	}

	/// <summary>
	/// No DBLayer is offered, and *ppDBLayer is not written.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetDBLayer(DPDataset* self, DBLayer** ppDBLayer, ExprPacket* pIndexExpr) => false;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetColumnInfo(DSColumn* self, MIColumnInfo* pColumnInfo) {
		CopyColumnInfo(pColumnInfo, *(MIColumnInfo**)((nint)self + 8));
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsIndexed(FlatFileColumn* self) => *(int*)((nint)self + 16) != 0;

	/// <summary>
	/// Maps the low two bits of AccessMode: 1 gives eOpenMode.READ, 2 gives the eOpenMode with
	/// value 2, and 0 or 3 give the one with value 1. For example, a mode of 6 has low bits 2 and
	/// maps to value 2; higher bits never matter.
	/// </summary>
	internal static unsafe eOpenMode GetOpenMode(DSDataset* self, EMIAccessMode AccessMode) {
		eOpenMode mode;
		int access = (int)AccessMode & 3;

		if (access != 1) {
			int value;

			if (access == 2) {
				value = 2;
			} else {
				value = 1;
			}

			mode = (eOpenMode) value;
		} else {
			mode = eOpenMode.READ;
		}

		return mode;
	}

	internal static unsafe uint GetInsertedCount(DSDataset* self) => 0u;

	internal static unsafe uint GetDeletedCount(DSDataset* self) => 0u;

	/// <summary>
	/// The list helpers for this family repeat the earlier pattern: clg ends the list from its head
	/// node, iterators copy or compare the first word, and ConstructNodePointer copies a node
	/// pointer under the same failure guard.
	/// </summary>
	internal static unsafe void DestroyList(std.fr* self) => clg((std.fx*)self, *(std.fq**)self);

	internal static unsafe std.fp* GetIterator(std.fo* self, std.fp* result) {
		*(int*)result = *(int*)self;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IteratorEquals(std.fl* self, std.fl* _Right) => *(int*)self == *(int*)_Right;

	internal static unsafe std.ft* IteratorCtor(std.ft* self, std.fq* _Pnode, std.fu* _Plist) {
		*(std.fq**)self = _Pnode;
		return self;
	}

	internal static unsafe void AllocatorDestroy(mtl.fz* _Al, std.fs* _Ptr) {}

	internal static unsafe void ConstructNodePointer(std._Wrap_int tag, mtl.fz* allocator, std.fq** _Ptr, std.fq** _V0) {
		std.fq** target = _Ptr;
		bool constructed = false;

		try {
			if (_Ptr != null) {
				*_Ptr = *_V0;
			}

			constructed = true;
		}
		finally {
			if (!constructed) {
				delete(target, _Ptr);
			}
		}
	}

	/// <summary>
	/// Both ISAM cursor types release through the DSCursor ReleaseCursor, which treats self as a
	/// DSCursor without any offset adjustment.
	/// </summary>
	internal static unsafe void ReleaseCursor(DSISAMSequentialRecordSet* self) => ReleaseCursor((DSCursor*)self);

	internal static unsafe void ReleaseCursor(DSISAMRecordSelector* self) => ReleaseCursor((DSCursor*)self);

	/// <summary>
	/// The default ISAM index cursor is always valid, accepts no filter and always fetches
	/// successfully. Its position is the int at offset 8, where 0 is the start and 1 the end.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsValid(DSISAMDefaultIndexCursor* self) => true;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SetFilter(DSISAMDefaultIndexCursor* self, DAIndexFilter* filter) => false;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Fetch(DSISAMDefaultIndexCursor* self) => true;

	/// <summary>
	/// The key pointer lives at offset 12.
	/// </summary>
	internal static unsafe MIDataKey* GetKey(DSISAMDefaultIndexCursor* self) => *(MIDataKey**)((nint)self + 12);

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsAggregate(DSISAMDefaultIndexCursor* self) => false;

	/// <summary>
	/// No column list or values are exposed, and the out-value overload leaves *pAllType unwritten.
	/// </summary>
	internal static unsafe mtl.em* GetColumnList(DSISAMDefaultIndexCursor* self) => null;

	internal static unsafe AllType* GetValue(DSISAMDefaultIndexCursor* self, uint ordinal) => null;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetValue(DSISAMDefaultIndexCursor* self, uint ordinal, AllType* pAllType) => false;

	/// <summary>
	/// The Move methods write only 0 or 1 to offset 8, so the cursor is at exactly one end:
	/// MoveFirst makes IsBOF true and IsEOF false, and MoveLast does the reverse.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool MoveFirst(DSISAMDefaultIndexCursor* self) {
		*(int*)((nint)self + 8) = 0;
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool MoveLast(DSISAMDefaultIndexCursor* self) {
		*(int*)((nint)self + 8) = 1;
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEOF(DSISAMDefaultIndexCursor* self) => *(int*)((nint)self + 8) == 1;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsBOF(DSISAMDefaultIndexCursor* self) => *(int*)((nint)self + 8) == 0;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool HexToBytes(DADatasetSerializer* self, byte* outbuf, char* buffer) {
		char* end = buffer;

		while (*end != '\0') {
			end++;
		}

		uint count = (uint)(end - buffer) >> 1;
		byte* target = outbuf;

		// For "A7", the first step stores 10 << 4 = 0xA0 and the second ORs in 7, giving 0xA7.
		for (; count != 0u; count--) {
			*target = (byte)(HexDigitValue(self, buffer[0]) << 4);
			*target = (byte)(HexDigitValue(self, buffer[1]) | *target);
			buffer += 2;
			target++;
		}

		return true;
	}

	/// <summary>
	/// Maps one hex digit to its value by its distance from '0'. Offsets 0 to 9 ('0' to '9') are
	/// used directly; offsets 17 to 22 ('A' to 'F') minus 7 and offsets 49 to 54 ('a' to 'f') minus
	/// 39 both give 10 to 15. For example, 'B' is 66, offset 18, value 11. Anything else yields 0.
	/// </summary>
	internal static unsafe byte HexDigitValue(DADatasetSerializer* self, [MarshalAs(UnmanagedType.U2)] char digit) {
		int offset = digit - 48;

		if (offset >= 0 && offset <= 9) {
			return (byte)offset;
		}

		if (offset >= 17 && offset <= 22) {
			return (byte)(offset - 7);
		}

		if (offset >= 49 && offset <= 54) {
			return (byte)(offset - 39);
		}

		return 0;
	}

	/// <summary>
	/// These iterator helpers copy or compare the first word, as in the earlier list families.
	/// </summary>
	internal static unsafe std.gy* GetIterator(std.gx* self, std.gy* result) {
		*(int*)result = *(int*)self;
		return result;
	}

	internal static unsafe std.ha* GetIterator(std.gz* self, std.ha* result) {
		*(int*)result = *(int*)self;
		return result;
	}

	/// <summary>
	/// csb and cse end these lists starting at the head node kept in each list's first word.
	/// </summary>
	internal static unsafe void DestroyList(std.hd* self) => csb((std.hi*)self, *(std.hh**)self);

	internal static unsafe void DestroyList(std.he* self) => cse((std.hk*)self, *(std.hj**)self);

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IteratorEquals(std.gr* self, std.gr* _Right) => *(int*)self == *(int*)_Right;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IteratorEquals(std.gs* self, std.gs* _Right) => *(int*)self == *(int*)_Right;

	internal static unsafe std.hm* IteratorCtor(std.hm* self, std.hh* _Pnode, std.hl* _Plist) {
		*(std.hh**)self = _Pnode;
		return self;
	}

	internal static unsafe std.ho* IteratorCtor(std.ho* self, std.hj* _Pnode, std.hn* _Plist) {
		*(std.hj**)self = _Pnode;
		return self;
	}

	internal static unsafe void AllocatorDestroy(mtl.hr* _Al, std.hb* _Ptr) {}

	internal static unsafe void AllocatorDestroy(mtl.hs* _Al, std.hc* _Ptr) {}

	internal static unsafe void ConstructNodePointer(std._Wrap_int tag, mtl.hr* allocator, std.hh** _Ptr, std.hh** _V0) {
		std.hh** target = _Ptr;
		bool constructed = false;

		try {
			if (_Ptr != null) {
				*_Ptr = *_V0;
			}

			constructed = true;
		}
		finally {
			if (!constructed) {
				delete(target, _Ptr);
			}
		}
	}

	internal static unsafe void ConstructNodePointer(std._Wrap_int tag, mtl.hs* allocator, std.hj** _Ptr, std.hj** _V0) {
		std.hj** target = _Ptr;
		bool constructed = false;

		try {
			if (_Ptr != null) {
				*_Ptr = *_V0;
			}

			constructed = true;
		}
		finally {
			if (!constructed) {
				delete(target, _Ptr);
			}
		}
	}

	/// <summary>
	/// The DPDefault index cursor accepts no filter and is always valid. Its position is the int at
	/// offset 12 (0 start, 1 end), and MoveFirst, MoveLast and Fetch set the byte at 36.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SetFilter(DPDefaultIndexCursor* self, DAIndexFilter* filter) => false;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsValid(DPDefaultIndexCursor* self) => true;

	/// <summary>
	/// MoveFirst and MoveLast both set the byte at 36 and then move the position to 0 or 1, so
	/// IsBOF and IsEOF reflect the last move.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool MoveFirst(DPDefaultIndexCursor* self) {
		*(sbyte*)((nint)self + 36) = 1;
		*(int*)((nint)self + 12) = 0;
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool MoveLast(DPDefaultIndexCursor* self) {
		*(sbyte*)((nint)self + 36) = 1;
		*(int*)((nint)self + 12) = 1;
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsEOF(DPDefaultIndexCursor* self) => *(int*)((nint)self + 12) == 1;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsBOF(DPDefaultIndexCursor* self) => *(int*)((nint)self + 12) == 0;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Fetch(DPDefaultIndexCursor* self) {
		*(sbyte*)((nint)self + 36) = 1;
		return true;
	}

	/// <summary>
	/// The key pointer lives at offset 16.
	/// </summary>
	internal static unsafe MIDataKey* GetKey(DPDefaultIndexCursor* self) => *(MIDataKey**)((nint)self + 16);

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsAggregate(DPDefaultIndexCursor* self) => false;

	internal static unsafe mtl.em* GetColumnList(DPDefaultIndexCursor* self) => null;

	internal static unsafe AllType* GetValue(DPDefaultIndexCursor* self, uint ordinal) => null;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetValue(DPDefaultIndexCursor* self, uint ordinal, AllType* pAllType) => false;

	/// <summary>
	/// Passes the column list, viewed as std.hz, to cun.
	/// </summary>
	internal static unsafe void DestroyVector(mtl.em* self) => cun((std.hz*)self);

	/// <summary>
	/// The DPAccessor base exposes no column info, values, table, order or order ordinals. Only the
	/// key, row expression and column list come from the surrounding object.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetColumnInfo(DPAccessor* self, uint ord, MIColumnInfo** columnInfo) => false;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetValue(DPAccessor* self, uint ord, AllType* pAllType) => false;

	/// <summary>
	/// self points inside a larger object, so the key pointer is read 16 bytes before self. The row
	/// expression sits at -24 and the column list at -28, and the call always succeeds.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetKey(DPAccessor* self, MIDataKey** ppKey) {
		*ppKey = *(MIDataKey**)((nint)self - 16);
		return true;
	}

	internal static unsafe MITable* GetTable(DPAccessor* self) => null;

	internal static unsafe ExprPacket* GetRowExpr(DPAccessor* self) => *(ExprPacket**)((nint)self - 24);

	internal static unsafe mtl.em* GetColumnList(DPAccessor* self) => *(mtl.em**)((nint)self - 28);

	internal static unsafe MIOrderBy* GetOrderBy(DPAccessor* self) => null;

	internal static unsafe uint* GetOrderByOrdinals(DPAccessor* self) => null;

	/// <summary>
	/// Gives the element count of a 4-byte-element vector; for example, 20 bytes give 5.
	/// </summary>
	internal static unsafe uint GetSize(std.hz* self) => (uint)(*(int*)((nint)self + 4) - *(int*)self >> 2);

	/// <summary>
	/// Key conversion from an index key or a DBLayer search is not offered, and the destination key
	/// is not written.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ConvertKey(DADatasetIndexManager* self, MIDataKey* destinationKey, DAIndexResource* indexResource, DAIndexKey* indexKey) => false;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ConvertKey(DADatasetIndexManager* self, MIDataKey* destinationKey, DBLSearch* dbLayerSearch, uint ID) => false;

	/// <summary>
	/// Defers entirely to IsExprSimpleMIKey without consulting self.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsSimpleKeyExpr(DADatasetIndexManager* self, ExprPacket* expr) => IsExprSimpleMIKey(expr);

	/// <summary>
	/// Empties an order-by by zeroing its first two ints.
	/// </summary>
	internal static unsafe MIOrderBy* MIOrderByCtor(MIOrderBy* self) {
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	internal static unsafe void MIOrderByDtor(MIOrderBy* self) {}

	/// <summary>
	/// This cursor is likewise addressed from inside a larger object: the column list, row
	/// expression, order-by and ordinals lie 244, 236, 232 and 228 bytes before self.
	/// </summary>
	internal static unsafe mtl.em* GetColumnList(DADatasetCommonCursor* self) => *(mtl.em**)((nint)self - 244);

	internal static unsafe ExprPacket* GetRowExpr(DADatasetCommonCursor* self) => *(ExprPacket**)((nint)self - 236);

	internal static unsafe MIOrderBy* GetOrderBy(DADatasetCommonCursor* self) => *(MIOrderBy**)((nint)self - 232);

	internal static unsafe uint* GetOrderByOrdinals(DADatasetCommonCursor* self) => *(uint**)((nint)self - 228);

	/// <summary>
	/// No table and no values come from this cursor.
	/// </summary>
	internal static unsafe MITable* GetTable(DADatasetCommonCursor* self) => null;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetValue(DADatasetCommonCursor* self, uint ord, AllType* pValue) => false;

	internal static unsafe std.iu* GetIterator(std.it* self, std.iu* result) {
		*(int*)result = *(int*)self;
		return result;
	}

	internal static unsafe std.iw* GetIterator(std.iv* self, std.iw* result) {
		*(int*)result = *(int*)self;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IteratorEquals(std.il* self, std.il* _Right) => *(int*)self == *(int*)_Right;

	/// <summary>
	/// daq and dat end these lists from their head nodes.
	/// </summary>
	internal static unsafe void DestroyList(std.iz* self) => daq((std.jf*)self, *(std.je**)self);

	internal static unsafe void DestroyList(std.ja* self) => dat((std.ji*)self, *(std.jh**)self);

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IteratorEquals(std.im* self, std.im* _Right) => *(int*)self == *(int*)_Right;

	/// <summary>
	/// Uses the same 4-byte capacity rule: grown by half, 0 past 1073741823, and at least _Count.
	/// </summary>
	internal static unsafe uint GrowCapacity(std.fa* self, uint _Count) {
		uint capacity = (uint)(*(int*)((nint)self + 8) - *(int*)self >> 2);
		uint grown = 1073741823u - (capacity >> 1) < capacity ? 0u : capacity + (capacity >> 1);
		return grown >= _Count ? grown : _Count;
	}

	internal static unsafe uint GrowCapacity(std.hz* self, uint _Count) {
		uint capacity = (uint)(*(int*)((nint)self + 8) - *(int*)self >> 2);
		uint grown = 1073741823u - (capacity >> 1) < capacity ? 0u : capacity + (capacity >> 1);
		return grown >= _Count ? grown : _Count;
	}

	internal static unsafe std.jk* IteratorCtor(std.jk* self, std.je* _Pnode, std.jj* _Plist) {
		*(std.je**)self = _Pnode;
		return self;
	}

	internal static unsafe std.jm* IteratorCtor(std.jm* self, std.jh* _Pnode, std.jl* _Plist) {
		*(std.jh**)self = _Pnode;
		return self;
	}

	/// <summary>
	/// Zeroes both words, then replaces the first with the head node from dbi(self), so the head is
	/// set up only once the list is in a zeroed state. The int at 4 stays 0.
	/// </summary>
	internal static unsafe std.jf* ListCtor(std.jf* self, mtl.jd* allocator) {
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		*(void**)self = dbi(self);
		return self;
	}

	internal static unsafe std.ji* ListCtor(std.ji* self, mtl.jg* allocator) {
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		*(void**)self = dbj(self);
		return self;
	}

	internal static unsafe void AllocatorDestroy(mtl.jp* _Al, std.ix* _Ptr) {}

	internal static unsafe void AllocatorDestroy(mtl.jq* _Al, std.iy* _Ptr) {}

	internal static unsafe void ConstructNodePointer(std._Wrap_int tag, mtl.jp* allocator, std.je** _Ptr, std.je** _V0) {
		std.je** target = _Ptr;
		bool constructed = false;

		try {
			if (_Ptr != null) {
				*_Ptr = *_V0;
			}

			constructed = true;
		}
		finally {
			if (!constructed) {
				delete(target, _Ptr);
			}
		}
	}

	internal static unsafe void ConstructNodePointer(std._Wrap_int tag, mtl.jq* allocator, std.jh** _Ptr, std.jh** _V0) {
		std.jh** target = _Ptr;
		bool constructed = false;

		try {
			if (_Ptr != null) {
				*_Ptr = *_V0;
			}

			constructed = true;
		}
		finally {
			if (!constructed) {
				delete(target, _Ptr);
			}
		}
	}

	/// <summary>
	/// Copies the new name into the name field at offset 8 of the column's info, the same 32-unit
	/// field CopyColumnInfo copies, with 32 passed to strcpyn as the count. It always reports true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SetName(DSColumn* self, char* kpchName) {
		strcpyn((char*)((nint)(*(void**)((nint)self + 8)) + 8), kpchName, 32u);
		return true;
	}

	/// <summary>
	/// DSCursor offers no column info, values or table. Its key, row expression and column list lie
	/// 56, 64 and 68 bytes before self.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetColumnInfo(DSCursor* self, uint ord, MIColumnInfo** columnInfo) => false;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetValue(DSCursor* self, uint ord, AllType* pAllType) => false;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetKey(DSCursor* self, MIDataKey** ppKey) {
		*ppKey = *(MIDataKey**)((nint)self - 56);
		return true;
	}

	internal static unsafe MITable* GetTable(DSCursor* self) => null;

	internal static unsafe ExprPacket* GetRowExpr(DSCursor* self) => *(ExprPacket**)((nint)self - 64);

	internal static unsafe mtl.em* GetColumnList(DSCursor* self) => *(mtl.em**)((nint)self - 68);

	/// <summary>
	/// Releases the accessor part through cvi before dfv runs on the cursor.
	/// </summary>
	internal static unsafe void ReleaseCursor(DSCursor* self) {
		cvi((DPAccessor*)self);
		dfv(self);
	}

	/// <summary>
	/// The index info pointer is at offset 60. Generate always succeeds and leaves *value as it
	/// was.
	/// </summary>
	internal static unsafe DAIInfo* GetIndexInfo(DPDatasetPermanentIndexGenerator* self) => *(DAIInfo**)((nint)self + 60);

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Generate(DPDatasetPermanentIndexGenerator* self, int* value) => true;

	/// <summary>
	/// dhp and dhs end the type and width vectors.
	/// </summary>
	internal static unsafe void DestroyVector(mtl.dk* self) => dhp((std.ka*)self);

	internal static unsafe void DestroyVector(mtl.dl* self) => dhs((std.kb*)self);

	/// <summary>
	/// Builds the end iterator of a bit vector: it starts from the word pointer at the start of
	/// self with bit 0, then advances by the bit count stored at offset 12. With 40 bits, Advance
	/// moves one word (4 bytes) and leaves bit 8.
	/// </summary>
	internal static unsafe std.jy* GetEnd(std.kd* self, std.jy* result) {
		*(int*)result = *(int*)self;
		*(int*)((nint)result + 4) = 0;
		uint size = (uint)*(int*)((nint)self + 12);

		if (size > 0u) {
			Advance((std.jx*)result, (int)size);
		}

		return result;
	}

	/// <summary>
	/// Inserts one copy of *_Val at _Where through dht, passing result along for dht to fill.
	/// </summary>
	internal static unsafe std.jy* Insert(std.kd* self, std.jy* result, std.jx _Where, bool* _Val) {
		dht(self, result, _Where, 1u, _Val);
		return result;
	}

	internal static unsafe uint GrowCapacity(std.ka* self, uint _Count) {
		uint capacity = (uint)(*(int*)((nint)self + 8) - *(int*)self >> 2);
		uint grown = 1073741823u - (capacity >> 1) < capacity ? 0u : capacity + (capacity >> 1);
		return grown >= _Count ? grown : _Count;
	}

	internal static unsafe uint GrowCapacity(std.kb* self, uint _Count) {
		uint capacity = (uint)(*(int*)((nint)self + 8) - *(int*)self >> 2);
		uint grown = 1073741823u - (capacity >> 1) < capacity ? 0u : capacity + (capacity >> 1);
		return grown >= _Count ? grown : _Count;
	}

	/// <summary>
	/// Both overloads end the vector through dib, the first after viewing std.kg as std.kh.
	/// </summary>
	internal static unsafe void DestroyVector(std.kg* self) => dib((std.kh*)self);

	internal static unsafe void DestroyVector(std.kh* self) => dib(self);

	/// <summary>
	/// Moves a bit iterator made of a word pointer at 0 and a bit index from 0 to 31 at offset 4.
	/// Moving forward, or backward within the current word, it adds _Off to the bit, moves the
	/// pointer by whole 4-byte words and keeps the remainder; for example, bit 30 plus 5 gives 35,
	/// one word ahead at bit 3.
	/// </summary>
	internal static unsafe std.jx* Advance(std.jx* self, int _Off) {
		if (_Off < 0) {
			uint bit = (uint)*(int*)((nint)self + 4);

			// Stepping back past bit 0 needs its own arithmetic, because the forward path shifts
			// the total as unsigned and would turn a negative total into a huge word count. Bit 3
			// with _Off -5 gives position -2, one word back at bit 30; bit 0 with _Off -33 gives
			// -33, two words back at bit 31.
			if (bit < (uint)(-_Off)) {
				int position = _Off + (int)bit;
				*(int*)self += -4 - (int)((uint)(-1 - position) >> 5 << 2);
				*(int*)((nint)self + 4) = position & 31;
				return self;
			}
		}

		int offset = _Off + *(int*)((nint)self + 4);
		*(int*)self += (int)((uint)offset >> 5 << 2);
		*(int*)((nint)self + 4) = offset & 31;
		return self;
	}

	/// <summary>
	/// Stores the word pointer and the bit offset, the two fields Advance updates.
	/// </summary>
	internal static unsafe std.kj* IteratorCtor(std.kj* self, uint* _Ptr, uint _Off, std._Container_base0* _Mypvbool) {
		*(uint**)self = _Ptr;
		*(int*)((nint)self + 4) = (int)_Off;
		return self;
	}

	/// <summary>
	/// Calls ContainerOrphanAll and moves last back to begin, keeping the capacity.
	/// </summary>
	internal static unsafe void Clear(std.kh* self) {
		ContainerOrphanAll((std._Container_base0*)self);
		*(int*)((nint)self + 4) = *(int*)self;
	}

	/// <summary>
	/// Uses the same 4-byte capacity rule as the other vectors.
	/// </summary>
	internal static unsafe uint GrowCapacity(std.kh* self, uint _Count) {
		uint capacity = (uint)(*(int*)((nint)self + 8) - *(int*)self >> 2);
		uint grown = 1073741823u - (capacity >> 1) < capacity ? 0u : capacity + (capacity >> 1);
		return grown >= _Count ? grown : _Count;
	}

	/// <summary>
	/// djb ends the vector.
	/// </summary>
	internal static unsafe void DestroyVector(mtl.kl* self) => djb((std.km*)self);

	internal static unsafe uint GrowCapacity(std.km* self, uint _Count) {
		uint capacity = (uint)(*(int*)((nint)self + 8) - *(int*)self >> 2);
		uint grown = 1073741823u - (capacity >> 1) < capacity ? 0u : capacity + (capacity >> 1);
		return grown >= _Count ? grown : _Count;
	}

	/// <summary>
	/// SPDataset mirrors DPDataset: it reports transaction and auto-commit support and echoes the
	/// auto-commit request back, while Commit and Rollback fail.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SupportsTransactions(SPDataset* self) => true;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SupportsAutoCommit(SPDataset* self) => true;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SetAutoCommit(SPDataset* self, [MarshalAs(UnmanagedType.U1)] bool bAutoCommitOn) => bAutoCommitOn;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Commit(SPDataset* self) => false;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool Rollback(SPDataset* self) => false;

	/// <summary>
	/// No sequential or key cursors are created, and *ppCursor is not written.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool CreateSequentialCursor(SPDataset* self, MISequentialCursor** ppCursor, mtl.dp* pAllTypes, mtl.em* pColList, ExprPacket* pRowEpr) => false;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool CreateKeyCursor(SPDataset* self, MIKeyCursor** ppCursor, mtl.dp* pAllTypes, mtl.em* pColList) => false;
}
