/*
 * Lets unmanaged structures reach managed objects and walks native vector, tree and string layouts
 * through fixed offsets. Each Create/Set/Get/Free group keeps a GCHandle's value in the first four
 * bytes of a slot, so a DataColumn, DataRow, Type, OleDbParameter, string, StringBuilder or
 * Exception can be stored there. A slot must be created before it is set or read, and freed once;
 * freeing writes zero back into it. The vector helpers read begin, end and capacity-end addresses
 * at offsets 0, 4 and 8. Tree nodes keep their value 16 bytes in, and iterators hold one 32-bit
 * address that steps by 4 bytes.
 */
using System;
using System.Diagnostics;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;

internal unsafe partial class Module1
{
	/// <summary>
	/// Allocates a handle with no target and stores its value as an int in the slot at self; the
	/// handle keeps any later target reachable until FreeDataColumnRoot is called. Returns self so
	/// the call can be chained.
	/// </summary>
	[SecuritySafeCritical, DebuggerStepThrough]
	internal static kh* CreateDataColumnRoot(kh* self)
	{
		var handle = GCHandle.Alloc(null);
		*(int*)self = (int)(IntPtr)handle;
		return self;
	}

	/// <summary>
	/// Frees the handle held in the slot, then writes zero over the slot so it no longer holds the
	/// freed handle's value. The slot must hold a handle made by CreateDataColumnRoot.
	/// </summary>
	[DebuggerStepThrough, SecurityCritical]
	internal static void FreeDataColumnRoot(kh* self)
	{
		var pointer = new IntPtr(*(int*)self);
		var handle = (GCHandle)pointer;
		handle.Free();
		*(int*)self = 0;
	}

	/// <summary>
	/// Replaces the target of the existing handle without allocating a new one; passing null drops
	/// the reference while the handle itself stays allocated.
	/// </summary>
	[DebuggerStepThrough, SecurityCritical]
	internal static kh* SetDataColumnRoot(kh* self, DataColumn value)
	{
		var pointer = new IntPtr(*(int*)self);
		var handle = (GCHandle)pointer;
		handle.Target = value;
		return self;
	}

	/// <summary>
	/// Reads the handle's current target and casts it to DataColumn; a slot that was created but
	/// never set yields null.
	/// </summary>
	[SecuritySafeCritical]
	internal static DataColumn GetDataColumnRoot(kh* self)
	{
		var pointer = new IntPtr(*(int*)self);
		var handle = (GCHandle)pointer;
		return (DataColumn)handle.Target;
	}

	/// <summary>
	/// DataRow slots follow the same create, set, read and free protocol as the DataColumn group.
	/// </summary>
	[SecuritySafeCritical, DebuggerStepThrough]
	internal static ki* CreateDataRowRoot(ki* self)
	{
		var handle = GCHandle.Alloc(null);
		*(int*)self = (int)(IntPtr)handle;
		return self;
	}

	/// <summary>
	/// Must run once per created slot; the slot is zero afterwards.
	/// </summary>
	[DebuggerStepThrough, SecurityCritical]
	internal static void FreeDataRowRoot(ki* self)
	{
		var pointer = new IntPtr(*(int*)self);
		var handle = (GCHandle)pointer;
		handle.Free();
		*(int*)self = 0;
	}

	[DebuggerStepThrough, SecurityCritical]
	internal static ki* SetDataRowRoot(ki* self, DataRow value)
	{
		var pointer = new IntPtr(*(int*)self);
		var handle = (GCHandle)pointer;
		handle.Target = value;
		return self;
	}

	[SecuritySafeCritical]
	internal static DataRow GetDataRowRoot(ki* self)
	{
		var pointer = new IntPtr(*(int*)self);
		var handle = (GCHandle)pointer;
		return (DataRow)handle.Target;
	}

	/// <summary>
	/// Reads the same target as GetDataRowRoot and returns the same result.
	/// </summary>
	[SecuritySafeCritical]
	internal static DataRow DereferenceDataRowRoot(ki* self)
	{
		var pointer = new IntPtr(*(int*)self);
		var handle = (GCHandle)pointer;
		return (DataRow)handle.Target;
	}

	/// <summary>
	/// Type slots follow the same protocol; this group offers Create, Free and Set.
	/// </summary>
	[SecuritySafeCritical, DebuggerStepThrough]
	internal static dv* CreateTypeRoot(dv* self)
	{
		var handle = GCHandle.Alloc(null);
		*(int*)self = (int)(IntPtr)handle;
		return self;
	}

	[DebuggerStepThrough, SecurityCritical]
	internal static void FreeTypeRoot(dv* self)
	{
		var pointer = new IntPtr(*(int*)self);
		var handle = (GCHandle)pointer;
		handle.Free();
		*(int*)self = 0;
	}

	[DebuggerStepThrough, SecurityCritical]
	internal static dv* SetTypeRoot(dv* self, Type value)
	{
		var pointer = new IntPtr(*(int*)self);
		var handle = (GCHandle)pointer;
		handle.Target = value;
		return self;
	}

	/// <summary>
	/// OleDbParameter slots follow the same handle protocol as the other groups.
	/// </summary>
	[DebuggerStepThrough, SecuritySafeCritical]
	internal static kj* CreateOleDbParameterRoot(kj* self)
	{
		var handle = GCHandle.Alloc(null);
		*(int*)self = (int)(IntPtr)handle;
		return self;
	}

	[DebuggerStepThrough, SecurityCritical]
	internal static void FreeOleDbParameterRoot(kj* self)
	{
		var pointer = new IntPtr(*(int*)self);
		var handle = (GCHandle)pointer;
		handle.Free();
		*(int*)self = 0;
	}

	[DebuggerStepThrough, SecurityCritical]
	internal static kj* SetOleDbParameterRoot(kj* self, OleDbParameter value)
	{
		var pointer = new IntPtr(*(int*)self);
		var handle = (GCHandle)pointer;
		handle.Target = value;
		return self;
	}

	[SecuritySafeCritical]
	internal static OleDbParameter GetOleDbParameterRoot(kj* self)
	{
		var pointer = new IntPtr(*(int*)self);
		var handle = (GCHandle)pointer;
		return (OleDbParameter)handle.Target;
	}

	/// <summary>
	/// Returns the same target that GetOleDbParameterRoot returns.
	/// </summary>
	[SecuritySafeCritical]
	internal static OleDbParameter DereferenceOleDbParameterRoot(kj* self)
	{
		var pointer = new IntPtr(*(int*)self);
		var handle = (GCHandle)pointer;
		return (OleDbParameter)handle.Target;
	}

	/// <summary>
	/// String slots use the same handle protocol; the handle lets the string stay reachable from
	/// native memory.
	/// </summary>
	[SecuritySafeCritical, DebuggerStepThrough]
	internal static kk* CreateStringRoot(kk* self)
	{
		var handle = GCHandle.Alloc(null);
		*(int*)self = (int)(IntPtr)handle;
		return self;
	}

	[DebuggerStepThrough, SecurityCritical]
	internal static void FreeStringRoot(kk* self)
	{
		var pointer = new IntPtr(*(int*)self);
		var handle = (GCHandle)pointer;
		handle.Free();
		*(int*)self = 0;
	}

	[DebuggerStepThrough, SecurityCritical]
	internal static kk* SetStringRoot(kk* self, string value)
	{
		var pointer = new IntPtr(*(int*)self);
		var handle = (GCHandle)pointer;
		handle.Target = value;
		return self;
	}

	[SecuritySafeCritical]
	internal static string GetStringRoot(kk* self)
	{
		var pointer = new IntPtr(*(int*)self);
		var handle = (GCHandle)pointer;
		return (string)handle.Target;
	}

	/// <summary>
	/// StringBuilder slots use the same handle protocol as the string group.
	/// </summary>
	[SecuritySafeCritical, DebuggerStepThrough]
	internal static kl* CreateStringBuilderRoot(kl* self)
	{
		var handle = GCHandle.Alloc(null);
		*(int*)self = (int)(IntPtr)handle;
		return self;
	}

	[SecurityCritical, DebuggerStepThrough]
	internal static void FreeStringBuilderRoot(kl* self)
	{
		var pointer = new IntPtr(*(int*)self);
		var handle = (GCHandle)pointer;
		handle.Free();
		*(int*)self = 0;
	}

	[SecurityCritical, DebuggerStepThrough]
	internal static kl* SetStringBuilderRoot(kl* self, StringBuilder value)
	{
		var pointer = new IntPtr(*(int*)self);
		var handle = (GCHandle)pointer;
		handle.Target = value;
		return self;
	}

	[SecuritySafeCritical]
	internal static StringBuilder GetStringBuilderRoot(kl* self)
	{
		var pointer = new IntPtr(*(int*)self);
		var handle = (GCHandle)pointer;
		return (StringBuilder)handle.Target;
	}

	/// <summary>
	/// Exception slots follow the same protocol; this group offers Create, Free and Set.
	/// </summary>
	[DebuggerStepThrough, SecuritySafeCritical]
	internal static km* CreateExceptionRoot(km* self)
	{
		var handle = GCHandle.Alloc(null);
		*(int*)self = (int)(IntPtr)handle;
		return self;
	}

	[DebuggerStepThrough, SecurityCritical]
	internal static void FreeExceptionRoot(km* self)
	{
		var pointer = new IntPtr(*(int*)self);
		var handle = (GCHandle)pointer;
		handle.Free();
		*(int*)self = 0;
	}

	[SecurityCritical, DebuggerStepThrough]
	internal static km* SetExceptionRoot(km* self, Exception value)
	{
		var pointer = new IntPtr(*(int*)self);
		var handle = (GCHandle)pointer;
		handle.Target = value;
		return self;
	}

	/// <summary>
	/// Copies the begin address at offset 0 into the iterator at result.
	/// </summary>
	internal static std.ed* IndexVectorBegin(std.dz* self, std.ed* result)
	{
		*(int*)result = *(int*)self;
		return result;
	}

	/// <summary>
	/// Copies the end address at offset 4, one past the last element.
	/// </summary>
	internal static std.ed* IndexVectorEnd(std.dz* self, std.ed* result)
	{
		*(int*)result = *(int*)((sbyte*)self + 4);
		return result;
	}

	/// <summary>
	/// Zeros begin, end and capacity-end, giving an empty list that owns no storage; the allocator
	/// argument is not read.
	/// </summary>
	internal static mtl.ka* ConstructStringList(mtl.ka* self, mtl.kn* allocator)
	{
		*(int*)self = 0;
		*(int*)((sbyte*)self + 4) = 0;
		*(int*)((sbyte*)self + 8) = 0;
		return self;
	}

	/// <summary>
	/// Passes the list, viewed through its vector layout, to bjn.
	/// </summary>
	internal static void DestroyStringList(mtl.ka* self)
	{
		bjn((std.kq*)self);
	}

	internal static std.kr* StringVectorBegin(std.kq* self, std.kr* result)
	{
		*(int*)result = *(int*)self;
		return result;
	}

	internal static std.kr* StringVectorEnd(std.kq* self, std.kr* result)
	{
		*(int*)result = *(int*)((sbyte*)self + 4);
		return result;
	}

	/// <summary>
	/// Counts elements as (end - begin) / 4. For begin 0x1000 and end 0x1010 the byte gap is 16,
	/// giving 4.
	/// </summary>
	internal static uint StringVectorSize(std.kq* self)
	{
		return (uint)((*(int*)((sbyte*)self + 4) - *(int*)self) >> 2);
	}

	/// <summary>
	/// Calls cma on the container, then sets end back to begin, so the size becomes 0 while the
	/// capacity-end slot at offset 8 keeps its value.
	/// </summary>
	internal static void StringVectorClear(std.kq* self)
	{
		cma((std._Container_base0*)self);
		*(int*)((sbyte*)self + 4) = *(int*)self;
	}

	internal static mtl.kn* StringAllocator(mtl.kn* self)
	{
		return self;
	}

	/// <summary>
	/// Zeros the head and count slots, then stores in offset 0 the address that bmo returns for
	/// this tree; the predicate argument is not read.
	/// </summary>
	internal static mtl.cs* ConstructIndexSet(mtl.cs* self, std.ks* _pred)
	{
		*(int*)self = 0;
		*(int*)((sbyte*)self + 4) = 0;
		*(int*)self = bmo((std.lu*)self);
		return self;
	}

	internal static std.ku* IndexTreeBegin(std.kt* self, std.ku* result)
	{
		*(int*)result = *(int*)self;
		return result;
	}

	/// <summary>
	/// The element count is held directly at offset 4 instead of being derived from addresses.
	/// </summary>
	internal static uint IndexTreeSize(std.kt* self)
	{
		return (uint)*(int*)((sbyte*)self + 4);
	}

	internal static mtl.kv* ConstructObjectList(mtl.kv* self, mtl.kw* allocator)
	{
		*(int*)self = 0;
		*(int*)((sbyte*)self + 4) = 0;
		*(int*)((sbyte*)self + 8) = 0;
		return self;
	}

	internal static void DestroyObjectList(mtl.kv* self)
	{
		bkc((std.kz*)self);
	}

	internal static std.la* ObjectVectorBegin(std.kz* self, std.la* result)
	{
		*(int*)result = *(int*)self;
		return result;
	}

	internal static std.la* ObjectVectorEnd(std.kz* self, std.la* result)
	{
		*(int*)result = *(int*)((sbyte*)self + 4);
		return result;
	}

	internal static uint ObjectVectorSize(std.kz* self)
	{
		return (uint)((*(int*)((sbyte*)self + 4) - *(int*)self) >> 2);
	}

	/// <summary>
	/// Returns begin + _Pos * 4 without a bounds check, so _Pos must be below ObjectVectorSize. For
	/// begin 0x2000 and _Pos 3 the result is 0x200C.
	/// </summary>
	internal static MIAdoDotNetObject** ObjectVectorAt(std.kz* self, uint _Pos)
	{
		return (MIAdoDotNetObject**)(((sbyte*)*(int*)self) + (int)_Pos * 4);
	}

	internal static void ObjectVectorClear(std.kz* self)
	{
		cma((std._Container_base0*)self);
		*(int*)((sbyte*)self + 4) = *(int*)self;
	}

	internal static mtl.kw* ObjectAllocator(mtl.kw* self)
	{
		return self;
	}

	internal static mtl.jk* ConstructTypeList(mtl.jk* self, mtl.lb* allocator)
	{
		*(int*)self = 0;
		*(int*)((sbyte*)self + 4) = 0;
		*(int*)((sbyte*)self + 8) = 0;
		return self;
	}

	internal static void DestroyTypeList(mtl.jk* self)
	{
		bkk((std.le*)self);
	}

	internal static std.lf* TypeVectorBegin(std.le* self, std.lf* result)
	{
		*(int*)result = *(int*)self;
		return result;
	}
	/// <summary>
	/// Differs from the overload above only in iterator type; both copy the begin address.
	/// </summary>
	internal static std.lg* TypeVectorBegin(std.le* self, std.lg* result)
	{
		*(int*)result = *(int*)self;
		return result;
	}

	internal static std.lf* TypeVectorEnd(std.le* self, std.lf* result)
	{
		*(int*)result = *(int*)((sbyte*)self + 4);
		return result;
	}
	internal static std.lg* TypeVectorEnd(std.le* self, std.lg* result)
	{
		*(int*)result = *(int*)((sbyte*)self + 4);
		return result;
	}

	internal static uint TypeVectorSize(std.le* self)
	{
		return (uint)((*(int*)((sbyte*)self + 4) - *(int*)self) >> 2);
	}

	internal static mtl.lb* TypeAllocator(mtl.lb* self)
	{
		return self;
	}

	/// <summary>
	/// Sets the iterator to address zero.
	/// </summary>
	internal static std.kr* InitStringIterator(std.kr* self)
	{
		*(int*)self = 0;
		return self;
	}

	/// <summary>
	/// The stored address is itself the element pointer, so reading the iterator is just a cast.
	/// </summary>
	internal static mtl.@string** DereferenceStringIterator(std.kr* self)
	{
		return (mtl.@string**)*(int*)self;
	}

	/// <summary>
	/// Advances by 4 bytes, one pointer-sized element.
	/// </summary>
	internal static std.kr* IncrementStringIterator(std.kr* self)
	{
		*(int*)self = *(int*)self + 4;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool StringConstIteratorEquals(std.lh* self, std.lh* _Right)
	{
		// Two iterators are equal when their stored addresses match.
		return (*(int*)self == *(int*)_Right) ? (byte)1 != 0 : (byte)0 != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool StringConstIteratorNotEquals(std.lh* self, std.lh* _Right)
	{
		// True when the stored addresses differ.
		return (((*(int*)self == *(int*)_Right) ? (byte)1 : (byte)0) == 0) ? (byte)1 != 0 : (byte)0 != 0;
	}

	internal static std.lg* InitTypeIterator(std.lg* self)
	{
		*(int*)self = 0;
		return self;
	}

	internal static AllType** DereferenceTypeIterator(std.lg* self)
	{
		return (AllType**)*(int*)self;
	}

	internal static std.lg* IncrementTypeIterator(std.lg* self)
	{
		*(int*)self = *(int*)self + 4;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TypeIteratorEquals(std.lg* self, std.lg* _Right)
	{
		return (*(int*)self == *(int*)_Right) ? (byte)1 != 0 : (byte)0 != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TypeIteratorNotEquals(std.lg* self, std.lg* _Right)
	{
		return (((*(int*)self == *(int*)_Right) ? (byte)1 : (byte)0) == 0) ? (byte)1 != 0 : (byte)0 != 0;
	}

	internal static std.ku* InitTreeIterator(std.ku* self)
	{
		*(int*)self = 0;
		return self;
	}

	/// <summary>
	/// A tree iterator holds a node address; the value lies 16 bytes into the node, so the result
	/// is node + 16.
	/// </summary>
	internal static std.li* DereferenceTreeIterator(std.ku* self)
	{
		return (std.li*)(*(int*)self + 16);
	}

	internal static std.li* TreeIteratorTarget(std.ku* self)
	{
		return (std.li*)(*(int*)self + 16);
	}

	internal static std.ku* IncrementTreeIterator(std.ku* self)
	{
		// Passes the iterator to bkp and returns self.
		bkp((std.mi*)self);
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TreeConstIteratorEquals(std.jw* self, std.jw* _Right)
	{
		return (*(int*)self == *(int*)_Right) ? (byte)1 != 0 : (byte)0 != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TreeConstIteratorNotEquals(std.jw* self, std.jw* _Right)
	{
		return (((*(int*)self == *(int*)_Right) ? (byte)1 : (byte)0) == 0) ? (byte)1 != 0 : (byte)0 != 0;
	}

	internal static uint SetCount(jl* self)
	{
		// Reads the count kept at offset 4.
		return (uint)*(int*)((sbyte*)self + 4);
	}

	internal static MIAdoDotNetObject** DereferenceObjectIterator(std.la* self)
	{
		return (MIAdoDotNetObject**)*(int*)self;
	}

	internal static std.la* IncrementObjectIterator(std.la* self)
	{
		*(int*)self = *(int*)self + 4;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ObjectConstIteratorNotEquals(std.lj* self, std.lj* _Right)
	{
		return (((*(int*)self == *(int*)_Right) ? (byte)1 : (byte)0) == 0) ? (byte)1 != 0 : (byte)0 != 0;
	}

	internal static AllType** DereferenceTypeConstIterator(std.lf* self)
	{
		return (AllType**)*(int*)self;
	}

	internal static std.lf* IncrementTypeConstIterator(std.lf* self)
	{
		*(int*)self = *(int*)self + 4;
		return self;
	}

	/// <summary>
	/// Passes the tree and the head address from offset 0 to bjv.
	/// </summary>
	internal static void FreeSetHead(std.lk* self)
	{
		bjv((std.lu*)self, *(int*)self);
	}

	internal static void FreeMapHead(std.ll* self)
	{
		bjv((std.lu*)self, *(int*)self);
	}

	/// <summary>
	/// Returns the index of the first character at or after _Off that matches any of the _Count
	/// characters in _Ptr, or uint.MaxValue if none does. For "abc", set "cx" and _Off 0, it tests
	/// 'a' and 'b' without a match, then finds 'c' and returns 2.
	/// </summary>
	internal static uint FindFirstOf(std.cq* self, char* _Ptr, uint _Off, uint _Count)
	{
		// The length is read from offset 16 and the capacity value from offset 20.
		uint length = (uint)*(int*)((sbyte*)self + 16);
		// An empty set, an empty string or an offset at or past the end skips the search and
		// yields uint.MaxValue.
		if (0 < _Count && _Off < length)
		{
			// When the capacity value at offset 20 is 8 or more, the characters are read through
			// the pointer stored at offset 0; below 8 they start at self itself.
			char* data = 8 <= (uint)*(int*)((sbyte*)self + 20) ? *(char**)self : (char*)self;
			char* end = data + length;
			for (char* current = data + _Off; current < end; current++)
			{
				for (uint index = 0; index < _Count; index++)
				{
					if (_Ptr[index] == *current)
						return (uint)(current - data);
				}
			}
		}
		return uint.MaxValue;
	}

	/// <summary>
	/// Searches backwards for the last character at or before _Off that matches any character in
	/// _Ptr, returning its index or uint.MaxValue. For "abca" with set "a" and _Off past the end,
	/// the start is index 3, which matches at once.
	/// </summary>
	internal static uint FindLastOf(std.cq* self, char* _Ptr, uint _Off, uint _Count)
	{
		uint length = (uint)*(int*)((sbyte*)self + 16);
		if (0 < _Count && 0 < length)
		{
			char* data = 8 <= (uint)*(int*)((sbyte*)self + 20) ? *(char**)self : (char*)self;
			// An _Off at or past the length is clamped to the last index. For "abca", set "a" and
			// _Off 2, 'c' and 'b' fail and the match is at 0.
			char* current = data + (_Off < length ? _Off : length - 1);
			while (true)
			{
				for (uint index = 0; index < _Count; index++)
				{
					if (_Ptr[index] == *current)
						return (uint)(current - data);
				}
				// Stops after testing the first character, so current never moves before data.
				if (current == data)
					break;
				current--;
			}
		}
		return uint.MaxValue;
	}

	/// <summary>
	/// Has no body; calling it changes nothing.
	/// </summary>
	internal static void ReleaseIndexAllocator(std.ev* self, std.ew* other)
	{
	}

	internal static uint IndexVectorCapacity(std.dz* self)
	{
		// Capacity is (capacity-end - begin) / 4; the slot at offset 8 marks the end of the
		// allocated storage.
		return (uint)(*(sbyte**)((sbyte*)self + 8) - *(int*)self) >> 2;
	}

	internal static uint IndexVectorSize(std.dz* self)
	{
		return (uint)(*(sbyte**)((sbyte*)self + 4) - *(int*)self) >> 2;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IndexVectorEmpty(std.dz* self)
	{
		// Empty exactly when begin and end hold the same address.
		return (*(int*)self == *(int*)((sbyte*)self + 4)) ? (byte)1 != 0 : (byte)0 != 0;
	}

	internal static void IndexVectorClear(std.dz* self)
	{
		// Same reset as StringVectorClear: calls cma, then sets end to begin; capacity is kept.
		cma((std._Container_base0*)self);
		*(int*)((sbyte*)self + 4) = *(int*)self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IndexVectorInside(std.dz* self, uint* _Ptr)
	{
		// True only for addresses in the half-open range from begin up to but not including end.
		return ((_Ptr < *(sbyte**)((sbyte*)self + 4)) && ((sbyte*)*(int*)self <= (sbyte*)_Ptr)) ? (byte)1 != 0 : (byte)0 != 0;
	}

	/// <summary>
	/// Has no body; calling it changes nothing.
	/// </summary>
	internal static void OrphanIndexRange(std.dz* self, uint* first, uint* last)
	{
	}

	internal static void ReleaseBufferAllocator(std.fc* self, std.fe* other)
	{
	}

	internal static std.kq* ConstructStringVectorValue(std.kq* self, mtl.kn* _Al)
	{
		*(int*)self = 0;
		*(int*)((sbyte*)self + 4) = 0;
		*(int*)((sbyte*)self + 8) = 0;
		return self;
	}

	internal static void DestroyStringVectorValue(std.kq* self)
	{
		bjn(self);
	}

	/// <summary>
	/// Has no body; the elements between _First and _Last are left untouched.
	/// </summary>
	internal static void DestroyStringRange(std.kq* self, mtl.@string** _First, mtl.@string** _Last)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool StringVectorInside(std.kq* self, mtl.@string** _Ptr)
	{
		return ((_Ptr < *(sbyte**)((sbyte*)self + 4)) && ((sbyte*)*(int*)self <= (sbyte*)_Ptr)) ? (byte)1 != 0 : (byte)0 != 0;
	}

	internal static void OrphanStringRange(std.kq* self, mtl.@string** first, mtl.@string** last)
	{
	}

	internal static std.ln* GetStringVectorAllocator(std.lm* self, std.ln* result)
	{
		// Returns result as given without writing to it.
		return result;
	}

	internal static std.jz* ConstructIndexTreeBase(std.jz* self, std.ks* _Pred, mtl.lq* _Al)
	{
		*(int*)self = 0;
		*(int*)((sbyte*)self + 4) = 0;
		*(int*)self = bmo((std.lu*)self);
		return self;
	}

	/// <summary>
	/// Stores the address that bjt returns for _Keyval as the iterator's node.
	/// </summary>
	internal static std.ku* IndexTreeLowerBound(std.kt* self, std.ku* result, uint* _Keyval)
	{
		*(int*)result = bjt(self, _Keyval);
		return result;
	}

	internal static std.lt** IndexTreeHead(std.kt* self)
	{
		return (std.lt**)*(int*)self;
	}

	internal static uint* IndexTreeNodeKey(std.kt* self, std.lt* _Pnode)
	{
		// A node's key sits 16 bytes into the node, the same place its value starts.
		return (uint*)((sbyte*)_Pnode + 16);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IndexLess(std.ks* self, uint* _Left, uint* _Right)
	{
		// Compares as unsigned 32-bit values, so 0xFFFFFFFF counts as the largest key and
		// IndexLess(1, 0xFFFFFFFF) is true.
		return (((uint)*(int*)_Left < (uint)*(int*)_Right) ? (byte)1 : (byte)0) != 0;
	}

	internal static std.ks* GetIndexComparer(std.lk* self, std.ks* result)
	{
		// Returns result unchanged; the set argument is not read.
		return result;
	}

	internal static mtl.lq* IndexTreeAllocator(mtl.lq* self)
	{
		return self;
	}

	internal static void FreeTreeHead(std.lu* self)
	{
		// Passes the tree and the head address from offset 0 to bjv.
		bjv(self, *(int*)self);
	}

	/// <summary>
	/// Returns the value pointer unchanged; the key of a value is the value itself.
	/// </summary>
	internal static std.li* IdentityValue(std.li* _Val)
	{
		return _Val;
	}

	internal static std.kz* ConstructObjectVector(std.kz* self, mtl.kw* _Al)
	{
		*(int*)self = 0;
		*(int*)((sbyte*)self + 4) = 0;
		*(int*)((sbyte*)self + 8) = 0;
		return self;
	}

	internal static void DestroyObjectVector(std.kz* self)
	{
		// Passes the object vector to bkc.
		bkc(self);
	}

	internal static void DestroyObjectRange(std.kz* self, MIAdoDotNetObject** _First, MIAdoDotNetObject** _Last)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ObjectVectorInside(std.kz* self, MIAdoDotNetObject** _Ptr)
	{
		// True only when _Ptr lies from begin up to but not including end.
		return ((_Ptr < *(sbyte**)((sbyte*)self + 4)) && ((sbyte*)*(int*)self <= (sbyte*)_Ptr)) ? (byte)1 != 0 : (byte)0 != 0;
	}

	internal static void OrphanObjectRange(std.kz* self, MIAdoDotNetObject** first, MIAdoDotNetObject** last)
	{
	}

	internal static std.ma* GetObjectVectorAllocator(std.lz* self, std.ma* result)
	{
		return result;
	}

	internal static std.le* ConstructTypeVector(std.le* self, mtl.lb* _Al)
	{
		*(int*)self = 0;
		*(int*)((sbyte*)self + 4) = 0;
		*(int*)((sbyte*)self + 8) = 0;
		return self;
	}

	internal static void DestroyTypeVector(std.le* self)
	{
		// Passes the type vector to bkk.
		bkk(self);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TypeVectorInside(std.le* self, AllType** _Ptr)
	{
		return ((_Ptr < *(sbyte**)((sbyte*)self + 4)) && ((sbyte*)*(int*)self <= (sbyte*)_Ptr)) ? (byte)1 != 0 : (byte)0 != 0;
	}

	internal static void OrphanTypeRange(std.le* self, AllType** first, AllType** last)
	{
	}

	internal static std.me* GetTypeVectorAllocator(std.md* self, std.me* result)
	{
		return result;
	}

	/// <summary>
	/// Stores _Parg as the iterator's address; the container argument is not read.
	/// </summary>
	internal static std.kr* InitStringIterator(std.kr* self, mtl.@string** _Parg, std._Container_base0* _Pvector)
	{
		*(int*)self = (int)(_Parg);
		return self;
	}

	internal static std.lh* InitStringConstIterator(std.lh* self)
	{
		*(int*)self = 0;
		return self;
	}

	internal static mtl.@string** DereferenceStringConstIterator(std.lh* self)
	{
		return (mtl.@string**)*(int*)self;
	}

	internal static std.lh* IncrementStringConstIterator(std.lh* self)
	{
		*(int*)self = *(int*)self + 4;
		return self;
	}

	/// <summary>
	/// Has no body; neither iterator changes.
	/// </summary>
	internal static void AdoptStringConstIterator(std.lh* self, std.lh* other)
	{
	}

	internal static std.lg* InitTypeIterator(std.lg* self, AllType** _Parg, std._Container_base0* _Pvector)
	{
		*(int*)self = (int)(_Parg);
		return self;
	}

	internal static void AdoptTypeIterator(std.lg* self, std.lg* other)
	{
	}

	/// <summary>
	/// Stores the node address; the list argument is not read.
	/// </summary>
	internal static std.ku* InitTreeIterator(std.ku* self, std.lt* _Pnode, std.mh* _Plist)
	{
		*(int*)self = (int)(_Pnode);
		return self;
	}

	internal static std.jw* InitTreeConstIterator(std.jw* self)
	{
		*(int*)self = 0;
		return self;
	}

	internal static std.li* DereferenceTreeConstIterator(std.jw* self)
	{
		// Reads the value 16 bytes into the node, as the non-const tree iterator does.
		return (std.li*)(*(int*)self + 16);
	}

	internal static std.jw* IncrementTreeConstIterator(std.jw* self)
	{
		bkp((std.mi*)self);
		return self;
	}

	internal static std.lt* TreeIteratorNode(std.mi* self)
	{
		// Returns the raw node address held by the iterator.
		return (std.lt*)*(int*)self;
	}

	internal static std.la* InitObjectIterator(std.la* self, MIAdoDotNetObject** _Parg, std._Container_base0* _Pvector)
	{
		*(int*)self = (int)(_Parg);
		return self;
	}

	internal static MIAdoDotNetObject** DereferenceObjectConstIterator(std.lj* self)
	{
		return (MIAdoDotNetObject**)*(int*)self;
	}

	internal static std.lj* IncrementObjectConstIterator(std.lj* self)
	{
		*(int*)self = *(int*)self + 4;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ObjectConstIteratorEquals(std.lj* self, std.lj* _Right)
	{
		return (*(int*)self == *(int*)_Right) ? (byte)1 != 0 : (byte)0 != 0;
	}

	internal static std.lf* InitTypeConstIterator(std.lf* self, AllType** _Parg, std._Container_base0* _Pvector)
	{
		*(int*)self = (int)(_Parg);
		return self;
	}

	internal static uint IndexVectorUnused(std.dz* self)
	{
		// Free slots are (capacity-end - end) / 4. For end 0x1010 and capacity-end 0x1020, 4 more
		// elements fit without growing.
		return (uint)(*(sbyte**)((sbyte*)self + 8) - *(sbyte**)((sbyte*)self + 4)) >> 2;
	}

	internal static uint IndexVectorMaxSize(std.dz* self)
	{
		// With 4-byte elements, 0x3fffffff elements span 0xFFFFFFFC bytes, the largest count whose
		// byte size still fits in 32 bits.
		return (uint)(0x3fffffff);
	}

	/// <summary>
	/// Picks a new capacity of at least _Count, normally 1.5 times the current one. With capacity
	/// 10 the candidate is 15, so _Count 12 gives 15 and _Count 20 gives 20.
	/// </summary>
	internal static uint IndexVectorGrowTo(std.dz* self, uint _Count)
	{
		uint _S = (uint)(*(sbyte**)((sbyte*)self + 8) - *(int*)self) >> 2;
		// If adding half the capacity would pass 0x3fffffff, the candidate becomes 0 and _Count is
		// chosen in the next step.
		uint _Masize = 0x3fffffff - (_S >> 1) < _S ? 0 : _S + (_S >> 1);
		return (_Masize < _Count ? _Count : _Masize);
	}

	internal static uint StringVectorUnused(std.kq* self)
	{
		return (uint)(*(sbyte**)((sbyte*)self + 8) - *(sbyte**)((sbyte*)self + 4)) >> 2;
	}

	internal static uint StringVectorMaxSize(std.kq* self)
	{
		return (uint)(0x3fffffff);
	}

	/// <summary>
	/// Same growth rule as IndexVectorGrowTo: 1.5 times the capacity, or _Count if that is larger.
	/// </summary>
	internal static uint StringVectorGrowTo(std.kq* self, uint _Count)
	{
		uint _S = (uint)(*(sbyte**)((sbyte*)self + 8) - *(int*)self) >> 2;
		uint _Masize = 0x3fffffff - (_S >> 1) < _S ? 0 : _S + (_S >> 1);
		return (_Masize < _Count ? _Count : _Masize);
	}

	/// <summary>
	/// Zeros begin, end and capacity-end; the allocator argument is not read.
	/// </summary>
	internal static std.lm* ConstructStringVectorAllocBase(std.lm* self, mtl.kn* allocator)
	{
		*(int*)self = 0;
		*(int*)((sbyte*)self + 4) = 0;
		*(int*)((sbyte*)self + 8) = 0;
		return self;
	}

	internal static std.ln* StringVectorAllocatorCopy(std.ln* self)
	{
		return self;
	}

	/// <summary>
	/// Same setup as ConstructIndexSet: zero head and count, then store the address that bmo
	/// returns at offset 0.
	/// </summary>
	internal static std.kt* ConstructIndexTree(std.kt* self, std.ks* _Parg, mtl.lq* _Al)
	{
		*(int*)self = 0;
		*(int*)((sbyte*)self + 4) = 0;
		*(int*)self = bmo((std.lu*)self);
		return self;
	}

	internal static uint* IndexTreeKeyOfValue(std.kt* self, std.li* _Val)
	{
		// The value pointer is returned as the key pointer, since the stored value is the key.
		return (uint*)((uint*)_Val);
	}

	internal static std.lt** TreeNodeLeft(std.lt* _Pnode)
	{
		// The left link is the first field of a node, at offset 0.
		return (std.lt**)((sbyte**)_Pnode);
	}

	internal static std.li* TreeNodeValue(std.lt* _Pnode)
	{
		// A node's value starts 16 bytes in, matching DereferenceTreeIterator.
		return (std.li*)((sbyte*)_Pnode + 16);
	}

	internal static uint ObjectVectorUnused(std.kz* self)
	{
		// Free element slots between end and capacity-end, counted in 4-byte units.
		return (uint)(*(sbyte**)((sbyte*)self + 8) - *(sbyte**)((sbyte*)self + 4)) >> 2;
	}

	internal static uint ObjectVectorMaxSize(std.kz* self)
	{
		return (uint)(0x3fffffff);
	}
}
