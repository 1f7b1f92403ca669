/*
 * Builds 8-byte command records, calls Win32, COM and C++ runtime routines through native entry
 * points, and reads or writes native objects at fixed byte offsets. Every Build method writes
 * eight bytes at P and returns 1 without checking its arguments, so the caller must supply at
 * least eight writable bytes. Some branches leave bytes unwritten, so the buffer should be cleared
 * first. The ATL, MFC and standard-library helpers take a pointer h to an existing native object
 * and use hard-coded offsets with 32-bit pointer fields, so they depend on that exact layout. The
 * Multiplexer and VtsClean helpers reset state inside one large native block or run cleanup before
 * freeing it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
#pragma warning disable 626

internal partial class Module1
{
	/// <summary>
	/// FixedAddressValueType keeps this static at one address for the life of the application
	/// domain, so native code can hold a raw pointer to it.
	/// </summary>
	[FixedAddressValueType]
	internal static a.me moduleState;

	/// <summary>
	/// Pinned the same way as moduleState, so pointers into this field stay valid.
	/// </summary>
	[FixedAddressValueType]
	internal static a.la moduleTables;

	/// <summary>
	/// Writes eight zero bytes at P, which makes an all-zero command record. The return value is
	/// always 1.
	/// </summary>
	internal unsafe static byte BuildNop(byte* P)
	{
		*(sbyte*)P = 0;
		*(sbyte*)(P + 1) = 0;
		*(sbyte*)(P + 2) = 0;
		*(sbyte*)(P + 3) = 0;
		*(sbyte*)(P + 4) = 0;
		*(sbyte*)(P + 5) = 0;
		*(sbyte*)(P + 6) = 0;
		*(sbyte*)(P + 7) = 0;
		return 1;
	}

	/// <summary>
	/// Record layout: byte 0 is 48, byte 1 is 2 and byte 5 holds TTN. All other bytes are zero. For
	/// example, TTN 7 gives 48,2,0,0,0,7,0,0.
	/// </summary>
	internal unsafe static byte BuildJumpTitle(byte TTN, byte* P)
	{
		*(sbyte*)P = 48;
		*(sbyte*)(P + 1) = 2;
		*(sbyte*)(P + 2) = 0;
		*(sbyte*)(P + 3) = 0;
		*(sbyte*)(P + 4) = 0;
		*(P + 5) = TTN;
		*(sbyte*)(P + 6) = 0;
		*(sbyte*)(P + 7) = 0;
		return 1;
	}

	/// <summary>
	/// Same layout as BuildJumpTitle except byte 1 is 3, so the two records differ only in that
	/// byte and in which number byte 5 carries.
	/// </summary>
	internal unsafe static byte BuildJumpVtsTitle(byte VTS_TTN, byte* P)
	{
		*(sbyte*)P = 48;
		*(sbyte*)(P + 1) = 3;
		*(sbyte*)(P + 2) = 0;
		*(sbyte*)(P + 3) = 0;
		*(sbyte*)(P + 4) = 0;
		*(P + 5) = VTS_TTN;
		*(sbyte*)(P + 6) = 0;
		*(sbyte*)(P + 7) = 0;
		return 1;
	}

	/// <summary>
	/// PTTN is split across bytes 2 and 3, and only its low 10 bits survive. For example, PTTN
	/// 0x1234 gives byte 2 = 0x12 &amp; 3 = 2 and byte 3 = 0x34, so the encoded number is 0x234.
	/// </summary>
	internal unsafe static byte BuildJumpVtsPtt(ushort PTTN, byte VTS_TTN, byte* P)
	{
		*(sbyte*)P = 48;
		*(sbyte*)(P + 1) = 5;
		*(sbyte*)(P + 2) = (sbyte)((byte)(PTTN >> 8) & 3);
		*(sbyte*)(P + 3) = (sbyte)PTTN;
		*(sbyte*)(P + 4) = 0;
		*(P + 5) = VTS_TTN;
		*(sbyte*)(P + 6) = 0;
		*(sbyte*)(P + 7) = 0;
		return 1;
	}

	/// <summary>
	/// Builds one of two record shapes, chosen by Domain_ID. Both start with 48,6. Any Domain_ID
	/// other than 2 or 3 writes nothing at P, but the method still returns 1.
	/// </summary>
	internal unsafe static byte BuildJumpSystemSpace(byte Domain_ID, ushort VMGM_PGCN, byte VTS_TTN, byte VTSN, byte* P)
	{
		// In this branch VMGM_PGCN is packed into bytes 2–3 with the same 10-bit mask as
		// BuildJumpVtsPtt, byte 5 is 192, and VTS_TTN and VTSN are ignored.
		if ((int)Domain_ID == 3)
		{
			*(sbyte*)P = 48;
			*(sbyte*)(P + 1) = 6;
			*(sbyte*)(P + 2) = (sbyte)((byte)(VMGM_PGCN >> 8) & 3);
			*(sbyte*)(P + 3) = (sbyte)VMGM_PGCN;
			*(sbyte*)(P + 4) = 0;
			*(sbyte*)(P + 5) = unchecked((sbyte)192);
			*(sbyte*)(P + 6) = 0;
			*(sbyte*)(P + 7) = 0;
		}
		else if ((int)Domain_ID == 2)
		{
			*(sbyte*)P = 48;
			*(sbyte*)(P + 1) = 6;
			*(sbyte*)(P + 2) = 0;
			*(P + 3) = VTS_TTN;
			*(P + 4) = VTSN;
			*(sbyte*)(P + 5) = unchecked((sbyte)131);
			*(sbyte*)(P + 6) = 0;
			*(sbyte*)(P + 7) = 0;
		}
		return 1;
	}

	/// <summary>
	/// Same two-domain selection as BuildJumpSystemSpace, with byte 1 set to 8 instead of 6. CN_RSM
	/// chooses byte 4. A Domain_ID outside 2 and 3 leaves the buffer untouched.
	/// </summary>
	internal unsafe static byte BuildCallSystemSpace(byte Domain_ID, ushort VMGM_PGCN, byte CN_RSM, byte* P)
	{
		if ((int)Domain_ID == 3)
		{
			*(sbyte*)P = 48;
			*(sbyte*)(P + 1) = 8;
			*(sbyte*)(P + 2) = (sbyte)((byte)(VMGM_PGCN >> 8) & 3);
			*(sbyte*)(P + 3) = (sbyte)VMGM_PGCN;
			// Only CN_RSM values 0 and 1 write byte 4. Any other value leaves that byte as it was
			// in the caller's buffer.
			if (CN_RSM == 0)
			{
				*(sbyte*)(P + 4) = 0;
			}
			else if (CN_RSM == 1)
			{
				*(sbyte*)(P + 4) = 1;
			}
			*(sbyte*)(P + 5) = unchecked((sbyte)192);
			*(sbyte*)(P + 6) = 0;
			*(sbyte*)(P + 7) = 0;
		}
		else if ((int)Domain_ID == 2)
		{
			*(sbyte*)P = 48;
			*(sbyte*)(P + 1) = 8;
			*(sbyte*)(P + 2) = 0;
			*(sbyte*)(P + 3) = 0;
			// In the domain-2 branch VMGM_PGCN is ignored and bytes 2–3 are always zero. Only byte
			// 4 (from CN_RSM) and byte 5 (131) vary from the fixed pattern.
			if (CN_RSM == 0)
			{
				*(sbyte*)(P + 4) = 0;
			}
			else if (CN_RSM == 1)
			{
				*(sbyte*)(P + 4) = 1;
			}
			*(sbyte*)(P + 5) = unchecked((sbyte)131);
			*(sbyte*)(P + 6) = 0;
			*(sbyte*)(P + 7) = 0;
		}
		return 1;
	}

	/// <summary>
	/// PGCN is stored big-endian in bytes 6–7 with the top bit of the high byte masked off, keeping
	/// 15 bits. For example, PGCN 300 (0x12C) gives byte 6 = 1 and byte 7 = 0x2C.
	/// </summary>
	internal unsafe static byte BuildLinkPgc(ushort PGCN, byte* P)
	{
		*(sbyte*)P = 32;
		*(sbyte*)(P + 1) = 4;
		*(sbyte*)(P + 2) = 0;
		*(sbyte*)(P + 3) = 0;
		*(sbyte*)(P + 4) = 0;
		*(sbyte*)(P + 5) = 0;
		*(sbyte*)(P + 6) = (sbyte)((byte)(PGCN >> 8) & 127);
		*(sbyte*)(P + 7) = (sbyte)PGCN;
		return 1;
	}

	/// <summary>
	/// Byte 3 carries the audio number with bit 7 set, and byte 4 carries the second number. Bytes
	/// 3 and 4 are written only when their flags ask for it, so a cleared flag leaves whatever the
	/// buffer already held.
	/// </summary>
	internal unsafe static byte BuildSetStreams(byte A_Flag, byte ASTN, byte SP_Flag, byte SPTN, byte SP_Disp_Flag, byte* P)
	{
		*(sbyte*)P = 81;
		*(sbyte*)(P + 1) = 0;
		*(sbyte*)(P + 2) = 0;
		// ASTN + 128 sets the top bit. For example, ASTN 2 becomes 130 (0x82).
		if (A_Flag > 0)
		{
			*(sbyte*)(P + 3) = (sbyte)(ASTN + 128);
		}
		// With SP_Disp_Flag nonzero, byte 4 is SPTN + 192, which sets the top two bits (SPTN 1
		// gives 193). With SP_Disp_Flag zero, only bit 7 is set and SPTN is dropped.
		if (SP_Flag > 0)
		{
			if (SP_Disp_Flag > 0)
			{
				*(sbyte*)(P + 4) = (sbyte)(SPTN + 192);
			}
			if (SP_Disp_Flag == 0)
			{
				*(sbyte*)(P + 4) = unchecked((sbyte)128);
			}
		}
		*(sbyte*)(P + 5) = 0;
		*(sbyte*)(P + 6) = 0;
		*(sbyte*)(P + 7) = 0;
		return 1;
	}

	/// <summary>
	/// Same stream bytes as BuildSetStreams but with byte 1 = 1 and byte 7 = 16. Those two bytes
	/// are the only difference, so changes to the shared stream logic must be made in all three
	/// SetStreams builders.
	/// </summary>
	internal unsafe static byte BuildSetStreamsLinkTopCell(byte A_Flag, byte ASTN, byte SP_Flag, byte SPTN, byte SP_Disp_Flag, byte* P)
	{
		*(sbyte*)P = 81;
		*(sbyte*)(P + 1) = 1;
		*(sbyte*)(P + 2) = 0;
		if (A_Flag > 0)
		{
			*(sbyte*)(P + 3) = (sbyte)(ASTN + 128);
		}
		if (SP_Flag > 0)
		{
			if (SP_Disp_Flag > 0)
			{
				*(sbyte*)(P + 4) = (sbyte)(SPTN + 192);
			}
			if (SP_Disp_Flag == 0)
			{
				*(sbyte*)(P + 4) = unchecked((sbyte)128);
			}
		}
		*(sbyte*)(P + 5) = 0;
		*(sbyte*)(P + 6) = 0;
		*(sbyte*)(P + 7) = 16;
		return 1;
	}

	/// <summary>
	/// Combines the stream bytes of BuildSetStreams with the 15-bit PGCN encoding of BuildLinkPgc
	/// in bytes 6–7. Byte 1 is 4, matching BuildLinkPgc.
	/// </summary>
	internal unsafe static byte BuildSetStreamsLinkPgc(byte A_Flag, byte ASTN, byte SP_Flag, byte SPTN, byte SP_Disp_Flag, ushort PGCN, byte* P)
	{
		*(sbyte*)P = 81;
		*(sbyte*)(P + 1) = 4;
		*(sbyte*)(P + 2) = 0;
		if (A_Flag > 0)
		{
			*(sbyte*)(P + 3) = (sbyte)(ASTN + 128);
		}
		if (SP_Flag > 0)
		{
			if (SP_Disp_Flag > 0)
			{
				*(sbyte*)(P + 4) = (sbyte)(SPTN + 192);
			}
			if (SP_Disp_Flag == 0)
			{
				*(sbyte*)(P + 4) = unchecked((sbyte)128);
			}
		}
		*(sbyte*)(P + 5) = 0;
		*(sbyte*)(P + 6) = (sbyte)((byte)(PGCN >> 8) & 127);
		*(sbyte*)(P + 7) = (sbyte)PGCN;
		return 1;
	}

	/// <summary>
	/// Only the low four bits of GPRMN are kept, so 17 becomes 1. The masked value goes into byte
	/// 5.
	/// </summary>
	internal unsafe static byte BuildSetHighlightButtonFromRegister(byte GPRMN, byte* P)
	{
		*(sbyte*)P = 70;
		*(sbyte*)(P + 1) = 0;
		*(sbyte*)(P + 2) = 0;
		*(sbyte*)(P + 3) = 0;
		*(sbyte*)(P + 4) = 0;
		*(sbyte*)(P + 5) = (sbyte)(GPRMN & 15);
		*(sbyte*)(P + 6) = 0;
		*(sbyte*)(P + 7) = 0;
		return 1;
	}

	/// <summary>
	/// Value is written big-endian into bytes 4–5 with all 16 bits kept. For example, 0x0102 gives
	/// bytes 1 and 2. GPRMN is masked to four bits into byte 3.
	/// </summary>
	internal unsafe static byte BuildMoveImmediate(byte GPRMN, ushort Value, byte* P)
	{
		*(sbyte*)P = 113;
		*(sbyte*)(P + 1) = 0;
		*(sbyte*)(P + 2) = 0;
		*(sbyte*)(P + 3) = (sbyte)(GPRMN & 15);
		*(sbyte*)(P + 4) = (sbyte)(Value >> 8);
		*(sbyte*)(P + 5) = (sbyte)Value;
		*(sbyte*)(P + 6) = 0;
		*(sbyte*)(P + 7) = 0;
		return 1;
	}

	/// <summary>
	/// Only the low byte of Value reaches byte 5, so 0x0105 is encoded the same as 5. Goto_Line is
	/// copied unmasked into byte 7.
	/// </summary>
	internal unsafe static byte BuildGotoIfEqual(byte GPRMN, ushort Value, byte Goto_Line, byte* P)
	{
		*(sbyte*)P = 0;
		*(sbyte*)(P + 1) = unchecked((sbyte)161);
		*(sbyte*)(P + 2) = 0;
		*(sbyte*)(P + 3) = (sbyte)(GPRMN & 15);
		*(sbyte*)(P + 4) = 0;
		*(sbyte*)(P + 5) = (sbyte)Value;
		*(sbyte*)(P + 6) = 0;
		*(P + 7) = Goto_Line;
		return 1;
	}

	/// <summary>
	/// Like BuildGotoIfEqual, this keeps only the low byte of Value. Bytes 6–7 carry PGCN with the
	/// same 15-bit mask as BuildLinkPgc.
	/// </summary>
	internal unsafe static byte BuildLinkPgcIfEqual(byte GPRMN, ushort Value, ushort PGCN, byte* P)
	{
		*(sbyte*)P = 32;
		*(sbyte*)(P + 1) = unchecked((sbyte)164);
		*(sbyte*)(P + 2) = 0;
		*(sbyte*)(P + 3) = (sbyte)(GPRMN & 15);
		*(sbyte*)(P + 4) = 0;
		*(sbyte*)(P + 5) = (sbyte)Value;
		*(sbyte*)(P + 6) = (sbyte)((byte)(PGCN >> 8) & 127);
		*(sbyte*)(P + 7) = (sbyte)PGCN;
		return 1;
	}

	/// <summary>
	/// Copies the eight given bytes to P in argument order with no masking, for record shapes the
	/// other builders do not produce.
	/// </summary>
	internal unsafe static byte BuildRawCommand(byte nVlaue1, byte nVlaue2, byte nVlaue3, byte nVlaue4, byte nVlaue5, byte nVlaue6, byte nVlaue7, byte nVlaue8, byte* P)
	{
		*P = nVlaue1;
		*(P + 1) = nVlaue2;
		*(P + 2) = nVlaue3;
		*(P + 3) = nVlaue4;
		*(P + 4) = nVlaue5;
		*(P + 5) = nVlaue6;
		*(P + 6) = nVlaue7;
		*(P + 7) = nVlaue8;
		return 1;
	}

	/// <summary>
	/// Placement form: ignores the size and returns _Where unchanged, so no memory is allocated.
	/// </summary>
	internal unsafe static void* @new(uint __unnamed000, void* _Where)
	{
		return _Where;
	}

	/// <summary>
	/// Matching placement form of delete. It does nothing, so calling it from the construct
	/// helpers' finally blocks never frees storage.
	/// </summary>
	internal unsafe static void delete(void* A_0, void* A_1)
	{
	}

	/// <summary>
	/// Converts a Win32 error number to an HRESULT.
	/// </summary>
	internal static int HRESULT_FROM_WIN32(uint x)
	{
		uint result;
		// Cast to int, zero and any value with the top bit set are at most 0 and pass through
		// unchanged. A positive code such as 5 keeps its low 16 bits and gets the 0x80070000
		// prefix, giving 0x80070005, which is negative as an int.
		if ((int)x <= 0)
		{
			result = x;
		}
		else
		{
			result = ((x & 0xFFFF) | 0x80070000U);
		}
		return (int)result;
	}

	/// <summary>
	/// Bound directly to kernel32 so this call resolves by name.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[SuppressUnmanagedCodeSecurity]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	public unsafe static extern void* DecodePointer(void* Ptr);

	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	public unsafe static extern void* EncodePointer(void* Ptr);

	/// <summary>
	/// Multiplies in 64 bits so the product cannot wrap before the range check.
	/// </summary>
	internal unsafe static int SafeMultiply(uint* piResult, uint iLeft, uint iRight)
	{
		ulong num = (ulong)iLeft * (ulong)iRight;
		int result;
		// Any product above uint.MaxValue returns a fixed negative failure code and leaves
		// *piResult unwritten. For example, 0x10000 * 0x10000 = 2^32 fails, while 0xFFFF * 0x10000
		// fits.
		if (num > 4294967295UL)
		{
			result = -2147024362;
		}
		else
		{
			uint num2 = (uint)num;
			*piResult = num2;
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Same logic as SafeMultiply, with the same failure code and the same untouched output on
	/// overflow.
	/// </summary>
	internal unsafe static int SafeMultiplySize(uint* piResult, uint iLeft, uint iRight)
	{
		ulong num = (ulong)iLeft * (ulong)iRight;
		int result;
		if (num > 4294967295UL)
		{
			result = -2147024362;
		}
		else
		{
			uint num2 = (uint)num;
			*piResult = num2;
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Raises the exception with no arguments, passing a count of 0 and a null argument array.
	/// </summary>
	internal unsafe static void AtlRaiseException(uint dwExceptionCode, uint dwExceptionFlags)
	{
		Module1.RaiseException(dwExceptionCode, dwExceptionFlags, 0, null);
	}

	/// <summary>
	/// The extern declarations below bind native routines called by the managed helpers in this
	/// class. Each runs as unmanaged code with the security stack walk suppressed.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int __CxxQueryExceptionSize();

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __CxxDetectRethrow(void* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0);

	/// <summary>
	/// Routes an HRESULT to one of two native throw routines.
	/// </summary>
	internal static void AtlThrowImpl(int hr)
	{
		if (hr == -2147024882)
		{
			Module1.AfxThrowMemoryException();
		}
		// This line is also reached after AfxThrowMemoryException if that call returns, so the
		// memory code can end up passed here.
		Module1.AfxThrowOleException(hr);
	}

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern uint SysStringByteLen(char* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern double _hypot(double p0, double p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void AfxThrowOleException(int p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __CxxUnregisterExceptionObject(void* p0, int p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern uint HeapSize(void* p0, uint p1, void* p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void RaiseException(uint p0, uint p1, uint p2, uint* p3);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int HeapDestroy(void* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int UnregisterClassA(sbyte* p0, HINSTANCE__* p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void AfxThrowMemoryException();

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern char* SysAllocStringByteLen(sbyte* p0, uint p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* GetProcessHeap();

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __CxxRegisterExceptionObject(void* p0, void* p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int VariantCopy(tagVARIANT* p0, tagVARIANT* p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int HeapFree(void* p0, uint p1, void* p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void free(void* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* HeapAlloc(void* p0, uint p1, uint p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* memmove(void* p0, void* p1, uint p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __ExceptionPtrCopy(void* p0, void* p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void RaiseLengthError(sbyte* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void RaiseOutOfRange(sbyte* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern std.exception* ExceptionCopyConstruct(std.exception* p0, std.exception* p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ExceptionDestroy(std.exception* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void ThrowBadAlloc();

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern sbyte* MapSystemError(int p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern sbyte* MapWindowsError(int p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* HeapReAlloc(void* p0, uint p1, void* p2, uint p3);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void Sleep(uint p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void OutputDebugStringA(sbyte* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void srand(uint p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int DeleteObject(void* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* AllocateArray(uint p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern NAVPacket* NavPacketConstruct(NAVPacket* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void NavPacketDestroy(NAVPacket* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void VideoSequenceDestroy(VideoSequence* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern VideoSequence* VideoSequenceConstruct(VideoSequence* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern long BitStreamReadBits(BitStream* p0, int p1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void BitStreamDestroy(BitStream* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern BitStream* BitStreamConstruct(BitStream* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void PesPacketDestroy(PESPacket* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern PESPacket* PesPacketConstruct(PESPacket* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int VtsCleanRun(CVTSClean* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int VtsCleanOpen(CVTSClean* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int VtsCleanParse(CVTSClean* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int VtsCleanWrite(CVTSClean* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int VtsCleanClose(CVTSClean* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void VtsCleanDestroy(CVTSClean* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern CVTSClean* VtsCleanConstruct(CVTSClean* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* _getFiberPtrId();

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _amsg_exit(int p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void __security_init_cookie();

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _cexit();

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void terminate();

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int strcpy_s(sbyte* p0, uint p1, sbyte* p2);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern uint GetLastError();

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void delete(void* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* @new(uint p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern HINSTANCE__* LoadLibraryA(sbyte* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int FreeLibrary(HINSTANCE__* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void DeleteArray(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int InitializeCriticalSectionEx(_RTL_CRITICAL_SECTION* p0, uint p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ATL.CAtlComModule* AtlComModuleConstruct(ATL.CAtlComModule* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void AtlComModuleDestroy(ATL.CAtlComModule* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void AtlComModuleTerm(ATL.CAtlComModule* p0);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ATL.bt* StringMemberInit(ATL.bt* p0);

	/// <summary>
	/// Does nothing. The critical section is set up only by CriticalSectionInit, which must run
	/// before the section is used.
	/// </summary>
	internal unsafe static void CriticalSectionConstruct(ATL.CComCriticalSection* h)
	{
	}

	/// <summary>
	/// Returns 0 on success. On failure it returns the last Win32 error converted with the same
	/// formula as HRESULT_FROM_WIN32.
	/// </summary>
	internal static unsafe int CriticalSectionInit(ATL.CComCriticalSection* h)
	{
		int result = 0;
		// The cast relies on the critical section lying at offset 0 of h. A zero return from
		// InitializeCriticalSectionEx means failure.
		if (Module1.InitializeCriticalSectionEx((_RTL_CRITICAL_SECTION*)h, 0, 0) == 0)
		{
			uint num2 = Module1.GetLastError();
			uint num3;
			if ((int)num2 <= 0)
			{
				num3 = num2;
			}
			else
			{
				num3 = ((num2 & 0xFFFF) | 0x80070000U);
			}
			result = (int)num3;
		}
		return result;
	}

	internal static unsafe int CriticalSectionTerm(ATL.CComCriticalSection* h)
	{
		Module1.DeleteCriticalSection((_RTL_CRITICAL_SECTION*)h);
		return 0;
	}

	/// <summary>
	/// The instance handle is the 32-bit field at offset 4. It is read as an int, so the layout
	/// assumes 4-byte pointers.
	/// </summary>
	internal unsafe static HINSTANCE__* GetModuleInstance(ATL.CAtlBaseModule* h)
	{
		return (HINSTANCE__*)(*(int*)((byte*)h + 4));
	}

	/// <summary>
	/// The heap handle is the 32-bit field at offset 4. HeapAllocate, HeapRelease and HeapGetSize
	/// all pass it with flags 0.
	/// </summary>
	internal static unsafe void* HeapAllocate(ATL.CWin32Heap* h, uint nBytes)
	{
		return Module1.HeapAlloc((void*)(*(int*)((byte*)h + 4)), 0, nBytes);
	}

	/// <summary>
	/// A null pointer is ignored, so releasing null never calls HeapFree.
	/// </summary>
	internal static unsafe void HeapRelease(ATL.CWin32Heap* h, void* p)
	{
		if (p != null)
		{
			Module1.HeapFree((void*)(*(int*)((byte*)h + 4)), 0, p);
		}
	}

	internal static unsafe uint HeapGetSize(ATL.CWin32Heap* h, void* p)
	{
		return Module1.HeapSize((void*)(*(int*)((byte*)h + 4)), 0, p);
	}

	/// <summary>
	/// Copy-assigns the string. The duplicate is written into h before the check, so on failure h
	/// already holds null when the memory error is raised.
	/// </summary>
	[SpecialName]
	internal unsafe static ATL.CComBSTR* ComBstrCopy(ATL.CComBSTR* h, ATL.CComBSTR* src)
	{
		char* ptr = Module1.ComBstrDuplicate(src);
		*(int*)h = (int)ptr;
		// Failure is only a null copy of a non-null source. A null source yields null without
		// raising anything.
		if (*(int*)src != 0 && ptr == null)
		{
			Module1.AtlThrowImpl(-2147024882);
		}
		return h;
	}

	/// <summary>
	/// The string pointer is the 32-bit field at offset 0. Null returns null without allocating.
	/// </summary>
	internal unsafe static char* ComBstrDuplicate(ATL.CComBSTR* h)
	{
		uint num = (uint)(*(int*)h);
		if (num == 0)
		{
			return null;
		}
		// The byte length comes from SysStringByteLen, so the copy keeps the same byte count,
		// including embedded zero bytes.
		return Module1.SysAllocStringByteLen((sbyte*)num, Module1.SysStringByteLen((char*)num));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ComBstrIsEmpty(ATL.CComBSTR* h)
	{
		return *(int*)h == 0;
	}

	/// <summary>
	/// Clears the 16-bit type field first so VariantCopy treats the destination as empty instead of
	/// releasing stale contents.
	/// </summary>
	[SpecialName]
	internal unsafe static ATL.CComVariant* ComVariantCopy(ATL.CComVariant* h, ATL.CComVariant* varSrc)
	{
		*(short*)h = 0;
		int num = Module1.VariantCopy((tagVARIANT*)h, (tagVARIANT*)varSrc);
		// On failure the type field is set to 10 and the failure code stored at offset 8 before
		// AtlThrowImpl runs, so the destination holds the error code.
		if (num < 0)
		{
			*(short*)h = 10;
			*(int*)((byte*)h + 8) = num;
			Module1.AtlThrowImpl(num);
		}
		return h;
	}

	/// <summary>
	/// Returns VariantCopy's result directly. It does not clear the destination first and does not
	/// throw.
	/// </summary>
	internal unsafe static int ComVariantInternalCopy(ATL.CComVariant* h, tagVARIANT* pSrc)
	{
		return Module1.VariantCopy((tagVARIANT*)h, pSrc);
	}

	/// <summary>
	/// Unlike ComVariantCopy, this does not clear the type field first, so VariantCopy sees
	/// whatever the destination already held.
	/// </summary>
	internal unsafe static void ComVariantCopyOrThrow(ATL.CComVariant* h, tagVARIANT* pSrc)
	{
		int num = Module1.VariantCopy((tagVARIANT*)h, pSrc);
		if (num < 0)
		{
			*(short*)h = 10;
			*(int*)((byte*)h + 8) = num;
			Module1.AtlThrowImpl(num);
		}
	}

	/// <summary>
	/// Sets the manager pointer at offset 0 and the fields at 4 and 8 to zero, the field at 12 to
	/// 2, and the two 16-bit slots at 16 and 18 to zero. Only offset 0 is changed later, by
	/// NilStringDataSetManager.
	/// </summary>
	internal unsafe static ATL.CNilStringData* NilStringDataInit(ATL.CNilStringData* h)
	{
		*(int*)h = 0;
		*(int*)((byte*)h + 12) = 2;
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 8) = 0;
		*(short*)((byte*)h + 16) = 0;
		*(short*)((byte*)h + 18) = 0;
		return h;
	}

	internal unsafe static void NilStringDataSetManager(ATL.CNilStringData* h, ATL.IAtlStringMgr* pMgr)
	{
		*(int*)h = (int)pMgr;
	}

	/// <summary>
	/// Copies the single 64-bit value at offset 0.
	/// </summary>
	[SpecialName]
	internal unsafe static ATL.CFileTimeSpan* FileTimeSpanCopy(ATL.CFileTimeSpan* h, ATL.CFileTimeSpan* span)
	{
		*(long*)h = *(long*)span;
		return h;
	}

	internal static int _AfxInitManaged()
	{
		return 0;
	}

	/// <summary>
	/// Ignores arSrc. It only initializes the string member at offset 20 and leaves every other
	/// field of h as it was.
	/// </summary>
	[SpecialName]
	internal unsafe static CArchive* ArchiveCopy(CArchive* h, CArchive* arSrc)
	{
		Module1.StringMemberInit((ATL.bt*)((byte*)h + 20));
		return h;
	}

	/// <summary>
	/// Returns h untouched. Nothing is copied from dcSrc.
	/// </summary>
	[SpecialName]
	internal unsafe static CDumpContext* DumpContextCopy(CDumpContext* h, CDumpContext* dcSrc)
	{
		return h;
	}

	/// <summary>
	/// Takes the handle from h, leaves h at zero, and stores the handle in n. Any handle n held
	/// before is overwritten without being closed.
	/// </summary>
	[SpecialName]
	internal unsafe static ATL.CHandle* HandleMove(ATL.CHandle* n, ATL.CHandle* h)
	{
		void* ptr = Module1.HandleDetach(h);
		*(int*)h = 0;
		*(int*)n = (int)ptr;
		return n;
	}

	/// <summary>
	/// Overwrites the stored handle without releasing the previous one.
	/// </summary>
	internal unsafe static void HandleAttach(ATL.CHandle* n, void* h)
	{
		*(int*)n = (int)h;
	}

	/// <summary>
	/// Returns the handle and zeroes the field, so h no longer owns it and the caller must release
	/// it.
	/// </summary>
	internal unsafe static void* HandleDetach(ATL.CHandle* h)
	{
		void* result = *(void**)h;
		*(int*)h = 0;
		return result;
	}

	internal unsafe static ATL.CAtlReleaseManagedClassFactories* ReleaseManagedClassFactoriesInit(ATL.CAtlReleaseManagedClassFactories* h)
	{
		return h;
	}

	/// <summary>
	/// Moves three 32-bit fields (the key handle at 0 and the values at 4 and 8) from key into h
	/// and zeroes them in key. Whatever h held before is overwritten without being closed.
	/// </summary>
	[SpecialName]
	internal unsafe static ATL.CRegKey* RegKeyMove(ATL.CRegKey* h, ATL.CRegKey* key)
	{
		uint options = (uint)(*(int*)((byte*)key + 4));
		int transactionManager = *(int*)((byte*)key + 8);
		int keyHandle = *(int*)key;
		*(int*)key = 0;
		*(int*)((byte*)key + 4) = 0;
		*(int*)((byte*)key + 8) = 0;
		*(int*)h = keyHandle;
		*(int*)((byte*)h + 4) = (int)options;
		*(int*)((byte*)h + 8) = transactionManager;
		return h;
	}

	/// <summary>
	/// Clears all three fields, not just the handle, and hands the raw key to the caller.
	/// </summary>
	internal unsafe static HKEY__* RegKeyDetach(ATL.CRegKey* h)
	{
		int keyHandle = *(int*)h;
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 8) = 0;
		return (HKEY__*)keyHandle;
	}

	/// <summary>
	/// Takes the new key and resets the fields at 4 and 8 to zero. Any key h held before is
	/// overwritten, not closed.
	/// </summary>
	internal unsafe static void RegKeyAttach(ATL.CRegKey* h, HKEY__* hKey)
	{
		*(int*)h = (int)hKey;
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 8) = 0;
	}

	/// <summary>
	/// Returns a fixed negative failure code for a null pointer or when the first 32-bit field is
	/// not 44. Otherwise it returns the result of initializing the critical section at offset 4.
	/// </summary>
	internal unsafe static int AtlWinModuleInit(ATL._ATL_WIN_MODULE70* pWinModule)
	{
		if (pWinModule == null)
		{
			return -2147024809;
		}
		if (*(int*)pWinModule != 44)
		{
			return -2147024809;
		}
		*(int*)((byte*)pWinModule + 28) = 0;
		// The field at offset 28 is zeroed before the critical section is set up, so it is cleared
		// even when that setup then fails.
		return Module1.CriticalSectionInit((ATL.CComCriticalSection*)((byte*)pWinModule + 4));
	}

	internal unsafe static ATL.IAtlStringMgr* StringManagerInterface(ATL.CAtlStringMgr* h)
	{
		return (ATL.IAtlStringMgr*)h;
	}

	/// <summary>
	/// Calls aiv and always reports true, whatever aiv did.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool EnsureInitialized()
	{
		Module1.aiv();
		return true;
	}

	/// <summary>
	/// Sets xi only after aiv returns, so a failure inside aiv leaves xi unchanged.
	/// </summary>
	internal unsafe static void Initialize()
	{
		Module1.aiv();
		Module1.xi = true;
	}

	internal static double hypot(double __unnamed000, double __unnamed001)
	{
		return Module1._hypot(__unnamed000, __unnamed001);
	}

	/// <summary>
	/// Delegates the copy to the native exception-pointer routine and returns h for chaining.
	/// </summary>
	[SpecialName]
	internal unsafe static std.exception_ptr* ExceptionPtrAssign(std.exception_ptr* h, std.exception_ptr* _Rhs)
	{
		Module1.__ExceptionPtrCopy((void*)h, (void*)_Rhs);
		return h;
	}

	/// <summary>
	/// Counts bytes up to the first zero byte. For example, "abc" gives 3. An empty string returns
	/// 0 before the loop, and the pointer must not be null.
	/// </summary>
	internal unsafe static uint CharTraitsLength(sbyte* _First)
	{
		if (*_First == 0)
		{
			return 0;
		}
		sbyte* ptr = _First;
		// The first byte is already known to be nonzero, so the loop starts from the second byte
		// and stops at the terminator.
		do
		{
			ptr++;
		}
		while (*ptr != 0);
		return (uint)(int)(ptr - _First);
	}

	/// <summary>
	/// A zero count returns _First1 without calling memmove. Otherwise memmove copies _Count bytes
	/// and handles overlapping ranges.
	/// </summary>
	internal unsafe static sbyte* CharTraitsMove(sbyte* _First1, sbyte* _First2, uint _Count)
	{
		if (_Count == 0)
		{
			return _First1;
		}
		return (sbyte*)Module1.memmove((void*)_First1, (void*)_First2, _Count);
	}

	internal unsafe static void CharTraitsAssign(sbyte* _Left, sbyte* _Right)
	{
		*_Left = *_Right;
	}

	/// <summary>
	/// Copies the parent's first field into the iterator. A null parent leaves the iterator
	/// unchanged.
	/// </summary>
	internal unsafe static void IteratorAdopt(std._Iterator_base12* h, std._Container_base12* _Parent)
	{
		if (_Parent != null)
		{
			*(int*)h = *(int*)_Parent;
		}
	}

	[SpecialName]
	internal unsafe static std.du* DuCopy(std.du* h, std.du* A_0)
	{
		return h;
	}

	internal unsafe static void RuntimeErrorDestroy(std.runtime_error* h)
	{
		Module1.ExceptionDestroy((std.exception*)h);
	}

	/// <summary>
	/// Categories compare by address, so two separate objects with the same contents are never
	/// equal.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ErrorCategoryEquals(std.error_category* h, std.error_category* _Right)
	{
		return h == _Right;
	}

	/// <summary>
	/// An error code stores its value at offset 0 and a category pointer at offset 4. The
	/// error-condition helpers below use the same layout.
	/// </summary>
	internal unsafe static int ErrorCodeValue(std.error_code* h)
	{
		return *(int*)h;
	}

	internal unsafe static std.error_category* ErrorCodeCategory(std.error_code* h)
	{
		return (std.error_category*)(*(int*)((byte*)h + 4));
	}

	internal unsafe static std.error_condition* ErrorConditionInit(std.error_condition* h, int _Val, std.error_category* _Cat)
	{
		*(int*)h = _Val;
		*(int*)((byte*)h + 4) = (int)_Cat;
		return h;
	}

	internal unsafe static int ErrorConditionValue(std.error_condition* h)
	{
		return *(int*)h;
	}

	internal unsafe static std.error_category* ErrorConditionCategory(std.error_condition* h)
	{
		return (std.error_category*)(*(int*)((byte*)h + 4));
	}

	/// <summary>
	/// Equal only when both the category pointer and the value match.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ErrorConditionEquals(std.error_condition* h, std.error_condition* _Right)
	{
		return *(int*)((byte*)h + 4) == *(int*)((byte*)_Right + 4) && *(int*)h == *(int*)_Right;
	}

	/// <summary>
	/// Builds a condition from _Errval with h itself as its category.
	/// </summary>
	internal unsafe static std.error_condition* ErrorCategoryDefaultCondition(std.error_category* h, std.error_condition* n, int _Errval)
	{
		*(int*)n = _Errval;
		*(int*)((byte*)n + 4) = (int)h;
		return n;
	}

	/// <summary>
	/// True only when _Code belongs to category h and its value equals _Errval. No mapping between
	/// categories is done.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ErrorCategoryEquivalent(std.error_category* h, std.error_code* _Code, int _Errval)
	{
		return (int)h == *(int*)((byte*)_Code + 4) && *(int*)_Code == _Errval;
	}

	/// <summary>
	/// This and the next two helpers destroy through the base exception routine, which relies on
	/// the exception base lying at offset 0.
	/// </summary>
	internal unsafe static void SystemErrorBaseDestroy(std._System_error* h)
	{
		Module1.ExceptionDestroy((std.exception*)h);
	}

	internal unsafe static void SystemErrorDestroy(std.system_error* h)
	{
		Module1.ExceptionDestroy((std.exception*)h);
	}

	internal unsafe static void IosFailureDestroy(std.ios_base.failure* h)
	{
		Module1.ExceptionDestroy((std.exception*)h);
	}

	/// <summary>
	/// Layout: data pointer at 0, element count at 4, allocated capacity at 8. All three start at
	/// zero.
	/// </summary>
	internal unsafe static ATL.eq* SimpleArrayInit(ATL.eq* h)
	{
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 8) = 0;
		return h;
	}

	internal unsafe static int SimpleArrayGetSize(ATL.eq* h)
	{
		return *(int*)((byte*)h + 4);
	}

	/// <summary>
	/// Frees the data with free only when it is non-null. Count and capacity are always reset, so
	/// calling this twice is harmless.
	/// </summary>
	internal unsafe static void SimpleArrayRemoveAll(ATL.eq* h)
	{
		uint num = (uint)(*(int*)h);
		if (num != 0)
		{
			Module1.free((void*)num);
			*(int*)h = 0;
		}
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 8) = 0;
	}

	/// <summary>
	/// Elements are 2 bytes wide. For example, index 3 with data at 0x1000 returns 0x1006.
	/// </summary>
	internal unsafe static ushort* SimpleArrayAt(ATL.eq* h, int nIndex)
	{
		if (nIndex >= 0 && nIndex < *(int*)((byte*)h + 4))
		{
			return (ushort*)(nIndex * 2 + *(int*)h);
		}
		// An out-of-range index raises a fixed exception code with flag 1, which marks it
		// non-continuable. If the call returns anyway, null is returned.
		Module1.RaiseException(3221225612U, 1U, 0, null);
		return null;
	}

	/// <summary>
	/// Clears size (offset 16) and capacity (offset 20), then calls alx with false and copies
	/// _Right from position 0 with a count of uint.MaxValue, which takes the whole string.
	/// </summary>
	[SpecialName]
	internal unsafe static std.dv* StringConstruct(std.dv* h, std.dv* _Right)
	{
		*(int*)((byte*)h + 16) = 0;
		*(int*)((byte*)h + 20) = 0;
		Module1.alx(h, false, 0u);
		Module1.alv(h, _Right, 0u, uint.MaxValue);
		return h;
	}

	/// <summary>
	/// Same setup as the copy constructor, but the length comes from CharTraitsLength, so _Ptr must
	/// be zero-terminated.
	/// </summary>
	internal unsafe static std.dv* StringConstruct(std.dv* h, sbyte* _Ptr)
	{
		*(int*)((byte*)h + 16) = 0;
		*(int*)((byte*)h + 20) = 0;
		Module1.alx(h, false, 0u);
		Module1.alv(h, _Ptr, Module1.CharTraitsLength(_Ptr));
		return h;
	}

	/// <summary>
	/// Calls alx with true, where construction passes false.
	/// </summary>
	internal unsafe static void StringDestroy(std.dv* h)
	{
		Module1.alx(h, true, 0u);
	}

	/// <summary>
	/// The length is measured first with CharTraitsLength, then alv assigns that many bytes.
	/// </summary>
	internal unsafe static std.dv* StringAssign(std.dv* h, sbyte* _Ptr)
	{
		return Module1.alv(h, _Ptr, Module1.CharTraitsLength(_Ptr));
	}

	/// <summary>
	/// Reads the size field at offset 16.
	/// </summary>
	internal unsafe static uint StringSize(std.dv* h)
	{
		return (uint)(*(int*)((byte*)h + 16));
	}

	internal unsafe static std.gv* AllocatorInit(std.gv* h)
	{
		return h;
	}

	[SpecialName]
	internal unsafe static std.gv* AllocatorInit(std.gv* h, std.gv* A_0)
	{
		return h;
	}

	/// <summary>
	/// Only the size and capacity fields are cleared. The allocator argument is ignored.
	/// </summary>
	internal unsafe static std.gw* StringValInit(std.gw* h, std.gv* A_0)
	{
		*(int*)((byte*)h + 16) = 0;
		*(int*)((byte*)h + 20) = 0;
		return h;
	}

	internal unsafe static std.gx* StringValGetAllocator(std.gw* h, std.gx* n)
	{
		return n;
	}

	internal unsafe static std.gx* WrapAllocatorSelectOnCopy(std.gx* h, std.gx* n)
	{
		return n;
	}

	/// <summary>
	/// Checks whether _Ptr points into the string's current characters. Null always gives false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool StringInside(std.dv* h, sbyte* _Ptr)
	{
		if (_Ptr != null)
		{
			uint capacity = (uint)(*(int*)((byte*)h + 20));
			sbyte* data;
			// With capacity 16 or more the characters live on the heap and offset 0 holds their
			// pointer. Below that they sit inline starting at h.
			if (16u <= capacity)
			{
				data = (sbyte*)(*(int*)h);
			}
			else
			{
				data = (sbyte*)h;
			}
			// The range is half-open. For example, with size 5 and inline storage, h+3 is inside
			// but h+5 is not.
			if (_Ptr >= data && data + *(int*)((byte*)h + 16) > _Ptr)
			{
				return true;
			}
		}
		return false;
	}

	internal unsafe static std.gx* WrapAllocatorInit(std.gx* h)
	{
		return h;
	}

	internal unsafe static std.gx* WrapAllocatorInit(std.gx* h, std.gv* _Right)
	{
		return h;
	}

	/// <summary>
	/// The count is ignored and the whole block is released with delete.
	/// </summary>
	internal unsafe static void WrapAllocatorDeallocate(std.gx* h, sbyte* _Ptr, uint _Count)
	{
		Module1.delete((void*)_Ptr);
	}

	internal unsafe static std.gv* AllocatorConvert(std.gv* h, std.gv* _Al)
	{
		return h;
	}

	internal unsafe static std.ha* StringValBaseInit(std.ha* h)
	{
		*(int*)((byte*)h + 16) = 0;
		*(int*)((byte*)h + 20) = 0;
		return h;
	}

	/// <summary>
	/// Always returns 4294967294, one less than uint.MaxValue, whatever string is passed.
	/// </summary>
	internal unsafe static uint StringMaxSize(std.dv* h)
	{
		return 4294967294U;
	}

	internal unsafe static std.gv* AllocatorSelectOnCopy(std.gv* h, std.gv* n)
	{
		return n;
	}

	/// <summary>
	/// Like WrapAllocatorDeallocate, this ignores the count.
	/// </summary>
	internal unsafe static void AllocatorDeallocate(std.gv* h, sbyte* _Ptr, uint __unnamed001)
	{
		Module1.delete((void*)_Ptr);
	}

	[SpecialName]
	internal unsafe static std.hg* HgCopy(std.hg* h, std.hg* A_0)
	{
		return h;
	}

	/// <summary>
	/// A zero count returns null without allocating. A failed allocation calls ThrowBadAlloc, and
	/// null is returned if that call comes back.
	/// </summary>
	internal unsafe static sbyte* WrapAllocatorAllocate(std.gx* h, uint _Count)
	{
		void* ptr = null;
		if (_Count != 0)
		{
			ptr = Module1.@new(_Count);
			if (ptr == null)
			{
				Module1.ThrowBadAlloc();
				return null;
			}
		}
		return (sbyte*)ptr;
	}

	internal unsafe static uint WrapAllocatorMaxSize(std.gx* h)
	{
		return uint.MaxValue;
	}

	internal unsafe static sbyte* AllocatorAllocate(std.gv* h, uint _Count)
	{
		void* ptr = null;
		if (_Count != 0)
		{
			ptr = Module1.@new(_Count);
			if (ptr == null)
			{
				Module1.ThrowBadAlloc();
				return null;
			}
		}
		return (sbyte*)ptr;
	}

	internal unsafe static uint AllocatorTraitsMaxSize(std.gv* _Al)
	{
		return uint.MaxValue;
	}

	internal unsafe static uint AllocatorMaxSize(std.gv* h)
	{
		return uint.MaxValue;
	}

	/// <summary>
	/// Returns 0 and writes the sum, or returns a fixed negative failure code and leaves *ptResult
	/// unwritten.
	/// </summary>
	internal unsafe static int SafeAdd(uint* ptResult, uint tLeft, uint tRight)
	{
		// Compares against the room left below uint.MaxValue instead of adding first, so the check
		// itself cannot wrap. For example, tLeft = 0xFFFFFFF0 and tRight = 0x20 fails because 0xF
		// < 0x20.
		if (4294967295U - tLeft < tRight)
		{
			return -2147024362;
		}
		uint num = tLeft + tRight;
		*ptResult = num;
		return 0;
	}

	/// <summary>
	/// This overload and the others below it return h unchanged and ignore the category name.
	/// </summary>
	internal unsafe static ATL.hn* TraceCategoryInit(ATL.hn* h, sbyte* pszCategoryName)
	{
		return h;
	}

	internal unsafe static ATL.hp* TraceCategoryInit(ATL.hp* h, sbyte* pszCategoryName)
	{
		return h;
	}

	internal unsafe static ATL.hs* TraceCategoryInit(ATL.hs* h, sbyte* pszCategoryName)
	{
		return h;
	}

	internal unsafe static ATL.hu* TraceCategoryInit(ATL.hu* h, sbyte* pszCategoryName)
	{
		return h;
	}

	internal unsafe static ATL.hw* TraceCategoryInit(ATL.hw* h, sbyte* pszCategoryName)
	{
		return h;
	}

	internal unsafe static ATL.hy* TraceCategoryInit(ATL.hy* h, sbyte* pszCategoryName)
	{
		return h;
	}

	internal unsafe static ATL.ia* TraceCategoryInit(ATL.ia* h, sbyte* pszCategoryName)
	{
		return h;
	}

	internal unsafe static ATL.ic* TraceCategoryInit(ATL.ic* h, sbyte* pszCategoryName)
	{
		return h;
	}

	internal unsafe static ATL.ig* TraceCategoryInit(ATL.ig* h, sbyte* pszCategoryName)
	{
		return h;
	}

	internal unsafe static ATL.ii* TraceCategoryInit(ATL.ii* h, sbyte* pszCategoryName)
	{
		return h;
	}

	internal unsafe static ATL.ik* TraceCategoryInit(ATL.ik* h, sbyte* pszCategoryName)
	{
		return h;
	}

	internal unsafe static ATL.im* TraceCategoryInit(ATL.im* h, sbyte* pszCategoryName)
	{
		return h;
	}

	internal unsafe static ATL.iq* TraceCategoryInit(ATL.iq* h, sbyte* pszCategoryName)
	{
		return h;
	}

	internal unsafe static ATL.it* TraceCategoryInit(ATL.it* h, sbyte* pszCategoryName)
	{
		return h;
	}

	internal unsafe static ATL.iv* TraceCategoryInit(ATL.iv* h, sbyte* pszCategoryName)
	{
		return h;
	}

	internal unsafe static ATL.ix* TraceCategoryInit(ATL.ix* h, sbyte* pszCategoryName)
	{
		return h;
	}

	internal unsafe static ATL.iz* TraceCategoryInit(ATL.iz* h, sbyte* pszCategoryName)
	{
		return h;
	}

	internal unsafe static ATL.jb* TraceCategoryInit(ATL.jb* h, sbyte* pszCategoryName)
	{
		return h;
	}

	internal unsafe static ATL.jd* TraceCategoryInit(ATL.jd* h, sbyte* pszCategoryName)
	{
		return h;
	}

	internal unsafe static ATL.jf* TraceCategoryInit(ATL.jf* h, sbyte* pszCategoryName)
	{
		return h;
	}

	internal unsafe static ATL.jh* TraceCategoryInit(ATL.jh* h, sbyte* pszCategoryName)
	{
		return h;
	}

	internal unsafe static ATL.jj* TraceCategoryInit(ATL.jj* h, sbyte* pszCategoryName)
	{
		return h;
	}

	internal unsafe static ATL.jl* TraceCategoryInit(ATL.jl* h, sbyte* pszCategoryName)
	{
		return h;
	}

	/// <summary>
	/// Same check and same failure code as SafeAdd.
	/// </summary>
	internal unsafe static int SafeAddSize(uint* ptResult, uint tLeft, uint tRight)
	{
		if (4294967295U - tLeft < tRight)
		{
			return -2147024362;
		}
		uint num = tLeft + tRight;
		*ptResult = num;
		return 0;
	}

	/// <summary>
	/// Checks the sum against int.MaxValue in the same way as SafeAdd.
	/// </summary>
	internal unsafe static int SafeAddInt(int* ptResult, int tLeft, int tRight)
	{
		// For example, tLeft = 2147483000 and tRight = 1000 fails because 647 < 1000. On failure
		// *ptResult is not written.
		if (2147483647 - tLeft < tRight)
		{
			return -2147024362;
		}
		*ptResult = tLeft + tRight;
		return 0;
	}

	internal unsafe static void SimpleArrayDestroy(ATL.eq* h)
	{
		Module1.SimpleArrayRemoveAll(h);
	}

	/// <summary>
	/// Rounds n up to a multiple of nAlign, which must be a power of two for the mask to work. For
	/// example, n = 13 with nAlign = 8 gives 20 &amp; ~7 = 16, and n = 16 stays 16.
	/// </summary>
	internal static int AlignUp(int n, uint nAlign)
	{
		return (int)nAlign + n - 1 & ~((int)nAlign - 1);
	}

	/// <summary>
	/// Stores the pointer value held at n into *_Ptr. A null _Ptr skips the store.
	/// </summary>
	internal unsafe static void WrapAllocatorConstruct(std.gx* h, sbyte** _Ptr, sbyte** n)
	{
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)n;
			}
			// The flag is set only after the store, so the finally block's cleanup runs only if
			// the try left early. That cleanup is the no-op placement delete.
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				Module1.delete((void*)_Ptr, (void*)_Ptr);
			}
		}
	}

	/// <summary>
	/// Does nothing, since the stored element is a plain pointer.
	/// </summary>
	internal unsafe static void WrapAllocatorDestroy(std.gx* h, sbyte** _Ptr)
	{
	}

	internal unsafe static sbyte* MoveValue(sbyte* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Follows the same zero-count and failure rules as WrapAllocatorAllocate. The second argument
	/// is ignored.
	/// </summary>
	internal unsafe static sbyte* AllocateChars(uint _Count, sbyte* __unnamed001)
	{
		void* ptr = null;
		if (_Count != 0)
		{
			ptr = Module1.@new(_Count);
			if (ptr == null)
			{
				Module1.ThrowBadAlloc();
				return null;
			}
		}
		return (sbyte*)ptr;
	}

	internal unsafe static sbyte** ForwardPointer(sbyte** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Same store and finally pattern as WrapAllocatorConstruct.
	/// </summary>
	internal unsafe static void AllocatorTraitsConstruct(std.gv* _Al, sbyte** _Ptr, sbyte** h)
	{
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)h;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				Module1.delete((void*)_Ptr, (void*)_Ptr);
			}
		}
	}

	internal unsafe static void AllocatorTraitsDestroy(std.gv* _Al, sbyte** _Ptr)
	{
	}

	/// <summary>
	/// Same store and finally pattern as WrapAllocatorConstruct.
	/// </summary>
	internal unsafe static void AllocatorConstruct(std.gv* h, sbyte** _Ptr, sbyte** n)
	{
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)n;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				Module1.delete((void*)_Ptr, (void*)_Ptr);
			}
		}
	}

	internal unsafe static void AllocatorDestroy(std.gv* h, sbyte** _Ptr)
	{
	}

	/// <summary>
	/// Always runs aot on h. The memory is released only when bit 0 of A_0 is set, and h is
	/// returned either way.
	/// </summary>
	internal unsafe static void* MultiplexerDelete(Multiplexer* h, uint A_0)
	{
		Module1.aot(h);
		// For example, A_0 = 1 frees the object and A_0 = 0 only runs aot, leaving the storage in
		// place.
		if ((A_0 & 1u) != 0u)
		{
			Module1.delete((void*)h);
		}
		return (void*)h;
	}

	/// <summary>
	/// Same pattern as MultiplexerDelete: runs apl, then deletes only when bit 0 of A_0 is set.
	/// </summary>
	internal unsafe static void* PesPackDelete(PESPack* h, uint A_0)
	{
		Module1.apl(h);
		if ((A_0 & 1u) != 0u)
		{
			Module1.delete((void*)h);
		}
		return (void*)h;
	}

	/// <summary>
	/// Zeroes a set of 32-bit counters and four 64-bit values at offsets 24 to 48. It sets the
	/// bytes at 266032–266034 to 255 and the int at 266036 to -1. The flags at 908 and 266040 and
	/// the table pointer at 3104 are not touched. The return value is always 0.
	/// </summary>
	internal unsafe static int MultiplexerReset(Multiplexer* h)
	{
		*(int*)((byte*)h + 3084) = 0;
		*(int*)((byte*)h + 3088) = 0;
		*(int*)((byte*)h + 3112) = 0;
		*(int*)((byte*)h + 3108) = 0;
		*((byte*)h + 266032) = 255;
		*((byte*)h + 266033) = 255;
		*((byte*)h + 266034) = 255;
		*(int*)((byte*)h + 266036) = -1;
		*(int*)((byte*)h + 3064) = 0;
		*(int*)((byte*)h + 3068) = 0;
		*(int*)((byte*)h + 3040) = 0;
		*(int*)((byte*)h + 624) = 0;
		*(int*)((byte*)h + 3072) = 0;
		*(long*)((byte*)h + 24) = 0L;
		*(long*)((byte*)h + 32) = 0L;
		*(long*)((byte*)h + 40) = 0L;
		*(long*)((byte*)h + 48) = 0L;
		// Seeds the C runtime generator with 0, so rand produces the same sequence after every
		// reset.
		Module1.srand(0u);
		return 0;
	}

	/// <summary>
	/// Does nothing, so no state is released here.
	/// </summary>
	internal unsafe static void MultiplexerUninit(Multiplexer* h)
	{
	}

	/// <summary>
	/// Stores the bool as exactly 1 or 0 at offset 908. MultiplexerGetRemovePuos returns that raw
	/// int.
	/// </summary>
	internal unsafe static void MultiplexerSetRemovePuos(Multiplexer* h, [MarshalAs(UnmanagedType.U1)] bool removePUOs)
	{
		if (removePUOs)
		{
			*(int*)((byte*)h + 908) = 1;
		}
		else
		{
			*(int*)((byte*)h + 908) = 0;
		}
	}

	internal unsafe static int MultiplexerGetRemovePuos(Multiplexer* h)
	{
		return *(int*)((byte*)h + 908);
	}

	/// <summary>
	/// Stores the bool as 1 or 0 at offset 266040. MultiplexerGetDemoMode reads the same field.
	/// </summary>
	internal unsafe static void MultiplexerSetDemoMode(Multiplexer* h, [MarshalAs(UnmanagedType.U1)] bool demoMode)
	{
		if (demoMode)
		{
			*(int*)((byte*)h + 266040) = 1;
		}
		else
		{
			*(int*)((byte*)h + 266040) = 0;
		}
	}

	internal unsafe static int MultiplexerGetDemoMode(Multiplexer* h)
	{
		return *(int*)((byte*)h + 266040);
	}

	/// <summary>
	/// Stores only the pointer, as a 32-bit value at offset 3104. The table contents are not
	/// copied.
	/// </summary>
	internal unsafe static void MultiplexerSetIgnoreTable(Multiplexer* h, tagSTREAM_IGNORETABLE* IgnoreTable)
	{
		*(int*)((byte*)h + 3104) = (int)IgnoreTable;
	}

	/// <summary>
	/// Returns 0 without reading or changing h. MultiplexerPadBytes behaves the same way.
	/// </summary>
	internal unsafe static int PesPackSkipBytes(PESPack* h, int bytes)
	{
		return 0;
	}

	internal unsafe static int PesPackPadBytes(PESPack* h, int bytes)
	{
		return 0;
	}

	/// <summary>
	/// Runs the native destroy routine first, then frees the object only when bit 0 of A_0 is set,
	/// and returns h either way.
	/// </summary>
	internal unsafe static void* VtsCleanDelete(CVTSClean* h, uint A_0)
	{
		Module1.VtsCleanDestroy(h);
		if ((A_0 & 1u) != 0u)
		{
			Module1.delete((void*)h);
		}
		return (void*)h;
	}
}
