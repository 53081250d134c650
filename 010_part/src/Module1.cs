/*
 * Bridges native records and managed mapping objects. A string is a one-word holder of an NSTR__
 * handle that the NStr imports allocate, lock, write and unlock. An object wrapper keeps a
 * GCHandle in its first word, and GetRootTarget turns that back into the managed target. Record
 * types such as fields, label data, themes and style overrides are read and written at fixed byte
 * offsets, while each array type keeps a begin, end and capacity header eight bytes in that the
 * count, push, clear and tidy helpers change directly. Allocation or lock failures and empty
 * interface slots go through _com_issue_error, and callers use the result right after that check,
 * so they depend on it not returning. The lower part handles module lifetime: InitializeModule
 * counts the domain in, DomainUnload or Cleanup count it out and run exit callbacks, and a
 * reference-counted lock guards the encoded exit-callback lists that _atexit_helper grows.
 */
#pragma warning disable 109
using System;
using System.Diagnostics;
using System.Drawing.Design;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Policy;
using System.Threading;
using b.Progress;
using MapInfo.Data;
using MapInfo.Engine;
using MapInfo.Geometry;
using MapInfo.Mapping;
using MapInfo.Styles;
using MapInfo.Wms.Client;
using MXT;
using TELBEVEX;
using std;
using WS;

internal partial class Module1
{
#region BCL Declarations

	/// <summary>
	/// Kernel32 pointer decoding, paired with EncodePointer below: _atexit_helper keeps the
	/// exit-list begin and end only in encoded form and decodes them before every use, so the two
	/// calls must always be applied to the same slots symmetrically.
	/// </summary>
	[SecurityCritical]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("KERNEL32.dll", CallingConvention = CallingConvention.StdCall)]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public static extern unsafe void* DecodePointer(void* Ptr);

	/// <summary>
	/// Encodes a pointer for storage; _initatexit_m, _initatexit_app_domain and _atexit_helper
	/// write the list bounds through this, and nothing here dereferences those slots without
	/// DecodePointer first.
	/// </summary>
	[SecurityCritical]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("KERNEL32.dll", CallingConvention = CallingConvention.StdCall)]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public static extern unsafe void* EncodePointer(void* Ptr);
	
	/// <summary>
	/// Returns the character count of a handle; the append functions read it before locking so they
	/// know where new characters start and how large the locked buffer must be.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal static extern unsafe int NStrGetLength(NSTR__* p0);

	
	/// <summary>
	/// Releases a lock taken by NStrLock and takes a character count; the append functions pass the
	/// same total length they requested from NStrLock.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal static extern unsafe void NStrUnlockEx(NSTR__* p0, int p1);

	
	/// <summary>
	/// Takes the address of the handle slot rather than the handle, plus a length in characters,
	/// and returns a writable character buffer or null; every caller here tests for null and
	/// re-reads the slot afterwards instead of keeping an earlier copy of the handle.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal static extern unsafe char* NStrLock(NSTR__** p0, int p1);

	
	/// <summary>
	/// Unlock without a length, used after whole-string assignment and formatting, where the
	/// written text ends at its terminator.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal static extern unsafe void NStrUnlock(NSTR__* p0);

	
	/// <summary>
	/// Releases a handle; callers either drop the slot or overwrite it at once with a new handle,
	/// and the self-assignment checks elsewhere stop a slot from being freed while it is still the
	/// source of a copy.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal static extern unsafe void NStrFree(NSTR__* p0);

	
	/// <summary>
	/// Creates a handle from a character pointer and a count; the code passes a null pointer and
	/// zero for an empty string, and a source string with zero in ConstructString.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	internal static extern unsafe NSTR__* NStrAlloc(char* p0, int p1);

	
	/// <summary>
	/// Called with a negative HRESULT whenever a lock, copy or allocation returns null or an
	/// interface slot is empty; the callers go on to use the pointer right after the check, so they
	/// depend on this call not returning.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	internal static extern void _com_issue_error(int hr);

	
	/// <summary>
	/// Byte copy used by CopyDoubles and CopyColors, which turn an element range into a byte count
	/// and return the destination advanced by that count.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern unsafe void* memmove(void* destination, void* source, uint count);

	
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void cby();

	
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern unsafe void cbz(sbyte* p0);

	
	/// <summary>
	/// Each clear and tidy helper for the vector headers calls this on the header before it changes
	/// the end pointer or frees the storage.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	internal static extern unsafe void cca(std._Container_base0* p0);

	
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern unsafe double wcstod(char* text, char** end);

	
	/// <summary>
	/// FormatStringV calls this first to learn how many characters the formatted text needs without
	/// the terminator, and sizes the locked buffer from that.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern unsafe int _vscwprintf(char* format, sbyte* arguments);

	
	/// <summary>
	/// Writes at most count characters; FormatStringV passes the measured length plus one so the
	/// terminator fits.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern unsafe int _vsnwprintf(char* buffer, uint count, char* format, sbyte* arguments);

	
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	internal static extern unsafe NSTR__* NStrAllocN(char* p0, int p1);

	
	/// <summary>
	/// Case-insensitive comparison of two terminated strings, returning negative, zero or positive;
	/// CompareStringNoCase returns its result unchanged.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern unsafe int _wcsicmp(char* left, char* right);

	
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern unsafe void _wsplitpath(char* path, char* drive, char* directory, char* fileName, char* extension);

	/// <summary>
	/// Case-insensitive comparison of the first count characters; FindStringNoCase calls it at each
	/// candidate start with the substring length.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern unsafe int _wcsnicmp(char* left, char* right, uint count);

	
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern unsafe void* __RTDynamicCast(void* p0, int p1, void* p2, void* p3, int p4);

	
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal static extern unsafe void _CxxThrowException(void* exceptionObject, _s__ThrowInfo* throwInfo);

	
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	internal static extern unsafe void __CxxUnregisterExceptionObject(void* exceptionStorage, int frameInfo);

	
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	internal static extern int __CxxQueryExceptionSize();

	
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern unsafe int __CxxDetectRethrow(void* exceptionPointers);

	
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern unsafe int __CxxRegisterExceptionObject(void* exceptionPointers, void* frameInfo);

	
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern unsafe int __CxxExceptionFilter(void* exceptionPointers, void* type, int adjectives, void* buildCopy);

	
	/// <summary>
	/// Native allocation by byte count; the node allocators multiply the node count by the node
	/// size only after checking that the product fits in 32 bits.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* @new(uint p0);

	
	/// <summary>
	/// Duplicates a handle; the setters, string copies and PushStringCopy store the result before
	/// testing it for null, so a failed copy leaves a null handle in the slot when the error is
	/// raised.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal static extern unsafe NSTR__* NStrCopy(NSTR__* p0);

	
	/// <summary>
	/// One-argument native release used for vector buffers and tree nodes; the push helpers call a
	/// separate two-argument overload declared in this class.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	internal static extern unsafe void delete(void* p0);

	
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal static extern unsafe void* LocalFree(void* memory);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern unsafe void ccc(void* p0);

	
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* _getFiberPtrId();

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void _amsg_exit(int errorNumber);


	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	internal static extern void __security_init_cookie();

	[DllImport("", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void Sleep(uint milliseconds);

	/// <summary>
	/// Called from UninitializeDefaultDomain only when ala is set, after _exit_callback has run.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _cexit();

	
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* exceptionPointers);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	internal static extern void terminate();

#endregion

	/// <summary>
	/// Fills the slot with a handle for an empty string made from a null pointer and zero length;
	/// as far as this class uses it, the whole CNString is that one word, which every string
	/// function reads and writes.
	/// </summary>
	internal static unsafe CNString* ConstructString(CNString* o)
	{
		*(NSTR__**)o = NStrAlloc(null, 0);
		return o;
	}

	/// <summary>
	/// Appends one character by locking the buffer one character longer than the current length.
	/// For a string of length 2, t is 3: the character goes to byte offset 4, a zero unit to offset
	/// 6, and NStrUnlockEx receives 3.
	/// </summary>
	internal static unsafe CNString* AppendToString(CNString* o, [MarshalAs(UnmanagedType.U2)] char nC)
	{
		// A zero character appends nothing; o comes back unchanged and the buffer is never locked.
		if (nC != 0)
		{
			char* r;
			int s = NStrGetLength(*(NSTR__**)o);
			int t = s + 1;
			// The lock length is the new total length, not the number of added characters.
			r = NStrLock((NSTR__**)o, t);
			if (r == null)
			{
				_com_issue_error(-2147024882);
			}
			*(char*)(s * 2 + (nint)r) = nC;
			*(short*)(s * 2 + (nint)r + 2) = 0;
			NStrUnlockEx(*(NSTR__**)o, t);
		}
		return o;
	}

	/// <summary>
	/// Appends a terminated string: psz is measured by scanning two-byte units to its terminator,
	/// the buffer is locked at the combined length, and every unit including the terminator is
	/// copied. psz must be non-null because its first unit is read before any check; an empty psz
	/// leaves o untouched.
	/// </summary>
	internal static unsafe CNString* AppendToString(CNString* o, char* psz)
	{
		if (*(ushort*)psz != 0)
		{
			char* r, s;
			short t;
			char* x;
			int y;
			int @as = NStrGetLength(*(NSTR__**)o);
			s = psz;
			if (*(short*)psz != 0)
			{
				do
				{
					s = (char*)((nint)s + 2);
				}
				while (*(short*)s != 0);
			}
			// y is the new total in characters: the byte distance to the terminator halved, plus
			// the current length. For o holding "ab" and psz "cd" the distance is 4 bytes, so y is
			// 2 + 2 = 4.
			y = (int)(((nint)s - (nint)psz >> 1) + @as);
			r = psz;
			x = NStrLock((NSTR__**)o, y);
			if (x == null)
			{
				_com_issue_error(-2147024882);
			}
			// by is one byte offset that maps each source unit to its destination: x, plus the old
			// length in bytes, plus the unit's distance from psz. In the example each unit lands 4
			// bytes past x, and the loop copies c, d and the terminator.
			int by = (int)((nint)(@as * 2) + (nint)x - (nint)psz);
			do
			{
				t = *(short*)r;
				*(short*)(by + (nint)r) = t;
				r = (char*)((nint)r + 2);
			}
			while (t != 0);
			// Unlocks with the combined length y computed before the copy.
			NStrUnlockEx(*(NSTR__**)o, y);
		}
		return o;
	}

	/// <summary>
	/// Replaces the text with a terminated string. A null or empty source frees the handle and
	/// installs a fresh empty one, so the slot still ends up holding a handle; otherwise the source
	/// is measured, the buffer is locked at exactly that many characters, and the units are copied
	/// including the terminator.
	/// </summary>
	internal static unsafe CNString* AssignString(CNString* o, char* pszSrc)
	{
		if (pszSrc != null && *(ushort*)pszSrc != 0)
		{
			char* r;
			char* s = pszSrc;
			do
			{
				s = (char*)((nint)s + 2);
			}
			while (*(short*)s != 0);
			short t;
			// The length passed is the byte distance halved: for "hi" the terminator sits 4 bytes
			// in, so the lock asks for 2 characters.
			char* x = NStrLock((NSTR__**)o, (int)((nint)s - (nint)pszSrc >> 1));
			if (x == null)
			{
				_com_issue_error(-2147024882);
			}
			r = pszSrc;
			// y turns each source address into its destination with one addition, the same method
			// as the append overload, but the copy starts at the front of the buffer.
			int y = (int)((nint)x - (nint)pszSrc);
			do
			{
				t = *(short*)r;
				*(short*)(y + (nint)r) = t;
				r = (char*)((nint)r + 2);
			}
			while (t != 0);
			// This path unlocks without a length, unlike the append paths.
			NStrUnlock(*(NSTR__**)o);
		}
		else
		{
			NStrFree(*(NSTR__**)o);
			*(NSTR__**)o = NStrAlloc(null, 0);
		}
		return o;
	}

	/// <summary>
	/// Frees the handle but leaves the old value in the slot, so the CNString must not be used or
	/// destroyed again afterwards.
	/// </summary>
	internal static unsafe void DestroyString(CNString* o)
	{
		NStrFree(*(NSTR__**)o);
	}

	/// <summary>
	/// Builds a handle from psz; the handle goes into the slot before the null test, so on failure
	/// the slot holds null when the error is raised.
	/// </summary>
	internal static unsafe CNString* ConstructString(CNString* o, char* psz)
	{
		NSTR__* r = NStrAlloc(psz, 0);
		*(NSTR__**)o = r;
		if (r == null)
		{
			_com_issue_error(-2147024882);
		}
		return o;
	}

	/// <summary>
	/// Returns 1 when the managed targets of the two roots differ by Equals and 0 when they match.
	/// Equals is called on o's target, so that target must be non-null; r's target is only the
	/// argument and may be null.
	/// </summary>
	internal static unsafe int ObjectsNotEqual(CMObject* o, CMObject* r)
	{
		object other = GetRootTarget((q*)r);
		int result;
		if (!GetRootTarget((q*)o).Equals(other))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Gives the wrapper a fresh handle with no target; IsNullObject reports 1 for it until
	/// AssignObject or SetRootTarget sets one.
	/// </summary>
	internal static unsafe CMObject* ConstructObject(CMObject* o)
	{
		CreateRoot((q*)o);
		return o;
	}

	/// <summary>
	/// Copy construction: a second handle is allocated to the same managed object, so the two
	/// wrappers share the target but each owns its own handle and must release it.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe CMObject* ConstructObject(CMObject* r, CMObject* o)
	{
		CreateRoot((q*)r, (q*)o);
		return r;
	}

	/// <summary>
	/// Assignment keeps the handle already in o and only retargets it, so no handle is allocated or
	/// freed; o must already hold a live handle.
	/// </summary>
	internal static unsafe CMObject* AssignObject(CMObject* o, CMObject* r)
	{
		object target = GetRootTarget((q*)r);
		GCHandle handle = (GCHandle)new IntPtr((void*)(*(int*)o));
		handle.Target = target;
		return o;
	}

	/// <summary>
	/// Mirror of ObjectsNotEqual, returning 1 when Equals holds, with the same rule that o's target
	/// be non-null.
	/// </summary>
	internal static unsafe int ObjectsEqual(CMObject* o, CMObject* r)
	{
		object other = GetRootTarget((q*)r);
		int result;
		if (GetRootTarget((q*)o).Equals(other))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Returns 1 when the handle has no target, the state CreateRoot(o) leaves it in.
	/// </summary>
	internal static unsafe int IsNullObject(CMObject* o)
	{
		int result;
		if (GetRootTarget((q*)o) == null)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Allocates a normal GCHandle with no target and stores it in the wrapper's first word. Every
	/// other root function reads that word back as a 32-bit int, so this layout holds only where
	/// the handle fits in four bytes.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static unsafe q* CreateRoot(q* o)
	{
		System.IntPtr handle = (System.IntPtr)GCHandle.Alloc(null);
		*(void**)o = handle.ToPointer();
		return o;
	}

	/// <summary>
	/// Copy constructor for roots: the handle stored in r is read and a new handle to the same
	/// target is allocated for o.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe q* CreateRoot(q* o, q* r)
	{
		GCHandle handle = (GCHandle)new IntPtr((void*)(*(int*)r));
		System.IntPtr copy = (System.IntPtr)GCHandle.Alloc(handle.Target);
		*(void**)o = copy.ToPointer();
		return o;
	}

	/// <summary>
	/// Frees the handle and zeroes the slot, so the wrapper no longer holds the released handle
	/// value.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeRoot(q* o)
	{
		GCHandle handle = (GCHandle)new IntPtr((void*)(*(int*)o));
		handle.Free();
		*(int*)o = 0;
	}

	/// <summary>
	/// Retargets the existing handle without allocating, so the slot must already hold a live
	/// handle.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe q* SetRootTarget(q* o, object t)
	{
		GCHandle handle = (GCHandle)new IntPtr((void*)(*(int*)o));
		handle.Target = t;
		return o;
	}

	/// <summary>
	/// Read path used by every wrapper: the first word becomes a GCHandle again and its target,
	/// which may be null, is returned.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe object GetRootTarget(q* o)
	{
		GCHandle handle = (GCHandle)new IntPtr((void*)(*(int*)o));
		return handle.Target;
	}

	internal static unsafe void SetVisibleRangeType(CMVisibleRange* o, MXT.eVisibleRangeType type)
	{
	}

	/// <summary>
	/// A feature geometry keeps its root at offset 0, so the wrapper address itself goes to ami.
	/// </summary>
	internal static unsafe void DestroyFeatureGeometry(CMFeatureGeometry* o)
	{
		ami((CMObject*)o);
	}

	/// <summary>
	/// A style keeps its root four bytes in, after a leading word, so the address given to ami is o
	/// plus 4.
	/// </summary>
	internal static unsafe void DestroyStyle(CMStyle* o)
	{
		ami((CMObject*)((int)o + 4));
	}

	/// <summary>
	/// A composite style holds a style at offset 4, whose own root is 4 bytes further in, so the
	/// root is at o plus 8.
	/// </summary>
	internal static unsafe void DestroyCompositeStyle(CMCompositeStyle* o)
	{
		CMStyle* r = (CMStyle*)((int)o + 4);
		ami((CMObject*)((int)r + 4));
	}

	/// <summary>
	/// Coordinate-system wrappers hold their root at offset 4, like styles.
	/// </summary>
	internal static unsafe void DestroyCoordSys(CMCoordSys* o)
	{
		ami((CMObject*)((int)o + 4));
	}

	/// <summary>
	/// Map layers and maps keep their root at offset 0.
	/// </summary>
	internal static unsafe void DestroyMapLayer(CMIMapLayer* o)
	{
		ami((CMObject*)o);
	}

	internal static unsafe void DestroyMap(CMMap* o)
	{
		ami((CMObject*)o);
	}

	/// <summary>
	/// Capabilities wrappers keep their root at offset 4.
	/// </summary>
	internal static unsafe void DestroyCapabilities(CMICapabilities* o)
	{
		ami((CMObject*)((int)o + 4));
	}

	/// <summary>
	/// CMField layout used by these accessors: name string slot at offset 8, length at 12, decimal
	/// count at 16 and data type at 20.
	/// </summary>
	internal static unsafe int GetFieldLength(CMField* o)
	{
		return *(int*)((int)o + 12);
	}

	internal static unsafe int GetFieldNumDecimals(CMField* o)
	{
		return *(int*)((int)o + 16);
	}

	internal static unsafe MXT.eDataType GetFieldDataType(CMField* o)
	{
		return *(MXT.eDataType*)((int)o + 20);
	}

	/// <summary>
	/// Replaces the name by freeing the field's own handle and storing a copy of nsName. The
	/// address check skips everything when nsName is the field's own slot, because freeing first
	/// would destroy the source before it could be copied.
	/// </summary>
	internal static unsafe void SetFieldName(CMField* o, CNString* nsName)
	{
		CNString* r = (CNString*)((int)o + 8);
		if ((nint)nsName != (nint)r)
		{
			NStrFree(*(NSTR__**)r);
			NSTR__* s = NStrCopy(*(NSTR__**)nsName);
			*(NSTR__**)r = s;
			if (s == null)
			{
				_com_issue_error(-2147024882);
			}
		}
	}

	internal static unsafe void SetFieldLength(CMField* o, int nLength)
	{
		*(int*)((int)o + 12) = nLength;
	}

	internal static unsafe void SetFieldNumDecimals(CMField* o, int nNumDecimals)
	{
		*(int*)((int)o + 16) = nNumDecimals;
	}

	internal static unsafe void SetFieldDataType(CMField* o, MXT.eDataType eDataType)
	{
		*(MXT.eDataType*)((int)o + 20) = eDataType;
	}

	/// <summary>
	/// CMLabelLayerData is read at fixed offsets: flag bytes at 8, 28 to 30, 72 and 96 to 100;
	/// integers at 16, 20, 24, 32, 36, 48, 64, 104 and 108; unsigned values at 68, 88 and 92;
	/// doubles at 40, 56 and 80; and string slots at 12 and 76. A flag reads true for any non-zero
	/// byte.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetLabelBoolAt8(CMLabelLayerData* o)
	{
		return *(sbyte*)((int)o + 8) != 0;
	}

	internal static unsafe int GetLabelIntAt16(CMLabelLayerData* o)
	{
		return *(int*)((int)o + 16);
	}

	internal static unsafe int GetLabelIntAt20(CMLabelLayerData* o)
	{
		return *(int*)((int)o + 20);
	}

	internal static unsafe int GetLabelIntAt24(CMLabelLayerData* o)
	{
		return *(int*)((int)o + 24);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetLabelBoolAt28(CMLabelLayerData* o)
	{
		return *(sbyte*)((int)o + 28) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetLabelBoolAt29(CMLabelLayerData* o)
	{
		return *(sbyte*)((int)o + 29) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetLabelBoolAt30(CMLabelLayerData* o)
	{
		return *(sbyte*)((int)o + 30) != 0;
	}

	internal static unsafe int GetLabelIntAt32(CMLabelLayerData* o)
	{
		return *(int*)((int)o + 32);
	}

	internal static unsafe int GetLabelIntAt36(CMLabelLayerData* o)
	{
		return *(int*)((int)o + 36);
	}

	internal static unsafe double GetLabelDoubleAt40(CMLabelLayerData* o)
	{
		return *(double*)((int)o + 40);
	}

	internal static unsafe int GetLabelIntAt48(CMLabelLayerData* o)
	{
		return *(int*)((int)o + 48);
	}

	internal static unsafe double GetLabelDoubleAt56(CMLabelLayerData* o)
	{
		return *(double*)((int)o + 56);
	}

	internal static unsafe int GetLabelIntAt64(CMLabelLayerData* o)
	{
		return *(int*)((int)o + 64);
	}

	internal static unsafe uint GetLabelUIntAt68(CMLabelLayerData* o)
	{
		return *(uint*)((int)o + 68);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetLabelBoolAt72(CMLabelLayerData* o)
	{
		return *(sbyte*)((int)o + 72) != 0;
	}

	internal static unsafe double GetLabelDoubleAt80(CMLabelLayerData* o)
	{
		return *(double*)((int)o + 80);
	}

	internal static unsafe uint GetLabelUIntAt88(CMLabelLayerData* o)
	{
		return *(uint*)((int)o + 88);
	}

	internal static unsafe uint GetLabelUIntAt92(CMLabelLayerData* o)
	{
		return *(uint*)((int)o + 92);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetLabelBoolAt96(CMLabelLayerData* o)
	{
		return *(sbyte*)((int)o + 96) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetLabelBoolAt97(CMLabelLayerData* o)
	{
		return *(sbyte*)((int)o + 97) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetLabelBoolAt98(CMLabelLayerData* o)
	{
		return *(sbyte*)((int)o + 98) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetLabelBoolAt99(CMLabelLayerData* o)
	{
		return *(sbyte*)((int)o + 99) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetLabelBoolAt100(CMLabelLayerData* o)
	{
		return *(sbyte*)((int)o + 100) != 0;
	}

	internal static unsafe int GetLabelIntAt104(CMLabelLayerData* o)
	{
		return *(int*)((int)o + 104);
	}

	internal static unsafe int GetLabelIntAt108(CMLabelLayerData* o)
	{
		return *(int*)((int)o + 108);
	}

	/// <summary>
	/// Flags are written as one byte each, so neighbours such as 28, 29 and 30 do not overlap.
	/// </summary>
	internal static unsafe void SetLabelBoolAt8(CMLabelLayerData* o, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		*(bool*)((int)o + 8) = bVal;
	}

	/// <summary>
	/// Same self-assignment guard and free-then-copy order as SetFieldName, applied to the string
	/// slot at offset 12.
	/// </summary>
	internal static unsafe void SetLabelStringAt12(CMLabelLayerData* o, CNString* nsVal)
	{
		CNString* r = (CNString*)((int)o + 12);
		if ((nint)nsVal != (nint)r)
		{
			NStrFree(*(NSTR__**)r);
			NSTR__* s = NStrCopy(*(NSTR__**)nsVal);
			*(NSTR__**)r = s;
			if (s == null)
			{
				_com_issue_error(-2147024882);
			}
		}
	}

	internal static unsafe void SetLabelIntAt16(CMLabelLayerData* o, int nVal)
	{
		*(int*)((int)o + 16) = nVal;
	}

	internal static unsafe void SetLabelIntAt20(CMLabelLayerData* o, int nVal)
	{
		*(int*)((int)o + 20) = nVal;
	}

	internal static unsafe void SetLabelIntAt24(CMLabelLayerData* o, int nVal)
	{
		*(int*)((int)o + 24) = nVal;
	}

	internal static unsafe void SetLabelBoolAt28(CMLabelLayerData* o, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		*(bool*)((int)o + 28) = bVal;
	}

	internal static unsafe void SetLabelBoolAt29(CMLabelLayerData* o, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		*(bool*)((int)o + 29) = bVal;
	}

	internal static unsafe void SetLabelBoolAt30(CMLabelLayerData* o, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		*(bool*)((int)o + 30) = bVal;
	}

	internal static unsafe void SetLabelIntAt32(CMLabelLayerData* o, int nVal)
	{
		*(int*)((int)o + 32) = nVal;
	}

	internal static unsafe void SetLabelIntAt36(CMLabelLayerData* o, int nVal)
	{
		*(int*)((int)o + 36) = nVal;
	}

	internal static unsafe void SetLabelDoubleAt40(CMLabelLayerData* o, double dVal)
	{
		*(double*)((int)o + 40) = dVal;
	}

	internal static unsafe void SetLabelIntAt48(CMLabelLayerData* o, int nVal)
	{
		*(int*)((int)o + 48) = nVal;
	}

	internal static unsafe void SetLabelDoubleAt56(CMLabelLayerData* o, double dVal)
	{
		*(double*)((int)o + 56) = dVal;
	}

	internal static unsafe void SetLabelIntAt64(CMLabelLayerData* o, int nVal)
	{
		*(int*)((int)o + 64) = nVal;
	}

	/// <summary>
	/// Unsigned values are stored through an int cast, which keeps the bit pattern: 0xFFFFFFFF
	/// reads back as 4294967295 through GetLabelUIntAt68.
	/// </summary>
	internal static unsafe void SetLabelUIntAt68(CMLabelLayerData* o, uint dwVal)
	{
		*(int*)((int)o + 68) = (int)dwVal;
	}

	internal static unsafe void SetLabelBoolAt72(CMLabelLayerData* o, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		*(bool*)((int)o + 72) = bVal;
	}

	/// <summary>
	/// String slot at offset 76, with the same guard as the slot at 12.
	/// </summary>
	internal static unsafe void SetLabelStringAt76(CMLabelLayerData* o, CNString* nsVal)
	{
		CNString* r = (CNString*)((int)o + 76);
		if ((nint)nsVal != (nint)r)
		{
			NStrFree(*(NSTR__**)r);
			NSTR__* s = NStrCopy(*(NSTR__**)nsVal);
			*(NSTR__**)r = s;
			if (s == null)
			{
				_com_issue_error(-2147024882);
			}
		}
	}

	internal static unsafe void SetLabelDoubleAt80(CMLabelLayerData* o, double dVal)
	{
		*(double*)((int)o + 80) = dVal;
	}

	internal static unsafe void SetLabelUIntAt88(CMLabelLayerData* o, uint dwVal)
	{
		*(int*)((int)o + 88) = (int)dwVal;
	}

	internal static unsafe void SetLabelUIntAt92(CMLabelLayerData* o, uint dwVal)
	{
		*(int*)((int)o + 92) = (int)dwVal;
	}

	internal static unsafe void SetLabelBoolAt96(CMLabelLayerData* o, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		*(bool*)((int)o + 96) = bVal;
	}

	internal static unsafe void SetLabelBoolAt97(CMLabelLayerData* o, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		*(bool*)((int)o + 97) = bVal;
	}

	internal static unsafe void SetLabelBoolAt98(CMLabelLayerData* o, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		*(bool*)((int)o + 98) = bVal;
	}

	internal static unsafe void SetLabelBoolAt99(CMLabelLayerData* o, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		*(bool*)((int)o + 99) = bVal;
	}

	internal static unsafe void SetLabelBoolAt100(CMLabelLayerData* o, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		*(bool*)((int)o + 100) = bVal;
	}

	internal static unsafe void SetLabelIntAt104(CMLabelLayerData* o, int nVal)
	{
		*(int*)((int)o + 104) = nVal;
	}

	internal static unsafe void SetLabelIntAt108(CMLabelLayerData* o, int nVal)
	{
		*(int*)((int)o + 108) = nVal;
	}

	/// <summary>
	/// CMClassRenderTheme layout: flag byte at 8, string slot at 12, integer at 16 and unsigned
	/// values at 20 and 24.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetClassThemeBoolAt8(CMClassRenderTheme* o)
	{
		return *(sbyte*)((int)o + 8) != 0;
	}

	internal static unsafe int GetClassThemeIntAt16(CMClassRenderTheme* o)
	{
		return *(int*)((int)o + 16);
	}

	internal static unsafe uint GetClassThemeUIntAt20(CMClassRenderTheme* o)
	{
		return *(uint*)((int)o + 20);
	}

	internal static unsafe uint GetClassThemeUIntAt24(CMClassRenderTheme* o)
	{
		return *(uint*)((int)o + 24);
	}

	internal static unsafe void SetClassThemeBoolAt8(CMClassRenderTheme* o, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		*(bool*)((int)o + 8) = bVal;
	}

	/// <summary>
	/// Frees the old string at 12 and stores a copy, doing nothing when the source is that same
	/// slot.
	/// </summary>
	internal static unsafe void SetClassThemeStringAt12(CMClassRenderTheme* o, CNString* nsVal)
	{
		CNString* r = (CNString*)((int)o + 12);
		if ((nint)nsVal != (nint)r)
		{
			NStrFree(*(NSTR__**)r);
			NSTR__* s = NStrCopy(*(NSTR__**)nsVal);
			*(NSTR__**)r = s;
			if (s == null)
			{
				_com_issue_error(-2147024882);
			}
		}
	}

	internal static unsafe void SetClassThemeIntAt16(CMClassRenderTheme* o, int nVal)
	{
		*(int*)((int)o + 16) = nVal;
	}

	internal static unsafe void SetClassThemeUIntAt20(CMClassRenderTheme* o, uint crfVal)
	{
		*(int*)((int)o + 20) = (int)crfVal;
	}

	internal static unsafe void SetClassThemeUIntAt24(CMClassRenderTheme* o, uint crfVal)
	{
		*(int*)((int)o + 24) = (int)crfVal;
	}

	/// <summary>
	/// CMValueRenderTheme shares the first part of that layout: flag byte at 8 and string slot at
	/// 12.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetValueThemeBoolAt8(CMValueRenderTheme* o)
	{
		return *(sbyte*)((int)o + 8) != 0;
	}

	internal static unsafe void SetValueThemeBoolAt8(CMValueRenderTheme* o, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		*(bool*)((int)o + 8) = bVal;
	}

	internal static unsafe void SetValueThemeStringAt12(CMValueRenderTheme* o, CNString* nsVal)
	{
		CNString* r = (CNString*)((int)o + 12);
		if ((nint)nsVal != (nint)r)
		{
			NStrFree(*(NSTR__**)r);
			NSTR__* s = NStrCopy(*(NSTR__**)nsVal);
			*(NSTR__**)r = s;
			if (s == null)
			{
				_com_issue_error(-2147024882);
			}
		}
	}

	/// <summary>
	/// CMFeatureStyleOverrides layout: flag bytes at 8, 24, 48, 72, 112 to 116 and 160 to 164;
	/// integers at 12, 28, 40, 52, 64, 76, 120 to 128, 136, 168 and 172; unsigned values at 16, 20,
	/// 44, 68, 88, 104, 108, 152 and 156; doubles at 32, 56, 80, 96 and 144; the string slots at
	/// 92, 132 and 140 have setters only.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetOverrideBoolAt8(CMFeatureStyleOverrides* o)
	{
		return *(sbyte*)((int)o + 8) != 0;
	}

	internal static unsafe int GetOverrideIntAt12(CMFeatureStyleOverrides* o)
	{
		return *(int*)((int)o + 12);
	}

	internal static unsafe uint GetOverrideUIntAt16(CMFeatureStyleOverrides* o)
	{
		return *(uint*)((int)o + 16);
	}

	internal static unsafe uint GetOverrideUIntAt20(CMFeatureStyleOverrides* o)
	{
		return *(uint*)((int)o + 20);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetOverrideBoolAt24(CMFeatureStyleOverrides* o)
	{
		return *(sbyte*)((int)o + 24) != 0;
	}

	internal static unsafe int GetOverrideIntAt28(CMFeatureStyleOverrides* o)
	{
		return *(int*)((int)o + 28);
	}

	internal static unsafe double GetOverrideDoubleAt32(CMFeatureStyleOverrides* o)
	{
		return *(double*)((int)o + 32);
	}

	internal static unsafe int GetOverrideIntAt40(CMFeatureStyleOverrides* o)
	{
		return *(int*)((int)o + 40);
	}

	internal static unsafe uint GetOverrideUIntAt44(CMFeatureStyleOverrides* o)
	{
		return *(uint*)((int)o + 44);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetOverrideBoolAt48(CMFeatureStyleOverrides* o)
	{
		return *(sbyte*)((int)o + 48) != 0;
	}

	internal static unsafe int GetOverrideIntAt52(CMFeatureStyleOverrides* o)
	{
		return *(int*)((int)o + 52);
	}

	internal static unsafe double GetOverrideDoubleAt56(CMFeatureStyleOverrides* o)
	{
		return *(double*)((int)o + 56);
	}

	internal static unsafe int GetOverrideIntAt64(CMFeatureStyleOverrides* o)
	{
		return *(int*)((int)o + 64);
	}

	internal static unsafe uint GetOverrideUIntAt68(CMFeatureStyleOverrides* o)
	{
		return *(uint*)((int)o + 68);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetOverrideBoolAt72(CMFeatureStyleOverrides* o)
	{
		return *(sbyte*)((int)o + 72) != 0;
	}

	internal static unsafe int GetOverrideIntAt76(CMFeatureStyleOverrides* o)
	{
		return *(int*)((int)o + 76);
	}

	internal static unsafe double GetOverrideDoubleAt80(CMFeatureStyleOverrides* o)
	{
		return *(double*)((int)o + 80);
	}

	internal static unsafe uint GetOverrideUIntAt88(CMFeatureStyleOverrides* o)
	{
		return *(uint*)((int)o + 88);
	}

	internal static unsafe double GetOverrideDoubleAt96(CMFeatureStyleOverrides* o)
	{
		return *(double*)((int)o + 96);
	}

	internal static unsafe uint GetOverrideUIntAt104(CMFeatureStyleOverrides* o)
	{
		return *(uint*)((int)o + 104);
	}

	internal static unsafe uint GetOverrideUIntAt108(CMFeatureStyleOverrides* o)
	{
		return *(uint*)((int)o + 108);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetOverrideBoolAt112(CMFeatureStyleOverrides* o)
	{
		return *(sbyte*)((int)o + 112) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetOverrideBoolAt113(CMFeatureStyleOverrides* o)
	{
		return *(sbyte*)((int)o + 113) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetOverrideBoolAt114(CMFeatureStyleOverrides* o)
	{
		return *(sbyte*)((int)o + 114) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetOverrideBoolAt115(CMFeatureStyleOverrides* o)
	{
		return *(sbyte*)((int)o + 115) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetOverrideBoolAt116(CMFeatureStyleOverrides* o)
	{
		return *(sbyte*)((int)o + 116) != 0;
	}

	internal static unsafe int GetOverrideIntAt120(CMFeatureStyleOverrides* o)
	{
		return *(int*)((int)o + 120);
	}

	internal static unsafe int GetOverrideIntAt124(CMFeatureStyleOverrides* o)
	{
		return *(int*)((int)o + 124);
	}

	internal static unsafe int GetOverrideIntAt128(CMFeatureStyleOverrides* o)
	{
		return *(int*)((int)o + 128);
	}

	internal static unsafe int GetOverrideIntAt136(CMFeatureStyleOverrides* o)
	{
		return *(int*)((int)o + 136);
	}

	internal static unsafe double GetOverrideDoubleAt144(CMFeatureStyleOverrides* o)
	{
		return *(double*)((int)o + 144);
	}

	internal static unsafe uint GetOverrideUIntAt152(CMFeatureStyleOverrides* o)
	{
		return *(uint*)((int)o + 152);
	}

	internal static unsafe uint GetOverrideUIntAt156(CMFeatureStyleOverrides* o)
	{
		return *(uint*)((int)o + 156);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetOverrideBoolAt160(CMFeatureStyleOverrides* o)
	{
		return *(sbyte*)((int)o + 160) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetOverrideBoolAt161(CMFeatureStyleOverrides* o)
	{
		return *(sbyte*)((int)o + 161) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetOverrideBoolAt162(CMFeatureStyleOverrides* o)
	{
		return *(sbyte*)((int)o + 162) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetOverrideBoolAt163(CMFeatureStyleOverrides* o)
	{
		return *(sbyte*)((int)o + 163) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool GetOverrideBoolAt164(CMFeatureStyleOverrides* o)
	{
		return *(sbyte*)((int)o + 164) != 0;
	}

	internal static unsafe int GetOverrideIntAt168(CMFeatureStyleOverrides* o)
	{
		return *(int*)((int)o + 168);
	}

	internal static unsafe int GetOverrideIntAt172(CMFeatureStyleOverrides* o)
	{
		return *(int*)((int)o + 172);
	}

	/// <summary>
	/// Each setter writes exactly the width its getter reads: one byte for flags, four for integers
	/// and unsigned values, eight for doubles.
	/// </summary>
	internal static unsafe void SetOverrideBoolAt8(CMFeatureStyleOverrides* o, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		*(bool*)((int)o + 8) = bVal;
	}

	internal static unsafe void SetOverrideIntAt12(CMFeatureStyleOverrides* o, int nVal)
	{
		*(int*)((int)o + 12) = nVal;
	}

	internal static unsafe void SetOverrideUIntAt16(CMFeatureStyleOverrides* o, uint dwVal)
	{
		*(int*)((int)o + 16) = (int)dwVal;
	}

	internal static unsafe void SetOverrideUIntAt20(CMFeatureStyleOverrides* o, uint dwVal)
	{
		*(int*)((int)o + 20) = (int)dwVal;
	}

	internal static unsafe void SetOverrideBoolAt24(CMFeatureStyleOverrides* o, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		*(bool*)((int)o + 24) = bVal;
	}

	internal static unsafe void SetOverrideIntAt28(CMFeatureStyleOverrides* o, int nVal)
	{
		*(int*)((int)o + 28) = nVal;
	}

	internal static unsafe void SetOverrideDoubleAt32(CMFeatureStyleOverrides* o, double dVal)
	{
		*(double*)((int)o + 32) = dVal;
	}

	internal static unsafe void SetOverrideIntAt40(CMFeatureStyleOverrides* o, int nVal)
	{
		*(int*)((int)o + 40) = nVal;
	}

	internal static unsafe void SetOverrideUIntAt44(CMFeatureStyleOverrides* o, uint dwVal)
	{
		*(int*)((int)o + 44) = (int)dwVal;
	}

	internal static unsafe void SetOverrideBoolAt48(CMFeatureStyleOverrides* o, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		*(bool*)((int)o + 48) = bVal;
	}

	internal static unsafe void SetOverrideIntAt52(CMFeatureStyleOverrides* o, int nVal)
	{
		*(int*)((int)o + 52) = nVal;
	}

	internal static unsafe void SetOverrideDoubleAt56(CMFeatureStyleOverrides* o, double dVal)
	{
		*(double*)((int)o + 56) = dVal;
	}

	internal static unsafe void SetOverrideIntAt64(CMFeatureStyleOverrides* o, int nVal)
	{
		*(int*)((int)o + 64) = nVal;
	}

	internal static unsafe void SetOverrideUIntAt68(CMFeatureStyleOverrides* o, uint dwVal)
	{
		*(int*)((int)o + 68) = (int)dwVal;
	}

	internal static unsafe void SetOverrideBoolAt72(CMFeatureStyleOverrides* o, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		*(bool*)((int)o + 72) = bVal;
	}

	internal static unsafe void SetOverrideIntAt76(CMFeatureStyleOverrides* o, int nVal)
	{
		*(int*)((int)o + 76) = nVal;
	}

	internal static unsafe void SetOverrideDoubleAt80(CMFeatureStyleOverrides* o, double dVal)
	{
		*(double*)((int)o + 80) = dVal;
	}

	internal static unsafe void SetOverrideUIntAt88(CMFeatureStyleOverrides* o, uint dwVal)
	{
		*(int*)((int)o + 88) = (int)dwVal;
	}

	/// <summary>
	/// The string slots at 92, 132 and 140 follow the free-then-copy pattern with the
	/// self-assignment guard.
	/// </summary>
	internal static unsafe void SetOverrideStringAt92(CMFeatureStyleOverrides* o, CNString* nsVal)
	{
		CNString* r = (CNString*)((int)o + 92);
		if ((nint)nsVal != (nint)r)
		{
			NStrFree(*(NSTR__**)r);
			NSTR__* s = NStrCopy(*(NSTR__**)nsVal);
			*(NSTR__**)r = s;
			if (s == null)
			{
				_com_issue_error(-2147024882);
			}
		}
	}

	internal static unsafe void SetOverrideDoubleAt96(CMFeatureStyleOverrides* o, double dVal)
	{
		*(double*)((int)o + 96) = dVal;
	}

	internal static unsafe void SetOverrideUIntAt104(CMFeatureStyleOverrides* o, uint dwVal)
	{
		*(int*)((int)o + 104) = (int)dwVal;
	}

	internal static unsafe void SetOverrideUIntAt108(CMFeatureStyleOverrides* o, uint dwVal)
	{
		*(int*)((int)o + 108) = (int)dwVal;
	}

	internal static unsafe void SetOverrideBoolAt112(CMFeatureStyleOverrides* o, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		*(bool*)((int)o + 112) = bVal;
	}

	internal static unsafe void SetOverrideBoolAt113(CMFeatureStyleOverrides* o, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		*(bool*)((int)o + 113) = bVal;
	}

	internal static unsafe void SetOverrideBoolAt114(CMFeatureStyleOverrides* o, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		*(bool*)((int)o + 114) = bVal;
	}

	internal static unsafe void SetOverrideBoolAt115(CMFeatureStyleOverrides* o, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		*(bool*)((int)o + 115) = bVal;
	}

	internal static unsafe void SetOverrideBoolAt116(CMFeatureStyleOverrides* o, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		*(bool*)((int)o + 116) = bVal;
	}

	internal static unsafe void SetOverrideIntAt120(CMFeatureStyleOverrides* o, int nVal)
	{
		*(int*)((int)o + 120) = nVal;
	}

	internal static unsafe void SetOverrideIntAt124(CMFeatureStyleOverrides* o, int nVal)
	{
		*(int*)((int)o + 124) = nVal;
	}

	internal static unsafe void SetOverrideIntAt128(CMFeatureStyleOverrides* o, int nVal)
	{
		*(int*)((int)o + 128) = nVal;
	}

	internal static unsafe void SetOverrideStringAt132(CMFeatureStyleOverrides* o, CNString* nsVal)
	{
		CNString* r = (CNString*)((int)o + 132);
		if ((nint)nsVal != (nint)r)
		{
			NStrFree(*(NSTR__**)r);
			NSTR__* s = NStrCopy(*(NSTR__**)nsVal);
			*(NSTR__**)r = s;
			if (s == null)
			{
				_com_issue_error(-2147024882);
			}
		}
	}

	internal static unsafe void SetOverrideIntAt136(CMFeatureStyleOverrides* o, int nVal)
	{
		*(int*)((int)o + 136) = nVal;
	}

	internal static unsafe void SetOverrideStringAt140(CMFeatureStyleOverrides* o, CNString* nsVal)
	{
		CNString* r = (CNString*)((int)o + 140);
		if ((nint)nsVal != (nint)r)
		{
			NStrFree(*(NSTR__**)r);
			NSTR__* s = NStrCopy(*(NSTR__**)nsVal);
			*(NSTR__**)r = s;
			if (s == null)
			{
				_com_issue_error(-2147024882);
			}
		}
	}

	internal static unsafe void SetOverrideDoubleAt144(CMFeatureStyleOverrides* o, double dVal)
	{
		*(double*)((int)o + 144) = dVal;
	}

	internal static unsafe void SetOverrideUIntAt152(CMFeatureStyleOverrides* o, uint dwVal)
	{
		*(int*)((int)o + 152) = (int)dwVal;
	}

	internal static unsafe void SetOverrideUIntAt156(CMFeatureStyleOverrides* o, uint dwVal)
	{
		*(int*)((int)o + 156) = (int)dwVal;
	}

	internal static unsafe void SetOverrideBoolAt160(CMFeatureStyleOverrides* o, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		*(bool*)((int)o + 160) = bVal;
	}

	internal static unsafe void SetOverrideBoolAt161(CMFeatureStyleOverrides* o, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		*(bool*)((int)o + 161) = bVal;
	}

	internal static unsafe void SetOverrideBoolAt162(CMFeatureStyleOverrides* o, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		*(bool*)((int)o + 162) = bVal;
	}

	internal static unsafe void SetOverrideBoolAt163(CMFeatureStyleOverrides* o, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		*(bool*)((int)o + 163) = bVal;
	}

	internal static unsafe void SetOverrideBoolAt164(CMFeatureStyleOverrides* o, [MarshalAs(UnmanagedType.U1)] bool bVal)
	{
		*(bool*)((int)o + 164) = bVal;
	}

	internal static unsafe void SetOverrideIntAt168(CMFeatureStyleOverrides* o, int nVal)
	{
		*(int*)((int)o + 168) = nVal;
	}

	internal static unsafe void SetOverrideIntAt172(CMFeatureStyleOverrides* o, int nVal)
	{
		*(int*)((int)o + 172) = nVal;
	}

	/// <summary>
	/// Exceptions keep their root at offset 4.
	/// </summary>
	internal static unsafe void DestroyException(CMException* o)
	{
		ami((CMObject*)((int)o + 4));
	}

	/// <summary>
	/// Each array object keeps a vector header at offset 8: begin pointer first, then end. The
	/// count is the byte distance shifted by 4 because each point takes 16 bytes, so 48 bytes
	/// between begin and end gives 3.
	/// </summary>
	internal static unsafe uint GetPointCount(CDPointArray* o)
	{
		return (uint)(*(int*)((int)o + 8 + 4) - *(int*)((int)o + 8) >> 4);
	}

	internal static unsafe void ResizePoints(CDPointArray* o, uint nSize)
	{
		bnn((std.dj*)((int)o + 8), nSize);
	}

	internal static unsafe void ClearPoints(CDPointArray* o)
	{
		ClearPointVector((std.dj*)((int)o + 8));
	}

	internal static unsafe void AddPoint(CDPointArray* o, WS.DPOINT* point)
	{
		bno((std.dj*)((int)o + 8), point);
	}

	/// <summary>
	/// Returns begin plus 16 bytes per index without comparing against the count, so nIndex must be
	/// below GetPointCount.
	/// </summary>
	internal static unsafe WS.DPOINT* GetPointAt(CDPointArray* o, uint nIndex)
	{
		return (WS.DPOINT*)(*(int*)((int)o + 8) + (int)(nIndex * 16));
	}

	/// <summary>
	/// Doubles take 8 bytes, hence the shift by 3: 24 bytes is 3 values.
	/// </summary>
	internal static unsafe uint GetDoubleCount(CDoubleArray* o)
	{
		return (uint)(*(int*)((int)o + 8 + 4) - *(int*)((int)o + 8) >> 3);
	}

	internal static unsafe void ResizeDoubles(CDoubleArray* o, uint nSize)
	{
		bnq((std.dk*)((int)o + 8), nSize);
	}

	internal static unsafe void ClearDoubles(CDoubleArray* o)
	{
		ClearDoubleVector((std.dk*)((int)o + 8));
	}

	internal static unsafe void AddDouble(CDoubleArray* o, double* point)
	{
		PushDouble((std.dk*)((int)o + 8), point);
	}

	internal static unsafe double* GetDoubleAt(CDoubleArray* o, uint nIndex)
	{
		// Unchecked element address, 8 bytes per index.
		return (double*)(*(int*)((int)o + 8) + (int)(nIndex * 8));
	}

	/// <summary>
	/// Colour values take 4 bytes, so the byte distance is shifted by 2.
	/// </summary>
	internal static unsafe uint GetColorCount(CColorRefArray* o)
	{
		return (uint)(*(int*)((int)o + 8 + 4) - *(int*)((int)o + 8) >> 2);
	}

	internal static unsafe void ResizeColors(CColorRefArray* o, uint nSize)
	{
		bnt((std.dl*)((int)o + 8), nSize);
	}

	internal static unsafe void ClearColors(CColorRefArray* o)
	{
		ClearColorVector((std.dl*)((int)o + 8));
	}

	internal static unsafe void AddColor(CColorRefArray* o, uint* point)
	{
		PushColor((std.dl*)((int)o + 8), point);
	}

	internal static unsafe uint* GetColorAt(CColorRefArray* o, uint nIndex)
	{
		return (uint*)(*(int*)((int)o + 8) + (int)(nIndex * 4));
	}

	/// <summary>
	/// Each CNString element is one 4-byte handle slot, so the count uses the same shift by 2.
	/// </summary>
	internal static unsafe uint GetStringCount(CNStringArray* o)
	{
		return (uint)(*(int*)((int)o + 8 + 4) - *(int*)((int)o + 8) >> 2);
	}

	internal static unsafe void ResizeStrings(CNStringArray* o, uint nSize)
	{
		bny((std.cu*)((int)o + 8), nSize);
	}

	/// <summary>
	/// Frees the handle of every element between begin and end, then moves end back to begin; the
	/// buffer and its capacity stay allocated.
	/// </summary>
	internal static unsafe void ClearStrings(CNStringArray* o)
	{
		std.cu* r = (std.cu*)((int)o + 8);
		cca((std._Container_base0*)r);
		DestroyStringRange(r, *(CNString**)r, *(CNString**)((int)r + 4));
		*(int*)((int)r + 4) = *(int*)r;
	}

	/// <summary>
	/// Adds a copy, so the caller keeps ownership of nsVal.
	/// </summary>
	internal static unsafe void AddString(CNStringArray* o, CNString* nsVal)
	{
		PushStringCopy((std.cu*)((int)o + 8), nsVal);
	}

	/// <summary>
	/// Returns the address of the slot inside the vector, not a copy of the string.
	/// </summary>
	internal static unsafe CNString* GetStringAt(CNStringArray* o, uint nIndex)
	{
		return (CNString*)(*(int*)((int)o + 8) + (int)(nIndex * 4));
	}

	/// <summary>
	/// Feature, geometry, curve, ring, line-string and field arrays all store one 4-byte entry per
	/// element, so each count shifts the byte distance by 2 and each indexed getter steps 4 bytes.
	/// </summary>
	internal static unsafe uint GetFeatureCount(CMFeatureArray* o)
	{
		return (uint)(*(int*)((int)o + 8 + 4) - *(int*)((int)o + 8) >> 2);
	}

	internal static unsafe void ResizeFeatures(CMFeatureArray* o, uint nSize)
	{
		bnz((std.dm*)((int)o + 8), nSize);
	}

	internal static unsafe void ClearFeatures(CMFeatureArray* o)
	{
		bob((std.dm*)((int)o + 8));
	}

	internal static unsafe void AddFeature(CMFeatureArray* o, bg* nsVal)
	{
		boa((std.dm*)((int)o + 8), nsVal);
	}

	internal static unsafe bg* GetFeatureAt(CMFeatureArray* o, uint nIndex)
	{
		return (bg*)(*(int*)((int)o + 8) + (int)(nIndex * 4));
	}

	internal static unsafe uint GetGeometryCount(CMFeatureGeometryArray* o)
	{
		return (uint)(*(int*)((int)o + 8 + 4) - *(int*)((int)o + 8) >> 2);
	}

	internal static unsafe void ResizeGeometries(CMFeatureGeometryArray* o, uint nSize)
	{
		boc((std.dn*)((int)o + 8), nSize);
	}

	internal static unsafe void ClearGeometries(CMFeatureGeometryArray* o)
	{
		boe((std.dn*)((int)o + 8));
	}

	internal static unsafe void AddGeometry(CMFeatureGeometryArray* o, bh* nsVal)
	{
		bod((std.dn*)((int)o + 8), nsVal);
	}

	internal static unsafe bh* GetGeometryAt(CMFeatureGeometryArray* o, uint nIndex)
	{
		return (bh*)(*(int*)((int)o + 8) + (int)(nIndex * 4));
	}

	internal static unsafe uint GetCurveCount(CMCurveArray* o)
	{
		return (uint)(*(int*)((int)o + 8 + 4) - *(int*)((int)o + 8) >> 2);
	}

	internal static unsafe void ResizeCurves(CMCurveArray* o, uint nSize)
	{
		bof((std.dp*)((int)o + 8), nSize);
	}

	internal static unsafe void ClearCurves(CMCurveArray* o)
	{
		boh((std.dp*)((int)o + 8));
	}

	internal static unsafe void AddCurve(CMCurveArray* o, bi* nsVal)
	{
		bog((std.dp*)((int)o + 8), nsVal);
	}

	internal static unsafe bi* GetCurveAt(CMCurveArray* o, uint nIndex)
	{
		return (bi*)(*(int*)((int)o + 8) + (int)(nIndex * 4));
	}

	internal static unsafe uint GetRingCount(CMRingArray* o)
	{
		return (uint)(*(int*)((int)o + 8 + 4) - *(int*)((int)o + 8) >> 2);
	}

	internal static unsafe void ResizeRings(CMRingArray* o, uint nSize)
	{
		boi((std.dq*)((int)o + 8), nSize);
	}

	internal static unsafe void ClearRings(CMRingArray* o)
	{
		bok((std.dq*)((int)o + 8));
	}

	internal static unsafe void AddRing(CMRingArray* o, bj* nsVal)
	{
		boj((std.dq*)((int)o + 8), nsVal);
	}

	internal static unsafe bj* GetRingAt(CMRingArray* o, uint nIndex)
	{
		return (bj*)(*(int*)((int)o + 8) + (int)(nIndex * 4));
	}

	internal static unsafe uint GetLineStringCount(CMLineStringArray* o)
	{
		return (uint)(*(int*)((int)o + 8 + 4) - *(int*)((int)o + 8) >> 2);
	}

	internal static unsafe void ResizeLineStrings(CMLineStringArray* o, uint nSize)
	{
		bol((std.dr*)((int)o + 8), nSize);
	}

	internal static unsafe void ClearLineStrings(CMLineStringArray* o)
	{
		bon((std.dr*)((int)o + 8));
	}

	internal static unsafe void AddLineString(CMLineStringArray* o, bk* nsVal)
	{
		bom((std.dr*)((int)o + 8), nsVal);
	}

	internal static unsafe bk* GetLineStringAt(CMLineStringArray* o, uint nIndex)
	{
		return (bk*)(*(int*)((int)o + 8) + (int)(nIndex * 4));
	}

	internal static unsafe uint GetFieldCount(CMFieldArray* o)
	{
		return (uint)(*(int*)((int)o + 8 + 4) - *(int*)((int)o + 8) >> 2);
	}

	internal static unsafe void ResizeFields(CMFieldArray* o, uint nSize)
	{
		boo((std.ds*)((int)o + 8), nSize);
	}

	internal static unsafe void ClearFields(CMFieldArray* o)
	{
		boq((std.ds*)((int)o + 8));
	}

	internal static unsafe void AddField(CMFieldArray* o, bl* nsVal)
	{
		bop((std.ds*)((int)o + 8), nsVal);
	}

	internal static unsafe bl* GetFieldAt(CMFieldArray* o, uint nIndex)
	{
		return (bl*)(*(int*)((int)o + 8) + (int)(nIndex * 4));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe MXT.IMException* AssignException(MXT.IMException* o, MXT.IMException* A_0)
	{
		return o;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe TELBEVEX.IRefCount* AssignRefCount(TELBEVEX.IRefCount* o, TELBEVEX.IRefCount* A_0)
	{
		return o;
	}

	/// <summary>
	/// These statics carry FixedAddressValueType, so each keeps one address for the life of the
	/// domain; the Reset functions further down set them back to zero.
	/// </summary>
	[FixedAddressValueType]
	internal static b.Progress.State vtablesInitState = (State)0u;

	/// <summary>
	/// DomainUnload swaps this to 1 with Interlocked.Exchange, and only the caller that sees the
	/// old value 0 runs teardown, so it happens once.
	/// </summary>
	[FixedAddressValueType]
	internal static int moduleUninitialized = 0;

	[FixedAddressValueType]
	internal static bool isDefaultDomain = default;

	[FixedAddressValueType]
	internal static b.Progress.State nativeInitState = (State)0u;

	/// <summary>
	/// DomainUnload does nothing while this is zero; ResetModuleInitialized clears it.
	/// </summary>
	[FixedAddressValueType]
	internal static int moduleInitialized = 0;

	[FixedAddressValueType]
	internal static b.Progress.State perProcessInitState = (State)0u;

	[FixedAddressValueType]
	internal static b.Progress.State perAppDomainInitState = (State)0u;

	/// <summary>
	/// Entry count of the per-domain exit list; _atexit_helper grows it when the list fills.
	/// </summary>
	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain = 0u;

	/// <summary>
	/// Begin and end of that list, held in encoded form; _initatexit_app_domain makes them equal,
	/// which means empty.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitbegin_app_domain = default(delegate*<void>*);

	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitend_app_domain = default(delegate*<void>*);

	/// <summary>
	/// Raw pointer form of the lock's GCHandle; GetLockHandle boxes it back into a GCHandle when it
	/// is non-null.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static void* lockHandle = default(void*);

	/// <summary>
	/// Number of outstanding lock references; ReleaseLockReference calls cbl when it falls to zero.
	/// </summary>
	[FixedAddressValueType]
	internal static int lockRefCount = 0;

	/// <summary>
	/// Translates the native distance unit to the mapping library's unit, one case per unit; any
	/// value not listed falls back to meters instead of failing.
	/// </summary>
	internal static MapInfo.Geometry.DistanceUnit GetDistanceUnit(MXT.eDistanceUnit unit)
	{
		MapInfo.Geometry.DistanceUnit result;
		switch (unit)
		{
			case MXT.eDistanceUnit.cmDistanceUnitCentimeters:
				result = MapInfo.Geometry.DistanceUnit.Centimeter;
				break;
			case MXT.eDistanceUnit.cmDistanceUnitChains:
				result = MapInfo.Geometry.DistanceUnit.Chain;
				break;
			case MXT.eDistanceUnit.cmDistanceUnitDecimalDegree:
				result = MapInfo.Geometry.DistanceUnit.Degree;
				break;
			case MXT.eDistanceUnit.cmDistanceUnitFeet:
				result = MapInfo.Geometry.DistanceUnit.Foot;
				break;
			case MXT.eDistanceUnit.cmDistanceUnitInches:
				result = MapInfo.Geometry.DistanceUnit.Inch;
				break;
			case MXT.eDistanceUnit.cmDistanceUnitKilometers:
				result = MapInfo.Geometry.DistanceUnit.Kilometer;
				break;
			case MXT.eDistanceUnit.cmDistanceUnitLinks:
				result = MapInfo.Geometry.DistanceUnit.Link;
				break;
			case MXT.eDistanceUnit.cmDistanceUnitMeters:
				result = MapInfo.Geometry.DistanceUnit.Meter;
				break;
			case MXT.eDistanceUnit.cmDistanceUnitMiles:
				result = MapInfo.Geometry.DistanceUnit.Mile;
				break;
			case MXT.eDistanceUnit.cmDistanceUnitMillimeters:
				result = MapInfo.Geometry.DistanceUnit.Millimeter;
				break;
			case MXT.eDistanceUnit.cmDistanceUnitNauticalMiles:
				result = MapInfo.Geometry.DistanceUnit.NauticalMile;
				break;
			case MXT.eDistanceUnit.cmDistanceUnitRods:
				result = MapInfo.Geometry.DistanceUnit.Rod;
				break;
			case MXT.eDistanceUnit.cmDistanceUnitUS_Foot:
				result = MapInfo.Geometry.DistanceUnit.SurveyFoot;
				break;
			case MXT.eDistanceUnit.cmDistanceUnitYard:
				result = MapInfo.Geometry.DistanceUnit.Yard;
				break;
			default:
				result = MapInfo.Geometry.DistanceUnit.Meter;
				break;
		}
		return result;
	}

	/// <summary>
	/// Reverse of GetDistanceUnit over the same fourteen units, so those round-trip; any other
	/// library unit comes back as meters.
	/// </summary>
	internal static MXT.eDistanceUnit GetmxtDistanceUnit(MapInfo.Geometry.DistanceUnit unit)
	{
		MXT.eDistanceUnit result;
		switch (unit)
		{
			case MapInfo.Geometry.DistanceUnit.Mile:
				result = MXT.eDistanceUnit.cmDistanceUnitMiles;
				break;
			case MapInfo.Geometry.DistanceUnit.Kilometer:
				result = MXT.eDistanceUnit.cmDistanceUnitKilometers;
				break;
			case MapInfo.Geometry.DistanceUnit.Inch:
				result = MXT.eDistanceUnit.cmDistanceUnitInches;
				break;
			case MapInfo.Geometry.DistanceUnit.Foot:
				result = MXT.eDistanceUnit.cmDistanceUnitFeet;
				break;
			case MapInfo.Geometry.DistanceUnit.Yard:
				result = MXT.eDistanceUnit.cmDistanceUnitYard;
				break;
			case MapInfo.Geometry.DistanceUnit.Millimeter:
				result = MXT.eDistanceUnit.cmDistanceUnitMillimeters;
				break;
			case MapInfo.Geometry.DistanceUnit.Centimeter:
				result = MXT.eDistanceUnit.cmDistanceUnitCentimeters;
				break;
			case MapInfo.Geometry.DistanceUnit.Meter:
				result = MXT.eDistanceUnit.cmDistanceUnitMeters;
				break;
			case MapInfo.Geometry.DistanceUnit.SurveyFoot:
				result = MXT.eDistanceUnit.cmDistanceUnitUS_Foot;
				break;
			case MapInfo.Geometry.DistanceUnit.NauticalMile:
				result = MXT.eDistanceUnit.cmDistanceUnitNauticalMiles;
				break;
			case MapInfo.Geometry.DistanceUnit.Degree:
				result = MXT.eDistanceUnit.cmDistanceUnitDecimalDegree;
				break;
			case MapInfo.Geometry.DistanceUnit.Link:
				result = MXT.eDistanceUnit.cmDistanceUnitLinks;
				break;
			case MapInfo.Geometry.DistanceUnit.Chain:
				result = MXT.eDistanceUnit.cmDistanceUnitChains;
				break;
			case MapInfo.Geometry.DistanceUnit.Rod:
				result = MXT.eDistanceUnit.cmDistanceUnitRods;
				break;
			default:
				result = MXT.eDistanceUnit.cmDistanceUnitMeters;
				break;
		}
		return result;
	}

	/// <summary>
	/// Passes the numeric value through when it lies in 0 to 16, relying on both enumerations
	/// numbering those types alike; anything outside maps to value 0. For example 5 stays 5, while
	/// 17 or -1 become 0.
	/// </summary>
	internal static MXT.eDataType GetmxtDataType(MapInfo.Data.MIDbType dbType)
	{
		const int lastMappedType = 16;
		MXT.eDataType result;
		int value = (int)dbType;
		if (value >= 0 && value <= lastMappedType)
		{
			result = (MXT.eDataType)value;
		}
		else
		{
			result = (MXT.eDataType)0;
		}
		return result;
	}

	/// <summary>
	/// A columns wrapper keeps its root at offset 4. The target is cast to Columns, so a target of
	/// another type throws InvalidCastException, and a null target throws NullReferenceException
	/// when Count is read.
	/// </summary>
	internal static unsafe int GetColumnCount(CMColumns* o)
	{
		return ((MapInfo.Data.Columns)GetRootTarget((q*)((int)o + 4))).Count;
	}

	/// <summary>
	/// Boolean properties are returned to native callers as 1 or 0.
	/// </summary>
	internal static unsafe int IsColumnsReadOnly(CMColumns* o)
	{
		return ((MapInfo.Data.Columns)GetRootTarget((q*)((int)o + 4))).IsReadOnly ? 1 : 0;
	}

	internal static unsafe int IsColumnsSynchronized(CMColumns* o)
	{
		return ((MapInfo.Data.Columns)GetRootTarget((q*)((int)o + 4))).IsSynchronized ? 1 : 0;
	}

	/// <summary>
	/// Same read as GetColumnCount, but any exception, for example from an empty root, yields 0
	/// instead of propagating.
	/// </summary>
	internal static unsafe int GetColumnCountSafe(CMColumns* o)
	{
		try
		{
			return ((MapInfo.Data.Columns)GetRootTarget((q*)((int)o + 4))).Count;
		}
		catch (System.Exception)
		{
		}
		return 0;
	}

	/// <summary>
	/// Identity mapping for values 0 to 14; anything else becomes value 1, not 0 as in
	/// GetmxtDataType.
	/// </summary>
	internal static MXT.eGeometryType GetmxtGeometryType(MapInfo.Geometry.GeometryType gType)
	{
		const int lastMappedType = 14;
		MXT.eGeometryType result;
		int value = (int)gType;
		if (value >= 0 && value <= lastMappedType)
		{
			result = (MXT.eGeometryType)value;
		}
		else
		{
			result = (MXT.eGeometryType)1;
		}
		return result;
	}

	/// <summary>
	/// Roots the object NewLineWidth builds in a new normal handle at offset 0; DestroyLineWidth
	/// later passes that same slot to ami.
	/// </summary>
	internal static unsafe CMLineWidth* ConstructLineWidth(CMLineWidth* o, double dLineWidth)
	{
		System.IntPtr handle = (System.IntPtr)GCHandle.Alloc(NewLineWidth(dLineWidth));
		*(void**)o = handle.ToPointer();
		return o;
	}

	internal static unsafe void DestroyLineWidth(CMLineWidth* o)
	{
		ami((CMObject*)o);
	}

	/// <summary>
	/// Forwards the native string unchanged.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsFileOpenAsTable(CNString* nsTabFileName)
	{
		return IsFileOpenAsTableInternal(nsTabFileName);
	}

	internal static unsafe void CloseFileTable(CNString* nsTabFileName)
	{
		CloseFileTableInternal(nsTabFileName);
	}

	internal static unsafe void DestroyGroupLayer(CMGroupLayer* o)
	{
		ami((CMObject*)o);
	}

	internal static unsafe void DestroyFeatureLayer(CMFeatureLayer* o)
	{
		ami((CMObject*)o);
	}

	/// <summary>
	/// Converts a display position to latitude and longitude. The viewer's root sits 16 bytes
	/// before the CMMap pointer. Coordinates are first multiplied by the size of one display unit
	/// in meters, then transformed from the display system to EPSG:4326, and the result's y is
	/// written as latitude and x as longitude. Any exception returns false and leaves the outputs
	/// as they were.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DisplayToLatLong(CMMap* o, double x, double y, double* dLatitude, double* dLongitude)
	{
		try
		{
			MapInfo.Geometry.CoordSys coordSys = MapInfo.Engine.Session.Current.CoordSysFactory.CreateCoordSys("EPSG:4326");
			MapInfo.Geometry.CoordSys displayCoordSys = ((MapInfo.Mapping.FeatureViewer)GetRootTarget((q*)((int)o - 16))).GetDisplayCoordSys();
			double num = 1.0;
			MapInfo.Geometry.DistanceUnit units = displayCoordSys.Units;
			if (units != MapInfo.Geometry.DistanceUnit.Meter)
			{
				// Example: with kilometer display units the factor is 1000, so x = 2.5 becomes
				// 2500 before the transform; with meters the factor stays 1 and no conversion is
				// called.
				num = MapInfo.Geometry.CoordSys.ConvertDistanceUnits(units, 1.0, MapInfo.Geometry.DistanceUnit.Meter);
			}
			MapInfo.Geometry.DPoint fromLocation = new MapInfo.Geometry.DPoint(num * x, num * y);
			MapInfo.Geometry.DPoint dPoint = new MapInfo.Geometry.CoordinateTransform(displayCoordSys, coordSys).CoordSys1ToCoordSys2(fromLocation);
			*dLatitude = dPoint.y;
			*dLongitude = dPoint.x;
			return true;
		}
		catch (System.Exception)
		{
		}
		return false;
	}

	/// <summary>
	/// Reads the first word of o as an interface pointer and, when it is empty, raises an error
	/// whose HRESULT differs from the one the allocation paths use; the other Get...Ptr accessors
	/// below repeat this check for their own interface types.
	/// </summary>
	internal static unsafe IMCurveArray* GetCurveArrayPtr(bp* o)
	{
		IMCurveArray* ptr = (IMCurveArray*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IMRingArray* GetRingArrayPtr(bq* o)
	{
		IMRingArray* ptr = (IMRingArray*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IMTextStyle* GetTextStylePtr(bz* o)
	{
		IMTextStyle* ptr = (IMTextStyle*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	/// <summary>
	/// Third root constructor: the handle it allocates already targets t.
	/// </summary>
	internal static unsafe q* CreateRoot(q* o, object t)
	{
		System.IntPtr handle = (System.IntPtr)GCHandle.Alloc(t);
		*(void**)o = handle.ToPointer();
		return o;
	}

	internal static unsafe IDoubleArray* GetDoubleArrayPtr(bd* o)
	{
		IDoubleArray* ptr = (IDoubleArray*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe INStringArray* GetStringArrayPtr(be* o)
	{
		INStringArray* ptr = (INStringArray*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IColorRefArray* GetColorArrayPtr(bf* o)
	{
		IColorRefArray* ptr = (IColorRefArray*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	/// <summary>
	/// Clears by moving end back to begin without freeing storage; points hold nothing that needs
	/// releasing.
	/// </summary>
	internal static unsafe void ClearPointVector(std.dj* o)
	{
		cca((std._Container_base0*)o);
		*(int*)((int)o + 4) = *(int*)o;
	}

	/// <summary>
	/// Appends a copy of *_Val, growing through brx when end has reached capacity. The inside check
	/// lets _Val point at an element of this same vector: its source is derived again from begin
	/// after growth, so the copy still reads the right value. Example: begin 0x1000 and _Val 0x1008
	/// give index 1, and if begin becomes 0x2000 the source is 0x2008.
	/// </summary>
	internal static unsafe void PushDouble(std.dk* o, double* _Val)
	{
		uint end = (uint)(*(int*)((int)o + 4));
		// True when begin <= _Val < end, compared as unsigned addresses; any other pointer is read
		// directly.
		bool insideVector = !((uint)_Val >= end) && !((uint)(*(int*)o) > (uint)_Val);
		// The index is taken from the begin pointer before a possible reallocation.
		nint index = ((nint)_Val - *(int*)((int)o - 0 + 0)) >> 3;
		// Capacity is the third word of the header; end equal to it means there is no free slot.
		if ((int)end == *(int*)((int)o + 8))
		{
			brx(o, 1u);
		}
		if (insideVector)
		{
			double* source = (double*)(index * 8 + *(int*)o);
			double* target = (double*)(*(int*)((int)o + 4));
			bool constructed = false;
			try
			{
				if (target != null)
				{
					*target = *source;
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					delete((void*)target, (void*)target);
				}
			}
		}
		else
		{
			// A value outside the vector is not in the buffer being grown, so it is read in place.
			double* target = (double*)(*(int*)((int)o + 4));
			if (target != null)
			{
				*target = *_Val;
			}
		}
		*(int*)((int)o + 4) = *(int*)((int)o + 4) + 8;
	}

	internal static unsafe void ClearDoubleVector(std.dk* o)
	{
		cca((std._Container_base0*)o);
		*(int*)((int)o + 4) = *(int*)o;
	}

	/// <summary>
	/// Same append scheme for 4-byte colour values, but the index is only computed in the branch
	/// that needs it, and growth goes through brz. Both branches grow before writing, so end has
	/// room when the value is stored.
	/// </summary>
	internal static unsafe void PushColor(std.dl* o, uint* _Val)
	{
		uint end = (uint)(*(int*)((int)o + 4));
		bool insideVector = !((uint)_Val >= end) && !((uint)(*(int*)o) > (uint)_Val);
		if (insideVector)
		{
			// Index in elements, shifted by 2 for 4-byte entries, taken before brz runs.
			nint index = ((nint)_Val - *(int*)o) >> 2;
			if ((int)end == *(int*)((int)o + 8))
			{
				brz(o, 1u);
			}
			uint* source = (uint*)(index * 4 + *(int*)o);
			uint* target = (uint*)(*(int*)((int)o + 4));
			bool constructed = false;
			try
			{
				if (target != null)
				{
					*(int*)target = *(int*)source;
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					delete((void*)target, (void*)target);
				}
			}
		}
		else
		{
			if ((int)end == *(int*)((int)o + 8))
			{
				brz(o, 1u);
			}
			uint* target = (uint*)(*(int*)((int)o + 4));
			if (target != null)
			{
				*(int*)target = *(int*)_Val;
			}
		}
		*(int*)((int)o + 4) = *(int*)((int)o + 4) + 4;
	}

	internal static unsafe void ClearColorVector(std.dl* o)
	{
		cca((std._Container_base0*)o);
		*(int*)((int)o + 4) = *(int*)o;
	}

	/// <summary>
	/// Appends by moving the handle instead of copying it: the slot at end receives the handle word
	/// and the source slot is zeroed, so only the vector owns the string afterwards. When _Val is
	/// an element of this vector, that element is left with a zero handle.
	/// </summary>
	internal static unsafe void PushStringMove(std.cu* o, CNString* _Val)
	{
		uint end = (uint)(*(int*)((int)o + 4));
		bool insideVector = !((uint)_Val >= end) && !((uint)(*(int*)o) > (uint)_Val);
		if (insideVector)
		{
			nint index = ((nint)_Val - *(int*)o) >> 2;
			if ((int)end == *(int*)((int)o + 8))
			{
				bsc(o, 1u);
			}
			CNString* source = (CNString*)(index * 4 + *(int*)o);
			CNString* target = (CNString*)(*(int*)((int)o + 4));
			bool constructed = false;
			try
			{
				if (target != null)
				{
					*(int*)target = *(int*)source;
					*(int*)source = 0;
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					delete((void*)target, (void*)target);
				}
			}
		}
		else
		{
			if ((int)end == *(int*)((int)o + 8))
			{
				bsc(o, 1u);
			}
			CNString* target = (CNString*)(*(int*)((int)o + 4));
			bool constructed = false;
			try
			{
				if (target != null)
				{
					*(int*)target = *(int*)_Val;
					*(int*)_Val = 0;
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					delete((void*)target, (void*)target);
				}
			}
		}
		*(int*)((int)o + 4) = *(int*)((int)o + 4) + 4;
	}

	internal static unsafe void DestroyStringVector(std.cu* o)
	{
		TidyStringVector(o);
	}

	/// <summary>
	/// Appends by duplicating the handle with NStrCopy, so the caller's string and the new element
	/// own separate handles. Growth goes through bsc, as in PushStringMove, and the element index
	/// is used to find a source that lies inside the vector again after growth.
	/// </summary>
	internal static unsafe void PushStringCopy(std.cu* o, CNString* _Val)
	{
		uint end = (uint)(*(int*)((int)o + 4));
		bool insideVector = !((uint)_Val >= end) && !((uint)(*(int*)o) > (uint)_Val);
		if (insideVector)
		{
			nint index = ((nint)_Val - *(int*)o) >> 2;
			if ((int)end == *(int*)((int)o + 8))
			{
				bsc(o, 1u);
			}
			CNString* source = (CNString*)(index * 4 + *(int*)o);
			CNString* target = (CNString*)(*(int*)((int)o + 4));
			bool constructed = false;
			try
			{
				if (target != null)
				{
					NSTR__* copy = NStrCopy(*(NSTR__**)source);
					*(NSTR__**)target = copy;
					// The copy is stored at end before the null check; end is advanced only after
					// the try blocks, so a failed copy is not counted as an element.
					if (copy == null)
					{
						_com_issue_error(-2147024882);
					}
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					delete((void*)target, (void*)target);
				}
			}
		}
		else
		{
			if ((int)end == *(int*)((int)o + 8))
			{
				bsc(o, 1u);
			}
			CNString* target = (CNString*)(*(int*)((int)o + 4));
			bool constructed = false;
			try
			{
				if (target != null)
				{
					NSTR__* copy = NStrCopy(*(NSTR__**)_Val);
					*(NSTR__**)target = copy;
					if (copy == null)
					{
						_com_issue_error(-2147024882);
					}
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					delete((void*)target, (void*)target);
				}
			}
		}
		*(int*)((int)o + 4) = *(int*)((int)o + 4) + 4;
	}

	/// <summary>
	/// Same empty-slot check as GetCurveArrayPtr, for point arrays.
	/// </summary>
	internal static unsafe IDPointArray* GetPointArrayPtr(bm* o)
	{
		IDPointArray* ptr = (IDPointArray*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IMFeatureGeometryArray* GetGeometryArrayPtr(bo* o)
	{
		IMFeatureGeometryArray* ptr = (IMFeatureGeometryArray*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IMLineStringArray* GetLineStringArrayPtr(br* o)
	{
		IMLineStringArray* ptr = (IMLineStringArray*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IMFieldArray* GetFieldArrayPtr(bs* o)
	{
		IMFieldArray* ptr = (IMFieldArray*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IMGraphics* GetGraphicsPtr(bt* o)
	{
		IMGraphics* ptr = (IMGraphics*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IMVisibleRange* GetVisibleRangePtr(bv* o)
	{
		IMVisibleRange* ptr = (IMVisibleRange*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IMStyle* GetStylePtr(bw* o)
	{
		IMStyle* ptr = (IMStyle*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IMField* GetFieldPtr(bl* o)
	{
		IMField* ptr = (IMField*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IMFeatureGeometry* GetFeatureGeometryPtr(bh* o)
	{
		IMFeatureGeometry* ptr = (IMFeatureGeometry*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IMSimpleLineStyle* GetSimpleLineStylePtr(ca* o)
	{
		IMSimpleLineStyle* ptr = (IMSimpleLineStyle*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IMCompositeStyle* GetCompositeStylePtr(cb* o)
	{
		IMCompositeStyle* ptr = (IMCompositeStyle*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IMAreaStyle* GetAreaStylePtr(cc* o)
	{
		IMAreaStyle* ptr = (IMAreaStyle*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IMBasePointStyle* GetBasePointStylePtr(cd* o)
	{
		IMBasePointStyle* ptr = (IMBasePointStyle*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IMFeature* GetFeaturePtr(bg* o)
	{
		IMFeature* ptr = (IMFeature*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IMColumns* GetColumnsPtr(ci* o)
	{
		IMColumns* ptr = (IMColumns*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IMCoordSys* GetCoordSysPtr(cj* o)
	{
		IMCoordSys* ptr = (IMCoordSys*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IMLineString* GetLineStringPtr(bk* o)
	{
		IMLineString* ptr = (IMLineString*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IMRing* GetRingPtr(bj* o)
	{
		IMRing* ptr = (IMRing*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IMTable* GetTablePtr(co* o)
	{
		IMTable* ptr = (IMTable*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IMFeatureLayer* GetFeatureLayerPtr(cq* o)
	{
		IMFeatureLayer* ptr = (IMFeatureLayer*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IMFeatureStyleOverrides* GetStyleOverridesPtr(cv* o)
	{
		IMFeatureStyleOverrides* ptr = (IMFeatureStyleOverrides*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IMClassRenderTheme* GetClassThemePtr(cw* o)
	{
		IMClassRenderTheme* ptr = (IMClassRenderTheme*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IMValueRenderTheme* GetValueThemePtr(cx* o)
	{
		IMValueRenderTheme* ptr = (IMValueRenderTheme*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	/// <summary>
	/// Copies the tree object's first word into the iterator r.
	/// </summary>
	internal static unsafe std.dw* GetTreeHead(std.dv* o, std.dw* r)
	{
		*(int*)r = *(int*)o;
		return r;
	}

	internal static unsafe IMLabelLayerData* GetLabelLayerDataPtr(cz* o)
	{
		IMLabelLayerData* ptr = (IMLabelLayerData*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IMIMapLayer* GetMapLayerPtr(da* o)
	{
		IMIMapLayer* ptr = (IMIMapLayer*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	internal static unsafe IMMap* GetMapPtr(db* o)
	{
		IMMap* ptr = (IMMap*)(*(int*)o);
		if (ptr == null)
		{
			_com_issue_error(-2147467261);
		}
		return ptr;
	}

	/// <summary>
	/// Releases the buffer whose address is the object's first word.
	/// </summary>
	internal static unsafe void FreeNodeBuffer(std.dx* o)
	{
		delete((void*)(*(int*)o));
	}

	internal static unsafe void FreeNodeBuffer(std.dy* o)
	{
		delete((void*)(*(int*)o));
	}

	/// <summary>
	/// Drops _Count points from the back by moving end 16 bytes per point; points hold no handles,
	/// so nothing is released, and _Count must not exceed the current count.
	/// </summary>
	internal static unsafe void PopPoints(std.dj* o, uint _Count)
	{
		*(int*)((int)o + 4) = *(int*)((int)o + 4) - (int)(_Count * 16);
	}

	/// <summary>
	/// Releases the buffer and zeroes begin, end and capacity. The begin test makes a second call,
	/// or a call on a vector that never allocated, do nothing.
	/// </summary>
	internal static unsafe void TidyPointVector(std.dj* o)
	{
		if (*(int*)o != 0)
		{
			cca((std._Container_base0*)o);
			delete((void*)(*(int*)o));
			*(int*)o = 0;
			*(int*)((int)o + 4) = 0;
			*(int*)((int)o + 8) = 0;
		}
	}

	internal static unsafe void TidyDoubleVector(std.dk* o)
	{
		if (*(int*)o != 0)
		{
			cca((std._Container_base0*)o);
			delete((void*)(*(int*)o));
			*(int*)o = 0;
			*(int*)((int)o + 4) = 0;
			*(int*)((int)o + 8) = 0;
		}
	}

	internal static unsafe void TidyColorVector(std.dl* o)
	{
		if (*(int*)o != 0)
		{
			cca((std._Container_base0*)o);
			delete((void*)(*(int*)o));
			*(int*)o = 0;
			*(int*)((int)o + 4) = 0;
			*(int*)((int)o + 8) = 0;
		}
	}

	/// <summary>
	/// Frees the handle in each 4-byte slot from _First up to but not including _Last; an empty
	/// range frees nothing, and the vector argument o is not read.
	/// </summary>
	internal static unsafe void DestroyStringRange(std.cu* o, CNString* _First, CNString* _Last)
	{
		CNString* ptr = _First;
		if ((nint)_First != (nint)_Last)
		{
			do
			{
				NStrFree(*(NSTR__**)ptr);
				ptr = (CNString*)((nint)ptr + 4);
			}
			while ((nint)ptr != (nint)_Last);
		}
	}

	/// <summary>
	/// Full teardown of a string vector: the element handles are freed before the buffer, since
	/// they live in that buffer.
	/// </summary>
	internal static unsafe void TidyStringVector(std.cu* o)
	{
		if (*(int*)o != 0)
		{
			cca((std._Container_base0*)o);
			DestroyStringRange(o, *(CNString**)o, *(CNString**)((int)o + 4));
			delete((void*)(*(int*)o));
			*(int*)o = 0;
			*(int*)((int)o + 4) = 0;
			*(int*)((int)o + 8) = 0;
		}
	}

	/// <summary>
	/// Zeroes the head and size words, then stores the head node that bub returns for this tree.
	/// </summary>
	internal static unsafe std.du* ConstructStringTree(std.du* o, std.em* _Parg, std.ee* _Al)
	{
		*(int*)o = 0;
		*(int*)((int)o + 4) = 0;
		*(std.en**)o = bub((std.eo*)o);
		return o;
	}

	internal static unsafe std.dv* ConstructValueTree(std.dv* o, std.em* _Parg, std.er* _Al)
	{
		*(int*)o = 0;
		*(int*)((int)o + 4) = 0;
		*(std.es**)o = bud((std.et*)o);
		return o;
	}

	/// <summary>
	/// Iterators compare equal when they hold the same node address.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IteratorsEqual(std.az* o, std.az* _Right)
	{
		return *(int*)o == *(int*)_Right;
	}

	internal static unsafe void FreeStringNode(std.eo* o, std.en* _Pnode)
	{
		delete((void*)_Pnode);
	}

	internal static unsafe std.eq* ConstructStringIterator(std.eq* o, std.en* _Pnode, std.ep* _Plist)
	{
		*(int*)o = (int)_Pnode;
		return o;
	}

	internal static unsafe void FreeValueNode(std.et* o, std.es* _Pnode)
	{
		delete((void*)_Pnode);
	}

	internal static unsafe std.ew* ConstructValueIterator(std.ew* o, std.es* _Pnode, std.eu* _Plist)
	{
		*(int*)o = (int)_Pnode;
		return o;
	}

	/// <summary>
	/// Frees every node of a subtree along with the string at offset 16 of each node. A non-zero
	/// byte at offset 13 marks the node that ends each path. The child at offset 8 goes through
	/// recursion and the child at offset 0 through the loop, so recursion depth follows only one
	/// side; the link at offset 0 is read before the node is deleted, because it cannot be read
	/// afterwards.
	/// </summary>
	internal static unsafe void EraseStringTree(std.du* o, std.en* _Rootnode)
	{
		std.en* ptr = _Rootnode;
		if (*(sbyte*)((int)_Rootnode + 13) == 0)
		{
			do
			{
				EraseStringTree(o, *(std.en**)((int)ptr + 8));
				ptr = *(std.en**)ptr;
				NStrFree(*(NSTR__**)((int)_Rootnode + 16));
				delete((void*)_Rootnode);
				_Rootnode = ptr;
			}
			while (*(sbyte*)((int)ptr + 13) == 0);
		}
	}

	/// <summary>
	/// Same walk for the value tree; each node's value starts with a string slot at offset 16,
	/// which is freed before the node.
	/// </summary>
	internal static unsafe void EraseValueTree(std.dv* o, std.es* _Rootnode)
	{
		std.es* ptr = _Rootnode;
		if (*(sbyte*)((int)_Rootnode + 13) == 0)
		{
			do
			{
				EraseValueTree(o, *(std.es**)((int)ptr + 8));
				ptr = *(std.es**)ptr;
				std.ev* ptr2 = (std.ev*)((int)_Rootnode + 16);
				NStrFree(*(NSTR__**)ptr2);
				delete((void*)_Rootnode);
				_Rootnode = ptr;
			}
			while (*(sbyte*)((int)ptr + 13) == 0);
		}
	}

	/// <summary>
	/// Allocates room for _Count string nodes of 20 bytes; a count of zero returns null without
	/// allocating. 214748364 is the largest count whose size fits in 32 bits, since 214748364 * 20
	/// = 4294967280 and one more would wrap. Too many nodes or a failed allocation calls cby and
	/// returns null.
	/// </summary>
	internal static unsafe std.en* AllocateStringNodes(uint _Count, std.en* __unnamed001)
	{
		void* result = null;
		if (_Count != 0u)
		{
			if (_Count > 214748364u || (result = @new(_Count * 20)) == null)
			{
				cby();
				return null;
			}
		}
		return (std.en*)(result);
	}

	/// <summary>
	/// Same for 24-byte value nodes: 178956970 * 24 = 4294967280 is the largest size below 2^32.
	/// </summary>
	internal static unsafe std.es* AllocateValueNodes(uint _Count, std.es* __unnamed001)
	{
		void* result = null;
		if (_Count != 0u)
		{
			if (_Count > 178956970u || (result = @new(_Count * 24)) == null)
			{
				cby();
				return null;
			}
		}
		return (std.es*)(result);
	}

	/// <summary>
	/// Releases one value node's string at offset 16 and then the node.
	/// </summary>
	internal static unsafe void DestroyValueNode(std.dv* o, std.es* _Newnode)
	{
		std.ev* ptr = (std.ev*)((int)_Newnode + 16);
		NStrFree(*(NSTR__**)ptr);
		delete((void*)_Newnode);
	}

	/// <summary>
	/// Copies the range and returns the destination one past the last copied element. The byte
	/// count is the element count times 8, so three doubles give 24 bytes and a result of _Dest
	/// plus 24. memmove allows the ranges to overlap, and the trailing parameters only select this
	/// overload.
	/// </summary>
	internal static unsafe double* CopyDoubles(double* _First, double* _Last, double* _Dest, std.ec* __unnamed003, double* __unnamed004, std._Scalar_ptr_iterator_tag __unnamed005)
	{
		uint byteCount = (uint)((int)(((nint)_Last - (nint)_First >> 3) * 8));
		return (double*)((nint)memmove((void*)_Dest, (void*)_First, byteCount) + (int)byteCount);
	}

	/// <summary>
	/// Same as CopyDoubles for 4-byte values: 3 elements copy 12 bytes.
	/// </summary>
	internal static unsafe uint* CopyColors(uint* _First, uint* _Last, uint* _Dest, std.ed* __unnamed003, uint* __unnamed004, std._Scalar_ptr_iterator_tag __unnamed005)
	{
		uint byteCount = (uint)((int)(((nint)_Last - (nint)_First >> 2) * 4));
		return (uint*)((nint)memmove((void*)_Dest, (void*)_First, byteCount) + (int)byteCount);
	}

	internal static unsafe void delete(void* A_0, void* A_1)
	{
	}

	/// <summary>
	/// Formats in two passes: the first call measures, the buffer is locked at that many
	/// characters, and the second call writes with room for one more unit, the terminator. For
	/// output "x=5", num is 3 and the write limit is 4.
	/// </summary>
	internal static unsafe void FormatStringV(CNString* o, char* pszFormat, sbyte* argList)
	{
		char* ptr;
		int num = _vscwprintf(pszFormat, argList);
		ptr = NStrLock((NSTR__**)o, num);
		if (ptr == null)
		{
			_com_issue_error(-2147024882);
		}
		_vsnwprintf(ptr, (uint)(num + 1), pszFormat, argList);
		// The slot is read again because NStrLock received its address.
		NStrUnlock(((NSTR__*)(*(int*)o)));
	}

	/// <summary>
	/// True when the handle reports zero characters.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsStringEmpty(CNString* o)
	{
		return NStrGetLength(((NSTR__*)(*(int*)o))) == 0;
	}

	/// <summary>
	/// The handle value is read directly as the address of its character data and compared
	/// case-insensitively with psz.
	/// </summary>
	internal static unsafe int CompareStringNoCase(CNString* o, char* psz)
	{
		return _wcsicmp(((char*)(*(int*)o)), psz);
	}

	/// <summary>
	/// Returns the first position at or after nStart where pszSubString matches case-insensitively,
	/// or -1. Example: "Hello" with "LL" from 0 gives lastStart 5 - 2 + 1 = 4, tests positions 0 to
	/// 3 and returns 2. A start at or past the length returns -1; an empty substring matches at
	/// nStart itself.
	/// </summary>
	internal static unsafe int FindStringNoCase(CNString* o, char* pszSubString, int nStart)
	{
		int found = -1;
		int length = NStrGetLength(((NSTR__*)(*(int*)o)));
		if (nStart < length)
		{
			char* text = (char*)(*(int*)o);
			char* end = pszSubString;
			if (*(short*)pszSubString != 0)
			{
				do
				{
					end = (char*)((nint)end + 2);
				}
				while (*(short*)end != 0);
			}
			int subLength = (int)(((nint)end - (nint)pszSubString) >> 1);
			// One past the last start where the substring still fits; when the substring is longer
			// than the rest of the text, no position is tested.
			int lastStart = length - subLength + 1;
			int position = nStart;
			if (nStart < lastStart)
			{
				char* current = (char*)(nStart * 2 + (nint)text);
				do
				{
					if (_wcsnicmp(current, pszSubString, (uint)subLength) == 0)
					{
						found = position;
						break;
					}
					position++;
					current = (char*)((nint)current + 2);
				}
				while (position < lastStart);
			}
		}
		return found;
	}

	/// <summary>
	/// Assigns by freeing the current handle and storing a copy of src; the address check stops
	/// self-assignment from freeing the source first.
	/// </summary>
	internal static unsafe CNString* AssignString(CNString* o, CNString* src)
	{
		if ((nint)src != (nint)o)
		{
			NStrFree(*(NSTR__**)o);
			NSTR__* ptr = NStrCopy(*(NSTR__**)src);
			*(int*)o = (int)ptr;
			if (ptr == null)
			{
				_com_issue_error(-2147024882);
			}
		}
		return o;
	}

	/// <summary>
	/// Copy constructor: the new slot gets its own handle copied from src, stored before the null
	/// check.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal static unsafe CNString* ConstructString(CNString* o, CNString* src)
	{
		NSTR__* ptr = NStrCopy(*(NSTR__**)src);
		*(int*)o = (int)ptr;
		if (ptr == null)
		{
			_com_issue_error(-2147024882);
		}
		return o;
	}

	/// <summary>
	/// Returns true when __native_dllmain_reason holds uint.MaxValue; for any other value, only
	/// when it is neither 0 nor 1.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsSafeToLoadModule()
	{
		int num;
		if (__native_dllmain_reason == uint.MaxValue)
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		if ((sbyte)num == 0)
		{
			return true;
		}
		int num2;
		if ((uint)__native_dllmain_reason != 1u && (uint)__native_dllmain_reason != 0u)
		{
			num2 = 1;
		}
		else
		{
			num2 = 0;
		}
		return (sbyte)num2 != 0;
	}

	/// <summary>
	/// Both exceptions are kept: the one that stopped loading and the one raised while cleaning up
	/// after it.
	/// </summary>
	internal static void ThrowNestedModuleLoadException(System.Exception innerException, System.Exception nestedException)
	{
		throw new b.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void ThrowModuleLoadException(string errorMessage)
	{
		throw new b.ModuleLoadException(errorMessage);
	}

	internal static void ThrowModuleLoadException(string errorMessage, System.Exception innerException)
	{
		throw new b.ModuleLoadException(errorMessage, innerException);
	}

	/// <summary>
	/// Adds the handler to ModuleUninitializer; InitializeUninitializer registers DomainUnload this
	/// way.
	/// </summary>
	internal static void RegisterModuleUninitializer(System.EventHandler handler)
	{
		b.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	/// <summary>
	/// Builds a Guid from the native 16-byte layout: a 4-byte first field, two 2-byte fields, then
	/// eight single bytes at offsets 8 to 15.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe System.Guid ToGuid(_GUID* guid)
	{
		Guid result = new Guid((uint)((*(int*)guid)), *(ushort*)((int)guid + 4), *(ushort*)((int)guid + 6), *(byte*)((int)guid + 8), *(byte*)((int)guid + 9),
			*(byte*)((int)guid + 10), *(byte*)((int)guid + 11), *(byte*)((int)guid + 12), *(byte*)((int)guid + 13), *(byte*)((int)guid + 14), *(byte*)((int)guid + 15));
		return result;
	}

	[SecuritySafeCritical]
	internal static unsafe int KeepAliveCallback(void* cookie)
	{
		GC.KeepAlive(0x7fffffff);
		return 0;
	}

	/// <summary>
	/// True when cac holds and aku is clear, or when cad holds, akw is clear and the native startup
	/// state is zero.
	/// </summary>
	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool NeedsInitialization()
	{
		int result;
		if ((cac() && !aku) || (cad() && !akw && (uint)__native_startup_state == 0u))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return (sbyte)result != 0;
	}

	/// <summary>
	/// Reports akv unchanged.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool NeedsUninitialization()
	{
		return akv;
	}

	/// <summary>
	/// Each reset function returns one lifetime field to zero or false.
	/// </summary>
	internal static void ResetModuleInitialized()
	{
		moduleInitialized = 0;
	}

	internal static void ResetModuleUninitialized()
	{
		moduleUninitialized = 0;
	}

	internal static void ResetIsDefaultDomain()
	{
		isDefaultDomain = false;
	}

	internal static void ResetPerProcessInitState()
	{
		perProcessInitState = (State)(0u);
	}

	internal static void ResetNativeInitState()
	{
		nativeInitState = (State)(0u);
	}

	internal static void ResetPerAppDomainInitState()
	{
		perAppDomainInitState = (State)(0u);
	}

	internal static void ResetVtablesInitState()
	{
		vtablesInitState = (State)(0u);
	}

	/// <summary>
	/// The message is set before cag runs, so a failure inside cag can be reported with this text
	/// by whoever reads the message root.
	/// </summary>
	[SecurityCritical]
	internal static unsafe void InitializeDefaultAppDomain(b.LanguageSupport* o)
	{
		SetMessage((he*)o, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		cag();
	}

	/// <summary>
	/// Records its failure message first, then subscribes DomainUnload to the module uninitializer
	/// so that domain teardown runs it.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void InitializeUninitializer(b.LanguageSupport* o)
	{
		SetMessage((he*)o, "The C++ module failed to load during registration for the unload events.\n");
		RegisterModuleUninitializer(new System.EventHandler(DomainUnload));
	}

	[SecurityCritical]
	internal static void RunAppDomainExitCallbacks()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Runs _exit_callback and clears aku; if ala is set, it calls _cexit, returns the native
	/// startup state to zero and clears ala. akw is cleared in every case, and the result is 0.
	/// </summary>
	[SecurityCritical]
	internal static unsafe int UninitializeDefaultDomain(void* cookie)
	{
		_exit_callback();
		aku = false;
		if (ala)
		{
			_cexit();
			__native_startup_state = (__enative_startup_state)(0u);
			ala = false;
		}
		akw = false;
		return 0;
	}

	/// <summary>
	/// Runs teardown at most once: moduleInitialized must be set, and Interlocked.Exchange lets
	/// only the first caller that finds moduleUninitialized at 0 go on. It then decrements akx,
	/// runs the domain exit callbacks, and calls cax only when that decrement reached zero.
	/// </summary>
	[PrePrepareMethod]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static void DomainUnload(object source, System.EventArgs arguments)
	{
		if (moduleInitialized != 0 && Interlocked.Exchange(ref moduleUninitialized, 1) == 0)
		{
			// Whether this is the last domain is settled before the callbacks run; cax comes after
			// them.
			bool lastDomain = Interlocked.Decrement(ref akx) == 0;
			RunAppDomainExitCallbacks();
			if (lastDomain)
			{
				cax();
			}
		}
	}

	/// <summary>
	/// Undoes a failed load's akx increment with the same decrement, callbacks and last-domain cax
	/// call as DomainUnload. An exception during that work is rethrown as a nested load exception
	/// carrying both the original and the new failure.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static unsafe void Cleanup(b.LanguageSupport* o, System.Exception innerException)
	{
		try
		{
			bool lastDomain = Interlocked.Decrement(ref akx) == 0;
			RunAppDomainExitCallbacks();
			if (lastDomain)
			{
				cax();
			}
		}
		catch (System.Exception ex)
		{
			ThrowNestedModuleLoadException(innerException, ex);
		}
		catch
		{
			ThrowNestedModuleLoadException(innerException, null);
		}
	}

	/// <summary>
	/// A LanguageSupport value starts with a message root; construction only allocates that empty
	/// handle.
	/// </summary>
	[SecurityCritical]
	internal static unsafe b.LanguageSupport* ConstructLanguageSupport(b.LanguageSupport* o)
	{
		ConstructMessageRoot((he*)o);
		return o;
	}

	[SecurityCritical]
	internal static unsafe void DestroyLanguageSupport(b.LanguageSupport* o)
	{
		FreeMessageRoot((he*)o);
	}

	/// <summary>
	/// Sets the default failure message, counts this domain into akx and calls cau. If anything
	/// throws, Cleanup undoes the increment when it happened, and a ModuleLoadException carries
	/// whatever message is current, so a later SetMessage inside cau decides the reported text.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static unsafe void InitializeModule(b.LanguageSupport* o)
	{
		bool referenced = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			SetMessage((he*)o, "The C++ module failed to load.\n");
			// The increment sits in the finally block of an empty try in a constrained region, so
			// it cannot be interrupted half done. referenced then tells the handlers whether Cleanup
			// must undo it.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref akx);
				referenced = true;
			}
			cau(o);
		}
		catch (System.Exception ex)
		{
			// referenced is false only when the failure came before the increment, in which case
			// there is nothing to undo.
			if (referenced)
			{
				Cleanup(o, ex);
			}
			ThrowModuleLoadException(GetMessage((he*)o), ex);
		}
		catch
		{
			if (referenced)
			{
				Cleanup(o, null);
			}
			ThrowModuleLoadException(GetMessage((he*)o), null);
		}
	}

	/// <summary>
	/// Message roots use the same first-word GCHandle layout as CreateRoot, with the current
	/// failure text as the target.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe he* ConstructMessageRoot(he* o)
	{
		System.IntPtr handle = (System.IntPtr)GCHandle.Alloc(null);
		*(void**)o = handle.ToPointer();
		return o;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeMessageRoot(he* o)
	{
		GCHandle handle = (GCHandle)new IntPtr((void*)(*(int*)o));
		handle.Free();
		*(int*)o = 0;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe he* SetMessage(he* o, string t)
	{
		GCHandle handle = (GCHandle)new IntPtr((void*)(*(int*)o));
		handle.Target = t;
		return o;
	}

	[SecuritySafeCritical]
	internal static unsafe string GetMessage(he* o)
	{
		GCHandle handle = (GCHandle)new IntPtr((void*)(*(int*)o));
		return (string)handle.Target;
	}

	/// <summary>
	/// Returns the lock's GCHandle boxed as a ValueType, or null when no raw handle is stored.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe System.ValueType GetLockHandle()
	{
		if (lockHandle != null)
		{
			return GCHandle.FromIntPtr(new System.IntPtr(lockHandle));
		}
		return null;
	}

	/// <summary>
	/// Clears the raw handle field before handing the new object to cbj.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void SetLockObject(object value)
	{
		lockHandle = null;
		cbj(value);
	}

	/// <summary>
	/// The lock counts as set up whenever cbk returns a non-null object.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsLockInitialized()
	{
		int result;
		if (cbk() == null)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return (sbyte)result != 0;
	}

	/// <summary>
	/// The first reference creates the lock object and resets the count to zero before
	/// incrementing, so after one call the count is 1.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void AddLockReference()
	{
		if (!IsLockInitialized())
		{
			SetLockObject(new object());
			lockRefCount = 0;
		}
		lockRefCount++;
	}

	/// <summary>
	/// When the last reference is released, cbl is called.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ReleaseLockReference()
	{
		lockRefCount--;
		if (lockRefCount == 0)
		{
			cbl();
		}
	}

	/// <summary>
	/// Enters and exits the monitor on the object cbk returns; callers use the Try forms when the
	/// lock might not exist.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void EnterLock()
	{
		Monitor.Enter(cbk());
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void ExitLock()
	{
		Monitor.Exit(cbk());
	}

	/// <summary>
	/// Enters only if the lock exists and reports whether it did; _atexit_helper calls TryExitLock
	/// in a finally block only on the path where this returned true.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryEnterLock()
	{
		bool result = false;
		if (IsLockInitialized())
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
		if (IsLockInitialized())
		{
			ExitLock();
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Adds a reference and reports whether a lock object now exists.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool InitializeLock()
	{
		AddLockReference();
		return IsLockInitialized();
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void ReleaseLock()
	{
		ReleaseLockReference();
	}

	/// <summary>
	/// Appends func to an exit-callback list described by a size in entries and by encoded begin
	/// and end pointers. It returns 0 once the entry is stored and the bounds re-encoded, and -1
	/// for a null func, when no lock exists, or when growth runs out of memory twice.
	/// </summary>
	[SecurityCritical]
	internal static unsafe int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e)
	{
		if (func == null)
		{
			return -1;
		}
		delegate*<void> registered = null;
		if (TryEnterLock())
		{
			try
			{
				try
				{
					delegate*<void>* begin = (delegate*<void>*)DecodePointer(*(void**)__ponexitbegin_e);
					delegate*<void>* end = (delegate*<void>*)DecodePointer(*(void**)__ponexitend_e);
					// usedBytes is the filled part; each entry takes 4 bytes, so usedBytes shifted
					// by 2 is the entry count.
					int usedBytes = (int)((nint)end - (nint)begin);
					// Grows when the used entries have reached the size: with size 32 and 32
					// entries, 31 < 32 triggers growth, while 31 entries still leave room.
					if (*__pexit_list_size - 1 < (uint)usedBytes >> 2)
					{
						try
						{
							uint currentBytes = *__pexit_list_size * 4;
							// Growth doubles small lists and caps the increase at 2048 bytes, or
							// 512 entries: size 32 becomes 64 (256 bytes), and size 1000 becomes
							// 1512 (4000 + 2048 = 6048 bytes).
							uint extraBytes = currentBytes < 2048u ? currentBytes : 2048u;
							System.IntPtr grown = System.Runtime.InteropServices.Marshal.ReAllocHGlobal(new System.IntPtr((void*)begin), new System.IntPtr((int)(currentBytes + extraBytes)));
							// end is rebuilt from the new base and the saved usedBytes, because
							// ReAllocHGlobal may return a different block.
							end = (delegate*<void>*)((nint)grown.ToPointer() + usedBytes);
							begin = (delegate*<void>*)grown.ToPointer();
							uint currentSize = *__pexit_list_size;
							uint extraSize = currentSize > 512u ? 512u : currentSize;
							*__pexit_list_size = currentSize + extraSize;
						}
						catch (System.OutOfMemoryException)
						{
							// Fallback when the larger growth fails: room for just two more
							// entries, 8 bytes. If this also throws, the outer handler swallows it
							// and the function returns -1.
							System.IntPtr grown = System.Runtime.InteropServices.Marshal.ReAllocHGlobal(new System.IntPtr((void*)begin), new System.IntPtr((int)(*__pexit_list_size * 4 + 8)));
							// Same rebasing as above, written as new base minus old base plus old
							// end.
							end = (delegate*<void>*)((nint)grown.ToPointer() - (nint)begin + (nint)end);
							begin = (delegate*<void>*)grown.ToPointer();
							*__pexit_list_size = *__pexit_list_size + 2;
						}
					}
					*end = func;
					end = (delegate*<void>*)((nint)end + 4);
					// The stored bounds are re-encoded only on this path, after the entry is
					// written, so a failed attempt leaves the caller's slots as they were.
					registered = func;
					*(void**)__ponexitbegin_e = EncodePointer((void*)begin);
					*(void**)__ponexitend_e = EncodePointer((void*)end);
				}
				catch (System.OutOfMemoryException)
				{
				}
			}
			finally
			{
				TryExitLock();
			}
			// registered is set only after the entry is written, so it separates a completed
			// registration from a swallowed out-of-memory failure.
			if (registered != null)
			{
				return 0;
			}
		}
		return -1;
	}

	/// <summary>
	/// Sets up the process-wide exit list when a lock is available: 128 bytes hold 32 four-byte
	/// entries, begin and end get the same encoded pointer to mark the list empty, and ale records
	/// the size. Returns 1 on success and 0 when no lock could be set up.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe int _initatexit_m()
	{
		int result = 0;
		if (InitializeLock())
		{
			System.IntPtr storage = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
			alf = (delegate*<void>*)EncodePointer(storage.ToPointer());
			alg = alf;
			ale = 32u;
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Same setup for the per-domain list, but it returns 1 even when no lock could be set up and
	/// the list was not allocated.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe int _initatexit_app_domain()
	{
		if (InitializeLock())
		{
			System.IntPtr storage = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
			__onexitbegin_app_domain = (delegate*<void>*)EncodePointer(storage.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32u;
		}
		return 1;
	}

	/// <summary>
	/// Handle of the module that defines b.ThisModule, used to resolve metadata tokens.
	/// </summary>
	[DebuggerStepThrough]
	internal static System.ModuleHandle GetThisModuleHandle()
	{
		return typeof(b.ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// Treats the pointer value as a metadata token, resolves it to a method in this module, and
	/// returns that method's native entry point as a function pointer.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
	{
		System.ModuleHandle module = GetThisModuleHandle();
		System.RuntimeMethodHandle method = module.ResolveMethodHandle((int)methodToken);
		System.IntPtr pointer = method.GetFunctionPointer();
		return (delegate*<void*>)pointer.ToPointer();
	}
}
