/*
 * Bridges native-layout structs and ADO.NET objects. A managed object such as a DataTable,
 * command, reader or connection is reached from a struct through a GCHandle whose IntPtr sits in
 * the struct's first 32 bits. An Init method allocates that handle with no target, Set points it
 * at an object, Get and Target read it back, and Free releases it and zeroes the slot, so Init
 * must come first and Free last. Around these sit forwarding wrappers, string helpers that measure
 * NUL-terminated text before passing a count, and type tests over ALLTYPE_TYPE and
 * System.TypeCode. Table helpers read and write DSAccessTable fields at fixed byte offsets.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	/// <summary>
	/// Allocator entry used by AllocChars; Cdecl and one-byte bool marshalling for both flags and
	/// the result must match the native side, or arguments and the return value are misread.
	/// </summary>
	[DllImportAttribute("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImplAttribute(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurityAttribute()]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern unsafe bool falloc_(uint p0, void** p1, [MarshalAs(UnmanagedType.U1)] bool p2, [MarshalAs(UnmanagedType.U1)] bool p3);

	/// <summary>
	/// GuardLock and GuardUnlock call these on the critical section inside a MIGuard, so each Enter
	/// needs a matching Leave from the same thread.
	/// </summary>
	[DllImportAttribute("kernel32.dll", EntryPoint = "EnterCriticalSection", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImplAttribute(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurityAttribute()]
	internal static extern unsafe void EnterCriticalSection(_RTL_CRITICAL_SECTION* criticalSection);

	[DllImportAttribute("kernel32.dll", EntryPoint = "LeaveCriticalSection", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImplAttribute(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurityAttribute()]
	internal static extern unsafe void LeaveCriticalSection(_RTL_CRITICAL_SECTION* criticalSection);

/// <summary>
/// Copies the pointer held in *_V0 into the slot _Ptr; a null slot is skipped and is not an error.
/// pass turns true only after the store, so delete runs in finally only if an exception leaves the
/// try block first.
/// </summary>
internal static unsafe void ConstructCharPtr (
	mtl.es* _Al,
	char** _Ptr,
	char** _V0
)
{
	char** _Myptr_P0 = _Ptr;
	bool pass = false;
	try
	{
		if (_Ptr != null)
		{
			*_Ptr = *_V0;
		}

		pass = true;
	}
	finally
	{
		if (!pass) delete( _Myptr_P0, _Ptr );
	}
}

/// <summary>
/// Returns a fresh default tag whatever the two pointers are; the tag carries no data and only
/// selects an overload that takes this tag type, such as DestroyUIntRange.
/// </summary>
internal static unsafe std._Scalar_ptr_iterator_tag PtrCategoryUInt (
	uint* A_0,
	uint* A_1
)
{
	std._Scalar_ptr_iterator_tag A_2 = new std._Scalar_ptr_iterator_tag();
	return A_2;
}

/// <summary>
/// Does nothing for the range, since uint values have nothing to tear down.
/// </summary>
internal static unsafe void DestroyUIntRange (
	uint* _First,
	uint* _Last,
	std.fe* _Al,
	std._Scalar_ptr_iterator_tag __unnamed003
)
{
}

/// <summary>
/// Reinterprets the char** as void** so falloc_ receives the caller's pointer slot; Pool and
/// zeroMem pass through unchanged and the result is falloc_'s.
/// </summary>
[return: MarshalAs( UnmanagedType.U1 )]
internal static unsafe bool AllocChars (
	uint size,
	char** pPtr,
	[MarshalAs( UnmanagedType.U1 )]
	bool Pool,
	[MarshalAs( UnmanagedType.U1 )]
	bool zeroMem
)
{
	return falloc_( size, ( ( void** )( pPtr ) ), Pool, zeroMem );
}

/// <summary>
/// The same guarded pointer store as ConstructCharPtr, for sbyte pointers: a null _Ptr skips the
/// store, and delete runs only if the store throws.
/// </summary>
internal static unsafe void ConstructSBytePtr (
	std.ee* b,
	sbyte** _Ptr,
	sbyte** _V0
)
{
	sbyte** _Myptr_P0 = _Ptr;
	bool pass = false;
	try
	{
		if (_Ptr != null)
		{
			*_Ptr = *_V0;
		}

		pass = true;
	}
	finally
	{
		if (!pass) delete( _Myptr_P0, _Ptr );
	}
}

internal static unsafe void DestroySBytePtr (
	std.ee* b,
	sbyte** _Ptr
)
{
}

internal static unsafe void DestroyCharPtr (
	std._Wrap_int __unnamed000,
	mtl.es* __unnamed001,
	char** _Ptr
)
{
}

/// <summary>
/// The leading std._Wrap_int and allocator arguments are ignored; otherwise the body matches the
/// three-argument ConstructCharPtr.
/// </summary>
internal static unsafe void ConstructCharPtr (
	std._Wrap_int __unnamed000,
	mtl.es* __unnamed001,
	char** _Ptr,
	char** _V0
)
{
	char** _Myptr_P0 = _Ptr;
	bool pass = false;
	try
	{
		if (_Ptr != null)
		{
			*_Ptr = *_V0;
		}

		pass = true;
	}
	finally
	{
		if (!pass) delete( _Myptr_P0, _Ptr );
	}
}

[return: MarshalAs( UnmanagedType.U1 )]
internal static bool IsStringPtr (
	ALLTYPE_TYPE Type
)
{
	return ( Type == ALLTYPE_TYPE.ALLTYPE_STRING_CONST
		|| Type == ALLTYPE_TYPE.ALLTYPE_HEAD_STRING );
}

[return: MarshalAs( UnmanagedType.U1 )]
internal static bool IsStringHandle (
	ALLTYPE_TYPE Type
)
{
	return ( Type == ALLTYPE_TYPE.ALLTYPE_STRING_HANDLE
		|| Type == ALLTYPE_TYPE.ALLTYPE_STRING_PTR );
}

[return: MarshalAs( UnmanagedType.U1 )]
internal static bool IsFixedLenString (
	ALLTYPE_TYPE Type
)
{
	return Type == ALLTYPE_TYPE.ALLTYPE_CHARACTER;
}

/// <summary>
/// True for any kind accepted by the three narrower tests; e.g. ALLTYPE_STRING_PTR fails
/// IsStringPtr but passes IsStringHandle, so IsString returns true.
/// </summary>
[return: MarshalAs( UnmanagedType.U1 )]
internal static bool IsString (
	ALLTYPE_TYPE Type
)
{
	return IsStringPtr( Type ) == true
		|| IsStringHandle( Type ) == true
		|| IsFixedLenString( Type ) == true;
}

[return: MarshalAs( UnmanagedType.U1 )]
internal static bool IsIntNum (
	ALLTYPE_TYPE Type
)
{
	return ( Type == ALLTYPE_TYPE.ALLTYPE_NUMBER_LONG
		|| Type == ALLTYPE_TYPE.ALLTYPE_NUMBER_SHORT
		|| Type == ALLTYPE_TYPE.ALLTYPE_INTEGER64 );
}

[return: MarshalAs( UnmanagedType.U1 )]
internal static bool IsRealNum (
	ALLTYPE_TYPE Type
)
{
	return ( Type == ALLTYPE_TYPE.ALLTYPE_NUMBER_FLOAT
		|| Type == ALLTYPE_TYPE.ALLTYPE_NUMBER_DOUBLE );
}

/// <summary>
/// The union of the real and integer groups: ALLTYPE_NUMBER_FLOAT fails IsIntNum, passes IsRealNum,
/// and so gives true here.
/// </summary>
[return: MarshalAs( UnmanagedType.U1 )]
internal static bool IsNumber (
	ALLTYPE_TYPE Type
)
{
	return IsRealNum( Type ) == true
		|| IsIntNum( Type ) == true;
}

/// <summary>
/// Date and logical each match a single enum value, unlike the string and number groups.
/// </summary>
[return: MarshalAs( UnmanagedType.U1 )]
internal static bool IsDate (
	ALLTYPE_TYPE Type
)
{
	return Type == ALLTYPE_TYPE.ALLTYPE_DATE;
}

[return: MarshalAs( UnmanagedType.U1 )]
internal static bool IsLogical (
	ALLTYPE_TYPE Type
)
{
	return Type == ALLTYPE_TYPE.ALLTYPE_LOGICAL;
}

/// <summary>
/// Locks the critical section stored 4 bytes into the MIGuard, not at its start; that offset must
/// match the MIGuard layout. Pair each call with GuardUnlock.
/// </summary>
internal static unsafe void GuardLock (
	MIGuard* b
)
{
	EnterCriticalSection( ( ( _RTL_CRITICAL_SECTION* )( ( byte* )( b ) + 4 ) ) );
}

/// <summary>
/// Leaves the section at offset 4 that GuardLock entered; Win32 requires the calling thread to own
/// it.
/// </summary>
internal static unsafe void GuardUnlock (
	MIGuard* b
)
{
	LeaveCriticalSection( ( ( _RTL_CRITICAL_SECTION* )( ( byte* )( b ) + 4 ) ) );
}

/// <summary>
/// Copies through StrAssign, which skips the copy when b and _X are the same object; returns b so
/// calls can chain.
/// </summary>
internal static unsafe mtl.@string* AssignString (
	mtl.@string* b,
	mtl.@string* _X
)
{
	StrAssign( ( ( std.cq* )( b ) ), ( ( std.cq* )( _X ) ) );
	return b;
}

internal static unsafe mtl.@string* AssignString (
	mtl.@string* b,
	char* _S
)
{
	// The empty check comes first because the do-while below always steps past the first char;
	// without it an empty string would be scanned past its terminator.
	uint _N;
	if ( *( _S ) == 0 )
	{
		_N = 0;
	}
	else
	{
		char* _X = _S;
		do
		{
			_X += 1;
		}
		while ( *( _X ) != 0 );
		// The pointer difference counts chars, not bytes: for "abc" _X stops at index 3, so _N = 3
		// and the terminator is not passed as content.
		_N = ( uint )( ( int )( _X - _S ) );
	}

	aui( ( ( std.cq* )( b ) ), ( _S ), _N );
	return b;
}

/// <summary>
/// Builds the object through CreateStringBuilderRoot and returns the same pointer;
/// FreeStringBuilder is the matching release.
/// </summary>
internal static unsafe MIAdoDotNetStringBuilder* InitStringBuilder (
	MIAdoDotNetStringBuilder* b
)
{
	CreateStringBuilderRoot( ( ( kl* )( b ) ) );
	return b;
}

internal static unsafe void FreeStringBuilder (
	MIAdoDotNetStringBuilder* b
)
{
	FreeStringBuilderRoot( ( ( kl* )( b ) ) );
}

/// <summary>
/// Until ObjectHandleSet runs, the handle set up here has a null target, so ObjectHandleGet returns
/// null.
/// </summary>
internal static unsafe MIAdoDotNetObject* InitObject (
	MIAdoDotNetObject* b
)
{
	ObjectHandleInit( ( ( ke* )( b ) ) );
	return b;
}

internal static unsafe void FreeObject (
	MIAdoDotNetObject* b
)
{
	ObjectHandleFree( ( ( ke* )( b ) ) );
}

/// <summary>
/// Writes true into the bool at byte offset 146 and always reports success; ClearTableFlag writes
/// false to the same byte.
/// </summary>
[return: MarshalAs( UnmanagedType.U1 )]
internal static unsafe bool SetTableFlag (
	DSAccessTable* b
)
{
	*( ( bool* )( ( byte* )( b ) + 146 ) ) = true;
	return true;
}

/// <summary>
/// Accepts only the ten listed codes. A Guid column reports TypeCode.Object and a char column
/// TypeCode.Char, so both give false; a null Type gives TypeCode.Empty, also false.
/// </summary>
[return: MarshalAs( UnmanagedType.U1 )]
internal static unsafe bool SupportedField (
	MIAdoDotNetSystemType* coltype
)
{
	TypeCode typeCode = Type.GetTypeCode( auo( ( ( dv* )( coltype ) ) ) );
	switch ( typeCode )
	{
	case TypeCode.Byte:
	case TypeCode.Int16:
	case TypeCode.Int32:
	case TypeCode.Int64:
	case TypeCode.Decimal:
	case TypeCode.Single:
	case TypeCode.Double:
	case TypeCode.DateTime:
	case TypeCode.String:
	case TypeCode.Boolean:
		return true;
	default:
		return false;
	}
}

[return: MarshalAs( UnmanagedType.U1 )]
internal static unsafe bool UnSupportedField (
	MIAdoDotNetSystemType* coltype
)
{
	// The exact negation of SupportedField, so the two never agree.
	return !SupportedField( coltype );
}

internal static unsafe void FreeOleDbCommand (
	MIAdoDotNetOleDbCommand* b
)
{
	// After this the slot is zero; it must not be passed to CommandHandleGet or freed again.
	CommandHandleFree( ( ( kg* )( b ) ) );
}

internal static unsafe void FreeOleDbParameter (
	MIAdoDotNetOleDbParameter* b
)
{
	FreeOleDbParameterRoot( ( ( kj* )( b ) ) );
}

internal static unsafe void FreeDataTable (
	MIAdoDotNetDataTable* b
)
{
	DataTableHandleFree( ( ( kb* )( b ) ) );
}

internal static unsafe void FreeDataReader (
	MIAdoDotNetIDataReader* b
)
{
	DataReaderHandleFree( ( ( kd* )( b ) ) );
}

internal static unsafe void FreeOleDbConnection (
	MIAdoDotNetOleDbConnection* b
)
{
	ConnectionHandleFree( ( ( kf* )( b ) ) );
}

/// <summary>
/// Resolves four wide-text pointers and forwards them with the other arguments to bxa. Each string
/// object is read the same way: when the uint 20 bytes in is 8 or more, its first field is a
/// pointer to the chars; otherwise the chars lie inline at the object's start.
/// </summary>
[return: MarshalAs( UnmanagedType.U1 )]
internal static unsafe bool CreateTable (
	DSAccessTable* b,
	AccessUtility.ACCESS_DB_VERSION eCreateDBFlag,
	mtl.@string* pszTable,
	uint nColumnCount,
	MIColumnInfo* pCI,
	[MarshalAs( UnmanagedType.U1 )]
	bool bTemp
)
{
	// The string at offset 160 is reached through a pointer stored in the table; those at 120 and
	// 164 lie inside the table itself.
	byte* str160 = *( ( byte** )( ( byte* )( b ) + 160 ) );
	char* text160 = ( *( ( uint* )( str160 + 20 ) ) >= 8 ) ? *( ( char** )( str160 ) ) : ( ( char* )( str160 ) );
	char* text120 = ( *( ( uint* )( ( byte* )( b ) + 120 + 20 ) ) >= 8 ) ? *( ( char** )( ( byte* )( b ) + 120 ) ) : ( ( char* )( ( byte* )( b ) + 120 ) );
	char* tableText = ( *( ( uint* )( ( byte* )( pszTable ) + 20 ) ) >= 8 ) ? *( ( char** )( pszTable ) ) : ( ( char* )( pszTable ) );
	char* text164 = ( *( ( uint* )( ( byte* )( b ) + 164 + 20 ) ) >= 8 ) ? *( ( char** )( ( byte* )( b ) + 164 ) ) : ( ( char* )( ( byte* )( b ) + 164 ) );
	// The short at offset 118 is sign-extended to uint, so -1 arrives as 4294967295; the last
	// argument is always false.
	return bxa( *( ( mtl.@string** )( ( byte* )( b ) + 392 ) ), eCreateDBFlag, text164, tableText, nColumnCount, pCI, ( uint )( *( ( short* )( ( byte* )( b ) + 118 ) ) ), text120, text160, false );
}

[return: MarshalAs( UnmanagedType.U1 )]
internal static unsafe bool UseCurrentTable (
	DSAccessTable* b
)
{
	// The string at offset 52 is the one InsertPackRow overwrites around its bau call.
	byte* tableName = ( byte* )( b ) + 52;
	char* tableText = ( *( ( uint* )( tableName + 20 ) ) >= 8 ) ? *( ( char** )( tableName ) ) : ( ( char* )( tableName ) );
	return bac( ( b ), ( ( tableText ) ) );
}

internal static unsafe MIAdoDotNetDataRow* InitDataRow (
	MIAdoDotNetDataRow* b
)
{
	CreateDataRowRoot( ( ( ki* )( b ) ) );
	return b;
}

internal static unsafe void FreeDataRow (
	MIAdoDotNetDataRow* b
)
{
	FreeDataRowRoot( ( ( ki* )( b ) ) );
}

internal static unsafe MIAdoDotNetString* InitString (
	MIAdoDotNetString* b
)
{
	CreateStringRoot( ( ( kk* )( b ) ) );
	return b;
}

internal static unsafe void FreeString (
	MIAdoDotNetString* b
)
{
	FreeStringRoot( ( ( kk* )( b ) ) );
}

internal static unsafe MIAdoDotNetIDbCommand* InitIDbCommand (
	MIAdoDotNetIDbCommand* b
)
{
	IDbCommandHandleInit( ( ( kc* )( b ) ) );
	return b;
}

internal static unsafe void FreeIDbCommand (
	MIAdoDotNetIDbCommand* b
)
{
	IDbCommandHandleFree( ( ( kc* )( b ) ) );
}

[return: MarshalAs( UnmanagedType.U1 )]
internal static unsafe bool SupportsPack (
	DSAccessTable* b,
	ETablePackType ePackType
)
{
	// Reports support for every ETablePackType without looking at the table or the type.
	return true;
}

internal static unsafe ACCESSTABLE_PACKINFO* InitPackInfo (
	ACCESSTABLE_PACKINFO* b
)
{
	// The string lives 4 bytes into the pack info. The ints at +16 and +20 are zeroed before avh
	// runs with false, which puts it in the inline case of the test CreateTable uses; FreePackInfo
	// later calls avh on it with true.
	mtl.@string* text = ( ( mtl.@string* )( ( byte* )( b ) + 4 ) );
	*( ( int* )( ( byte* )( text ) + 16 ) ) = 0;
	*( ( int* )( ( byte* )( text ) + 20 ) ) = 0;
	avh( ( ( std.cq* )( text ) ), false, 0 );
	return b;
}

internal static unsafe void FreePackInfo (
	ACCESSTABLE_PACKINFO* b
)
{
	mtl.@string* text = ( ( mtl.@string* )( ( byte* )( b ) + 4 ) );
	avh( ( ( std.cq* )( text ) ), true, 0 );
}

[return: MarshalAs( UnmanagedType.U1 )]
internal static unsafe bool InsertPackRow (
	DSAccessTable* b,
	void* pvoidPackInfo,
	jl* Values,
	uint* pRowID
)
{
	// A null pack info returns false before any field is touched.
	if ( pvoidPackInfo == null )
	{
		return false;
	}

	// While bau runs, the string at offset 52 holds a copy of the one at 212. Afterward it is
	// overwritten from the one at 188, so bau's result is kept in result__ and returned after that
	// copy.
	aui( ( ( std.cq* )( ( byte* )( b ) + 52 ) ), ( ( std.cq* )( ( byte* )( b ) + 212 ) ), 0, uint.MaxValue );
	bool result__ = bau( b, pvoidPackInfo, Values, pRowID );
	aui( ( ( std.cq* )( ( byte* )( b ) + 52 ) ), ( ( std.cq* )( ( byte* )( b ) + 188 ) ), 0, uint.MaxValue );
	return result__;
}

internal static unsafe MIAdoDotNetException* InitException (
	MIAdoDotNetException* b
)
{
	CreateExceptionRoot( ( ( km* )( b ) ) );
	return b;
}

internal static unsafe void FreeException (
	MIAdoDotNetException* b
)
{
	FreeExceptionRoot( ( ( km* )( b ) ) );
}

internal static unsafe MIAdoDotNetOleDbCommand* InitOleDbCommand (
	MIAdoDotNetOleDbCommand* b
)
{
	CommandHandleInit( ( ( kg* )( b ) ) );
	return b;
}

internal static unsafe MIAdoDotNetIDataReader* InitDataReader (
	MIAdoDotNetIDataReader* b
)
{
	DataReaderHandleInit( ( ( kd* )( b ) ) );
	return b;
}

internal static unsafe MIAdoDotNetDataColumn* InitDataColumn (
	MIAdoDotNetDataColumn* b
)
{
	CreateDataColumnRoot( ( ( kh* )( b ) ) );
	return b;
}

internal static unsafe void FreeDataColumn (
	MIAdoDotNetDataColumn* b
)
{
	FreeDataColumnRoot( ( ( kh* )( b ) ) );
}

internal static unsafe MIAdoDotNetOleDbConnection* InitOleDbConnection (
	MIAdoDotNetOleDbConnection* b
)
{
	ConnectionHandleInit( ( ( kf* )( b ) ) );
	return b;
}

internal static unsafe MIAdoDotNetSystemType* InitSystemType (
	MIAdoDotNetSystemType* b
)
{
	CreateTypeRoot( ( ( dv* )( b ) ) );
	return b;
}

internal static unsafe void FreeSystemType (
	MIAdoDotNetSystemType* b
)
{
	FreeTypeRoot( ( ( dv* )( b ) ) );
}

internal static unsafe mtl.ct* CopyContainer (
	mtl.ct* b,
	mtl.ct* A_0
)
{
	// Copies A_0 into b through bew and returns b for chaining.
	bew( ( ( std.dz* )( b ) ), ( ( std.dz* )( A_0 ) ) );
	return b;
}

[return: MarshalAs( UnmanagedType.U1 )]
internal static unsafe bool ClearTableFlag (
	DSAccessTable* b
)
{
	*( ( bool* )( ( byte* )( b ) + 146 ) ) = false;
	return true;
}

internal static unsafe MIAdoDotNetOleDbParameter* InitOleDbParameter (
	MIAdoDotNetOleDbParameter* b
)
{
	CreateOleDbParameterRoot( ( ( kj* )( b ) ) );
	return b;
}

internal static unsafe MIAdoDotNetDataTable* InitDataTable (
	MIAdoDotNetDataTable* b
)
{
	DataTableHandleInit( ( ( kb* )( b ) ) );
	return b;
}

[return: MarshalAs( UnmanagedType.U1 )]
internal static unsafe bool PrepareTableCommand (
	DSAccessTable* b,
	MIAdoDotNetOleDbCommand* cmd,
	char* pszTblName,
	char* pszParamName,
	uint val
)
{
	// Builds the text from ahy and the table name, plus ahl, the parameter name, ahv and aha when
	// a name is given. It then replaces the command's text and parameters and always returns true.
	var sb = new System.Text.StringBuilder();
	sb.Remove( 0, sb.Length );
	sb.Append( new string( ahy ) );
	sb.Append( new string( pszTblName ) );
	string paraName = new string( pszParamName );
	if ( pszParamName != null )
	{
		sb.Append( new string( ahl ) );
		sb.Append( paraName );
		sb.Append( new string( ahv ) );
		sb.Append( new string( aha ) );
	}

	// Each step reaches the command through its GCHandle, which CommandHandleInit or
	// CommandHandleSet must already have pointed at an OleDbCommand.
	CommandHandleTarget( ( ( kg* )( cmd ) ) ).CommandText = sb.ToString();
	// Clearing first means a call without a parameter name keeps no parameter from an earlier
	// call.
	CommandHandleTarget( ( ( kg* )( cmd ) ) ).Parameters.Clear();
	if ( pszParamName != null )
	{
		// The single parameter is typed OleDbType.Integer and is then looked up by the same name
		// to receive val.
		CommandHandleTarget( ( ( kg* )( cmd ) ) ).Parameters.Add( paraName, System.Data.OleDb.OleDbType.Integer );
		CommandHandleTarget( ( ( kg* )( cmd ) ) ).Parameters[paraName].Value = val;
	}

	return true;
}

internal static unsafe std.cq* StrAssign (
	std.cq* b,
	std.cq* _Right
)
{
	// Self-assignment is skipped; otherwise aui gets start 0 and count uint.MaxValue.
	if ( b != _Right )
	{
		aui( ( b ), ( _Right ), 0, uint.MaxValue );
	}

	return b;
}

/// <summary>
/// _Ptr must not be null, because its first char is read before any check; "hi" gives _Count = 2,
/// which is passed to aui.
/// </summary>
internal static unsafe std.cq* StrAssign (
	std.cq* b,
	char* _Ptr
)
{
	uint _Count;
	if ( *( _Ptr ) == 0 )
	{
		_Count = 0;
	}
	else
	{
		char* _Tmp = _Ptr;
		do
		{
			_Tmp += 1;
		}
		while ( *( _Tmp ) != 0 );
		_Count = ( uint )( ( int )( _Tmp - _Ptr ) );
	}

	return aui( ( b ), ( _Ptr ), _Count );
}

internal static unsafe std.cq* StrAddAssign (
	std.cq* b,
	std.cq* _Right
)
{
	return bcn( ( b ), ( _Right ), 0, uint.MaxValue );
}

internal static unsafe std.cq* StrAddAssign (
	std.cq* b,
	char* _Ptr
)
{
	uint _Count;
	if ( *( _Ptr ) == 0 )
	{
		_Count = 0;
	}
	else
	{
		char* _Tmp = _Ptr;
		do
		{
			_Tmp += 1;
		}
		while ( *( _Tmp ) != 0 );
		_Count = ( uint )( ( int )( _Tmp - _Ptr ) );
	}

	return bcn( ( b ), ( _Ptr ), _Count );
}

/// <summary>
/// Same body as the matching StrAddAssign overload: both give bcn start 0 and count uint.MaxValue.
/// </summary>
internal static unsafe std.cq* StrAppend (
	std.cq* b,
	std.cq* _Right
)
{
	return bcn( ( b ), ( _Right ), 0, uint.MaxValue );
}

/// <summary>
/// Measures the NUL-terminated text the same way as StrAssign and passes the count to bcn.
/// </summary>
internal static unsafe std.cq* StrAppend (
	std.cq* b,
	char* _Ptr
)
{
	uint _Count;
	if ( *( _Ptr ) == 0 )
	{
		_Count = 0;
	}
	else
	{
		char* _Tmp = _Ptr;
		do
		{
			_Tmp += 1;
		}
		while ( *( _Tmp ) != 0 );
		_Count = ( uint )( ( int )( _Tmp - _Ptr ) );
	}

	return bcn( ( b ), ( _Ptr ), _Count );
}

internal static unsafe std.cq* StrAssignWhole (
	std.cq* b,
	std.cq* _Right
)
{
	// Unlike StrAssign there is no self-assignment check, so aui gets b and _Right even when they
	// are the same object.
	return aui( ( b ), ( _Right ), 0, uint.MaxValue );
}

internal static unsafe uint StrLength (
	std.cq* b
)
{
	// Returns the int 16 bytes into the string object, cast to uint; InitPackInfo zeroes this same
	// field.
	return ( uint )( *( ( int* )( ( byte* )( b ) + 16 ) ) );
}

/// <summary>
/// Counts the chars of _Ptr and passes them with the start offset _Off to bcp; the result is bcp's.
/// </summary>
internal static unsafe uint StrFind (
	std.cq* b,
	char* _Ptr,
	uint _Off
)
{
	uint _Count;
	if ( *( _Ptr ) == 0 )
	{
		_Count = 0;
	}
	else
	{
		char* _Tmp = _Ptr;
		do
		{
			_Tmp += 1;
		}
		while ( *( _Tmp ) != 0 );
		_Count = ( uint )( ( int )( _Tmp - _Ptr ) );
	}

	return bcp( ( b ), ( _Ptr ), ( _Off ), _Count );
}

/// <summary>
/// The same measuring step as StrFind, but the count and _Off go to aun.
/// </summary>
internal static unsafe uint StrFindLast (
	std.cq* b,
	char* _Ptr,
	uint _Off
)
{
	uint _Count;
	if ( *( _Ptr ) == 0 )
	{
		_Count = 0;
	}
	else
	{
		char* _Tmp = _Ptr;
		do
		{
			_Tmp += 1;
		}
		while ( *( _Tmp ) != 0 );
		_Count = ( uint )( ( int )( _Tmp - _Ptr ) );
	}

	return aun( ( b ), ( _Ptr ), ( _Off ), _Count );
}

//** AdoDotNetAccess

[SecuritySafeCritical]
[DebuggerStepThrough()]
internal static unsafe kb* DataTableHandleInit (
	kb* b
)
{
	// Allocates a normal GCHandle with no target and stores its IntPtr as an int in the first
	// field of b; any object set later stays alive until DataTableHandleFree.
	IntPtr tmpValue = ( IntPtr )( GCHandle.Alloc( null ) );
	*( int* )( b ) = ( int )tmpValue.ToPointer();
	return b;
}

[SecurityCritical]
[DebuggerStepThrough()]
internal static unsafe void DataTableHandleFree (
	kb* b
)
{
	// Rebuilds the handle from the stored int and frees it; the field is then zeroed so no stale
	// value remains.
	GCHandle handle = ( GCHandle )new IntPtr( *( int* )( b ) );
	handle.Free();
	*( int* )( b ) = 0;
}

[SecurityCritical]
[DebuggerStepThrough()]
internal static unsafe kb* DataTableHandleSet (
	kb* b,
	System.Data.DataTable t
)
{
	// Retargets the existing handle instead of allocating a new one, so b keeps the same handle
	// and the previous target is no longer held by it.
	GCHandle handle = ( GCHandle )new IntPtr( *( int* )( b ) );
	handle.Target = ( t );
	return b;
}

[SecuritySafeCritical]
internal static unsafe System.Data.DataTable DataTableHandleGet (
	kb* b
)
{
	GCHandle handle = ( GCHandle )new IntPtr( *( int* )( b ) );
	// Null if nothing was set; a stored object of another type makes the cast throw
	// InvalidCastException.
	return ( System.Data.DataTable )( handle.Target );
}

[SecuritySafeCritical]
[DebuggerStepThrough()]
internal static unsafe kc* IDbCommandHandleInit (
	kc* b
)
{
	IntPtr tmpValue = ( IntPtr )( GCHandle.Alloc( null ) );
	*( int* )( b ) = ( int )tmpValue.ToPointer();
	return b;
}

[SecurityCritical]
[DebuggerStepThrough()]
internal static unsafe void IDbCommandHandleFree (
	kc* b
)
{
	GCHandle handle = ( GCHandle )new IntPtr( *( int* )( b ) );
	handle.Free();
	*( int* )( b ) = 0;
}

[SecurityCritical]
[DebuggerStepThrough()]
internal static unsafe kc* IDbCommandHandleSet (
	kc* b,
	System.Data.IDbCommand t
)
{
	GCHandle handle = ( GCHandle )new IntPtr( *( int* )( b ) );
	handle.Target = ( t );
	return b;
}

[SecuritySafeCritical]
internal static unsafe System.Data.IDbCommand IDbCommandHandleGet (
	kc* b
)
{
	GCHandle handle = ( GCHandle )new IntPtr( *( int* )( b ) );
	return ( System.Data.IDbCommand )( handle.Target );
}

[SecuritySafeCritical]
internal static unsafe System.Data.IDbCommand IDbCommandHandleTarget (
	kc* b
)
{
	// Same body as IDbCommandHandleGet; neither changes the handle.
	GCHandle handle = ( GCHandle )new IntPtr( *( int* )( b ) );
	return ( System.Data.IDbCommand )( handle.Target );
}

[SecuritySafeCritical]
[DebuggerStepThrough()]
internal static unsafe kd* DataReaderHandleInit (
	kd* b
)
{
	IntPtr tmpValue = ( IntPtr )( GCHandle.Alloc( null ) );
	*( int* )( b ) = ( int )tmpValue.ToPointer();
	return b;
}

internal static unsafe kd* DataReaderHandleInit (
	kd* b,
	System.Data.IDataReader t
)
{
	// Allocates the handle already pointing at t, so no separate DataReaderHandleSet is needed.
	IntPtr tmpValue = ( IntPtr )( GCHandle.Alloc( ( t ) ) );
	*( int* )( b ) = ( int )tmpValue.ToPointer();
	return b;
}

[SecurityCritical]
[DebuggerStepThrough()]
internal static unsafe void DataReaderHandleFree (
	kd* b
)
{
	GCHandle handle = ( GCHandle )new IntPtr( *( int* )( b ) );
	handle.Free();
	*( int* )( b ) = 0;
}

[SecurityCritical]
[DebuggerStepThrough()]
internal static unsafe kd* DataReaderHandleSet (
	kd* b,
	System.Data.IDataReader t
)
{
	GCHandle handle = ( GCHandle )new IntPtr( *( int* )( b ) );
	handle.Target = ( t );
	return b;
}

internal static unsafe kd* DataReaderHandleSet (
	kd* b,
	kd* r
)
{
	// b and r keep separate handles to the same reader afterward, so each still needs its own
	// DataReaderHandleFree.
	var tmp = DataReaderHandleGet( r );
	GCHandle handle = ( GCHandle )new IntPtr( *( int* )( b ) );
	handle.Target = ( tmp );
	return b;
}

[SecuritySafeCritical]
internal static unsafe System.Data.IDataReader DataReaderHandleGet (
	kd* b
)
{
	GCHandle handle = ( GCHandle )new IntPtr( *( int* )( b ) );
	return ( System.Data.IDataReader )( handle.Target );
}

[SecuritySafeCritical]
internal static unsafe System.Data.IDataReader DataReaderHandleTarget (
	kd* b
)
{
	GCHandle handle = ( GCHandle )new IntPtr( *( int* )( b ) );
	return ( System.Data.IDataReader )( handle.Target );
}

[SecuritySafeCritical]
[DebuggerStepThrough()]
internal static unsafe ke* ObjectHandleInit (
	ke* b
)
{
	IntPtr tmpValue = ( IntPtr )( GCHandle.Alloc( null ) );
	*( int* )( b ) = ( int )tmpValue.ToPointer();
	return b;
}

[SecurityCritical]
[DebuggerStepThrough()]
internal static unsafe void ObjectHandleFree (
	ke* b
)
{
	GCHandle handle = ( GCHandle )new IntPtr( *( int* )( b ) );
	handle.Free();
	*( int* )( b ) = 0;
}

[SecurityCritical]
[DebuggerStepThrough()]
internal static unsafe ke* ObjectHandleSet (
	ke* b,
	object t
)
{
	GCHandle handle = ( GCHandle )new IntPtr( *( int* )( b ) );
	handle.Target = ( t );
	return b;
}

[SecuritySafeCritical]
internal static unsafe object ObjectHandleGet (
	ke* b
)
{
	GCHandle handle = ( GCHandle )new IntPtr( *( int* )( b ) );
	// Returns the target with no narrowing cast, so any stored object comes back unchecked.
	return ( object )( handle.Target );
}

[SecuritySafeCritical]
internal static unsafe object ObjectHandleTarget (
	ke* b
)
{
	GCHandle handle = ( GCHandle )new IntPtr( *( int* )( b ) );
	return ( object )( handle.Target );
}

[SecuritySafeCritical]
[DebuggerStepThrough()]
internal static unsafe kf* ConnectionHandleInit (
	kf* b
)
{
	// Same handle scheme as the other Init methods; ConnectionHandleFree is its matching release.
	IntPtr tmpValue = ( IntPtr )( GCHandle.Alloc( null ) );
	*( int* )( b ) = ( int )tmpValue.ToPointer();
	return b;
}

[SecurityCritical]
[DebuggerStepThrough()]
internal static unsafe void ConnectionHandleFree (
	kf* b
)
{
	GCHandle handle = ( GCHandle )new IntPtr( *( int* )( b ) );
	handle.Free();
	*( int* )( b ) = 0;
}

[SecurityCritical]
[DebuggerStepThrough()]
internal static unsafe kf* ConnectionHandleSet (
	kf* b,
	System.Data.OleDb.OleDbConnection t
)
{
	GCHandle handle = ( GCHandle )new IntPtr( *( int* )( b ) );
	handle.Target = ( t );
	return b;
}

[SecuritySafeCritical]
internal static unsafe System.Data.OleDb.OleDbConnection ConnectionHandleGet (
	kf* b
)
{
	GCHandle handle = ( GCHandle )new IntPtr( *( int* )( b ) );
	return ( System.Data.OleDb.OleDbConnection )( handle.Target );
}

[SecuritySafeCritical]
internal static unsafe System.Data.OleDb.OleDbConnection ConnectionHandleTarget (
	kf* b
)
{
	GCHandle handle = ( GCHandle )new IntPtr( *( int* )( b ) );
	return ( System.Data.OleDb.OleDbConnection )( handle.Target );
}

[SecuritySafeCritical]
[DebuggerStepThrough()]
internal static unsafe kg* CommandHandleInit (
	kg* b
)
{
	IntPtr tmpValue = ( IntPtr )( GCHandle.Alloc( null ) );
	*( int* )( b ) = ( int )tmpValue.ToPointer();
	return b;
}

internal static unsafe kg* CommandHandleInit (
	kg* b,
	System.Data.OleDb.OleDbCommand t
)
{
	// Allocates the handle already pointing at t, so CommandHandleSet is not needed first.
	IntPtr tmpValue = ( IntPtr )( GCHandle.Alloc( ( t ) ) );
	*( int* )( b ) = ( int )tmpValue.ToPointer();
	return b;
}

[SecurityCritical]
[DebuggerStepThrough()]
internal static unsafe void CommandHandleFree (
	kg* b
)
{
	GCHandle handle = ( GCHandle )new IntPtr( *( int* )( b ) );
	handle.Free();
	*( int* )( b ) = 0;
}

[SecurityCritical]
[DebuggerStepThrough()]
internal static unsafe kg* CommandHandleSet (
	kg* b,
	System.Data.OleDb.OleDbCommand t
)
{
	GCHandle handle = ( GCHandle )new IntPtr( *( int* )( b ) );
	handle.Target = ( t );
	return b;
}

internal static unsafe kg* CommandHandleSet (
	kg* b,
	kg* r
)
{
	// Copies r's command into b's own handle; both handles stay separate and each needs its own
	// CommandHandleFree.
	var tmp = CommandHandleGet( r );
	GCHandle handle = ( GCHandle )new IntPtr( *( int* )( b ) );
	handle.Target = ( tmp );
	return b;
}

[SecuritySafeCritical]
internal static unsafe System.Data.OleDb.OleDbCommand CommandHandleGet (
	kg* b
)
{
	GCHandle handle = ( GCHandle )new IntPtr( *( int* )( b ) );
	return ( System.Data.OleDb.OleDbCommand )( handle.Target );
}

[SecuritySafeCritical]
internal static unsafe System.Data.OleDb.OleDbCommand CommandHandleTarget (
	kg* b
)
{
	GCHandle handle = ( GCHandle )new IntPtr( *( int* )( b ) );
	return ( System.Data.OleDb.OleDbCommand )( handle.Target );
}
}
