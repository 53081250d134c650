/*
 * Low-level helpers that act on raw memory for COM interop and for file-backed tables, reading and
 * writing fields at fixed byte offsets. Native structures keep managed objects reachable through a
 * GCHandle stored in their first 32-bit word: it is created empty, given a target later, read
 * back, and freed last. String and variant wrappers manage reference counts and ownership of
 * system-allocated strings, while interface-pointer wrappers raise a COM error through
 * _com_issue_error when a null pointer is dereferenced. The table helpers share per-table state,
 * such as a file handle at offset 28, a cached row number at offset 20 and a row buffer at offset
 * 64, so one call's result depends on what earlier calls left there.
 */
using System;
using System.Data.OleDb;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	/// <summary>
	/// Copies the pointer held in _V0 into the slot _Ptr, and does nothing when _Ptr is null. The
	/// first argument is not read; the other overloads in this group with a _V0 parameter follow
	/// the same pattern.
	/// </summary>
	internal static unsafe void btb(std.ln* b, mtl.@string** _Ptr, mtl.@string** _V0)
	{
		if (_Ptr != null)
			*_Ptr = *_V0;
	}

	internal static unsafe void btc(std.ln* b, mtl.@string** _Ptr)
	{
	}

	internal static unsafe void btd(std.ma* b, MIAdoDotNetObject** _Ptr, MIAdoDotNetObject** _V0)
	{
		if (_Ptr != null)
			*_Ptr = *_V0;
	}

	internal static unsafe void bte(std.ma* b, MIAdoDotNetObject** _Ptr)
	{
	}

	internal static unsafe void btf(std.me* b, AllType** _Ptr)
	{
	}

	internal static unsafe void btg(mtl.dw* _Al, uint* _Ptr)
	{
	}

	/// <summary>
	/// Copies two 32-bit words, at offsets 0 and 4, from _Right into b and returns b. The third
	/// argument is not read.
	/// </summary>
	internal static unsafe std.li* bth(std.li* b, std.na* _Right, void** __unnamed001)
	{
		*(void**)b = *(void**)_Right;
		*(void**)((byte*)b + 4) = *(void**)((byte*)_Right + 4);
		return b;
	}

	internal static unsafe mtl.@string** bti(mtl.@string** _Arg)
	{
		return _Arg;
	}

	internal static unsafe void btj(mtl.kn* _Al, mtl.@string** _Ptr, mtl.@string** _V0)
	{
		if (_Ptr != null)
			*_Ptr = *_V0;
	}

	internal static unsafe void btk(mtl.kn* _Al, mtl.@string** _Ptr)
	{
	}

	internal static unsafe MIAdoDotNetObject** btl(MIAdoDotNetObject** _Arg)
	{
		return _Arg;
	}

	internal static unsafe void btm(mtl.kw* _Al, MIAdoDotNetObject** _Ptr, MIAdoDotNetObject** _V0)
	{
		if (_Ptr != null)
			*_Ptr = *_V0;
	}

	internal static unsafe void btn(mtl.kw* _Al, MIAdoDotNetObject** _Ptr)
	{
	}

	internal static unsafe void bto(mtl.lb* _Al, AllType** _Ptr)
	{
	}

	internal static unsafe void btp(int __unnamed000, mtl.dw* _Al, uint* _Ptr)
	{
	}

	internal static unsafe void btq(int __unnamed000, mtl.kn* _Al, mtl.@string** _Ptr, mtl.@string** _V0)
	{
		if (_Ptr != null)
			*_Ptr = *_V0;
	}

	internal static unsafe void btr(int __unnamed000, mtl.kn* _Al, mtl.@string** _Ptr)
	{
	}

	internal static unsafe void bts(int __unnamed000, mtl.kw* _Al, MIAdoDotNetObject** _Ptr, MIAdoDotNetObject** _V0)
	{
		if (_Ptr != null)
			*_Ptr = *_V0;
	}

	internal static unsafe void btt(int __unnamed000, mtl.kw* _Al, MIAdoDotNetObject** _Ptr)
	{
	}

	internal static unsafe void btu(int __unnamed000, mtl.lb* _Al, AllType** _Ptr)
	{
	}

	internal static unsafe void btv(mtl.dw* b, uint* _Ptr)
	{
	}

	internal static unsafe void btw(mtl.kn* b, mtl.@string** _Ptr)
	{
	}

	internal static unsafe void btx(mtl.kw* b, MIAdoDotNetObject** _Ptr)
	{
	}

	internal static unsafe void bty(mtl.lb* b, AllType** _Ptr)
	{
	}

	internal static unsafe void btz(uint* _p)
	{
	}

	internal static unsafe void bua(mtl.@string** _p)
	{
	}

	internal static unsafe void bub(MIAdoDotNetObject** _p)
	{
	}

	internal static unsafe void buc(AllType** _p)
	{
	}

	internal static unsafe void bud(mtl.@string* str)
	{
	}

	internal static unsafe void bud(MIAdoDotNetString* s)
	{
	}

	internal static unsafe void bud(MIAdoDotNetStringBuilder* s)
	{
	}

	/// <summary>
	/// Treats the collection storage as a handle slot and puts an empty GCHandle in it. It must be
	/// paired with FreeOleDbErrorCollection, or the handle is never released.
	/// </summary>
	internal static unsafe MIAdoDotNetOleDbErrorCollection* InitOleDbErrorCollection(MIAdoDotNetOleDbErrorCollection* b)
	{
		CreateOleDbErrorCollectionRoot((np*)b);
		return b;
	}

	internal static unsafe void FreeOleDbErrorCollection(MIAdoDotNetOleDbErrorCollection* b)
	{
		FreeOleDbErrorCollectionRoot((np*)b);
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static unsafe np* CreateOleDbErrorCollectionRoot(np* b)
	{
		// The handle starts with a null target and is stored in the first 4 bytes of b, so it must
		// fit in 32 bits. SetOleDbErrorCollectionRoot sets the target later.
		IntPtr handle = (IntPtr)GCHandle.Alloc(null);
		*(int*)b = handle.ToInt32();
		return b;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeOleDbErrorCollectionRoot(np* b)
	{
		// Rebuilds the handle from the stored 32-bit value and releases it. The slot is then
		// zeroed so that nothing reads a released handle value.
		GCHandle handle = (GCHandle)new IntPtr(*(int*)b);
		handle.Free();
		*(int*)b = 0;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe np* SetOleDbErrorCollectionRoot(np* b, OleDbErrorCollection t)
	{
		// The slot must already hold a handle made by CreateOleDbErrorCollectionRoot. Setting
		// Target keeps t reachable until the handle is freed.
		GCHandle handle = (GCHandle)new IntPtr(*(int*)b);
		handle.Target = t;
		return b;
	}

	[SecuritySafeCritical]
	internal static unsafe OleDbErrorCollection GetOleDbErrorCollectionRoot(np* b)
	{
		// Returns null until SetOleDbErrorCollectionRoot has given the handle a target.
		GCHandle handle = (GCHandle)new IntPtr(*(int*)b);
		return (OleDbErrorCollection)handle.Target;
	}

	[SecuritySafeCritical]
	internal static unsafe Exception GetExceptionRoot(km* b)
	{
		// Reads a GCHandle from the first 32 bits of b, the same way the OleDb getter does, and
		// casts its target to Exception.
		GCHandle handle = (GCHandle)new IntPtr(*(int*)b);
		return (Exception)handle.Target;
	}

	internal static unsafe uint FormatMessage(uint dwFlags, void* lpSource, uint dwMessageId, uint dwLanguageId, char* lpBuffer, uint nSize, sbyte** Arguments)
	{
		return FormatMessageW(dwFlags, lpSource, dwMessageId, dwLanguageId, lpBuffer, nSize, Arguments);
	}

	/// <summary>
	/// Only negative values count as failures, so zero and any positive success code return
	/// quietly. TESTHR below follows the same rule.
	/// </summary>
	internal static void CheckError(int hr)
	{
		if (hr < 0)
			_com_issue_error(hr);
	}

	/// <summary>
	/// Detects wraparound by comparing the sum with one operand. For example, 0xFFFFFFFF + 2 wraps
	/// to 1, which is less than 2, so the error code is returned and *puResult is left unchanged.
	/// </summary>
	internal static unsafe int UIntAdd(uint uAugend, uint uAddend, uint* puResult)
	{
		uint sum = uAddend + uAugend;
		if (sum < uAddend)
			return -2147024362;
		*puResult = sum;
		return 0;
	}

	/// <summary>
	/// Multiplies in 64 bits so that the true product can be tested. 65536 × 65535 = 4294901760
	/// fits and is stored, but 65536 × 65536 = 4294967296 exceeds uint.MaxValue, so the error code
	/// is returned and *puResult is not written.
	/// </summary>
	internal static unsafe int UIntMult(uint uMultiplicand, uint uMultiplier, uint* puResult)
	{
		ulong product = (ulong)uMultiplicand * (ulong)uMultiplier;
		if (product <= (ulong)uint.MaxValue)
		{
			*puResult = (uint)product;
			return 0;
		}
		return -2147024362;
	}

	/// <summary>
	/// A _bstr_t is a single 32-bit pointer to shared Data_t storage, and 0 means it holds no
	/// string.
	/// </summary>
	internal static unsafe _bstr_t* BstrCtor(_bstr_t* b)
	{
		*(int*)b = 0;
		return b;
	}

	/// <summary>
	/// Shares the source's data instead of copying it, by incrementing the reference count at
	/// offset 8 of the data block. A null source gives a null copy without touching any count.
	/// </summary>
	[SpecialName]
	internal static unsafe _bstr_t* BstrCtor(_bstr_t* b, _bstr_t* s)
	{
		int i = *(int*)s;
		*(int*)b = i;
		if (i != 0)
			InterlockedIncrement((int*)(i + 8));
		return b;
	}

	/// <summary>
	/// Hands the data pointer to bvj and then zeroes the field, so a second call, or a later
	/// BstrFree, does nothing. BstrFree has the same body.
	/// </summary>
	internal static unsafe void BstrDtor(_bstr_t* b)
	{
		uint data = (uint)(*(int*)b);
		if (data != 0u)
		{
			bvj(data);
			*(int*)b = 0;
		}
	}

	/// <summary>
	/// Each call adds one reference, so it must be balanced by a later BstrDtor or BstrFree on some
	/// holder of the same data.
	/// </summary>
	internal static unsafe void BstrAddRef(_bstr_t* b)
	{
		uint data = (uint)(*(int*)b);
		if (data != 0u)
			InterlockedIncrement((int*)(data + 8u));
	}

	internal static unsafe void BstrFree(_bstr_t* b)
	{
		uint data = (uint)(*(int*)b);
		if (data != 0u)
		{
			bvj(data);
			*(int*)b = 0;
		}
	}

	/// <summary>
	/// Data_t keeps the wide string at offset 0, a second pointer at offset 4 cleared here, and the
	/// reference count at offset 8, which starts at 1 for the creating owner. The wide string comes
	/// from cmm.
	/// </summary>
	internal static unsafe _bstr_t.Data_t* BstrDataCtor(_bstr_t.Data_t* b, sbyte* s)
	{
		*(int*)((byte*)b + 4) = 0;
		*(int*)((byte*)b + 8) = 1;
		*(int*)b = cmm(s);
		return b;
	}

	/// <summary>
	/// A null source gives a null string without an error. Only a failed allocation of a non-null
	/// source raises one.
	/// </summary>
	internal static unsafe _bstr_t.Data_t* BstrDataCtor(_bstr_t.Data_t* b, char* s)
	{
		*(int*)((byte*)b + 4) = 0;
		*(int*)((byte*)b + 8) = 1;
		char* value = SysAllocString(s);
		*(char**)b = value;
		if (value == null && s != null)
			_com_issue_error(-2147024882);
		return b;
	}

	/// <summary>
	/// When fCopy is true, the string is duplicated by its byte length, so content after an
	/// embedded zero character is kept. Otherwise the block takes the caller's pointer as is, and
	/// the caller's string then belongs to this block.
	/// </summary>
	internal static unsafe _bstr_t.Data_t* BstrDataCtor(_bstr_t.Data_t* b, char* bstr, [MarshalAs(UnmanagedType.U1)] bool fCopy)
	{
		*(int*)((byte*)b + 4) = 0;
		*(int*)((byte*)b + 8) = 1;
		if (fCopy && bstr != null)
		{
			char* value = SysAllocStringByteLen((sbyte*)bstr, SysStringByteLen(bstr));
			*(char**)b = value;
			if (value == null)
				_com_issue_error(-2147024882);
		}
		else
		{
			*(char**)b = bstr;
		}
		return b;
	}

	/// <summary>
	/// Returns the count read back after the increment. For a new block with a count of 1, this
	/// returns 2.
	/// </summary>
	internal static unsafe uint BstrDataAddRef(_bstr_t.Data_t* b)
	{
		_bstr_t.Data_t* ptr = (_bstr_t.Data_t*)((byte*)b + 8);
		InterlockedIncrement((int*)ptr);
		return (uint)(*(int*)ptr);
	}

	internal static unsafe char** BstrDataGetWString(_bstr_t.Data_t* b)
	{
		return (char**)b;
	}

	/// <summary>
	/// Returns the character count reported by SysStringLen, and 0 when no string is held.
	/// </summary>
	internal static unsafe uint BstrDataLength(_bstr_t.Data_t* b)
	{
		uint result;
		if (*(char**)b != null)
			result = SysStringLen((uint)(*(int*)b));
		else
			result = 0u;
		return result;
	}

	internal static unsafe void BstrDataDtor(_bstr_t.Data_t* b)
	{
		bvo(b);
	}

	/// <summary>
	/// Initializes the variant to the empty state, which is required before VariantCopy or
	/// VariantClear may be used on it.
	/// </summary>
	internal static unsafe _variant_t* VariantCtor(_variant_t* b)
	{
		VariantInit((tagVARIANT*)b);
		return b;
	}

	/// <summary>
	/// b is initialized before the copy so that VariantCopy has a valid empty destination to
	/// release. A failed copy raises the COM error.
	/// </summary>
	[SpecialName]
	internal static unsafe _variant_t* VariantCtor(_variant_t* b, _variant_t* varSrc)
	{
		VariantInit((tagVARIANT*)b);
		int hr = VariantCopy((tagVARIANT*)b, (tagVARIANT*)varSrc);
		if (hr < 0)
			_com_issue_error(hr);
		return b;
	}

	/// <summary>
	/// When fCopy is false, the 16 bytes are moved bitwise and the source's type field is set to 0.
	/// This leaves a single owner, so clearing the source later does not free the content that
	/// moved into b.
	/// </summary>
	internal static unsafe _variant_t* VariantCtor(_variant_t* b, tagVARIANT* varSrc, [MarshalAs(UnmanagedType.U1)] bool fCopy)
	{
		if (fCopy)
		{
			VariantInit((tagVARIANT*)b);
			int hr = VariantCopy((tagVARIANT*)b, varSrc);
			if (hr < 0)
				_com_issue_error(hr);
		}
		else
		{
			memcpy_s(b, 16u, varSrc, 16u);
			*(short*)varSrc = 0;
		}
		return b;
	}

	/// <summary>
	/// Writes type 8 at offset 0 and the new string pointer at offset 8. A null pSrc gives a null
	/// pointer without an error, while a failed allocation of a non-null string raises one.
	/// </summary>
	internal static unsafe _variant_t* VariantCtor(_variant_t* b, char* pSrc)
	{
		*(short*)b = 8;
		char* value = SysAllocString(pSrc);
		*(char**)((byte*)b + 8) = value;
		if (value == null && pSrc != null)
			_com_issue_error(-2147024882);
		return b;
	}

	/// <summary>
	/// Same layout as the wide-string overload, but the string pointer comes from cmm, and no
	/// allocation check is made here.
	/// </summary>
	internal static unsafe _variant_t* VariantCtor(_variant_t* b, sbyte* pSrc)
	{
		*(short*)b = 8;
		*(int*)((byte*)b + 8) = cmm(pSrc);
		return b;
	}

	/// <summary>
	/// Writes type 11 and stores true as -1 (all bits set) and false as 0 in the value at offset 8.
	/// </summary>
	internal static unsafe _variant_t* VariantCtor(_variant_t* b, [MarshalAs(UnmanagedType.U1)] bool boolSrc)
	{
		*(short*)b = 11;
		*(short*)((byte*)b + 8) = (short)(boolSrc ? -1 : 0);
		return b;
	}

	/// <summary>
	/// Clears the old content first so that any string it held is released before the pointer at
	/// offset 8 is overwritten. A null pSrc stores a null pointer with no error.
	/// </summary>
	internal static unsafe _variant_t* VariantAssignString(_variant_t* b, char* pSrc)
	{
		int hr = VariantClear((tagVARIANT*)b);
		if (hr < 0)
			_com_issue_error(hr);
		*(short*)b = 8;
		if (pSrc == null)
		{
			*(int*)((byte*)b + 8) = 0;
		}
		else
		{
			char* value = SysAllocString(pSrc);
			*(char**)((byte*)b + 8) = value;
			if (value == null)
				_com_issue_error(-2147024882);
		}
		return b;
	}

	internal static unsafe void VariantClearChecked(_variant_t* b)
	{
		int hr = VariantClear((tagVARIANT*)b);
		if (hr < 0)
			_com_issue_error(hr);
	}

	/// <summary>
	/// A null pSrc means convert b in place. The system call is skipped only for an in-place call
	/// whose target type equals the current one; for example, b of type 3 with vartype 3 and no
	/// source is left untouched.
	/// </summary>
	internal static unsafe void VariantChangeTypeChecked(_variant_t* b, ushort vartype, _variant_t* pSrc)
	{
		if (pSrc == null)
			pSrc = b;
		if (b != pSrc || vartype != *(ushort*)b)
		{
			int hr = VariantChangeType((tagVARIANT*)b, (tagVARIANT*)pSrc, 0, vartype);
			if (hr < 0)
				_com_issue_error(hr);
		}
	}

	internal static unsafe void VariantDtor(_variant_t* b)
	{
		// Unlike VariantClearChecked, this ignores the result of the clear and never raises an error.
		VariantClear((tagVARIANT*)b);
	}

	/// <summary>
	/// Reads the HRESULT stored at offset 4 of the error object and maps it with the same rule as
	/// HResultToWCode.
	/// </summary>
	internal static unsafe ushort ComErrorWCode(_com_error* b)
	{
		int hr = *(int*)((byte*)b + 4);
		int wCode;
		if ((uint)(hr + 2147220992) <= 65023u)
			wCode = (ushort)(hr + 2147220992);
		else
			wCode = 0;
		return (ushort)wCode;
	}

	/// <summary>
	/// Only values from -2147220992 through -2147155969 map to a nonzero code, as their distance
	/// from -2147220992. For example, -2147220987 gives 5; any value outside that range, including
	/// a positive one, gives 0.
	/// </summary>
	internal static ushort HResultToWCode(int hr)
	{
		int wCode;
		if ((uint)(hr + 2147220992) <= 65023u)
			wCode = (ushort)(hr + 2147220992);
		else
			wCode = 0;
		return (ushort)wCode;
	}

	internal static void TESTHR(int x)
	{
		if (x < 0)
			_com_issue_error(x);
	}

	/// <summary>
	/// These pointer wrappers hold a single 32-bit interface pointer at offset 0, and 0 means
	/// empty.
	/// </summary>
	internal static unsafe oi* PropertyPtrCtor(oi* b)
	{
		*(int*)b = 0;
		return b;
	}

	/// <summary>
	/// Raises the COM error instead of returning null, so callers get a usable pointer or an
	/// exception. The other Dereference methods below work the same way.
	/// </summary>
	internal static unsafe ADODB.Property* PropertyPtrDereference(oi* b)
	{
		uint pointer = (uint)(*(int*)b);
		if (pointer == 0)
			_com_issue_error(-2147467261);
		return (ADODB.Property*)pointer;
	}

	internal static unsafe oj* PropertiesPtrCtor(oj* b)
	{
		*(int*)b = 0;
		return b;
	}

	internal static unsafe ADODB.Properties* PropertiesPtrDereference(oj* b)
	{
		uint pointer = (uint)(*(int*)b);
		if (pointer == 0)
			_com_issue_error(-2147467261);
		return (ADODB.Properties*)pointer;
	}

	/// <summary>
	/// Zeroes the slot before checking the argument. A nonzero argument raises an error, and the
	/// slot is null by then. The Table, Column, Columns, Tables and Catalog constructors use the
	/// same order.
	/// </summary>
	internal static unsafe oo* ConnectionPtrCtor(oo* b, int __unnamed001)
	{
		*(int*)b = 0;
		if (__unnamed001 != 0)
			_com_issue_error(-2147467261);
		return b;
	}

	internal static unsafe ADODB._Connection* ConnectionPtrDereference(oo* b)
	{
		uint pointer = (uint)(*(int*)b);
		if (pointer == 0)
			_com_issue_error(-2147467261);
		return (ADODB._Connection*)pointer;
	}

	internal static unsafe ov* TablePtrCtor(ov* b, int __unnamed001)
	{
		*(int*)b = 0;
		if (__unnamed001 != 0)
			_com_issue_error(-2147467261);
		return b;
	}

	/// <summary>
	/// This returns the raw pointer, which may be null. TablePtrDereference is the checked form that raises an
	/// error on null.
	/// </summary>
	internal static unsafe _Table* TablePtrGet(ov* b)
	{
		return *(_Table**)b;
	}

	internal static unsafe _Table* TablePtrDereference(ov* b)
	{
		uint pointer = (uint)(*(int*)b);
		if (pointer == 0)
			_com_issue_error(-2147467261);
		return (_Table*)pointer;
	}

	/// <summary>
	/// Any nonzero argument raises an error before the stored pointer is tested.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool TablePtrIsNull(ov* b, int __unnamed001)
	{
		if (__unnamed001 != 0)
			_com_issue_error(-2147467261);
		return *(int*)b == 0;
	}

	internal static unsafe ow* ColumnPtrCtor(ow* b, int __unnamed001)
	{
		*(int*)b = 0;
		if (__unnamed001 != 0)
			_com_issue_error(-2147467261);
		return b;
	}

	internal static unsafe _Column* ColumnPtrGet(ow* b)
	{
		return *(_Column**)b;
	}

	internal static unsafe _Column* ColumnPtrDereference(ow* b)
	{
		uint pointer = (uint)(*(int*)b);
		if (pointer == 0)
			_com_issue_error(-2147467261);
		return (_Column*)pointer;
	}

	internal static unsafe Property* PropertyPtrDereference(oc* b)
	{
		uint pointer = (uint)(*(int*)b);
		if (pointer == 0)
			_com_issue_error(-2147467261);
		return (Property*)pointer;
	}

	internal static unsafe oe* ColumnsPtrCtor(oe* b, int __unnamed001)
	{
		*(int*)b = 0;
		if (__unnamed001 != 0)
			_com_issue_error(-2147467261);
		return b;
	}

	internal static unsafe Columns* ColumnsPtrDereference(oe* b)
	{
		uint pointer = (uint)(*(int*)b);
		if (pointer == 0)
			_com_issue_error(-2147467261);
		return (Columns*)pointer;
	}

	internal static unsafe Properties* PropertiesPtrDereference(og* b)
	{
		uint pointer = (uint)(*(int*)b);
		if (pointer == 0)
			_com_issue_error(-2147467261);
		return (Properties*)pointer;
	}

	internal static unsafe od* TablesPtrCtor(od* b, int __unnamed001)
	{
		*(int*)b = 0;
		if (__unnamed001 != 0)
			_com_issue_error(-2147467261);
		return b;
	}

	internal static unsafe Tables* TablesPtrDereference(od* b)
	{
		uint pointer = (uint)(*(int*)b);
		if (pointer == 0)
			_com_issue_error(-2147467261);
		return (Tables*)pointer;
	}

	internal static unsafe Indexes* IndexesPtrDereference(of* b)
	{
		uint pointer = (uint)(*(int*)b);
		if (pointer == 0)
			_com_issue_error(-2147467261);
		return (Indexes*)pointer;
	}

	internal static unsafe pi* CatalogPtrCtor(pi* b, int __unnamed001)
	{
		*(int*)b = 0;
		if (__unnamed001 != 0)
			_com_issue_error(-2147467261);
		return b;
	}

	internal static unsafe _Catalog* CatalogPtrGet(pi* b)
	{
		return *(_Catalog**)b;
	}

	internal static unsafe _Catalog* CatalogPtrDereference(pi* b)
	{
		uint pointer = (uint)(*(int*)b);
		if (pointer == 0)
			_com_issue_error(-2147467261);
		return (_Catalog*)pointer;
	}

	internal static unsafe pk* JetEnginePtrCtor(pk* b, _GUID* clsid, IUnknown* pOuter, uint dwClsContext)
	{
		*(int*)b = 0;
		int hr = bzw(b, clsid, pOuter, dwClsContext);
		// One specific failure code is tolerated without raising an error. The pointer then stays
		// 0, and a later JetEnginePtrDereference call raises the error instead.
		if (hr < 0 && hr != -2147467262)
			_com_issue_error(hr);
		return b;
	}

	internal static unsafe JRO.IJetEngine* JetEnginePtrDereference(pk* b)
	{
		uint pointer = (uint)(*(int*)b);
		if (pointer == 0)
			_com_issue_error(-2147467261);
		return (JRO.IJetEngine*)pointer;
	}

	/// <summary>
	/// Returns the 32-bit value stored at offset 16 of the table state.
	/// </summary>
	internal static unsafe int cam(DBInfoImpl* b)
	{
		return *(int*)((byte*)b + 16);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool cao(DBInfoImpl* b)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool caq(DA_ASCII* b)
	{
		return false;
	}

	/// <summary>
	/// Reinterprets the integer handle directly as a stream pointer; no lookup or check is made.
	/// </summary>
	internal static unsafe _iobuf* filehandle_to_stream(int fh)
	{
		return (_iobuf*)fh;
	}

	/// <summary>
	/// Returns true without reading the file or setting *pbDeleted.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool cay(DA_ASCII* b, jl* Values, uint RowID, bool* pbDeleted)
	{
		return true;
	}

	/// <summary>
	/// Passes a false result and the code pair 6, 6 to SetErrorOnFailure and returns what it gives
	/// back. The two overloads below do the same.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool cba(DA_ASCII* b, jl* Values, uint RowID)
	{
		DBInfoImpl* ptr = (DBInfoImpl*)b;
		return SetErrorOnFailure(ptr, false, 6, 6, 0, 0);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool cba(DA_ASCII* b, mtl.ct* Ords, mtl.jk* Values, uint RowID)
	{
		DBInfoImpl* ptr = (DBInfoImpl*)b;
		return SetErrorOnFailure(ptr, false, 6, 6, 0, 0);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool cbb(DA_ASCII* b, AllType* pValue, uint nCol, uint RowID)
	{
		DBInfoImpl* ptr = (DBInfoImpl*)b;
		return SetErrorOnFailure(ptr, false, 6, 6, 0, 0);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AsciiOpenExclusive(DA_ASCII* b)
	{
		// The flag at offset 32 records whether the exclusive open succeeded. AsciiCloseExclusive closes the file
		// only when that flag is set.
		_iobuf* file = ffileopen(*(int*)((byte*)b + 28), eOpenMode.OM_EXCLUSIVE, 0);
		byte b2 = (byte)(file != null ? 1 : 0);
		*(byte*)((byte*)b + 32) = b2;
		return b2 != 0;
	}

	/// <summary>
	/// Clearing the flag makes a repeated call do nothing instead of closing the handle twice.
	/// </summary>
	internal static unsafe void AsciiCloseExclusive(DA_ASCII* b)
	{
		if (*(byte*)((byte*)b + 32) != 0)
		{
			fclose2(*(int*)((byte*)b + 28));
			*(sbyte*)((byte*)b + 32) = 0;
		}
	}

	/// <summary>
	/// Seeks the stream at offset 28 back to the start. When the flag at offset 54 is set, it also
	/// reads one line of up to 4096 characters into the buffer at offset 44 and trims its right
	/// end, so the next read starts at the second line. The cached row number at offset 20 is reset
	/// to 0 whether or not the seek succeeds.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AsciiRewind(DA_ASCII* b)
	{
		bool result = true;
		_iobuf* file = *(_iobuf**)((byte*)b + 28);
		if (fseek2(file, 0, 0) == 0)
		{
			if (*(byte*)((byte*)b + 54) != 0)
			{
				result = fgets2(*(int*)((byte*)b + 44), 4096, file) != null;
				rtrim(*(int*)((byte*)b + 44));
			}
			else
			{
				result = true;
			}
		}
		*(int*)((byte*)b + 20) = 0;
		return result;
	}

	/// <summary>
	/// Counts the lines read after AsciiRewind, so a line already consumed by the rewind is not
	/// counted. For example, a 5-line file with the offset-54 flag set gives 4. It returns 0 when
	/// the rewind fails.
	/// </summary>
	internal static unsafe int AsciiCountRows(DA_ASCII* b)
	{
		_iobuf* value = null;
		int result = 0;
		if (AsciiRewind(b))
		{
			value = *(_iobuf**)((byte*)b + 28);
			if (fgets2(*(int*)((byte*)b + 44), 4096, value) != null)
				do
				{
					result++;
					value = *(_iobuf**)((byte*)b + 28);
				}
				while (fgets2(*(int*)((byte*)b + 44), 4096, value) != null);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SupportsPack(DA_ASCII* b, ETablePackType ePackType)
	{
		return false;
	}

	/// <summary>
	/// ASCII tables offer no packing: this and the other pack members for DA_ASCII return false
	/// without doing anything.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool BeginPack(DA_ASCII* b, ETablePackType ePackType, void** ppvoidPackInfo, uint nColumnCount, MIColumnInfo* pCI)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool EndPack(DA_ASCII* b, void* pvoidPackInfo, [MarshalAs(UnmanagedType.U1)] bool bPassed)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool InsertPackRow(DA_ASCII* b, void* pvoidPackInfo, jl* Values, uint* pRowID)
	{
		return false;
	}

	/// <summary>
	/// Copies the begin pointer at offset 0 into the iterator i. cbo copies the end pointer at
	/// offset 4 instead.
	/// </summary>
	internal static unsafe std.pz* cbn(std.eb* b, std.pz* i)
	{
		*(int*)i = *(int*)b;
		return i;
	}

	internal static unsafe std.pz* cbo(std.eb* b, std.pz* i)
	{
		*(int*)i = *(int*)((byte*)b + 4);
		return i;
	}

	/// <summary>
	/// Computes the element count as (end - begin) / 4, with 4-byte elements. For example, begin
	/// 1000 and end 1012 give 3.
	/// </summary>
	internal static unsafe uint cbp(std.eb* b)
	{
		return (uint)(*(int*)((byte*)b + 4) - *(int*)b >> 2);
	}

	internal static unsafe MIColumnInfo** cbq(std.pz* b)
	{
		return *(MIColumnInfo***)b;
	}

	/// <summary>
	/// Moves the iterator forward by one 4-byte element. cbx does the same for the other iterator
	/// type.
	/// </summary>
	internal static unsafe std.pz* cbr(std.pz* b)
	{
		*(int*)b = *(int*)b + 4;
		return b;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool cbs(std.qa* b, std.qa* i)
	{
		return *(int*)b != *(int*)i;
	}

	/// <summary>
	/// Indexes from the base pointer at offset 0 by _Pos × 4 bytes, with no bounds check against
	/// the end. cbu works the same way.
	/// </summary>
	internal static unsafe uint* cbt(std.dz* b, uint _Pos)
	{
		return (uint*)(*(int*)b + (int)(_Pos * 4u));
	}

	internal static unsafe AllType** cbu(std.le* b, uint _Pos)
	{
		return (AllType**)(*(int*)b + (int)(_Pos * 4u));
	}

	/// <summary>
	/// Stores _Parg as the iterator position; the container argument is not used. cbz has the same
	/// body.
	/// </summary>
	internal static unsafe std.pz* cbv(std.pz* b, MIColumnInfo** _Parg, std._Container_base0* _Pvector)
	{
		*(void**)b = _Parg;
		return b;
	}

	internal static unsafe MIColumnInfo** cbw(std.qa* b)
	{
		return *(MIColumnInfo***)b;
	}

	internal static unsafe std.qa* cbx(std.qa* b)
	{
		*(int*)b = *(int*)b + 4;
		return b;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool cby(std.qa* b, std.qa* i)
	{
		return *(int*)b == *(int*)i;
	}

	internal static unsafe std.qa* cbz(std.qa* b, MIColumnInfo** _Parg, std._Container_base0* _Pvector)
	{
		*(void**)b = _Parg;
		return b;
	}

	internal static unsafe void cca(std.qa* b, std.qa* __unnamed001)
	{
	}

	/// <summary>
	/// True for exactly two type codes, 77 and 80, and false for every other value.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsMemoFieldType(sbyte type)
	{
		return type == 77 || type == 80;
	}

	/// <summary>
	/// The handle at offset 44 is zeroed only when the close succeeds, so after a failed close it
	/// is still there.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DbcClose(DA_DBC* b)
	{
		bool result = dBclose(*(int*)((byte*)b + 44)) == 0;
		if (result)
			*(int*)((byte*)b + 44) = 0;
		return result;
	}

	/// <summary>
	/// Resets the cached row number before deleting, so a later DbcFetchRow rereads the row instead
	/// of using the old buffer. The deletion result and the code pair 7, 7 go to SetErrorOnFailure.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DbcDeleteRow(DA_DBC* b, uint RowID)
	{
		DBInfoImpl* ptr = (DBInfoImpl*)b;
		*(int*)((byte*)b + 20) = 0;
		byte b2 = (byte)(dBdelete(*(int*)((byte*)b + 44), (int)RowID) == 0 ? 1 : 0);
		return SetErrorOnFailure(ptr, b2 != 0, 7, 7, 0, 0);
	}

	/// <summary>
	/// Reads the row into the buffer at offset 64 and records RowID as cached only when the read
	/// succeeds.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DbcReadRow(DA_DBC* b, uint RowID)
	{
		bool result = false;
		if (dBgetr(*(int*)((byte*)b + 44), (int)RowID, *(int*)((byte*)b + 48), (sbyte*)((byte*)b + 64)) == 0)
		{
			*(int*)((byte*)b + 20) = (int)RowID;
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Reuses the buffer when RowID equals the cached row. For example, fetching row 5 twice reads
	/// the file once. In the buffer, a first byte of 0 counts as a live row and 1 as deleted, and
	/// *pbDeleted is taken from that byte.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DbcFetchRow(DA_DBC* b, uint RowID, bool* pbDeleted)
	{
		DA_DBC* ptr = (DA_DBC*)((byte*)b + 64);
		bool result;
		// Row 0 never uses the cache, because 0 is also the "nothing cached" value written by DbcDeleteRow
		// and AsciiRewind.
		if ((int)RowID == *(int*)((byte*)b + 20) && RowID != 0)
		{
			result = (*(sbyte*)ptr == 0);
		}
		else
		{
			if (dBgetr(*(int*)((byte*)b + 44), (int)RowID, *(int*)((byte*)b + 48), (sbyte*)ptr) == 0)
			{
				*(int*)((byte*)b + 20) = (int)RowID;
				result = (*(sbyte*)ptr == 0);
			}
			else
			{
				result = false;
			}
		}
		if (pbDeleted != null)
		{
			*pbDeleted = *(sbyte*)ptr == 1;
		}
		return result;
	}

	/// <summary>
	/// Reflects the row that was last loaded into the buffer, not any particular RowID.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DbcIsRowDeleted(DA_DBC* b)
	{
		return *(sbyte*)((byte*)b + 64) == 1;
	}

	/// <summary>
	/// True when bit 5 (value 32) of ePackType is clear. For example, 0 and 31 give true, while 32
	/// and 33 give false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SupportsPack(DA_DBC* b, ETablePackType ePackType)
	{
		return (~((uint)ePackType >> 5) & 1) != 0;
	}

	/// <summary>
	/// The old path is taken before renaming, while the handle still refers to the old name.
	/// renamefile gets the address of the handle field so that it can update it in place.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DbcRename(DA_DBC* b, char* pPath, FILETYPE FileType, char* pOldPath)
	{
		if (pOldPath != null)
			fhandle2path(*(int*)((byte*)b + 28), pOldPath);
		return renamefile((int*)((byte*)b + 28), pPath, FileType);
	}

	/// <summary>
	/// A zero handle counts as already removed and returns true. Otherwise the handle is
	/// unregistered and zeroed even when removal fails, and the removal result is returned.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DbcRemoveFile(DA_DBC* b)
	{
		int handle = *(int*)((byte*)b + 28);
		if (handle == 0)
			return true;
		bool result = fileremove(handle);
		unregister_file(*(int*)((byte*)b + 28));
		*(int*)((byte*)b + 28) = 0;
		return result;
	}

	/// <summary>
	/// Typed wrappers that pass through to falloc_ and ffree; each allocation must be released with
	/// its matching Free method.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AllocSBytes(uint size, sbyte** pPtr, [MarshalAs(UnmanagedType.U1)] bool Pool, [MarshalAs(UnmanagedType.U1)] bool zeroMem)
	{
		return falloc_(size, (void**)pPtr, Pool, zeroMem);
	}

	internal static unsafe void FreeSBytes(sbyte** ptr)
	{
		ffree((void**)ptr);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AllocPackInfo(uint size, DBPACKINFO** pPtr, [MarshalAs(UnmanagedType.U1)] bool Pool, [MarshalAs(UnmanagedType.U1)] bool zeroMem)
	{
		return falloc_(size, (void**)pPtr, Pool, zeroMem);
	}

	internal static unsafe void FreePackInfo(DBPACKINFO** ptr)
	{
		ffree((void**)ptr);
	}
}
