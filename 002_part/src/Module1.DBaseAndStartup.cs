/*
 * Maps column descriptions (`MIColumnInfo`) to dBASE field descriptors (`dBFIELD`) for two
 * backends, `DA_dBase` and `DA_Native`, and checks whether an existing field can hold a column. It
 * also reads records and sizes from an open `DBFFILE` through fixed byte offsets, and wraps an AID
 * file whose handle is the int at offset 4 of `DSAccessAIDFile`. Small helpers compute capacities
 * over `MIColumnInfo` pointer arrays in 4-byte slots. The rest is module startup and unload state:
 * shared static flags (`apc`, `ape`, `apn`, `aou`, `aok`, `apf`, `__native_startup_state`) set and
 * cleared by the reset, uninitialize and unload methods. `ColumnToDBaseField` writes the field's
 * width and decimals back into the column, so a later `DBaseFieldFitsColumn` check compares
 * against adjusted values.
 */
using System.Runtime.InteropServices;
using System.Security;
using System.Diagnostics;
using System.Security.Permissions;
using System.Security.Policy;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System;
using System.Runtime;
using System.Security.Principal;
using System.Runtime.Versioning;

internal unsafe partial class Module1 
{
  /// <summary>
  /// Fills the field's type, width and decimals from the column type, then copies width and
  /// decimals back into the column. Unknown column types return false and change nothing. For 'D'
  /// and 'L' this method sets no width or decimals, so the values copied back are whatever
  /// `dBField` already held.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool ColumnToDBaseField(DA_dBase* b, dBFIELD* dBField, MIColumnInfo* Field)
  {
    switch (Field->ColumnType)
    {
    default:
      return false;
    case 1:
      // A width of 254 or less survives the `sbyte` store: for example, width 200 becomes -56 in
      // `FieldWidth`, and the (byte) cast on write-back restores 200.
      if ((uint)Field->ColumnWidth > 254u)
        return false;
      dBField->FieldType = (sbyte)'C';
      dBField->FieldWidth = (sbyte)Field->ColumnWidth;
      break;
    case 2:
      dBField->FieldType = (sbyte)'N';
      dBField->FieldWidth = (sbyte)Field->ColumnWidth;
      dBField->Decimals = (sbyte)Field->Decimals;
      break;
    case 3:
      dBField->FieldType = (sbyte)'N';
      dBField->FieldWidth = 11;
      break;
    case 4:
      dBField->FieldType = (sbyte)'N';
      dBField->FieldWidth = 6;
      break;
    case 5:
      dBField->FieldType = (sbyte)'D';
      break;
    case 6:
      dBField->FieldType = (sbyte)'L';
      break;
    // Type 8 gets a fixed numeric layout of 19 characters with 9 of them after the decimal point.
    case 8:
      dBField->FieldType = (sbyte)'N';
      dBField->FieldWidth = 19;
      dBField->Decimals = 9;
      break;
    case 13:
      dBField->FieldType = (sbyte)'C';
      dBField->FieldWidth = 25;
      break;
    }
    // Write-back: for example, a type 3 column of any width leaves here with `ColumnWidth` 11.
    Field->ColumnWidth = (byte)dBField->FieldWidth;
    Field->Decimals = (byte)dBField->Decimals;
    return true;
  }

  /// <summary>
  /// Field types are compared as ASCII codes: 67 'C', 68 'D', 70 'F', 76 'L', 78 'N'. Any other
  /// field type returns false.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool DBaseFieldFitsColumn(DA_dBase* b, dBFIELD* dBField, MIColumnInfo* Field)
  {
    switch (dBField->FieldType)
    {
    default:
      return false;
    case 67:
      // A 'C' field fits only a type 1 column of exactly the same width.
      return Field->ColumnType == 1 && (byte)dBField->FieldWidth == Field->ColumnWidth;
    case 68:
      return Field->ColumnType == 5;
    case 70:
    case 78:
      switch (Field->ColumnType)
      {
      default:
        return false;
      case 2:
        // For example, an 'N' field 8 wide with 2 decimals fits a type 2 column 10 wide with 2
        // decimals, but not one 6 wide or one with 3 decimals.
        return (byte)dBField->FieldWidth <= (uint)Field->ColumnWidth && (byte)dBField->Decimals == Field->Decimals;
      case 3:
        return (byte)dBField->FieldWidth <= 11u && dBField->Decimals == 0;
      case 4:
        return (byte)dBField->FieldWidth <= 6u && dBField->Decimals == 0;
      case 8:
        // A type 8 column accepts an 'F' or 'N' field of any width and decimals.
        return true;
      }
    case 76:
      return Field->ColumnType == 6;
    }
  }

  /// <summary>
  /// True when `_Ptr` lies in `[Myfirst, Mylast)`, with addresses compared as unsigned 32-bit
  /// values.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool cek(std.eb* b, MIColumnInfo** _Ptr)
    => (uint)_Ptr < (uint)b->Mylast && (uint)b->Myfirst <= (uint)_Ptr;

  internal static unsafe void cem(std.eb* b, MIColumnInfo** A_0, MIColumnInfo** A_1)
    { }

  internal static unsafe std.qt* cen(std.qs* b, std.qt* i)
    => i;

  /// <summary>
  /// Unused capacity in 4-byte slots, (`Myend` - `Mylast`) / 4.
  /// </summary>
  internal static unsafe uint ceo(std.eb* b)
    => ((uint)b->Myend - (uint)b->Mylast) >> 2;

  internal static unsafe uint cep(std.eb* b)
    => 0x3FFFFFFFu;

  /// <summary>
  /// Growth policy: current capacity plus half of it, but at least `_Count`. For example, 10 slots
  /// give 15, so a request for 12 returns 15 and a request for 20 returns 20.
  /// </summary>
  internal static unsafe uint ceq(std.eb* b, uint _Count)
  {
    uint extended_count;
    uint current_capacity = ((uint)b->Myend - (uint)b->Myfirst) >> 2;
    uint max_growth_by_half = current_capacity >> 1;
    // The test is written as max - half < current so the sum is never formed when it would pass
    // 0x3FFFFFFF; in that case only `_Count` is returned.
    if (0x3FFFFFFFu - max_growth_by_half < current_capacity)
      extended_count = 0u;
    else
      extended_count = max_growth_by_half + current_capacity;

    uint returned_count;
    if (extended_count >= _Count)
      returned_count = extended_count;
    else
      returned_count = _Count;

    return returned_count;
  }

  internal static unsafe std.qt* cet(std.qt* b)
    => b;

  /// <summary>
  /// Total capacity in 4-byte slots, (`Myend` - `Myfirst`) / 4.
  /// </summary>
  internal static unsafe uint ceu(std.eb* b)
    => ((uint)b->Myend - (uint)b->Myfirst) >> 2;

  internal static unsafe void cev(std.eb* b, MIColumnInfo** _First, MIColumnInfo** _Last)
    { }

  internal static unsafe mtl.qw* cew(mtl.qw* b)
    => b;

  internal static unsafe uint cez(std.qt* b)
    => 0x3FFFFFFFu;

  internal static unsafe uint cfc(mtl.qw* _Al)
    => 0x3FFFFFFFu;

  internal static unsafe MIColumnInfo** cfh(MIColumnInfo** _Val)
    => _Val;

  /// <summary>
  /// Stores `*_V0` into `*_Ptr` only when `_Ptr` is non-null; the first argument is not used. The
  /// other two- and four-argument store helpers here follow the same pattern.
  /// </summary>
  internal static unsafe void cfi(std.qt* b, MIColumnInfo** _Ptr, MIColumnInfo** _V0)
  {
    if (_Ptr != null) {
      *_Ptr = *_V0;
    }
  }

  internal static unsafe void cfj(std.qt* b, MIColumnInfo** _Ptr, MIColumnInfo** _V0)
  {
    if (_Ptr != null) {
      *_Ptr = *_V0;
    }
  }

  internal static unsafe void cfl(MIColumnInfo** _First, MIColumnInfo** _Last, std.qt* _Al)
  {
  }

  internal static unsafe uint cfn(int __unnamed000, mtl.qw* _Al)
    => 0x3FFFFFFFu;

  internal static unsafe uint cfr(mtl.qw* b)
    => 0x3FFFFFFFu;

  internal static unsafe MIColumnInfo** cfu(MIColumnInfo** _Arg)
    => _Arg;

  internal static unsafe void cfv(mtl.qw* _Al, MIColumnInfo** _Ptr, MIColumnInfo** _V0)
  {
    if (_Ptr != null) {
      *_Ptr = *_V0;
    }
  }

  internal static unsafe MIColumnInfo** cfw(MIColumnInfo** _Arg)
    => _Arg;

  internal static unsafe void cfx(mtl.qw* _Al, MIColumnInfo** _Ptr, MIColumnInfo** _V0)
  {
    if (_Ptr != null) {
      *_Ptr = *_V0;
    }
  }

  internal static unsafe std._Scalar_ptr_iterator_tag cfz(MIColumnInfo** A_0, MIColumnInfo** A_1)
  {
    std._Scalar_ptr_iterator_tag _Iter_cat = new std._Scalar_ptr_iterator_tag();
    return _Iter_cat;
  }

  internal static unsafe void cfl(MIColumnInfo** _First, MIColumnInfo** _Last, std.qt* _Al, std._Scalar_ptr_iterator_tag __unnamed003)
  { }

  /// <summary>
  /// Forwards to `falloc_`, which receives `pPtr` as the place to put the allocated block; `Pool`
  /// and `zeroMem` pass through unchanged.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool AllocColumnInfoPointers(uint size, MIColumnInfo*** pPtr, [MarshalAs(UnmanagedType.U1)] bool Pool, [MarshalAs(UnmanagedType.U1)] bool zeroMem)
    => falloc_(size, (void**)pPtr, Pool, zeroMem);

  internal static unsafe void cgb(int __unnamed000, mtl.qw* _Al, MIColumnInfo** _Ptr, MIColumnInfo** _V0)
  {
    if (_Ptr != null) {
      *_Ptr = *_V0;
    }
  }

  internal static unsafe void cgc(int __unnamed000, mtl.qw* _Al, MIColumnInfo** _Ptr, MIColumnInfo** _V0)
  {
    if (_Ptr != null) {
      *_Ptr = *_V0;
    }
  }

  /// <summary>
  /// Always returns null, whatever the argument.
  /// </summary>
  internal static unsafe MIColumnInfo** cgd(MIColumnInfo** A_0)
    => null;

  internal static unsafe void cgf(mtl.qw* b, MIColumnInfo** _Ptr, MIColumnInfo** _Val)
  {
    if (_Ptr != null) {
      *_Ptr = *_Val;
    }
  }

  internal static unsafe void cgg(MIColumnInfo** _p, MIColumnInfo** _v)
  {
    if (_p != null) {
      *_p = *_v;
    }
  }

  internal static unsafe void cgh(std.qt* b, MIColumnInfo** _Ptr, MIColumnInfo** _V0)
  {
    if (_Ptr != null) {
      *_Ptr = *_V0;
    }
  }

  internal static unsafe void cgi(std.qt* b, MIColumnInfo** _Ptr)
  { }

  internal static unsafe MIColumnInfo** cgj(MIColumnInfo** _Arg)
    => _Arg;

  internal static unsafe void cgk(mtl.qw* _Al, MIColumnInfo** _Ptr, MIColumnInfo** _V0)
  {
    if (_Ptr != null) {
      *_Ptr = *_V0;
    }
  }

  internal static unsafe void cgl(mtl.qw* _Al, MIColumnInfo** _Ptr)
  { }

  internal static unsafe void cgm(int __unnamed000, mtl.qw* _Al, MIColumnInfo** _Ptr, MIColumnInfo** _V0)
  {
    if (_Ptr != null)
      *_Ptr = *_V0;
  }

  internal static unsafe void cgn(int __unnamed000, mtl.qw* _Al, MIColumnInfo** _Ptr)
  { }

  internal static unsafe void cgo(mtl.qw* b, MIColumnInfo** _Ptr)
  { }

  internal static unsafe void cgp(MIColumnInfo** _p)
  { }

  /// <summary>
  /// Same write-back contract as the `DA_dBase` overload, but types 3, 4, 5, 8, 40, 42 and 43 go
  /// into 'C' fields of a fixed width of 2, 4 or 8. Types 40, 42 and 43 are accepted only by this
  /// overload.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool ColumnToDBaseField(DA_Native* b, dBFIELD* dBField, MIColumnInfo* Field)
  {
    switch (Field->ColumnType)
    {
    default:
      return false;
    case 1:
      if ((uint)Field->ColumnWidth > 254u)
        return false;
      else
      {
        dBField->FieldType = (sbyte)'C';
        dBField->FieldWidth = (sbyte)Field->ColumnWidth;
      }
      break;
    case 2:
      dBField->FieldType = (sbyte)'N';
      dBField->FieldWidth = (sbyte)Field->ColumnWidth;
      dBField->Decimals = (sbyte)Field->Decimals;
      break;
    case 3:
      dBField->FieldType = (sbyte)'C';
      dBField->FieldWidth = 4;
      break;
    case 4:
      dBField->FieldType = (sbyte)'C';
      dBField->FieldWidth = 2;
      break;
    case 5:
      dBField->FieldType = (sbyte)'C';
      dBField->FieldWidth = 4;
      break;
    case 6:
      dBField->FieldType = (sbyte)'L';
      break;
    case 8:
      dBField->FieldType = (sbyte)'C';
      dBField->FieldWidth = 8;
      break;
    case 13:
      dBField->FieldType = (sbyte)'C';
      dBField->FieldWidth = 25;
      break;
    case 40:
      dBField->FieldType = (sbyte)'C';
      dBField->FieldWidth = 8;
      break;
    case 42:
      dBField->FieldType = (sbyte)'C';
      dBField->FieldWidth = 4;
      break;
    case 43:
      dBField->FieldType = (sbyte)'C';
      dBField->FieldWidth = 8;
      break;
    }
    Field->ColumnWidth = (byte)dBField->FieldWidth;
    Field->Decimals = (byte)dBField->Decimals;
    return true;
  }

  /// <summary>
  /// Always returns false without reading its arguments.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool cgt(DA_Native* b, mtl.cr* vctColumnInfo)
    => false;

  /// <summary>
  /// Native counterpart of DBaseFieldFitsColumn: each binary type must sit in a character field of exactly its fixed
  /// width.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool DBaseFieldFitsColumn(DA_Native* b, dBFIELD* dBField, MIColumnInfo* Field)
  {
    switch (dBField->FieldType)
    {
    default:
      return false;
    case 67:
      // Fixed-width types must match exactly the widths `ColumnToDBaseField` assigns them in this
      // backend; only type 1 compares against the column's own width.
      switch (Field->ColumnType)
      {
      default:
        return false;
      case 1:
        return Field->ColumnWidth == (byte)dBField->FieldWidth;
      case 3:
        return dBField->FieldWidth == (sbyte)4;
      case 4:
        return dBField->FieldWidth == (sbyte)2;
      case 5:
        return dBField->FieldWidth == (sbyte)4;
      case 8:
        return dBField->FieldWidth == (sbyte)8;
      case 40:
        return dBField->FieldWidth == (sbyte)8;
      case 42:
        return dBField->FieldWidth == (sbyte)4;
      case 43:
        return dBField->FieldWidth == (sbyte)8;
      }
    case 76:
      return Field->ColumnType == 6;
    case 77:
      return Field->ColumnType == 9;
    case 78:
      // An 'N' field fits a type 8 column at any width, or a type 2 column of equal width;
      // decimals are not compared here.
      if ((Field->ColumnWidth != (byte)dBField->FieldWidth || Field->ColumnType != 2) && Field->ColumnType != 8)
        return false;
      break;
    }
    return true;
  }

  /// <summary>
  /// The parameters are in source-then-destination order and are swapped for `memmove`, which
  /// copies overlapping ranges correctly.
  /// </summary>
  internal static unsafe void* MoveBytes(void* from, void* to, uint len)
  {
    return memmove(to, from, len);
  }

  /// <summary>
  /// Returns 0 only for a non-null file whose byte at offset 4 is nonzero; `dBsize` uses that same
  /// byte to choose how to compute the size.
  /// </summary>
  internal static unsafe int chj(DBFFILE* dbffd)
  {
    if (dbffd != null)
    {
      if (*((byte*)dbffd + 4) != (byte)0)
        return 0;
    }
    return 1;
  }

  /// <summary>
  /// Assembles four bytes, least significant first: bytes 01 02 03 04 yield 0x04030201.
  /// </summary>
  internal static unsafe int GetInt32LittleEndian(byte* bufptr)
  {
		byte *bufptr1 = bufptr;

		/* get first byte */
		int var = *bufptr1;
		bufptr1 = (bufptr1+1);

		/* get second byte */
		var |= (*bufptr1++) << 8;

		/* get third and fourth bytes */
		var |= ((*(bufptr1+1) << 8) | *bufptr1) << 16;
    return var;
  }

  /// <summary>
  /// Writes var as four little-endian bytes, the inverse of GetInt32LittleEndian; cptr must have room for four
  /// bytes.
  /// </summary>
  internal static unsafe void PutInt32LittleEndian(int @var, sbyte* cptr)
  {
		*cptr = (sbyte)@var;
		cptr++;
		*cptr = (sbyte)(@var>>8);
		cptr++;
		*cptr = (sbyte)(@var>>16);
		*(cptr+1) = (sbyte)(@var>>24);
  }

  /// <summary>
  /// Records are numbered from 1. For example, with a 50-byte record length (ushort at 16) and a
  /// 98-byte header (ushort at 44), record 3 starts at 2*50+98 = 198. The read fills the buffer
  /// whose address is the int at 20, up to the ushort count at 18.
  /// </summary>
  internal static unsafe int ReadRecordBuffer(DBFFILE* dbffd, int recno)
  {
    long offset;

    offset = (((long)(recno - 1)) * ((ushort)(*(ushort*)((byte*)dbffd+16)))) + ((ushort)(*(ushort*)(((byte*)dbffd)+44)));

    if (lseek2(*(int*)(dbffd), (int)(offset), 0) == -1)
    {
      // On a failed seek or read, `chm` is called and 1 is returned before any bookkeeping field
      // changes.
      chm(dbffd);
      return 1;
    }

    int bytesRead = read2(*(int*)(dbffd), (void*)(*(int*)(((byte*)dbffd)+20)), (ushort)(*(ushort*)(((byte*)dbffd)+18)));
    if (bytesRead == -1)
    {
      chm(dbffd);
      return 1;
    }
    *(int*)(((byte*)dbffd)+28) = recno;
    *(short*)(((byte*)dbffd)+32) = (short)(bytesRead / (ushort)(*(ushort*)(((byte*)dbffd)+16)));
    return 0;
  }

  /// <summary>
  /// Returns 1 and leaves `*size` unset for a null file, a mode byte of 0, or an unknown mode.
  /// Modes 1 and 8 report the int at 8, modes 2 and 4 add the short at 32, and mode 16 subtracts
  /// it.
  /// </summary>
  internal static unsafe int dBsize(DBFFILE* dbffd, int* size)
  {
    if ((dbffd == null) || (*((byte*)dbffd + 4) == (byte)0))
      return 1;

    switch (*((byte*)dbffd + 4))
    {
      case 1:
      case 8:
        *size = *(int*)((byte*)dbffd+8);
      break;

      case 2:
      case 4:
        *size = (ushort)(*(ushort*)((byte*)dbffd+32)) + *(int*)((byte*)dbffd+8);
      break;

      case 16:
        *size = *(int*)((byte*)dbffd+8) - (ushort)(*(ushort*)((byte*)dbffd+32));
      break;

      default:
        return 1;
    }

    return 0;
  }

  internal static unsafe int dBupdr(DBFFILE* dbffd, int recno, void* record)
  {
    // Thin wrapper over `chu` with a fixed final flag of 1; `dBgetr` below likewise calls `chs`
    // with a fixed 0.
    return chu(dbffd, recno, (sbyte*)record, 1);
  }

  internal static unsafe int dBgetr(DBFFILE* dbffd, int recno, void* record, sbyte* status)
  {
    return chs(dbffd, recno, 0, (sbyte*)record, status);
  }

  internal static unsafe int vswprintf(char* _String, char* _Format, sbyte* _Ap)
    => _vswprintf(_String, _Format, _Ap);

  internal static unsafe Init* cic(Init* b)
    => b;

  internal static void DllEnsureInit()
  { }

  internal static void DllForceTerm()
  { }

  /// <summary>
  /// Reorders the arguments for the other `SetError` overload, passing 0 in its third position.
  /// </summary>
  internal static unsafe void SetError(eErrorLevel iErrorLevel, _GUID* ComponentGUID, int iErrorID, int iResourceID, char* pMsg0, char* pMsg1)
    => SetError(iErrorLevel, iResourceID, 0, ComponentGUID, iErrorID, pMsg0, pMsg1);

  internal static unsafe int GetFileTimestamp(DBInfoImpl* b)
    => file_get_timestamp(b->m_dbiFileDesc);

  internal static FILETYPE DatabaseTypeToFileType(DATABASE_TYPE db_type)
  {
    return db_type switch
    {
      DATABASE_TYPE.UP_DATABASE => FILETYPE._UP,
      DATABASE_TYPE.PARADOX_DATABASE => FILETYPE._PX,
      DATABASE_TYPE.SQL_DATABASE => FILETYPE._F6,
      DATABASE_TYPE.PARADOX7_DATABASE => FILETYPE._P7,
      DATABASE_TYPE.DBASE_DATABASE => FILETYPE._DBF,
      DATABASE_TYPE.CSV_DATABASE => FILETYPE._CSV,
      DATABASE_TYPE.NATIVE_DATABASE => FILETYPE._NATIVE,
      _ => FILETYPE._DB_NONE
    };
  }

  internal static unsafe std.qa* cbn(std.eb* b, std.qa* i)
  {
    *(int*)(i) = (((int*)b)[0]);
    return i;
  }

  internal static unsafe std.qa* cbo(std.eb* b, std.qa* i)
  {
    *(int*)(i) = (((int*)b)[1]);
    return i;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool SetErrorOnFailure(DBInfoImpl* b, [MarshalAs(UnmanagedType.U1)] bool bOK, int ErroriID, int ResourceID, char* pMsg0, char* pMsg1)
  {
    // An error is recorded only when none is already pending, so the first failure is kept; `bOK`
    // is returned so callers can test the result directly.
    if (bOK == false && HaveErrors() == false)
    {
      SetError(eErrorLevel.eFail, ErroriID, ResourceID, pMsg0, pMsg1);
    }
    return bOK;
  }


  internal static FILETYPE DefaultFileType(FILETYPE FileType)
  {
    FILETYPE file_type = FileType;
    // `NULLFT` means no type was given and becomes `_DB_DEFAULT`; `AidFileRename` and
    // `AidFileCopy` repeat this step inline.
    if (file_type == FILETYPE.NULLFT)
    {
      file_type = FILETYPE._DB_DEFAULT;
    }
    return file_type;
  }

  /// <summary>
  /// A handle of 0 means nothing is registered. When the byte at offset 8 is nonzero the file is
  /// removed before it is unregistered. Zeroing the handle makes a second call do nothing.
  /// </summary>
  internal static unsafe void AidFileRelease(DSAccessAIDFile* b)
  {
    int handle = *(int*)((byte*)b+4);
    if (handle != 0)
    {
      if ((int)(*((byte*)b+8)) != 0)
      {
        fileremove(handle);
      }
      unregister_file(*(int*)((byte*)b+4));
      *(int*)((byte*)b+4) = 0;
    }
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool AidFileOpen(DSAccessAIDFile* b, eOpenMode OpenMode)
    => fileopen(*(int*)((byte*)b+4), OpenMode, 0) >= 0;

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool AidFileClose(DSAccessAIDFile* b)
    => close2(*(int*)((byte*)b+4)) >= 0;

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool AidFileRemove(DSAccessAIDFile* b)
  {
    // The result of the removal is kept before AidFileRelease clears the handle, so it is still reported
    // after cleanup.
    bool result = fileremove(*(int*)((byte*)b+4));
    AidFileRelease(b);
    return result;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool AidFileRename(DSAccessAIDFile* b, char* pchNewPath, FILETYPE FileType, char* pchOldPath)
  {
    FILETYPE file_type = FileType;
    if (file_type == FILETYPE.NULLFT)
    {
      file_type = FILETYPE._DB_DEFAULT;
    }
    // The old path is read from the handle before the rename, because `renamefile` receives the
    // handle by address.
    if (pchOldPath != null)
    {
      fhandle2path(*(int*)((byte*)b + 4), pchOldPath);
    }

    return renamefile((int*)((byte*)b + 4), pchNewPath, file_type);
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool AidFileCopy(DSAccessAIDFile* b, char* pchPath, FILETYPE FileType)
  {
    FILETYPE file_type = FileType;
    if (file_type == FILETYPE.NULLFT)
    {
      file_type = FILETYPE._DB_DEFAULT;
    }

    // The target is registered only for the copy and is unregistered whatever `filecopy` returns.
    int target = register_file(pchPath, file_type, true);
    bool result = filecopy(*(int*)((byte*)b + 4), target, false);
    unregister_file(target);
    return result;
  }

  /// <summary>
  /// Entry `ID` is read from offset (ID-1)*4: for example, ID 3 reads 4 bytes at offset 8. IDs of 0
  /// or less return false without reading.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool AidFileReadObjectOffset(DSAccessAIDFile* b, int ID, int* pObjOffset)
  {
    bool result = false;
    if (ID > 0) 
    {
      /*
       * AID numbers are 1's based, DB_<object>_LIST_ITEM files are 0's based.
       * Also we're dealing with longs here 
       */
      if (lseek2(*(int*)((byte*)b + 4), ID * 4 - 4, 0) != -1 && read2(*(int*)((byte*)b + 4), (void*)pObjOffset, 4u) == 4)
      {
        result = true;
      }
    }
    return result;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsInDllMain()
  {
    // A value of uint.MaxValue means the code is not inside DllMain; 0 and 1 are process detach
    // and attach, and any other reason also counts as inside.
    return __native_dllmain_reason switch
    {
      1u => true,
      0u => true,
      _ => uint.MaxValue != __native_dllmain_reason,
    };
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsInProcessAttach()
    => __native_dllmain_reason == 1;

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsInProcessDetach()
    => __native_dllmain_reason == 0;

  /// <summary>
  /// True for uint.MaxValue and for every reason other than process attach (1) and detach (0).
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsOutsideLoaderLock()
    => __native_dllmain_reason == uint.MaxValue || (__native_dllmain_reason != 1 && __native_dllmain_reason != 0);

  internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
    => throw new c.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);

  internal static void ThrowModuleLoadException(string errorMessage)
    => throw new c.ModuleLoadException(errorMessage);

  internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
    => throw new c.ModuleLoadException(errorMessage, innerException);

  internal static void RegisterModuleUninitializer(EventHandler handler)
    => c.ModuleUninitializer._ModuleUninitializer!.AddHandler(handler);

  /// <summary>
  /// Reads the 16-byte GUID layout in host byte order: a 32-bit field, two 16-bit fields, then
  /// eight single bytes.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe Guid ToGuid(_GUID* guid)
    => new Guid((uint)(*(int*)guid), *(ushort*)((byte*)guid + 4), *(ushort*)((byte*)guid + 6), *((byte*)guid + 8), *((byte*)guid + 9), *((byte*)guid + 10), *((byte*)guid + 11), *((byte*)guid + 12), *((byte*)guid + 13), *((byte*)guid + 14), *((byte*)guid + 15));


  /// <summary>
  /// Returns 0 with no effect; it has the same `void*` cookie signature as
  /// `UninitializeDefaultDomain`.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe int DoNothing(void* cookie)
  {
    GC.KeepAlive(int.MaxValue);
    return 0;
  }

  /// <summary>
  /// &amp;&amp; binds tighter than ||. The result is true when `cki()` holds and `apc` is clear, or
  /// when `ckj()` holds, `ape` is clear and native startup is still uninitialized.
  /// </summary>
  [SecuritySafeCritical]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool NeedsInitialization()
    => cki() && apc == false || ckj() && ape == false && __native_startup_state == __enative_startup_state.__uninitialized;

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsAppDomainInitialized()
    => apd;

  /// <summary>
  /// These reset helpers each return one static flag or progress state to its starting value, with
  /// no locking.
  /// </summary>
  internal static void ResetDomainInitialized()
    => aou = 0;

  internal static void ResetUnloadStarted()
    => aok = 0;

  internal static void ResetInitializedFlag()
    => aop = false;

  internal static void ResetPerProcessState()
    => aox = c.Progress.State.New_call;

  internal static void ResetNativeState()
    => aos = c.Progress.State.New_call;

  internal static void ResetPerAppDomainState()
    => apa = c.Progress.State.New_call;

  internal static void ResetVtablesState()
    => aon = c.Progress.State.New_call;

  [SecurityCritical]
  internal static unsafe void InitializeDefaultAppDomain(c.LanguageSupport* b)
  {
    // The message is set before `ckm` runs, so a failure during initialization reports this stage.
    SetStringRoot((kk*)b, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
    ckm();
    return;
  }

  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe void InitializeUninitializer(c.LanguageSupport* b)
  {
    SetStringRoot((kk*)b, "The C++ module failed to load during registration for the unload events.\n");
    // Registers `DomainUnload` with the module uninitializer so it runs when the domain unloads.
    RegisterModuleUninitializer(DomainUnload);
    return;
  }

  [SecurityCritical]
  internal static void CallAppExit()
    => _app_exit_callback();

  /// <summary>
  /// Runs the exit callback and clears `apc`. Native CRT teardown happens only if `apn` was set; it
  /// returns the startup state to uninitialized so `NeedsInitialization` can report true again.
  /// </summary>
  [SecurityCritical]
  internal unsafe static int UninitializeDefaultDomain(void* cookie)
  {
    _exit_callback();

    apc = false;
    if (apn)
    {
      _cexit();
      __native_startup_state = __enative_startup_state.__uninitialized;
      apn = false;
    }

    ape = false;
    return 0;
  }

  [SecurityCritical]
  [PrePrepareMethod]
  [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
  internal static void DomainUnload(object source, EventArgs arguments)
  {
    // Does nothing unless `aou` is nonzero. The exchange on `aok` lets only the first caller
    // continue until `ResetUnloadStarted` clears it.
    if (aou != 0)
    {
      if (Interlocked.Exchange(ref aok, 1) == 0)
      {
        // `CallAppExit` runs for every first unload, but `cld` runs only when this decrement
        // brings `apf` to zero.
        bool lastReference = Interlocked.Decrement(ref apf) == 0;

        CallAppExit();
        if (lastReference)
        {
          cld();
        }
      }
    }
  }
}
