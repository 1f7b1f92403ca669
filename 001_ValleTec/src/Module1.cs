internal partial class Module1
{
    /// <summary>
    /// Set to 1 with Interlocked.Exchange in OnAppDomainUnload, so only the first unload
    /// notification gets past that point; ResetUnloadHandled puts it back to 0.
    /// FixedAddressValueType keeps this static and the ones below at one address, so native code
    /// can hold a pointer to them.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int unloadHandled;
    /// <summary>
    /// Progress marker for startup; the only code here that touches it is ResetStartupProgress,
    /// which sets it to Uninitialized.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State startupProgress;
    /// <summary>
    /// Cleared by ResetInitialized; nothing else here reads or writes it.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool initialized;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State shutdownProgress;
    /// <summary>
    /// OnAppDomainUnload does nothing while this is 0, so the unload path is inert until something
    /// registers and makes it non-zero.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int unloadRegistrations;
    /// <summary>
    /// Reset to Uninitialized by ResetLoadProgress; no other use appears here.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State loadProgress;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State unloadProgress;
    /// <summary>
    /// Capacity of the per-appdomain exit list, counted in 4-byte entries rather than bytes.
    /// _initatexit_app_domain sets it to 32 to match the 128-byte block it allocates.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;
    /// <summary>
    /// Start of the per-appdomain exit list. It is stored encoded with EncodePointer, so it must go
    /// through DecodePointer before any arithmetic.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;
    /// <summary>
    /// One past the last registered entry, also kept encoded. When it equals the begin pointer, the
    /// list is empty, as it is right after _initatexit_app_domain.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;
    /// <summary>
    /// Raw GCHandle value. GetAppDomainValue returns null while this is null, and SetAppDomainValue
    /// clears it before handing its argument to abv.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe void* appDomainHandle;
    /// <summary>
    /// Nesting count for EnterLockDepth and ExitLockDepth. It is reset to 0 when lock state is
    /// first created, and abx runs when it drops back to 0.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int lockDepth;

    /// <summary>
    /// Reverses EncodePointer. _atexit_helper decodes both stored list bounds before computing
    /// sizes or writing entries, because those bounds are only ever stored encoded.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "DecodePointer"), System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success), System.Security.SecurityCritical, System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* DecodePointer(void* Ptr);
    /// <summary>
    /// _atexit_helper and the two exit-list initializers store list pointers only in encoded form,
    /// so any new reader of those fields has to decode them first.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "EncodePointer"), System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success), System.Security.SecurityCritical, System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* EncodePointer(void* Ptr);
    /// <summary>
    /// This import, like most that follow, uses an empty library name together with
    /// MethodImplOptions.Unmanaged and names its target only by EntryPoint. ClearVector and
    /// ClearVectorStorage pass the vector header here before they reset or free it.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??_D?$_Container_base0@$00@std@@QAEXXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void acj(std._Container_base0* container);
    /// <summary>
    /// ThisCall import: the object being built comes first and a pointer of the same type comes
    /// back. The constructor imports further down have the same shape.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??0id@locale@std@@QAE@I@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.locale.id* ConstructLocaleId(std.locale.id* _Start, uint value);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "??__F_Cnd_ThrowerCleanup@@YAXXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void ThrowBadAlloc();
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "?_raise_handler2@@YGXPAU_EXCEPTION_POINTERS@@PAXPAUUnwindData@@2ZZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ThrowError(sbyte* message);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "strcpy_s.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int strcpy_s(sbyte* destination, uint size, sbyte* source);
    /// <summary>
    /// DestroyNativeDecoder calls this first and only afterwards checks bit 0 of its flags to
    /// decide whether the decoder's memory is also released.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??0CNativeDecoder@@QAE@XZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DestructNativeDecoder(CNativeDecoder* self);
    /// <summary>
    /// Builds a decoder in storage the caller supplies. DestroyNativeDecoder is the matching
    /// teardown in this class.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??0CNativeDecoder@@QAE@XZ.1.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CNativeDecoder* ConstructNativeDecoder(CNativeDecoder* self);
    /// <summary>
    /// Platform text conversion. wideLength counts UTF-16 characters, multiByteLength counts bytes,
    /// and usedDefaultChar receives whether a default character was substituted.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, EntryPoint = "WideCharToMultiByte.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int WideCharToMultiByte(uint codePage, uint flags, char* wideText, int wideLength, sbyte* multiByteText, int multiByteLength, sbyte* defaultChar, int* usedDefaultChar);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?get_number_of_layers@CNativeDecoder@@QAEJH@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe long DecoderGetNumberOfLayers(CNativeDecoder* self, int layerIndex);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "av_freep.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void AvFreep(sbyte* pointer);
    /// <summary>
    /// Takes a numeric pixel-format code and returns a pointer to a NUL-terminated byte string,
    /// which can be read with new string(sbyte*) as LogMessage does.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "av_get_pix_fmt_name.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* GetPixelFormatName(int format);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "av_get_sample_fmt_name.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* GetSampleFormatName(int format);
    /// <summary>
    /// Raw allocator behind the count-checked helpers. They pass a byte count already multiplied by
    /// the element size; for example, three pointers become 12 bytes and two tree nodes become 128
    /// bytes.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "??2@YAPAXI@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* @new(uint size);
    /// <summary>
    /// AllocateBuffer stores this block's address in the buffer's first word. FreeBuffer releases
    /// it through DeleteArray, so the two calls stay paired.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "??_U@YAPAXI@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* NewArray(uint size);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "__CxxUnregisterExceptionObject.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __CxxUnregisterExceptionObject(void* exceptionObject, int state);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "__CxxQueryExceptionSize.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxQueryExceptionSize();
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "__CxxDetectRethrow.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxDetectRethrow(void* exceptionPointers);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "__CxxRegisterExceptionObject.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxRegisterExceptionObject(void* exceptionPointers, void* storage);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "__CxxExceptionFilter.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxExceptionFilter(void* exceptionPointers, void* type, int flags, void* copy);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??4exception@std@@QAEAAV01@ABV01@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.exception* AssignException(std.exception* self, std.exception* other);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, EntryPoint = "_CxxThrowException.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void _CxxThrowException(void* exceptionObject, _s__ThrowInfo* throwInfo);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "?_Throw_C_error@std@@YAXH@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DeleteArray(void* memory);
    /// <summary>
    /// AssignExceptionPtr forwards to this, destination first and source second.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "?__ExceptionPtrCopy@@YAXPAXPBX@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __ExceptionPtrCopy(void* destination, void* source);
    /// <summary>
    /// Frees a single block by address. The two-argument delete overload defined later is a
    /// separate, empty method, and its extra parameter keeps overload resolution from confusing the
    /// two.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "??3@YAXPAX@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete(void* memory);
    /// <summary>
    /// The runtime_error, _System_error, system_error and ios_base::failure teardowns all cast to
    /// std.exception and end here.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??1exception@std@@UAE@XZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DestroyException(std.exception* self);
    /// <summary>
    /// Used where source and destination may overlap: CopyChars, MoveStringFrom and the range-copy
    /// helpers, which rely on its returned destination to compute their result.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "memmove.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* memmove(void* destination, void* source, uint count);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "_hypot.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern double _hypot(double x, double y);
    /// <summary>
    /// The decoder accessors from here down are ThisCall, so the CNativeDecoder pointer goes first.
    /// Their results come back as raw native values, such as a NUL-terminated error string here and
    /// a 64-bit position just below.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?get_error_cstring_c@CNativeDecoder@@QAEPADXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* DecoderGetErrorString(CNativeDecoder* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?get_position@CNativeDecoder@@QAE_KXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ulong DecoderGetPosition(CNativeDecoder* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?get_width@CNativeDecoder@@QAEHXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int DecoderGetWidth(CNativeDecoder* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?get_height@CNativeDecoder@@QAEHXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int DecoderGetHeight(CNativeDecoder* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?get_frame_rate@CNativeDecoder@@QAEHXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int DecoderGetFrameRate(CNativeDecoder* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?get_layer_ptr_array@CNativeDecoder@@QAEPAHXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int* DecoderGetLayerPointers(CNativeDecoder* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?seek_frame@CNativeDecoder@@QAEX_J@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DecoderSeekFrame(CNativeDecoder* self, long position);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?seek_frame_src@CNativeDecoder@@QAE_JXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe long DecoderSeekFrameSource(CNativeDecoder* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?seek_frame_read@CNativeDecoder@@QAEX_J@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DecoderSeekFrameRead(CNativeDecoder* self, long position);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?get_seek_frame_read@CNativeDecoder@@QAE_JXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe long DecoderGetSeekFrameRead(CNativeDecoder* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?seek_frame_decode@CNativeDecoder@@QAEX_J@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DecoderSeekFrameDecode(CNativeDecoder* self, long position);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?get_seek_frame_decode@CNativeDecoder@@QAE_JXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe long DecoderGetSeekFrameDecode(CNativeDecoder* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?seek_frame_display@CNativeDecoder@@QAEX_J@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DecoderSeekFrameDisplay(CNativeDecoder* self, long position);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?get_seek_frame_display@CNativeDecoder@@QAE_JXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DecoderSetSeekFrameDisplay(CNativeDecoder* self, long position);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?set_seek_offset@CNativeDecoder@@QAEX_K@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DecoderSetSeekOffset(CNativeDecoder* self, ulong position);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?set_seek_offset@CNativeDecoder@@QAEX_J@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DecoderSetSeekOffsetAlt(CNativeDecoder* self, ulong position);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?get_end_position@CNativeDecoder@@QAE_KXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DecoderSetEndPosition(CNativeDecoder* self, ulong position);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?get_error_cstring_c@CNativeEncoder@@QAEPADXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* EncoderGetErrorString(CNativeEncoder* self);
    /// <summary>
    /// Takes output and input buffers, each with its own sample format, channel count and sample
    /// rate; dstBufSize is the output buffer size. Success returns as a one-byte bool because of
    /// the U1 return marshalling.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "_swr_resample.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern unsafe bool SwrResample(byte* audio_buf_out, AVSampleFormat dstAudioFormat, int dstNumOfChannels, double dstSampleRate, byte* audio_buf_src, AVSampleFormat srcAudioFormat, int srcNumOfChannels, double srcSampleRate, int dstBufSize);
    /// <summary>
    /// Writes from srcAVFrame into dstAVFrame in the requested pixel format at the given width and
    /// height. The result is a one-byte bool.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "_sws_scale.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern unsafe bool SwsScale(AVFrame* srcAVFrame, AVFrame* dstAVFrame, AVPixelFormat dstAVPixelFormat, int width, int height);
    /// <summary>
    /// DestroyTransition runs this first and frees the object only when bit 0 of its flags is set.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??4CTransition@@QAEAAV0@ABV0@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DestructTransition(CTransition* self);
    /// <summary>
    /// The transition constructors from here on share a leading list: frames per second, duration
    /// in seconds, pixel format, width and height. They differ only in trailing options such as
    /// direction, band counts, mcgi and bools, which are marshalled as single bytes.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??4CWipeTransition@@QAEAAV0@ABV0@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CWipeTransition* ConstructWipeTransition(CWipeTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, int direction);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??4CWeaveTransition@@QAEAAV0@ABV0@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CWeaveTransition* ConstructWeaveTransition(CWeaveTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, int number_of_bands);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??1CVenetianBlindsTransition@@UAE@XZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CVenetianBlindsTransition* ConstructVenetianBlindsTransition(CVenetianBlindsTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, int number_of_slats);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??4CSwirlTransition@@QAEAAV0@ABV0@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CSwirlTransition* ConstructSwirlTransition(CSwirlTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, int number_of_bands);
    /// <summary>
    /// The U1 bool bFromLeft comes before the two int options, so the argument order here differs
    /// from the constructors that end with a bool.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??1CSwingTransition@@UAE@XZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CSwingTransition* ConstructSwingTransition(CSwingTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bFromLeft, int number_of_bands, int mcgi);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??4CSpriteTransition@@QAEAAV0@ABV0@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CSpriteTransition* ConstructSpriteTransition(CSpriteTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, int number_of_bands);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??4CSlideOutTransition@@QAEAAV0@ABV0@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CSlideOutTransition* ConstructSlideOutTransition(CSlideOutTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, int number_of_bands);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??1CSlideInTransition@@UAE@XZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CSlideInTransition* ConstructSlideInTransition(CSlideInTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, int number_of_bands);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??1CSlantWipeTransition@@UAE@XZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CSlantWipeTransition* ConstructSlantWipeTransition(CSlantWipeTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, int number_of_bands);
    /// <summary>
    /// Takes two counts plus mcgi after the shared list. number_of_bars precedes number_of_bands,
    /// and the native side reads them in that order.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??4CSlantRollOutTransition@@QAEAAV0@ABV0@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CSlantRollOutTransition* ConstructSlantRollOutTransition(CSlantRollOutTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, int number_of_bars, int number_of_bands, int mcgi);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??4CSlantRollIn@@QAEAAV0@ABV0@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CSlantRollIn* ConstructSlantRollIn(CSlantRollIn* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, int number_of_bars, int number_of_bands, int mcgi);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??4CShuffleTransition@@QAEAAV0@ABV0@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CShuffleTransition* ConstructShuffleTransition(CShuffleTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, int number_of_bands);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??1CScratchTransition@@UAE@XZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CScratchTransition* ConstructScratchTransition(CScratchTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, int number_of_bands);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??4CRippleTransition@@QAEAAV0@ABV0@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CRippleTransition* ConstructRippleTransition(CRippleTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, int number_of_bands, int maxBandWidth, int mcgi);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??1CPushTransition@@UAE@XZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CPushTransition* ConstructPushTransition(CPushTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, int direction);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??1CFunnelTransition@@UAE@XZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CFunnelTransition* ConstructFunnelTransition(CFunnelTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, int direction);
    /// <summary>
    /// The longest option list: direction, band count and mcgi, then a trailing one-byte bool.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??4CPeelTransition@@QAEAAV0@ABV0@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CPeelTransition* ConstructPeelTransition(CPeelTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, int direction, int number_of_bands, int mcgi, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bRevealBack);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??1CPaintTransition@@UAE@XZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CPaintTransition* ConstructPaintTransition(CPaintTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, int direction);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??4CMarblesTransition@@QAEAAV0@ABV0@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CMarblesTransition* ConstructMarblesTransition(CMarblesTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, int number_of_bands, int mcgi, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bRevealBack);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??4CFlipTurnTransition@@QAEAAV0@ABV0@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CFlipTurnTransition* ConstructFlipTurnTransition(CFlipTurnTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, int direction, int number_of_bands, int mcgi);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??4CFlipPageTransition@@QAEAAV0@ABV0@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CFlipPageTransition* ConstructFlipPageTransition(CFlipPageTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, int direction, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bRevealBack);
    /// <summary>
    /// Two one-byte bools follow the shared list. The same tail appears on the disco, crumple and
    /// center constructors.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??4CDoorTransition@@QAEAAV0@ABV0@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CDoorTransition* ConstructDoorTransition(CDoorTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bFromLeft, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bHorizontal);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??4CDiscoTransition@@QAEAAV0@ABV0@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CDiscoTransition* ConstructDiscoTransition(CDiscoTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bFromLeft, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bHorizontal);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??4CCrumpleTransition@@QAEAAV0@ABV0@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CCrumpleTransition* ConstructCrumpleTransition(CCrumpleTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bFromLeft, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bHorizontal);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??1CCenterTransition@@UAE@XZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CCenterTransition* ConstructCenterTransition(CCenterTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bFromLeft, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bHorizontal);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??4CBubblesTransition@@QAEAAV0@ABV0@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CBubblesTransition* ConstructBubblesTransition(CBubblesTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bRevealBack);
    /// <summary>
    /// Two bools follow the shared list, horizontal first and first-tile second.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??4CAccordianTransition@@QAEAAV0@ABV0@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CAccordianTransition* ConstructAccordianTransition(CAccordianTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bHorizontal, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bFirstTile);
    /// <summary>
    /// Takes only the shared list, with no trailing options.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??4CAlphaBlendTransition@@QAEAAV0@ABV0@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CAlphaBlendTransition* ConstructAlphaBlendTransition(CAlphaBlendTransition* self, double frameRateFramesPerSecond, double durationInSeconds, AVPixelFormat pixelFormat, int width, int height);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "_av_malloc.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe byte* AvMalloc(int size);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?seek_internal@CNativeDecoder@@AAE_N_J@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern unsafe bool DecoderSeekInternal(CNativeDecoder* self, long position);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?read_frame_internal@CNativeDecoder@@AAE_N_J@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern unsafe bool DecoderReadFrameAt(CNativeDecoder* self, long position);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "_avcodec_alloc_frame.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe AVFrame* AllocateFrame(AVPixelFormat format, int width, int height, byte** pFrameBuffer);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "_avcodec_frame_free.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void FreeFrameBuffer(byte* ptr);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "av_md5_final.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe byte* Md5Final(byte* context, int length);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "avpicture_free.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void FreeFrame(AVFrame* frame, byte* buffer);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe AVFrame* FillFrameBuffer(AVFrame* frame, AVPixelFormat format, int width, int height, byte** pFrameBuffer);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "avpicture_fill.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe AVFrame* FillPicture(byte* buffer, int width, int height, AVPixelFormat pixelFormat);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?finish@CNativeEncoder@@QAE_NXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern unsafe bool EncoderFinish(CNativeEncoder* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??4CNativeEncoder@@QAEAAV0@ABV0@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void EncoderReset(CNativeEncoder* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?audio_encode@CNativeEncoder@@QAE_NXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern unsafe bool EncoderAudioEncode(CNativeEncoder* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?try_push_video_frame@CNativeEncoder@@QAE_NUFrameData@eff_general_1_2@@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern unsafe bool EncoderTryPushVideoFrame(CNativeEncoder* self, FrameData* pFrame);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?get_buffered_video_frame_count@CNativeEncoder@@QAE_KXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ulong EncoderGetBufferedVideoFrameCount(CNativeEncoder* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?create@CNativeEncoder@@QAE_NUNativeEncoderSettings@eff_general_1_2@@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern unsafe bool EncoderCreate(CNativeEncoder* self, NativeEncoderSettings* settings);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??0CNativeEncoder@@QAE@XZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CNativeEncoder* ConstructNativeEncoder(CNativeEncoder* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "_avpicture_crop.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void CropPicture(AVPicture* dst, AVPicture* src, AVPixelFormat pix_fmt, int top_band, int left_band, int nHeight, int nWidth, int src_rect_width, int src_rect_height);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?seek_internal@CNativeDecoder@@AAEX_J@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DecoderSeekInternalNoResult(CNativeDecoder* self, long position);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?get_position@CNativeDecoder@@IAE_KXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ulong DecoderGetPositionProtected(CNativeDecoder* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?get_end_position_internal@CNativeDecoder@@AAE_KXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ulong DecoderGetEndPositionInternal(CNativeDecoder* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?get_input_format_context_duration_internal@CNativeDecoder@@AAENXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe double DecoderGetDurationInternal(CNativeDecoder* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?get_position_internal@CNativeDecoder@@AAE_KXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ulong DecoderGetPositionInternal(CNativeDecoder* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?get_frame_rate@CNativeDecoder@@IAENXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe double DecoderGetFrameRateValue(CNativeDecoder* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?get_number_of_frames@CNativeDecoder@@IAE_KXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ulong DecoderGetNumberOfFrames(CNativeDecoder* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?get_seek_frame_read_internal@CNativeDecoder@@AAE_KXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ulong DecoderGetSeekFrameReadInternal(CNativeDecoder* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?get_seek_frame_decode_internal@CNativeDecoder@@AAE_KXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ulong DecoderGetSeekFrameDecodeInternal(CNativeDecoder* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?is_stream_available@CNativeDecoder@@AAE_N_J_J@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern unsafe bool DecoderIsStreamAvailable(CNativeDecoder* self, int firstVideoFramePosition, int firstAudioFramePosition);
    /// <summary>
    /// Overloaded on long and double under one name. An int argument binds to the long version,
    /// because C# ranks int-to-long above int-to-double.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?seek_internal@CNativeDecoder@@AAE_N_J@Z.1.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern unsafe bool DecoderSeekTo(CNativeDecoder* self, long position);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?seek_internal@CNativeDecoder@@AAE_NN@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern unsafe bool DecoderSeekTo(CNativeDecoder* self, double position);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?read_frame_internal@CNativeDecoder@@AAE_NXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern unsafe bool DecoderReadFrameInternal(CNativeDecoder* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?close_input@CNativeDecoder@@QAEXXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DecoderCloseInput(CNativeDecoder* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?get_input_format_context_duration@CNativeDecoder@@QAE_NXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern unsafe bool DecoderHasDuration(CNativeDecoder* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?get_image@CNativeDecoder@@QAE_NUFrameData@eff_general_1_2@@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern unsafe bool DecoderGetImage(CNativeDecoder* self, FrameData* image_data);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?open@CNativeDecoder@@QAE_NUNativeDecoderSettings@eff_general_1_2@@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern unsafe bool DecoderOpen(CNativeDecoder* self, NativeDecoderSettings* settings);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?close_output@CNativeEncoder@@QAEXXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void EncoderCloseOutput(CNativeEncoder* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ffurl_register_protocol.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void RegisterProtocol(URLProtocol* protocol, int size);
    /// <summary>
    /// _close, _lseek, _open, _write and _read all take CRT integer file descriptors. CloseFd,
    /// WriteFd and ReadFd supply the descriptor kept at byte offset 8 of a URLContext.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "_close.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int _close(int fileHandle);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "_lseek.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int _lseek(int fileHandle, int offset, int origin);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "_open.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int _open(sbyte* fileName, int openFlag, int permissionMode);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "_write.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int _write(int fileHandle, void* buffer, uint count);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "_read.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int _read(int fileHandle, void* buffer, uint count);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "?FFMPEGSys_Error_Callback@@YAXPBDPBDPAUPTRINFO@@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int ErrorCallback(sbyte* szServer, sbyte* szMsg, sbyte** pptr);
    /// <summary>
    /// FstatWrapper reinterprets a stat pointer as _stat64i32 before calling this, so the two
    /// structures are used interchangeably.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "_fstat64.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int _fstat64i32(int fileHandle, _stat64i32* status);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??4CAVLib@@QAEAAV0@ABV0@@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DestructAvLib(CAVLib* self);
    /// <summary>
    /// The URI is passed as a byte pointer plus an explicit length rather than as a NUL-terminated
    /// string; the alternative overload below takes the same pair.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?avlib_open@CAVLib@@QAE_NPBD@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern unsafe bool AvLibOpen(CAVLib* self, byte* uri, int uriLength);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?avlib_open@CAVLib@@QAE_NXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern unsafe bool AvLibOpenAlt(CAVLib* self, byte* uri, int uriLength);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?avlib_close@CAVLib@@QAEXXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void AvLibClose(CAVLib* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?get_width@CAVLib@@QAEHXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int AvLibGetWidth(CAVLib* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?avlib_seek@CAVLib@@QAE_NH@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern unsafe bool AvLibSeek(CAVLib* self, int time);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?avlib_fetch_audio@CAVLib@@QAEXXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void AvLibFetchAudio(CAVLib* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "?avlib_fetch_frame@CAVLib@@QAE_NH@Z.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static extern unsafe bool AvLibFetchFrame(CAVLib* self, int timei);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, EntryPoint = "??0CAVLib@@QAE@XZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CAVLib* ConstructAvLib(CAVLib* self);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "memcpy_s.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int memcpy_s(void* destination, uint destinationSize, void* source, uint count);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "_errno.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int* _errno();
    /// <summary>
    /// AppendCStringToBuffer calls this with a fixed capacity of 1024 bytes.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "strcat_s.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int strcat_s(sbyte* destination, uint size, sbyte* source);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* _getFiberPtrId();
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "_amsg_exit.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void _amsg_exit(int errorNumber);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void __security_init_cookie();
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, EntryPoint = "Sleep.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint dwMilliseconds);
    /// <summary>
    /// RunProcessExit calls this only when nd is set, and then marks native startup state as
    /// uninitialized.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "_cexit.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void _cexit();
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "__FrameUnwindFilter.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* exceptionPointers);
    [System.Runtime.InteropServices.DllImport("", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "?terminate@@YAXXZ.Managed", SetLastError = true), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void terminate();

    /// <summary>
    /// Managed wrapper over _hypot that returns sqrt(x*x + y*y); for x = 3 and y = 4 it returns 5.
    /// </summary>
    internal static double hypot(double x, double y)
    {
        return _hypot(x, y);
    }
    /// <summary>
    /// Assignment with operator shape: it copies rhs into self through __ExceptionPtrCopy and
    /// returns self so assignments can chain.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.exception_ptr* AssignExceptionPtr(std.exception_ptr* self, std.exception_ptr* rhs)
    {
        std.exception_ptr* result;
        __ExceptionPtrCopy((void*)self, (void*)rhs);
        result = self;
        return result;
    }
    /// <summary>
    /// Allocates nothing. It ignores size and returns where_1, so the object lives in storage the
    /// caller already owns.
    /// </summary>
    internal static unsafe void* PlacementNew(uint size, void* where_1)
    {
        void* result;
        result = where_1;
        return result;
    }
    /// <summary>
    /// Empty partner to PlacementNew. The Construct helpers call it from their finally blocks when
    /// a copy did not finish; because it frees nothing, the caller keeps ownership of that storage.
    /// </summary>
    internal static unsafe void delete(void* where_1, void* _ptr)
    {
        return;
    }
    /// <summary>
    /// Counts bytes up to the first zero byte and expects a NUL-terminated string. An empty string
    /// returns 0 through the first test; for "abc" the cursor stops on the terminator at index 3,
    /// and the pointer difference gives 3.
    /// </summary>
    internal static unsafe uint MeasureCString(sbyte* _Str)
    {
        uint result;
        sbyte* cursor;
        if (*_Str == 0)
        {
            result = 0;
        }
        else
        {
            cursor = _Str;
            do
            {
                cursor = cursor + 1;
            }
            while (*cursor != 0);
            result = (uint)(int)(cursor - _Str);
        }
        return result;
    }
    /// <summary>
    /// Copies _N bytes from _S2 to _S1 and returns _S1. A zero count skips memmove entirely;
    /// otherwise the result is memmove's return value, and overlapping ranges copy correctly.
    /// </summary>
    internal static unsafe sbyte* CopyChars(sbyte* _S1, sbyte* _S2, uint _N)
    {
        sbyte* result;
        if (_N == 0)
        {
            result = _S1;
        }
        else
        {
            result = (sbyte*)memmove((void*)_S1, (void*)_S2, _N);
        }
        return result;
    }
    internal static unsafe void AssignChar(sbyte* _Left, sbyte* _Right)
    {
        *_Left = *_Right;
    }
    /// <summary>
    /// Copies the container's first 4-byte word into the iterator's first word. With a null
    /// container the iterator is left exactly as it was.
    /// </summary>
    internal static unsafe void CopyIteratorFrom(std._Iterator_base12* _Iter, std._Container_base12* _Cont)
    {
        if (_Cont != null)
        {
            *((int*)_Iter) = *((int*)_Cont);
        }
    }
    /// <summary>
    /// Assignment that reads nothing from other: self comes back unchanged, so no data moves
    /// between the two objects.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.StringBase* AssignBoSelf(std.StringBase* self, std.StringBase* other)
    {
        std.StringBase* result;
        result = self;
        return result;
    }
    /// <summary>
    /// This teardown and the three like it below cast to std.exception and call DestroyException,
    /// which relies on the exception part sitting at offset 0 of each type.
    /// </summary>
    internal static unsafe void DestroyRuntimeError(std.runtime_error* self)
    {
        DestroyException((std.exception*)self);
    }
    /// <summary>
    /// Returns self without writing to it.
    /// </summary>
    internal static unsafe std._Ignore* IgnoreInit(std._Ignore* self)
    {
        std._Ignore* result;
        result = self;
        return result;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe VectorOps* AssignBq(VectorOps* self, VectorOps* other)
    {
        VectorOps* result;
        result = self;
        return result;
    }
    /// <summary>
    /// Puts an overlay settings block into its starting state by byte offset. It writes -1 to the
    /// ints at 32 and 36 and the double at 40, 1 to the bytes at 48 and 49, 255 to the int at 56,
    /// and 0 to the ints at 0, 52 and 60 and the double at 8. Bytes outside those slots keep
    /// whatever the storage held.
    /// </summary>
    internal static unsafe NativeOverlaySettings* ResetOverlaySettings(NativeOverlaySettings* self)
    {
        NativeOverlaySettings* result;
        *((int*)self + 8) = -1;
        *((int*)self + 9) = -1;
        *((double*)self + 5) = -1.0;
        *((sbyte*)self + 48) = 1;
        *((sbyte*)self + 49) = 1;
        *((int*)self) = 0;
        *((int*)self + 13) = 0;
        *((int*)self + 15) = 0;
        *((int*)self + 14) = 255;
        *((double*)self + 1) = 0.0;
        result = self;
        return result;
    }
    /// <summary>
    /// Resets a decoder output block by offset. It writes -1 to the ints at 0, 4, 8 and 76, clears
    /// bytes 12 to 15, and zeroes the ints at 16, 20, 72, 80, 84 and 88, the long at 24, the
    /// doubles at 32, 56 and 64, and the float at 40. Bytes 44 to 55 are not written.
    /// </summary>
    internal static unsafe NativeDecoderOutput* ResetDecoderOutput(NativeDecoderOutput* self)
    {
        NativeDecoderOutput* result;
        *((int*)self) = -1;
        *((int*)self + 1) = -1;
        *((int*)self + 2) = -1;
        *((sbyte*)self + 12) = 0;
        *((sbyte*)self + 13) = 0;
        *((sbyte*)self + 14) = 0;
        *((sbyte*)self + 15) = 0;
        *((int*)self + 4) = 0;
        *((int*)self + 5) = 0;
        *((long*)self + 3) = 0;
        *((double*)self + 7) = 0.0;
        *((double*)self + 8) = 0.0;
        *((double*)self + 4) = 0.0;
        *((float*)self + 10) = 0;
        *((int*)self + 18) = 0;
        *((int*)self + 19) = -1;
        *((int*)self + 20) = 0;
        *((int*)self + 21) = 0;
        *((int*)self + 22) = 0;
        result = self;
        return result;
    }
    /// <summary>
    /// Categories compare by address only, so two distinct category objects are unequal even if
    /// they hold the same data.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ErrorCategoryEquals(std.error_category* self, std.error_category* _Right)
    {
        bool result;
        result = (self == _Right ? 1 : 0) != 0;
        return result;
    }
    /// <summary>
    /// An error_code is read as two 4-byte words: the value at offset 0 and the category address at
    /// offset 4. That layout matches 32-bit pointers.
    /// </summary>
    internal static unsafe int ErrorCodeValue(std.error_code* self)
    {
        int result;
        result = *((int*)self);
        return result;
    }
    /// <summary>
    /// Turns the second word of the error_code back into a category pointer.
    /// </summary>
    internal static unsafe std.error_category* ErrorCodeCategory(std.error_code* self)
    {
        std.error_category* result;
        result = (std.error_category*)(*((int*)self + 1));
        return result;
    }
    /// <summary>
    /// Uses the same two-word layout as error_code. The value goes first, then the category address
    /// stored as an int, and self is returned.
    /// </summary>
    internal static unsafe std.error_condition* MakeErrorCondition(std.error_condition* self, int _Val, std.error_category* _Cat)
    {
        std.error_condition* result;
        *((int*)self) = _Val;
        *((int*)self + 1) = (int)_Cat;
        result = self;
        return result;
    }
    internal static unsafe int ErrorConditionValue(std.error_condition* self)
    {
        int result;
        result = *((int*)self);
        return result;
    }
    internal static unsafe std.error_category* ErrorConditionCategory(std.error_condition* self)
    {
        std.error_category* result;
        result = (std.error_category*)(*((int*)self + 1));
        return result;
    }
    /// <summary>
    /// Equal only when both the category address and the value match, with the category word
    /// compared first. For example, {5, catA} against {5, catB} is false, and {5, catA} against {5,
    /// catA} is true.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ErrorConditionEquals(std.error_condition* self, std.error_condition* _Right)
    {
        int result;
        if (*((int*)self + 1) == *((int*)_Right + 1) && *((int*)self) == *((int*)_Right))
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return (byte)result != 0;
    }
    /// <summary>
    /// Writes _Errval and this same category into the caller's condition and returns it. The value
    /// is not mapped in any way.
    /// </summary>
    internal static unsafe std.error_condition* SetErrorCondition(std.error_category* self, std.error_condition* condition, int _Errval)
    {
        std.error_condition* result;
        *((int*)condition) = _Errval;
        *((int*)condition + 1) = (int)self;
        result = condition;
        return result;
    }
    /// <summary>
    /// True only when _Code refers to this exact category object and carries exactly _Errval. For
    /// example, the code {2, self} matches _Errval 2, while {2, other} does not.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ErrorCodeMatches(std.error_category* self, std.error_code* _Code, int _Errval)
    {
        int result;
        if ((int)self == *((int*)_Code + 1) && *((int*)_Code) == _Errval)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return (byte)result != 0;
    }
    internal static unsafe void DestroySystemErrorBase(std._System_error* self)
    {
        DestroyException((std.exception*)self);
    }
    internal static unsafe void DestroySystemError(std.system_error* self)
    {
        DestroyException((std.exception*)self);
    }
    internal static unsafe void DestroyIosFailure(std.ios_base.failure* self)
    {
        DestroyException((std.exception*)self);
    }
    /// <summary>
    /// Runs the decoder teardown, then frees the memory only when bit 0 of __flags is set. With
    /// flags 1 the object is torn down and deleted; with flags 0 it is torn down and the storage
    /// stays with the caller. The pointer is returned either way.
    /// </summary>
    internal static unsafe void* DestroyNativeDecoder(CNativeDecoder* self, uint __flags)
    {
        void* result;
        DestructNativeDecoder(self);
        if ((__flags & 1) != 0)
        {
            delete((void*)self);
        }
        result = (void*)self;
        return result;
    }
    /// <summary>
    /// The settings object holds a vector at byte offset 840, which ClearVectorStorage empties and
    /// frees. Bit 0 of __flags then decides whether the settings block itself is deleted, and the
    /// pointer is returned either way.
    /// </summary>
    internal static unsafe void* DestroyNativeDecoderSettings(NativeDecoderSettings* self, uint __flags)
    {
        void* result;
        ClearVectorStorage((NodeVector*)((byte*)self + 840));
        if ((__flags & 1) != 0)
        {
            delete((void*)self);
        }
        result = (void*)self;
        return result;
    }
    /// <summary>
    /// Performs the same vector cleanup at offset 840 but never frees the settings object itself.
    /// </summary>
    internal static unsafe void ReleaseDecoderSettings(NativeDecoderSettings* self)
    {
        ClearVectorStorage((NodeVector*)((byte*)self + 840));
    }
    /// <summary>
    /// NativeDecoderInput keeps its vector at the same offset 840 and is released the same way.
    /// </summary>
    internal static unsafe void ReleaseDecoderInput(NativeDecoderInput* self)
    {
        ClearVectorStorage((NodeVector*)((byte*)self + 840));
    }
    /// <summary>
    /// A string object keeps its length in the word at byte 16 and a capacity-style value at byte
    /// 20. Both are zeroed before qo, and then qm copies from _Right starting at position 0 with a
    /// count of uint.MaxValue.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe NativeVector* AssignStringCopy(NativeVector* self, NativeVector* _Right)
    {
        NativeVector* result;
        *((int*)self + 4) = 0;
        *((int*)self + 5) = 0;
        qo(self, false, 0u);
        qm(self, _Right, 0u, uint.MaxValue);
        result = self;
        return result;
    }
    /// <summary>
    /// Zeroes the length and capacity words, calls qo, measures _Ptr up to its terminator, and
    /// hands the pointer and length to qm. An empty C string passes length 0.
    /// </summary>
    internal static unsafe NativeVector* AssignCString(NativeVector* self, sbyte* _Ptr)
    {
        NativeVector* result;
        sbyte* cursor;
        uint length;
        *((int*)self + 4) = 0;
        *((int*)self + 5) = 0;
        qo(self, false, 0u);
        if (*_Ptr == 0)
        {
            length = 0;
        }
        else
        {
            cursor = _Ptr;
            do
            {
                cursor = cursor + 1;
            }
            while (*cursor != 0);
            length = (uint)(int)(cursor - _Ptr);
        }
        qm(self, _Ptr, length);
        result = self;
        return result;
    }
    /// <summary>
    /// Passes true to qo where the initializers above pass false. The length words are left
    /// untouched here.
    /// </summary>
    internal static unsafe void ReleaseString(NativeVector* self)
    {
        qo(self, true, 0u);
    }
    /// <summary>
    /// A vector header is three words: the start of the elements, the end of the used elements, and
    /// the end of the storage. All zero means empty with no block, which is the state
    /// ClearVectorStorage tests for.
    /// </summary>
    internal static unsafe NodeVector* ResetVector(NodeVector* self)
    {
        NodeVector* result;
        *((int*)self) = 0;
        *((int*)self + 1) = 0;
        *((int*)self + 2) = 0;
        result = self;
        return result;
    }
    /// <summary>
    /// Teardown is the same as ClearVectorStorage, so destroying an empty vector does nothing.
    /// </summary>
    internal static unsafe void DestroyVector(NodeVector* self)
    {
        ClearVectorStorage(self);
    }
    /// <summary>
    /// Appends one pointer at the end of the used elements, runs qw when storage is full, and then
    /// moves the end word forward by 4 bytes. The first branch handles a _Val that points inside
    /// the vector's own elements, which matters if qw replaces the element block.
    /// </summary>
    internal static unsafe void InsertVectorElement(NodeVector* self, NativeOverlaySettings** _Val)
    {
        uint _Size;
        NativeOverlaySettings** place;
        _Size = (uint)(*((int*)self + 1));
        // _Size holds the address of the end of the used elements, so this tests whether _Val lies
        // in [start, end) of the current elements.
        if ((uint)_Val < _Size && (uint)(*((int*)self)) <= (uint)_Val)
        {
            // Saves the element's index rather than its address. For example, with start 0x1000
            // and _Val at 0x1008, _Off is 2.
            int _Off = (int)(((nint)_Val - *((int*)self)) >> 2);
            // The vector is full when the end of the used elements equals the end of storage; qw
            // is called with 1 only in that case.
            if (_Size == (uint)(*((int*)self + 2)))
            {
                qw(self, 1u);
            }
            // Rebuilt from the start word after qw. If the elements now begin at 0x2000, index 2
            // reads from 0x2008, so the copy takes the intended slot either way.
            NativeOverlaySettings** source = (NativeOverlaySettings**)(_Off * 4 + *((int*)self));
            place = (NativeOverlaySettings**)(*((int*)self + 1));
            bool constructed = false;
            try
            {
                // The 4-byte copy happens only for a non-null slot. The flag is set after the
                // copy, so the finally block calls the empty placement delete only if the copy
                // threw.
                if (place != null)
                {
                    *((int*)place) = *((int*)source);
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    delete((void*)place, (void*)place);
                }
            }
        }
        else
        {
            // _Val lies outside the vector here, so it can be read directly even after qw.
            if (_Size == (uint)(*((int*)self + 2)))
            {
                qw(self, 1u);
            }
            place = (NativeOverlaySettings**)(*((int*)self + 1));
            if (place != null)
            {
                *((int*)place) = *((int*)_Val);
            }
        }
        *((int*)self + 1) = *((int*)self + 1) + 4;
    }
    /// <summary>
    /// Hands the header to acj and then sets the end of the used elements back to the start. The
    /// size becomes 0, but the storage block and its capacity stay.
    /// </summary>
    internal static unsafe void ClearVector(NodeVector* self)
    {
        acj((std._Container_base0*)self);
        *((int*)self + 1) = *((int*)self);
    }
    /// <summary>
    /// Stores a new block of _size bytes in the buffer's first word. FreeBuffer is the matching
    /// release.
    /// </summary>
    internal static unsafe NativeBuffer* AllocateBuffer(NativeBuffer* self, uint _size)
    {
        NativeBuffer* result;
        *((int*)self) = (int)NewArray(_size);
        result = self;
        return result;
    }
    internal static unsafe void FreeBuffer(NativeBuffer* self)
    {
        DeleteArray((void*)(*((int*)self)));
    }
    /// <summary>
    /// Returns the stored address without giving up ownership.
    /// </summary>
    internal static unsafe sbyte* BufferPointer(NativeBuffer* self)
    {
        sbyte* result;
        result = (sbyte*)(*((int*)self));
        return result;
    }
    /// <summary>
    /// Hands the block to the caller and zeroes the field, so this buffer no longer refers to it.
    /// </summary>
    internal static unsafe sbyte* DetachBuffer(NativeBuffer* self)
    {
        sbyte* result;
        result = (sbyte*)(*((int*)self));
        *((int*)self) = 0;
        return result;
    }
    /// <summary>
    /// Measures _Ptr up to its terminator and returns whatever qm returns for that pointer and
    /// length. Unlike AssignCString, it does not zero the length words first.
    /// </summary>
    internal static unsafe NativeVector* AssignCStringLength(NativeVector* self, sbyte* _Ptr)
    {
        NativeVector* result;
        sbyte* cursor;
        uint length;
        if (*_Ptr == 0)
        {
            length = 0;
        }
        else
        {
            cursor = _Ptr;
            do
            {
                cursor = cursor + 1;
            }
            while (*cursor != 0);
            length = (uint)(int)(cursor - _Ptr);
        }
        result = qm(self, _Ptr, length);
        return result;
    }
    /// <summary>
    /// Reads the length word at byte offset 16.
    /// </summary>
    internal static unsafe uint StringSize(NativeVector* self)
    {
        uint result;
        result = (uint)(*((int*)self + 4));
        return result;
    }
    internal static unsafe AllocatorDj* GetAllocator(AllocatorDj* self)
    {
        AllocatorDj* result;
        result = self;
        return result;
    }
    /// <summary>
    /// Zeroes only the words at byte offsets 16 and 20. The allocator argument is not read.
    /// </summary>
    internal static unsafe AllocatorDk* ResetNodeList(AllocatorDk* self, AllocatorDj* allocator)
    {
        AllocatorDk* result;
        *((int*)self + 4) = 0;
        *((int*)self + 5) = 0;
        result = self;
        return result;
    }
    internal static unsafe AllocatorDl* GetListIterator(AllocatorDk* self, AllocatorDl* target)
    {
        AllocatorDl* result;
        result = target;
        return result;
    }
    internal static unsafe AllocatorDl* GetListEnd(AllocatorDl* self, AllocatorDl* _Rhs)
    {
        AllocatorDl* result;
        result = _Rhs;
        return result;
    }
    /// <summary>
    /// Does nothing, because the elements are plain pointers and ending their lifetime needs no
    /// work.
    /// </summary>
    internal static unsafe void DestroyRange(NodeVector* self, NativeOverlaySettings** _First, NativeOverlaySettings** _Last)
    {
        return;
    }
    /// <summary>
    /// True when _Ptr lies in [start, end of used elements), compared as unsigned addresses. A
    /// pointer equal to the end is outside. InsertVectorElement makes the same test inline.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsInRange(NodeVector* self, NativeOverlaySettings** _Ptr)
    {
        int result;
        if ((uint)_Ptr < (uint)(*((int*)self + 1)) && (uint)(*((int*)self)) <= (uint)_Ptr)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return (byte)result != 0;
    }
    /// <summary>
    /// Acts only when the start word is non-zero: it hands the header to acj, frees the element
    /// block, and zeroes all three words. A second call therefore finds an empty vector and does
    /// nothing.
    /// </summary>
    internal static unsafe void ClearVectorStorage(NodeVector* self)
    {
        if (*((int*)self) != 0)
        {
            acj((std._Container_base0*)self);
            delete((void*)(*((int*)self)));
            *((int*)self) = 0;
            *((int*)self + 1) = 0;
            *((int*)self + 2) = 0;
        }
    }
    internal static unsafe void DestroyRangeNoop(NodeVector* self, NativeOverlaySettings** _First1, NativeOverlaySettings** _First2)
    {
        return;
    }
    internal static unsafe AllocatorDq* GetAllocatorRef(AllocatorDq* self)
    {
        AllocatorDq* result;
        result = self;
        return result;
    }
    /// <summary>
    /// Zeroes the three words of the map storage header. The allocator argument is not read.
    /// </summary>
    internal static unsafe std.VectorStorage* ResetMap(std.VectorStorage* self, AllocatorDq* allocator)
    {
        std.VectorStorage* result;
        *((int*)self) = 0;
        *((int*)self + 1) = 0;
        *((int*)self + 2) = 0;
        result = self;
        return result;
    }
    internal static unsafe AllocatorDs* GetMapIterator(std.VectorStorage* self, AllocatorDs* target)
    {
        AllocatorDs* result;
        result = target;
        return result;
    }
    /// <summary>
    /// Tests whether _Ptr points into this string's characters. When the word at byte 20 is at
    /// least 16, the characters are in a separate block addressed by offset 0; otherwise they sit
    /// inline from self. For an inline string of length 5 at 0x100, addresses 0x100 to 0x104 are
    /// inside, while 0x105, the terminator, and null are not.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsStringPointerInside(NativeVector* self, sbyte* _Ptr)
    {
        bool result;
        sbyte* _Ptrc;
        sbyte* _Start;
        uint _Bxty;
        if (_Ptr != null)
        {
            _Bxty = (uint)(*((int*)self + 5));
            if (16 <= _Bxty)
            {
                _Start = (sbyte*)(*((int*)self));
            }
            else
            {
                _Start = (sbyte*)self;
            }
            if ((uint)_Ptr >= (uint)_Start)
            {
                if (16 <= _Bxty)
                {
                    _Ptrc = (sbyte*)(*((int*)self));
                }
                else
                {
                    _Ptrc = (sbyte*)self;
                }
                if ((uint)(*((int*)self + 4) + _Ptrc) > (uint)_Ptr)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = false;
            }
        }
        else
        {
            result = false;
        }
        return result;
    }
    internal static unsafe AllocatorDl* GetDlSelf(AllocatorDl* self)
    {
        AllocatorDl* result;
        result = self;
        return result;
    }
    internal static unsafe AllocatorDl* GetDlSelfFrom(AllocatorDl* self, AllocatorDj* other)
    {
        AllocatorDl* result;
        result = self;
        return result;
    }
    /// <summary>
    /// _Count is ignored because delete frees by address alone; the other Free buffer helpers below
    /// behave the same way.
    /// </summary>
    internal static unsafe void FreeDlBuffer(AllocatorDl* self, sbyte* _Ptr, uint _Count)
    {
        delete((void*)_Ptr);
    }
    internal static unsafe AllocatorDj* GetDjSelfAlloc(AllocatorDj* self, AllocatorDj* allocator)
    {
        AllocatorDj* result;
        result = self;
        return result;
    }
    /// <summary>
    /// Zeroes the length word at byte 16 and the capacity word at byte 20, leaving offsets 0 to 15
    /// as they are.
    /// </summary>
    internal static unsafe std.StringState* ResetStringState(std.StringState* self)
    {
        std.StringState* result;
        *((int*)self + 4) = 0;
        *((int*)self + 5) = 0;
        result = self;
        return result;
    }
    /// <summary>
    /// Counts the unused slots between the end of the used elements and the end of storage. With
    /// start 0x1000, used end 0x1010 and storage end 0x1020, it returns 4.
    /// </summary>
    internal static unsafe uint VectorCapacityFromEnds(NodeVector* self)
    {
        uint result;
        result = (uint)(*((int*)self + 2) - (*((int*)self + 1)) >> 2);
        return result;
    }
    /// <summary>
    /// Counts the used elements. For example, the 16 bytes between start 0x1000 and used end 0x1010
    /// give 4.
    /// </summary>
    internal static unsafe uint VectorSize(NodeVector* self)
    {
        uint result;
        result = (uint)(*((int*)self + 1) - (*((int*)self)) >> 2);
        return result;
    }
    /// <summary>
    /// 1073741823 is uint.MaxValue shifted right by 2, the largest count whose byte size (count
    /// &lt;&lt; 2) still fits in 32 bits.
    /// </summary>
    internal static unsafe uint VectorMaxSize(NodeVector* self)
    {
        uint result;
        result = 1073741823u;
        return result;
    }
    /// <summary>
    /// Proposes a new capacity for a vector that needs room for _Count elements. The old capacity
    /// grows by half, and the result is at least _Count. For capacity 10 the proposal is 15, so a
    /// count of 12 gets 15 and a count of 20 gets 20. An empty vector proposes 0, so a count of 1
    /// gets 1.
    /// </summary>
    internal static unsafe uint CalculateGrowth(NodeVector* self, uint _Count)
    {
        uint result;
        uint _Newsize;
        uint _Oldcapacity = (uint)(*((int*)self + 2) - (*((int*)self)) >> 2);
        uint _Newcapacity = _Oldcapacity >> 1;
        // If adding half again would go past 1073741823 elements, the proposal drops to 0, and the
        // comparison below then returns _Count itself.
        if (1073741823u - _Newcapacity < _Oldcapacity)
        {
            result = 0;
        }
        else
        {
            result = _Newcapacity + _Oldcapacity;
        }
        _Newsize = result;
        if (result >= _Count)
        {
            result = _Newsize;
        }
        else
        {
            result = _Count;
        }
        return result;
    }
    internal static unsafe AllocatorDs* GetDsSelf(AllocatorDs* self)
    {
        AllocatorDs* result;
        result = self;
        return result;
    }
    internal static unsafe void FreeDsBuffer(AllocatorDs* self, NativeOverlaySettings** _Ptr, uint _Count)
    {
        delete((void*)_Ptr);
    }
    internal static unsafe VectorEi* ResetEi(VectorEi* self)
    {
        VectorEi* result;
        *((int*)self) = 0;
        *((int*)self + 1) = 0;
        *((int*)self + 2) = 0;
        result = self;
        return result;
    }
    /// <summary>
    /// One less than uint.MaxValue.
    /// </summary>
    internal static unsafe uint StringMaxSize(NativeVector* self)
    {
        uint result;
        result = 4294967294u;
        return result;
    }
    internal static unsafe AllocatorDj* ReturnDjSecond(AllocatorDj* self, AllocatorDj* allocator)
    {
        AllocatorDj* result;
        result = allocator;
        return result;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe AllocatorDj* AssignAllocator(AllocatorDj* self, AllocatorDj* other)
    {
        AllocatorDj* result;
        result = self;
        return result;
    }
    internal static unsafe void FreeDjBuffer(AllocatorDj* self, sbyte* _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }
    /// <summary>
    /// Measures from the start word to the end-of-storage word, so it yields the number of
    /// allocated slots, not the number of used ones.
    /// </summary>
    internal static unsafe uint VectorSizeAlt(NodeVector* self)
    {
        uint result;
        result = (uint)(*((int*)self + 2) - (*((int*)self)) >> 2);
        return result;
    }
    internal static unsafe void FreeDqBuffer(AllocatorDq* self, NativeOverlaySettings** _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }
    internal static unsafe NativeOverlaySettings** AllocateDsArray(AllocatorDs* self, uint _Count)
    {
        void* _Ptr = null;
        if (_Count != 0)
        {
            if (1073741823u < _Count)
            {
                ThrowBadAlloc();
                return null;
            }
            _Ptr = @new(_Count << 2);
            if (_Ptr == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (NativeOverlaySettings**)_Ptr;
    }
    internal static unsafe uint MaxDsCount(AllocatorDs* self)
    {
        uint result;
        result = 1073741823u;
        return result;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.AllocatorEb* AssignAllocatorEb(std.AllocatorEb* self, std.AllocatorEb* other)
    {
        std.AllocatorEb* result;
        result = self;
        return result;
    }
    /// <summary>
    /// Byte-sized variant: it allocates exactly _Count bytes, and a count of 0 returns null without
    /// allocating.
    /// </summary>
    internal static unsafe sbyte* AllocateDlBytes(AllocatorDl* self, uint _Count)
    {
        void* _Ptr = null;
        if (_Count != 0)
        {
            if (uint.MaxValue < _Count)
            {
                ThrowBadAlloc();
                return null;
            }
            _Ptr = @new(_Count);
            if (_Ptr == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (sbyte*)_Ptr;
    }
    internal static unsafe uint MaxDlCount(AllocatorDl* self)
    {
        uint result;
        result = uint.MaxValue;
        return result;
    }
    /// <summary>
    /// Same rules as AllocateDsArray: null for 0, a limit of 1073741823, and 4 bytes per pointer.
    /// </summary>
    internal static unsafe NativeOverlaySettings** AllocateDqArray(AllocatorDq* self, uint _Count)
    {
        void* _Ptr = null;
        if (_Count != 0)
        {
            if (1073741823u < _Count)
            {
                ThrowBadAlloc();
                return null;
            }
            _Ptr = @new(_Count << 2);
            if (_Ptr == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (NativeOverlaySettings**)_Ptr;
    }
    internal static unsafe uint MaxDqCount(AllocatorDq* self)
    {
        uint result;
        result = 1073741823u;
        return result;
    }
    /// <summary>
    /// Same rules as AllocateDlBytes, one byte per element.
    /// </summary>
    internal static unsafe sbyte* AllocateDjBytes(AllocatorDj* self, uint _Count)
    {
        void* _Ptr = null;
        if (_Count != 0)
        {
            if (uint.MaxValue < _Count)
            {
                ThrowBadAlloc();
                return null;
            }
            _Ptr = @new(_Count);
            if (_Ptr == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (sbyte*)_Ptr;
    }
    internal static unsafe uint MaxDjCount(AllocatorDj* self)
    {
        uint result;
        result = uint.MaxValue;
        return result;
    }
    internal static unsafe uint MaxDqCountAlt(AllocatorDq* self)
    {
        uint result;
        result = 1073741823u;
        return result;
    }
    internal static unsafe uint MaxDjCountAlt(AllocatorDj* self)
    {
        uint result;
        result = uint.MaxValue;
        return result;
    }
    internal static unsafe NativeOverlaySettings** ReturnPointerArg(NativeOverlaySettings** _Val)
    {
        NativeOverlaySettings** result;
        result = _Val;
        return result;
    }
    /// <summary>
    /// Copies one 4-byte pointer from _Val into the slot at _Ptr, skipping a null slot. The flag is
    /// set only after the copy, so the finally block calls the empty placement delete only if the
    /// copy threw. The other Construct helpers below follow the same pattern.
    /// </summary>
    internal static unsafe void ConstructDsElement(AllocatorDs* self, NativeOverlaySettings** _Ptr, NativeOverlaySettings** _Val)
    {
        NativeOverlaySettings** place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *((int*)_Ptr) = *((int*)_Val);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)place, (void*)_Ptr);
            }
        }
    }
    /// <summary>
    /// The same 4-byte copy with a null check but without the failure bookkeeping.
    /// </summary>
    internal static unsafe void AssignDsElement(AllocatorDs* self, NativeOverlaySettings** _Ptr, NativeOverlaySettings** _Val)
    {
        if (_Ptr != null)
        {
            *((int*)_Ptr) = *((int*)_Val);
        }
    }
    internal static unsafe void ConstructDlElement(AllocatorDl* self, sbyte** _Ptr, sbyte** _Val)
    {
        sbyte** place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *((int*)_Ptr) = *((int*)_Val);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)place, (void*)_Ptr);
            }
        }
    }
    internal static unsafe void DestroyDlElement(AllocatorDl* self, sbyte** _Ptr)
    {
        return;
    }
    internal static unsafe sbyte* ReturnCharPointer(sbyte* _Val)
    {
        sbyte* result;
        result = _Val;
        return result;
    }
    /// <summary>
    /// Does nothing, because the range holds plain pointers.
    /// </summary>
    internal static unsafe void DestroyRangeAlloc(NativeOverlaySettings** _First, NativeOverlaySettings** _Last, AllocatorDs* allocator)
    {
        return;
    }
    /// <summary>
    /// Copies the pointer range [_First, _Last) to _Dest and returns one past the last written
    /// slot. For _First 0x100 and _Last 0x10C, three pointers (12 bytes) move, and the result is
    /// _Dest + 12. An empty range moves nothing and returns _Dest.
    /// </summary>
    internal static unsafe NativeOverlaySettings** MoveRangeToPointer(NodeVector* self, NativeOverlaySettings** _First, NativeOverlaySettings** _Last, NativeOverlaySettings** _Dest)
    {
        NativeOverlaySettings** result;
        int _count;
        void* moved;
        // Shifting right and then multiplying by 4 rounds the byte distance down to whole 4-byte
        // elements.
        _count = (((int)_Last) - ((int)_First) >> 2) * 4;
        moved = memmove((void*)_Dest, (void*)_First, (uint)_count);
        // Computed from memmove's returned destination, which equals _Dest.
        result = (NativeOverlaySettings**)((int)moved + _count);
        return result;
    }
    /// <summary>
    /// Same rules as AllocateDsArray. The hint argument is not read.
    /// </summary>
    internal static unsafe NativeOverlaySettings** AllocateArrayPtr(uint _Count, NativeOverlaySettings** hint)
    {
        void* _Ptr = null;
        if (_Count != 0)
        {
            if (1073741823u < _Count)
            {
                ThrowBadAlloc();
                return null;
            }
            _Ptr = @new(_Count << 2);
            if (_Ptr == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (NativeOverlaySettings**)_Ptr;
    }
    /// <summary>
    /// Same rules as AllocateDlBytes. The hint argument is not read.
    /// </summary>
    internal static unsafe sbyte* AllocateBytes(uint _Count, sbyte* hint)
    {
        void* _Ptr = null;
        if (_Count != 0)
        {
            if (uint.MaxValue < _Count)
            {
                ThrowBadAlloc();
                return null;
            }
            _Ptr = @new(_Count);
            if (_Ptr == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (sbyte*)_Ptr;
    }
    internal static unsafe NativeOverlaySettings** ReturnPointerArgTe(NativeOverlaySettings** _Arg)
    {
        NativeOverlaySettings** result;
        result = _Arg;
        return result;
    }
    internal static unsafe void ConstructDqElement(AllocatorDq* self, NativeOverlaySettings** _Ptr, NativeOverlaySettings** _Val)
    {
        NativeOverlaySettings** place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *((int*)_Ptr) = *((int*)_Val);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)place, (void*)_Ptr);
            }
        }
    }
    internal static unsafe NativeOverlaySettings** ReturnPointerArgTg(NativeOverlaySettings** _Arg)
    {
        NativeOverlaySettings** result;
        result = _Arg;
        return result;
    }
    internal static unsafe void AssignDqElement(AllocatorDq* self, NativeOverlaySettings** _Ptr, NativeOverlaySettings** _Val)
    {
        if (_Ptr != null)
        {
            *((int*)_Ptr) = *((int*)_Val);
        }
    }
    internal static unsafe sbyte** ReturnSbytePointer(sbyte** _Arg)
    {
        sbyte** result;
        result = _Arg;
        return result;
    }
    internal static unsafe void ConstructDjElement(AllocatorDj* self, sbyte** _Ptr, sbyte** _Val)
    {
        sbyte** place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *((int*)_Ptr) = *((int*)_Val);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)place, (void*)_Ptr);
            }
        }
    }
    internal static unsafe void DestroyDjElement(AllocatorDj* self, sbyte** _Ptr)
    {
        return;
    }
    /// <summary>
    /// Returns a default tag so that overloads taking std._Scalar_ptr_iterator_tag, such as
    /// DestroyRangeTagged and CopyRangeWithTag, can be selected. first and last are not read.
    /// </summary>
    internal static unsafe std._Scalar_ptr_iterator_tag IteratorTagNew(NativeOverlaySettings** first, NativeOverlaySettings** last)
    {
        return default(std._Scalar_ptr_iterator_tag);
    }
    internal static unsafe void DestroyRangeTagged(NativeOverlaySettings** _First, NativeOverlaySettings** _Last, AllocatorDs* allocator, std._Scalar_ptr_iterator_tag tag)
    {
        return;
    }
    /// <summary>
    /// Same memmove-based copy as MoveRangeToPointer. The allocator argument is not read.
    /// </summary>
    internal static unsafe NativeOverlaySettings** CopyRangeToDest(NativeOverlaySettings** _First, NativeOverlaySettings** _Last, NativeOverlaySettings** _Dest, AllocatorDs* allocator)
    {
        NativeOverlaySettings** result;
        int byteCount;
        void* moved;
        byteCount = (((int)_Last) - ((int)_First) >> 2) * 4;
        moved = memmove((void*)_Dest, (void*)_First, (uint)byteCount);
        result = (NativeOverlaySettings**)((int)moved + byteCount);
        return result;
    }
    internal static unsafe void AssignDqValue(AllocatorDq* self, NativeOverlaySettings** _Ptr, NativeOverlaySettings** _Val)
    {
        if (_Ptr != null)
        {
            *((int*)_Ptr) = *((int*)_Val);
        }
    }
    internal static unsafe void ConstructDqValue(AllocatorDq* self, NativeOverlaySettings** _Ptr, NativeOverlaySettings** _Val)
    {
        NativeOverlaySettings** place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *((int*)_Ptr) = *((int*)_Val);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)place, (void*)_Ptr);
            }
        }
    }
    internal static unsafe void ConstructDjValue(AllocatorDj* self, sbyte** _Ptr, sbyte** _Val)
    {
        sbyte** place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *((int*)_Ptr) = *((int*)_Val);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)place, (void*)_Ptr);
            }
        }
    }
    internal static unsafe void DestroyDjValue(AllocatorDj* self, sbyte** _Ptr)
    {
        return;
    }
    internal static unsafe NativeOverlaySettings** ReturnSrcPointer(NativeOverlaySettings** _Src)
    {
        NativeOverlaySettings** result;
        result = _Src;
        return result;
    }
    /// <summary>
    /// Same memmove-based copy as MoveRangeToPointer. The allocator argument is not read.
    /// </summary>
    internal static unsafe NativeOverlaySettings** CopyRangeAlloc(NativeOverlaySettings** _First, NativeOverlaySettings** _Last, NativeOverlaySettings** _Dest, AllocatorDs* allocator)
    {
        NativeOverlaySettings** result;
        int byteCount;
        void* moved;
        byteCount = (((int)_Last) - ((int)_First) >> 2) * 4;
        moved = memmove((void*)_Dest, (void*)_First, (uint)byteCount);
        result = (NativeOverlaySettings**)((int)moved + byteCount);
        return result;
    }
    /// <summary>
    /// Stores _Src into the slot at _Dest as a 4-byte value and returns _Dest.
    /// </summary>
    internal static unsafe NativeOverlaySettings*** AssignPointerToPointer(NativeOverlaySettings*** _Dest, NativeOverlaySettings** _Src)
    {
        NativeOverlaySettings*** result;
        *((int*)_Dest) = (int)_Src;
        result = _Dest;
        return result;
    }
    /// <summary>
    /// Returns null regardless of the argument.
    /// </summary>
    internal static unsafe NativeOverlaySettings** ReturnNullPointer(NativeOverlaySettings** ignored)
    {
        NativeOverlaySettings** result;
        result = null;
        return result;
    }
    /// <summary>
    /// Tag-selected form of the same memmove-based range copy; hint and tag are not read.
    /// </summary>
    internal static unsafe NativeOverlaySettings** CopyRangeWithTag(NativeOverlaySettings** _First, NativeOverlaySettings** _Last, NativeOverlaySettings** _Dest, AllocatorDs* allocator, NativeOverlaySettings** hint, std._Scalar_ptr_iterator_tag tag)
    {
        NativeOverlaySettings** result;
        int byteCount;
        void* moved;
        byteCount = (((int)_Last) - ((int)_First) >> 2) * 4;
        moved = memmove((void*)_Dest, (void*)_First, (uint)byteCount);
        result = (NativeOverlaySettings**)((int)moved + byteCount);
        return result;
    }
    internal static unsafe void NoOpVoidPointer(std._Iterator_base0* iterator, void* container)
    {
        return;
    }
    /// <summary>
    /// Zeroes selected slots of a frame data block: the ints at byte offsets 8, 12, 16, 40 and 84,
    /// and the single bytes at 136 and 153 to 156. Other bytes keep their previous contents.
    /// </summary>
    internal static unsafe FrameData* ResetFrameData(FrameData* self)
    {
        FrameData* result;
        *((int*)self + 2) = 0;
        *((int*)self + 3) = 0;
        *((int*)self + 4) = 0;
        *((int*)self + 10) = 0;
        *((int*)self + 21) = 0;
        *((sbyte*)self + 136) = 0;
        *((sbyte*)self + 153) = 0;
        *((sbyte*)self + 154) = 0;
        *((sbyte*)self + 155) = 0;
        *((sbyte*)self + 156) = 0;
        result = self;
        return result;
    }
    /// <summary>
    /// Runs the AV library teardown, then frees the object only when bit 0 of __flags is set, and
    /// returns the pointer either way.
    /// </summary>
    internal static unsafe void* DestroyAvLibrary(CAVLib* self, uint __flags)
    {
        void* result;
        DestructAvLib(self);
        if ((__flags & 1) != 0)
        {
            delete((void*)self);
        }
        result = (void*)self;
        return result;
    }
    /// <summary>
    /// Forwards to _fstat64i32 after reinterpreting the stat pointer, and returns its result.
    /// </summary>
    internal static unsafe int FstatWrapper(int _Desc, stat* _Stat)
    {
        int result;
        result = _fstat64i32(_Desc, (_stat64i32*)_Stat);
        return result;
    }
    /// <summary>
    /// Read callback for a URLContext. It uses the C string at byte offset 8 of the context as a
    /// key into MediaEncoder.SettingsDictionary, reads up to size bytes through that entry's Read
    /// into a reused managed buffer, copies the bytes into buf, and returns Read's count unchanged.
    /// </summary>
    internal static unsafe int ReadStreamBuffer(URLContext* h, byte* buf, int size)
    {
        ValleTec.Encoder.ISettings _Settings_local;
        int _Chars_read_local;
        // The word at byte 8 is treated here as the address of a NUL-terminated key string; the Fd
        // callbacks below treat the same word as a file descriptor.
        nint ptr = (nint)(*((int*)h + 2));
        System.IntPtr ptr1 = (System.IntPtr)ptr;
        string index = new string((sbyte*)ptr1);
        _Settings_local = ValleTec.Encoder.MediaEncoder.SettingsDictionary[index];
        // The managed buffer is reused and grows only when it is too small. With a 4096-byte
        // buffer, a request for 1024 reuses it, while a request for 8192 replaces it with a new
        // 8192-byte array.
        if (_Settings_local.MarshalDataBuffer == null)
        {
            _Settings_local.MarshalDataBuffer = new byte[size];
        }
        else if (size > _Settings_local.MarshalDataBuffer.Length)
        {
            _Settings_local.MarshalDataBuffer = new byte[size];
        }
        _Chars_read_local = _Settings_local.Read(_Settings_local.MarshalDataBuffer, size);
        // Only a positive count is copied into native memory. A count of 0 or a negative count
        // returns unchanged without touching buf.
        if (_Chars_read_local > 0)
        {
            nint destination = (System.IntPtr)buf;
            System.Runtime.InteropServices.Marshal.Copy(_Settings_local.MarshalDataBuffer, 0, destination, _Chars_read_local);
        }
        return _Chars_read_local;
    }
    /// <summary>
    /// Write callback that mirrors ReadStreamBuffer. It finds the entry by the same key, copies
    /// size bytes from buf into the entry's managed buffer, and returns whatever the entry's Write
    /// returns.
    /// </summary>
    internal static unsafe int WriteStreamBuffer(URLContext* h, byte* buf, int size)
    {
        ValleTec.Encoder.ISettings _Settings_local;
        nint sourcePtr;
        nint ptr = (nint)(*((int*)h + 2));
        System.IntPtr ptr1 = (System.IntPtr)ptr;
        string index = new string((sbyte*)ptr1);
        _Settings_local = ValleTec.Encoder.MediaEncoder.SettingsDictionary[index];
        if (_Settings_local.MarshalDataBuffer == null)
        {
            _Settings_local.MarshalDataBuffer = new byte[size];
        }
        else if (size > _Settings_local.MarshalDataBuffer.Length)
        {
            _Settings_local.MarshalDataBuffer = new byte[size];
        }
        sourcePtr = (System.IntPtr)buf;
        // All size bytes are copied before Write runs, so the buffer is first grown to at least
        // size.
        System.Runtime.InteropServices.Marshal.Copy(sourcePtr, _Settings_local.MarshalDataBuffer, 0, size);
        return _Settings_local.Write(_Settings_local.MarshalDataBuffer, size);
    }
    /// <summary>
    /// Looks up the entry by the key string and returns its Seek result for pos and whence
    /// unchanged.
    /// </summary>
    internal static unsafe long SeekStream(URLContext* h, long pos, int whence)
    {
        nint ptr = (nint)(*((int*)h + 2));
        System.IntPtr ptr1 = (System.IntPtr)ptr;
        string index = new string((sbyte*)ptr1);
        return ValleTec.Encoder.MediaEncoder.SettingsDictionary[index].Seek(pos, whence);
    }
    /// <summary>
    /// Calls the entry's Close and returns 0 whatever Close does. The entry stays in
    /// SettingsDictionary as far as this code goes.
    /// </summary>
    internal static unsafe int CloseStream(URLContext* h)
    {
        nint ptr = (nint)(*((int*)h + 2));
        System.IntPtr ptr1 = (System.IntPtr)ptr;
        string index = new string((sbyte*)ptr1);
        ValleTec.Encoder.MediaEncoder.SettingsDictionary[index].Close();
        return 0;
    }
    /// <summary>
    /// Uses the word at byte 8 of the context as a CRT descriptor, reads up to size bytes into buf,
    /// and returns _read's result.
    /// </summary>
    internal static unsafe int ReadFd(URLContext* h, byte* buf, int size)
    {
        int result;
        result = _read(*((int*)h + 2), (void*)buf, (uint)size);
        return result;
    }
    /// <summary>
    /// Same descriptor slot, written through _write.
    /// </summary>
    internal static unsafe int WriteFd(URLContext* h, byte* buf, int size)
    {
        int result;
        result = _write(*((int*)h + 2), (void*)buf, (uint)size);
        return result;
    }
    /// <summary>
    /// Closes the descriptor stored in the context and returns _close's result.
    /// </summary>
    internal static unsafe int CloseFd(URLContext* h)
    {
        int result;
        result = _close(*((int*)h + 2));
        return result;
    }
    /// <summary>
    /// Converts both NUL-terminated byte strings to managed strings and writes them to Logger
    /// joined by a single space, for example "decoder open failed".
    /// </summary>
    internal static unsafe void LogMessage(sbyte* szModule, sbyte* szText)
    {
        string _szModule_local;
        string _szText_local;
        object[] parameters;
        _szModule_local = new string(szModule);
        _szText_local = new string(szText);
        parameters = new object[2];
        parameters[0] = _szModule_local;
        parameters[1] = _szText_local;
        ValleTec.Core.Logger.WriteLine("{0} {1}", parameters);
    }
    /// <summary>
    /// Teardown for an encoder: it closes its output, then frees the object only when bit 0 of
    /// __flags is set, and returns the pointer either way.
    /// </summary>
    internal static unsafe void* DestroyNativeEncoder(CNativeEncoder* self, uint __flags)
    {
        void* result;
        EncoderCloseOutput(self);
        if ((__flags & 1) != 0)
        {
            delete((void*)self);
        }
        result = (void*)self;
        return result;
    }
    /// <summary>
    /// Same flags rule for transitions: teardown first, then an optional delete, returning self.
    /// </summary>
    internal static unsafe void* DestroyTransition(CTransition* self, uint __flags)
    {
        void* result;
        DestructTransition(self);
        if ((__flags & 1) != 0)
        {
            delete((void*)self);
        }
        result = (void*)self;
        return result;
    }
    /// <summary>
    /// Frees the block whose address is held in the first word of self; the word itself is not
    /// cleared.
    /// </summary>
    internal static unsafe void DeleteDh(AllocatorDh* self)
    {
        delete((void*)(*((int*)self)));
    }
    internal static unsafe void DeleteDi(AllocatorDi* self)
    {
        delete((void*)(*((int*)self)));
    }
    /// <summary>
    /// Frees a whole subtree. It recurses into right children and walks down left children in a
    /// loop. A node whose byte at offset 13 is non-zero is the sentinel and is never freed.
    /// </summary>
    internal static unsafe void EraseTree(MapBase* self, TreeNode* _Rootnode)
    {
        TreeNode* next;
        next = _Rootnode;
        // A sentinel root means an empty subtree, so nothing is freed.
        if (*((sbyte*)_Rootnode + 13) == 0)
        {
            do
            {
                // The right subtree and the left link are taken before the node is deleted,
                // because both are read from memory that the delete below releases.
                EraseTree(self, (TreeNode*)(*((int*)next + 2)));
                next = (TreeNode*)(*((int*)next));
                // The value at node + 16 is passed to wu with 0 before the node's memory goes.
                wu((TreeValue*)((int)_Rootnode + 16), 0u);
                delete((void*)_Rootnode);
                _Rootnode = next;
            }
            while (*((sbyte*)next + 13) == 0);
        }
    }
    /// <summary>
    /// The map's first word points to its head node. This and the two helpers below return the
    /// addresses at offsets 0, 8 and 4 of that head node.
    /// </summary>
    internal static unsafe TreeNode** GetRootLinkPtr(MapBase* self)
    {
        TreeNode** result;
        result = (TreeNode**)(*((int*)self));
        return result;
    }
    internal static unsafe TreeNode** GetRightLinkPtr(MapBase* self)
    {
        TreeNode** result;
        result = (TreeNode**)(*((int*)self) + 8);
        return result;
    }
    internal static unsafe TreeNode** GetLeftLinkPtr(MapBase* self)
    {
        TreeNode** result;
        result = (TreeNode**)(*((int*)self) + 4);
        return result;
    }
    internal static unsafe void DeleteDy(TreeHeaderDy* self)
    {
        delete((void*)(*((int*)self)));
    }
    /// <summary>
    /// Copies the map's first word, the head node address, into the iterator, so the iterator
    /// refers to the head.
    /// </summary>
    internal static unsafe MapIterator* CopyTreeIterator(MapBase* self, MapIterator* target)
    {
        MapIterator* result;
        *((int*)target) = *((int*)self);
        result = target;
        return result;
    }
    internal static unsafe void DeleteTreeNode(TreeHeaderDy* self, TreeNode* _Pnode)
    {
        delete((void*)_Pnode);
    }
    internal static unsafe ListEk* ReturnEk(TreeHeaderDy* self, ListEk* target)
    {
        ListEk* result;
        result = target;
        return result;
    }
    internal static unsafe void DeleteTreeNodes(ListEk* self, TreeNode* _Ptr, uint _Count)
    {
        delete((void*)_Ptr);
    }
    /// <summary>
    /// Node layout used throughout: link words at 0, 4 and 8, a byte at 12 read by NodeColorPtr,
    /// the sentinel flag byte at 13, and the value from byte 16 onward.
    /// </summary>
    internal static unsafe sbyte* NodeIsNilPtr(TreeNode* _Pnode)
    {
        sbyte* result;
        result = (sbyte*)_Pnode + 13;
        return result;
    }
    internal static unsafe TreeNode** NodeLeftPtr(TreeNode* _Pnode)
    {
        TreeNode** result;
        result = (TreeNode**)_Pnode;
        return result;
    }
    internal static unsafe TreeNode** NodeParentPtr(TreeNode* _Pnode)
    {
        TreeNode** result;
        result = (TreeNode**)_Pnode + 1;
        return result;
    }
    internal static unsafe TreeNode** NodeRightPtr(TreeNode* _Pnode)
    {
        TreeNode** result;
        result = (TreeNode**)_Pnode + 2;
        return result;
    }
    internal static unsafe TreeValue* NodeValuePtr(TreeNode* _Pnode)
    {
        TreeValue* result;
        result = (TreeValue*)((byte*)_Pnode + 16);
        return result;
    }
    internal static unsafe ListEk* ReturnEkSelf(ListEk* self)
    {
        ListEk* result;
        result = self;
        return result;
    }
    internal static unsafe void DeleteEo(AllocatorEo* self, TreeNode* _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }
    /// <summary>
    /// Stores the node address as the iterator's only state. _Plist is not read.
    /// </summary>
    internal static unsafe MapIterator* InitTreeIterator(MapIterator* self, TreeNode* _Pnode, std.ListHead* _Plist)
    {
        MapIterator* result;
        *((int*)self) = (int)_Pnode;
        result = self;
        return result;
    }
    /// <summary>
    /// Iterators are equal exactly when they hold the same node address.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IterEquals(TreeIterator* self, TreeIterator* _Right)
    {
        bool result;
        result = (*((int*)self) == (*((int*)_Right)) ? 1 : 0) != 0;
        return result;
    }
    /// <summary>
    /// Logical negation of IterEquals, computed from the same single-word comparison.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IterNotEquals(TreeIterator* self, TreeIterator* _Right)
    {
        bool result;
        result = ((*((int*)self) == (*((int*)_Right)) ? 1 : 0) == 0 ? 1 : 0) != 0;
        return result;
    }
    internal static unsafe AllocatorEo* ReturnEo(AllocatorEo* self)
    {
        AllocatorEo* result;
        result = self;
        return result;
    }
    internal static unsafe sbyte* NodeColorPtr(TreeNode* _Pnode)
    {
        sbyte* result;
        result = (sbyte*)_Pnode + 12;
        return result;
    }
    internal static unsafe TreeIterator* InitIteratorFromNode(TreeIterator* self, TreeNode* _Pnode, std.ListHead* _Plist)
    {
        TreeIterator* result;
        *((int*)self) = (int)_Pnode;
        result = self;
        return result;
    }
    internal static unsafe TreeIterator* FinalizeIterator(TreeIterator* self)
    {
        TreeIterator* result;
        wb((TreeEs*)self);
        result = self;
        return result;
    }
    internal static unsafe TreeNode* GetNodeFromEs(TreeEs* self)
    {
        TreeNode* result;
        result = (TreeNode*)(*((int*)self));
        return result;
    }
    internal static unsafe TreeEs* InitEsFromNode(TreeEs* self, TreeNode* _Pnode, std.ListHead* _Plist)
    {
        TreeEs* result;
        *((int*)self) = (int)_Pnode;
        result = self;
        return result;
    }
    internal static unsafe TreeValue* ReturnEm(TreeValue* _Val)
    {
        TreeValue* result;
        result = _Val;
        return result;
    }
    internal static unsafe void ReleaseEmNode(ListEk* self, TreeValue* _Ptr)
    {
        wu(_Ptr, 0u);
    }
    internal static unsafe TreeNode** ReturnDxPointer(TreeNode** _Val)
    {
        TreeNode** result;
        result = _Val;
        return result;
    }
    internal static unsafe void NoOpReleaseDx(ListEk* self, TreeNode** _Ptr)
    {
        return;
    }
    /// <summary>
    /// Swaps the two bytes through a temporary, which also works when both pointers are the same.
    /// </summary>
    internal static unsafe void SwapChars(sbyte* _Left, sbyte* _Right)
    {
        sbyte saved;
        saved = *_Left;
        *_Left = *_Right;
        *_Right = saved;
    }
    internal static unsafe void ReleaseEoNode(AllocatorEo* self, TreeValue* _Ptr)
    {
        wu(_Ptr, 0u);
    }
    internal static unsafe void NoOpReleaseEo(AllocatorEo* self, TreeNode** _Ptr)
    {
        return;
    }
    internal static unsafe sbyte* ReturnSbyteArg(sbyte* _Arg)
    {
        sbyte* result;
        result = _Arg;
        return result;
    }
    internal static unsafe void ReleaseEoEm(AllocatorEo* self, TreeValue* _Ptr)
    {
        wu(_Ptr, 0u);
    }
    internal static unsafe void NoOpReleaseEoPtr(AllocatorEo* self, TreeNode** _Ptr)
    {
        return;
    }
    /// <summary>
    /// Compares _Count bytes as unsigned values and returns -1, 0 or 1, the first differing byte
    /// deciding. For "ab" against "ac" the first bytes tie, then 'b' &lt; 'c' ends the loop with
    /// -1. For "b" against "a" it returns 1, and a zero count returns 0 at once.
    /// </summary>
    internal static unsafe int CompareCharRanges(sbyte* _First1, sbyte* _First2, uint _Count)
    {
        if (_Count == 0)
        {
            return 0;
        }
        uint _N = _Count;
        sbyte* _U2 = _First2;
        byte _U1 = *((byte*)_First1);
        byte _U3 = *((byte*)_First2);
        if (_U1 >= _U3)
        {
            // Keeps the distance between the two ranges so that only one cursor needs to advance;
            // the byte from the first range is read at cursor + offset.
            int offset = (int)((nint)_First1 - (nint)_First2);
            do
            {
                if (_U1 > _U3)
                {
                    return 1;
                }
                if (_N == 1)
                {
                    return 0;
                }
                _N = _N - 1;
                _U2 = _U2 + 1;
                _U1 = *((byte*)(offset + (nint)_U2));
                _U3 = *((byte*)_U2);
            }
            while (_U1 >= _U3);
        }
        return -1;
    }
    internal static unsafe VectorOps* ReturnBq(VectorOps* self)
    {
        VectorOps* result;
        result = self;
        return result;
    }
    /// <summary>
    /// Leaves the string empty: zero length, zero capacity word, then qo with false.
    /// </summary>
    internal static unsafe NativeVector* ResetString(NativeVector* self)
    {
        NativeVector* result;
        *((int*)self + 4) = 0;
        *((int*)self + 5) = 0;
        qo(self, false, 0u);
        result = self;
        return result;
    }
    /// <summary>
    /// Empties self first so that MoveStringFrom copies into a known state.
    /// </summary>
    internal static unsafe NativeVector* CopyAssignString(NativeVector* self, NativeVector* _Right)
    {
        NativeVector* result;
        *((int*)self + 4) = 0;
        *((int*)self + 5) = 0;
        qo(self, false, 0u);
        MoveStringFrom(self, _Right);
        result = self;
        return result;
    }
    /// <summary>
    /// Measures _Ptr and hands the pointer and length to qm, returning qm's result. The body is the
    /// same as AssignCStringLength.
    /// </summary>
    internal static unsafe NativeVector* AppendCString(NativeVector* self, sbyte* _Ptr)
    {
        NativeVector* result;
        sbyte* cursor;
        uint length;
        if (*_Ptr == 0)
        {
            length = 0;
        }
        else
        {
            cursor = _Ptr;
            do
            {
                cursor = cursor + 1;
            }
            while (*cursor != 0);
            length = (uint)(int)(cursor - _Ptr);
        }
        result = qm(self, _Ptr, length);
        return result;
    }
    /// <summary>
    /// Uses the same inline-or-separate rule as IsStringPointerInside to find _Right's characters,
    /// then passes self's whole length and _Right's characters and length to wz, and returns wz's
    /// result.
    /// </summary>
    internal static unsafe int CompareStrings(NativeVector* self, NativeVector* _Right)
    {
        int result;
        sbyte* _Ptr;
        uint rightSize;
        rightSize = (uint)(*((int*)_Right + 4));
        if (16 <= (uint)(*((int*)_Right + 5)))
        {
            _Ptr = (sbyte*)(*((int*)_Right));
        }
        else
        {
            _Ptr = (sbyte*)_Right;
        }
        result = wz(self, 0u, (uint)(*((int*)self + 4)), _Ptr, rightSize);
        return result;
    }
    /// <summary>
    /// Zeroes the head and size words before calling xs, so xs starts from a null head; its result
    /// becomes the head word.
    /// </summary>
    internal static unsafe std.TreeHeader* InitTreeHeader(std.TreeHeader* self)
    {
        std.TreeHeader* result;
        *((int*)self) = 0;
        *((int*)self + 1) = 0;
        *((int*)self) = (int)xs((TreeHeaderDy*)self);
        result = self;
        return result;
    }
    /// <summary>
    /// Moves _Right's contents into self. Short strings, with a value below 16 at byte 20, are
    /// copied inline including the terminator, so length 5 copies 6 bytes. Longer strings hand over
    /// their block address, and _Right's pointer word is zeroed so only self refers to the block.
    /// </summary>
    internal static unsafe void MoveStringFrom(NativeVector* self, NativeVector* _Right)
    {
        if ((uint)(*((int*)_Right + 5)) < 16)
        {
            uint byteCount = (uint)(*((int*)_Right + 4) + 1);
            if (byteCount != 0)
            {
                memmove((void*)self, (void*)_Right, byteCount);
            }
        }
        else
        {
            // Same guarded 4-byte copy and placement-delete bookkeeping as the Construct helpers,
            // applied to the block pointer.
            sbyte** place = (sbyte**)self;
            bool constructed = false;
            try
            {
                if (self != null)
                {
                    *((int*)self) = *((int*)_Right);
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    delete((void*)place, (void*)self);
                }
            }
            *((int*)_Right) = 0;
        }
        *((int*)self + 4) = *((int*)_Right + 4);
        *((int*)self + 5) = *((int*)_Right + 5);
        // After the length words are copied across, _Right is passed to qo with false.
        qo(_Right, false, 0u);
    }
    /// <summary>
    /// Same head setup as InitTreeHeader. The comparer and allocator arguments are not read.
    /// </summary>
    internal static unsafe MapBase* InitMap(MapBase* self, std.KeyCompare* _Parg, AllocatorDw* allocator)
    {
        MapBase* result;
        *((int*)self) = 0;
        *((int*)self + 1) = 0;
        *((int*)self) = (int)xs((TreeHeaderDy*)self);
        result = self;
        return result;
    }
    /// <summary>
    /// Stores xk's returned node in target and returns target.
    /// </summary>
    internal static unsafe MapIterator* InsertMapPair(MapBase* self, MapIterator* target, NativeVector* _Keyval)
    {
        MapIterator* result;
        *((int*)target) = (int)xk(self, _Keyval);
        result = target;
        return result;
    }
    /// <summary>
    /// The key string sits at the start of the node's value area, byte 16.
    /// </summary>
    internal static unsafe NativeVector* GetMapKeyval(MapBase* self, TreeNode* _Pnode)
    {
        NativeVector* result;
        result = (NativeVector*)((byte*)_Pnode + 16);
        return result;
    }
    /// <summary>
    /// Orders keys with StringLessThan, so the map's order follows the sign that wz returns.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool MapKeyComp(std.KeyCompare* self, NativeVector* _Left, NativeVector* _Right)
    {
        bool result;
        result = StringLessThan(_Left, _Right);
        return result;
    }
    internal static unsafe std.KeyCompare* ReturnDvSelf(AllocatorDh* self, std.KeyCompare* comparer)
    {
        std.KeyCompare* result;
        result = comparer;
        return result;
    }
    internal static unsafe AllocatorDw* ReturnDwSelf(AllocatorDw* self)
    {
        AllocatorDw* result;
        result = self;
        return result;
    }
    /// <summary>
    /// Returns the value area at byte 16 of the node the iterator holds.
    /// </summary>
    internal static unsafe TreeValue* GetMapValue(MapIterator* self)
    {
        TreeValue* result;
        result = (TreeValue*)(*((int*)self) + 16);
        return result;
    }
    internal static unsafe NativeVector* CastToString(MapBase* self, TreeValue* _Val)
    {
        NativeVector* result;
        result = (NativeVector*)_Val;
        return result;
    }
    /// <summary>
    /// Head setup repeated for another header type: zero both words, then store xs's result as the
    /// head.
    /// </summary>
    internal static unsafe AllocatorDh* InitMapHandle(AllocatorDh* self, std.KeyCompare* comparer, AllocatorDw* allocator)
    {
        AllocatorDh* result;
        *((int*)self) = 0;
        *((int*)self + 1) = 0;
        *((int*)self) = (int)xs((TreeHeaderDy*)self);
        result = self;
        return result;
    }
    internal static unsafe TreeValue* GetMapValueFromEj(MapIterator* self)
    {
        TreeValue* result;
        result = (TreeValue*)(*((int*)self) + 16);
        return result;
    }
    internal static unsafe TreeValue* ReturnEmSelf(TreeValue* self)
    {
        TreeValue* result;
        result = self;
        return result;
    }
    internal static unsafe AllocatorDi* InitDiTree(AllocatorDi* self, AllocatorDw* allocator)
    {
        AllocatorDi* result;
        *((int*)self) = 0;
        *((int*)self + 1) = 0;
        *((int*)self) = (int)xs((TreeHeaderDy*)self);
        result = self;
        return result;
    }
    internal static unsafe TreeValue* GetEaHeadValue(TreeIterator* self)
    {
        TreeValue* result;
        result = (TreeValue*)(*((int*)self) + 16);
        return result;
    }
    internal static unsafe TreeHeaderDy* InitDyTree(TreeHeaderDy* self, AllocatorDw* allocator)
    {
        TreeHeaderDy* result;
        *((int*)self) = 0;
        *((int*)self + 1) = 0;
        *((int*)self) = (int)xs(self);
        result = self;
        return result;
    }
    internal static unsafe std.ListHead* InitEl(std.ListHead* self)
    {
        std.ListHead* result;
        *((int*)self) = 0;
        *((int*)self + 1) = 0;
        result = self;
        return result;
    }
    /// <summary>
    /// Tree nodes are 64 bytes. 67108863 is uint.MaxValue divided by 64 and rounded down, so count
    /// * 64 fits in 32 bits; 2 nodes, for example, need 128 bytes. A count of 0 returns null, and
    /// failures go to ThrowBadAlloc.
    /// </summary>
    internal static unsafe TreeNode* AllocateMapNodes(ListEk* self, uint _Count)
    {
        void* _Ptr = null;
        if (_Count != 0)
        {
            if (67108863u < _Count)
            {
                ThrowBadAlloc();
                return null;
            }
            _Ptr = @new(_Count * 64);
            if (_Ptr == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (TreeNode*)_Ptr;
    }
    /// <summary>
    /// Same 64-byte node rules as AllocateMapNodes.
    /// </summary>
    internal static unsafe TreeNode* AllocateEoNodes(AllocatorEo* self, uint _Count)
    {
        void* _Ptr = null;
        if (_Count != 0)
        {
            if (67108863u < _Count)
            {
                ThrowBadAlloc();
                return null;
            }
            _Ptr = @new(_Count * 64);
            if (_Ptr == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (TreeNode*)_Ptr;
    }
    /// <summary>
    /// Appends a C string to a message buffer whose capacity is taken to be 1024 bytes, and returns
    /// strcat_s's status.
    /// </summary>
    internal static unsafe int AppendCStringToBuffer(Interop.MessageBuffer* _Dest, sbyte* _Source)
    {
        int result;
        result = strcat_s((sbyte*)_Dest, 1024u, _Source);
        return result;
    }
    internal static unsafe NativeVector* ReturnBpSelf(NativeVector* self)
    {
        NativeVector* result;
        result = self;
        return result;
    }
    internal static unsafe NativeVector* ReturnBpSelfAlt(NativeVector* self)
    {
        NativeVector* result;
        result = self;
        return result;
    }
    /// <summary>
    /// Holds a pointer to the string, not a copy; the holder's first word is that address.
    /// </summary>
    internal static unsafe PairHolder* InitHiFromPointer(PairHolder* self, NativeVector* _Val)
    {
        PairHolder* result;
        *((int*)self) = (int)_Val;
        result = self;
        return result;
    }
    /// <summary>
    /// Builds a node with yr and then hands ys the node together with its value area at byte 16 and
    /// the insertion hint _Where. The result goes out through target.
    /// </summary>
    internal static unsafe MapIterator* EmplaceMapNode(MapBase* self, MapIterator* target, TreeIterator _Where, std.piecewise_construct_t* tag, PairHolder* _Args1, VectorOps* _Args2)
    {
        MapIterator* result;
        TreeNode* node;
        node = yr((AllocatorDi*)self, tag, _Args1, _Args2);
        ys(self, target, _Where, (TreeValue*)((byte*)node + 16), node);
        result = target;
        return result;
    }
    /// <summary>
    /// True when wz returns a negative value for _Left's whole length against _Right's characters
    /// and length. _Right's characters are located with the same rule that uses 16 as the
    /// threshold.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool StringLessThan(NativeVector* _Left, NativeVector* _Right)
    {
        bool result;
        sbyte* _Ptr;
        uint rightSize;
        rightSize = (uint)(*((int*)_Right + 4));
        if (16 <= (uint)(*((int*)_Right + 5)))
        {
            _Ptr = (sbyte*)(*((int*)_Right));
        }
        else
        {
            _Ptr = (sbyte*)_Right;
        }
        result = (wz(_Left, 0u, (uint)(*((int*)_Left + 4)), _Ptr, rightSize) < 0 ? 1 : 0) != 0;
        return result;
    }
    internal static unsafe NativeVector* CastEmToString(TreeValue* self)
    {
        NativeVector* result;
        result = (NativeVector*)self;
        return result;
    }
    internal static unsafe void AssignEkElement(ListEk* self, TreeNode** _Ptr, TreeNode** _Val)
    {
        TreeNode** place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *((int*)_Ptr) = *((int*)_Val);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)place, (void*)_Ptr);
            }
        }
    }
    /// <summary>
    /// Same 64-byte node rules again. The hint argument is not read.
    /// </summary>
    internal static unsafe TreeNode* AllocateDxNodes(uint _Count, TreeNode* hint)
    {
        void* _Ptr = null;
        if (_Count != 0)
        {
            if (67108863u < _Count)
            {
                ThrowBadAlloc();
                return null;
            }
            _Ptr = @new(_Count * 64);
            if (_Ptr == null)
            {
                ThrowBadAlloc();
                return null;
            }
        }
        return (TreeNode*)_Ptr;
    }
    internal static unsafe PairHolder* InitHiFromThis(PairHolder* self, NativeVector* _Val2)
    {
        PairHolder* result;
        *((int*)self) = (int)_Val2;
        result = self;
        return result;
    }
    internal static unsafe std.piecewise_construct_t* ReturnPiecewiseTag(std.piecewise_construct_t* _Arg)
    {
        std.piecewise_construct_t* result;
        result = _Arg;
        return result;
    }
    internal static unsafe PairHolder* ReturnHiSelf(PairHolder* _Args)
    {
        PairHolder* result;
        result = _Args;
        return result;
    }
    internal static unsafe VectorOps* ReturnBqSelfAlt(VectorOps* _Args)
    {
        VectorOps* result;
        result = _Args;
        return result;
    }
    internal static unsafe TreeNode** ReturnDxPointerArg(TreeNode** _Val)
    {
        TreeNode** result;
        result = _Val;
        return result;
    }
    internal static unsafe void AssignDxElement(AllocatorEo* self, TreeNode** _Ptr, TreeNode** _Val)
    {
        TreeNode** place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *((int*)_Ptr) = *((int*)_Val);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)place, (void*)_Ptr);
            }
        }
    }
    /// <summary>
    /// The map's second word holds its element count.
    /// </summary>
    internal static unsafe uint MapSize(MapBase* self)
    {
        uint result;
        result = (uint)(*((int*)self + 1));
        return result;
    }
    /// <summary>
    /// Releases a node's value through wu, then frees the node's memory, in that order.
    /// </summary>
    internal static unsafe void FreeNode(MapBase* self, TreeNode* _Newnode)
    {
        wu((TreeValue*)((int)_Newnode + 16), 0u);
        delete((void*)_Newnode);
    }
    internal static unsafe void FreeDiNode(AllocatorDi* self, TreeNode* _Pnode)
    {
        delete((void*)_Pnode);
    }
    internal static unsafe TreeIterator* ResetIterator(TreeIterator* self)
    {
        TreeIterator* result;
        *((int*)self) = 0;
        result = self;
        return result;
    }
    internal static unsafe TreeIterator* FinalizeEsIter(TreeIterator* self)
    {
        TreeIterator* result;
        za((TreeEs*)self);
        result = self;
        return result;
    }
    internal static unsafe TreeEs* ResetEs(TreeEs* self)
    {
        TreeEs* result;
        *((int*)self) = 0;
        result = self;
        return result;
    }
    internal static unsafe std.PairKeyHolder* InitHkFromBp(std.PairKeyHolder* self, NativeVector* _Val)
    {
        std.PairKeyHolder* result;
        *((int*)self) = (int)_Val;
        result = self;
        return result;
    }
    internal static unsafe TreeValue* ReturnEmArg(TreeValue* self)
    {
        TreeValue* result;
        result = self;
        return result;
    }
    internal static unsafe void AssignDxPtrElement(AllocatorEo* self, TreeNode** _Ptr, TreeNode** _Val)
    {
        TreeNode** place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                *((int*)_Ptr) = *((int*)_Val);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)place, (void*)_Ptr);
            }
        }
    }
    /// <summary>
    /// Matches the 64-byte node limit used by the node allocators.
    /// </summary>
    internal static unsafe uint MaxMapCount(MapBase* self)
    {
        uint result;
        result = 67108863u;
        return result;
    }
    internal static unsafe MapIterator* FinalizeEsPtr(MapIterator* self)
    {
        MapIterator* result;
        za((TreeEs*)self);
        result = self;
        return result;
    }
    internal static unsafe uint MaxEkCount(ListEk* self)
    {
        uint result;
        result = 67108863u;
        return result;
    }
    internal static unsafe uint MaxEoCount(AllocatorEo* self)
    {
        uint result;
        result = 67108863u;
        return result;
    }
    internal static unsafe uint MaxEoCountAlt(AllocatorEo* self)
    {
        uint result;
        result = 67108863u;
        return result;
    }
    internal static unsafe TreeNode* ReturnNodeArg(MapBase* self, TreeNode* _Node, TreeValue* value)
    {
        TreeNode* result;
        result = _Node;
        return result;
    }
    internal static unsafe MapIterator* ReturnEjArg(MapIterator* self)
    {
        MapIterator* result;
        result = self;
        return result;
    }
    internal static unsafe bool* ReturnBoolPointer(bool* self)
    {
        bool* result;
        result = self;
        return result;
    }
    internal static unsafe MapIterator* ReturnEjArgAlt(MapIterator* self)
    {
        MapIterator* result;
        result = self;
        return result;
    }
    /// <summary>
    /// Copies the single stored pointer, so both holders then refer to the same string.
    /// </summary>
    internal static unsafe PairHolder* AssignHi(PairHolder* self, PairHolder* _Right)
    {
        PairHolder* result;
        *((int*)self) = *((int*)_Right);
        result = self;
        return result;
    }
    internal static unsafe VectorOps* CastHiToBq(PairHolder* self)
    {
        VectorOps* result;
        result = (VectorOps*)self;
        return result;
    }
    internal static unsafe NativeVector* ReturnBpArg(NativeVector* self)
    {
        NativeVector* result;
        result = self;
        return result;
    }
    internal static unsafe PairHolder* ReturnHiArg(PairHolder* _Tuple)
    {
        PairHolder* result;
        result = _Tuple;
        return result;
    }
    /// <summary>
    /// Returns the string pointer held in the first word.
    /// </summary>
    internal static unsafe NativeVector* GetHiTupleFirst(PairHolder* self)
    {
        NativeVector* result;
        result = (NativeVector*)(*((int*)self));
        return result;
    }
    /// <summary>
    /// The reason value uint.MaxValue means DllMain has not run yet; any other value counts as
    /// started.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsNativeDllMainStarted()
    {
        bool result;
        int started;
        if (__native_dllmain_reason == uint.MaxValue)
        {
            started = 0;
        }
        else
        {
            started = 1;
        }
        result = (byte)started != 0;
        return result;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsProcessAttach()
    {
        bool result;
        result = (__native_dllmain_reason == 1u ? 1 : 0) != 0;
        return result;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsProcessDetach()
    {
        bool result;
        result = (__native_dllmain_reason == 0u ? 1 : 0) != 0;
        return result;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsUnexpectedDllReason()
    {
        bool result;
        int started;
        if (__native_dllmain_reason == uint.MaxValue)
        {
            started = 0;
        }
        else
        {
            started = 1;
        }
        if (started == 0)
        {
            return true;
        }
        result = ((__native_dllmain_reason == 1u ? 1 : 0) == 0 && (__native_dllmain_reason == 0u ? 1 : 0) == 0 ? 1 : 0) != 0;
        return result;
    }
    /// <summary>
    /// Carries both the exception that stopped loading and a second one raised while cleaning up,
    /// so neither is lost.
    /// </summary>
    internal static void ThrowHandlerException(System.Exception innerException, System.Exception nestedException)
    {
        throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }
    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
    }
    internal static void ThrowModuleLoadExceptionWithInner(string errorMessage, System.Exception innerException)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
    }
    /// <summary>
    /// Adds the handler to the module uninitializer's list; FailUnloadRegistration uses this for
    /// OnAppDomainUnload.
    /// </summary>
    internal static void RegisterUnloadHandler(System.EventHandler handler)
    {
        CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }
    /// <summary>
    /// Reads a native GUID as a 4-byte field, two 2-byte fields and eight single bytes, in that
    /// order. The multi-byte fields are read in host byte order.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe System.Guid ToGuid(_GUID* guid)
    {
        System.Guid result;
        result = new System.Guid(*((uint*)guid), *(ushort*)((byte*)guid + 4), *(ushort*)((byte*)guid + 6), *((byte*)guid + 8), *((byte*)guid + 9), *((byte*)guid + 10), *((byte*)guid + 11), *((byte*)guid + 12), *((byte*)guid + 13), *((byte*)guid + 14), *((byte*)guid + 15));
        return result;
    }
    /// <summary>
    /// Boxes int.MaxValue and passes it to GC.KeepAlive, ignores cookie, and returns 0.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe int KeepAliveCookie(void* cookie)
    {
        System.GC.KeepAlive(int.MaxValue);
        return 0;
    }
    [System.Security.SecuritySafeCritical]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ShouldRunStartup()
    {
        int result;
        if (aan() && !ms || (aao() && !mu && __native_startup_state == __enative_startup_state.__uninitialized))
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return (byte)result != 0;
    }
    /// <summary>
    /// Returns mt as it stands.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsTerminating()
    {
        bool result;
        result = mt;
        return result;
    }
    /// <summary>
    /// These resets put single counters, flags and progress states back to their starting values
    /// and nothing else.
    /// </summary>
    internal static void ResetUnloadRegistrations()
    {
        unloadRegistrations = 0;
        return;
    }
    internal static void ResetUnloadHandled()
    {
        unloadHandled = 0;
        return;
    }
    internal static void ResetInitialized()
    {
        initialized = false;
        return;
    }
    internal static void ResetLoadProgress()
    {
        loadProgress = CrtImplementationDetails.Progress.State.Uninitialized;
        return;
    }
    internal static void ResetShutdownProgress()
    {
        shutdownProgress = CrtImplementationDetails.Progress.State.Uninitialized;
        return;
    }
    internal static void ResetUnloadProgress()
    {
        unloadProgress = CrtImplementationDetails.Progress.State.Uninitialized;
        return;
    }
    internal static void ResetStartupProgress()
    {
        startupProgress = CrtImplementationDetails.Progress.State.Uninitialized;
        return;
    }
    [System.Security.SecurityCritical]
    internal static unsafe void FailAppDomainInit(CrtImplementationDetails.LanguageSupport* support)
    {
        SetHandleTarget((GCHandleRef*)support, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        aar();
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FailUnloadRegistration(CrtImplementationDetails.LanguageSupport* support)
    {
        SetHandleTarget((GCHandleRef*)support, "The C++ module failed to load during registration for the unload events.\n");
        RegisterUnloadHandler(new System.EventHandler(OnAppDomainUnload));
    }
    [System.Security.SecurityCritical]
    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
    }
    [System.Security.SecurityCritical]
    internal static unsafe int RunProcessExit(void* cookie)
    {
        int result;
        _exit_callback();
        ms = false;
        if (nd)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            nd = false;
        }
        mu = false;
        result = 0;
        return result;
    }
    [System.Runtime.ConstrainedExecution.PrePrepareMethod]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCritical]
    internal static void OnAppDomainUnload(object source, System.EventArgs arguments)
    {
        bool _Deleted;
        if (unloadRegistrations != 0)
        {
            // Exchange returns the previous value, so a second notification sees 1 and skips the
            // body.
            if (System.Threading.Interlocked.Exchange(ref unloadHandled, 1) == 0)
            {
                // The zero test is captured before the callback runs, so it reflects this
                // decrement alone.
                _Deleted = System.Threading.Interlocked.Decrement(ref mv) == 0;
                RunAppExitCallback();
                if (_Deleted)
                {
                    abi();
                }
            }
        }
    }
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void HandleRegistrationFailure(CrtImplementationDetails.LanguageSupport* support, System.Exception innerException)
    {
        bool _Deleted;
        try
        {
            _Deleted = System.Threading.Interlocked.Decrement(ref mv) == 0;
            RunAppExitCallback();
            if (_Deleted)
            {
                abi();
            }
        }
        catch (System.Exception nestedException)
        {
            ThrowHandlerException(innerException, nestedException);
        }
        catch
        {
            ThrowHandlerException(innerException, null);
        }
    }
    [System.Security.SecurityCritical]
    internal static unsafe CrtImplementationDetails.LanguageSupport* InitializeHandle(CrtImplementationDetails.LanguageSupport* support)
    {
        CrtImplementationDetails.LanguageSupport* result;
        AllocateHandleSlot((GCHandleRef*)support);
        result = support;
        return result;
    }
    [System.Security.SecurityCritical]
    internal static unsafe void ReleaseHandle(CrtImplementationDetails.LanguageSupport* support)
    {
        FreeHandleSlot((GCHandleRef*)support);
    }
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void InitializeModuleLoad(CrtImplementationDetails.LanguageSupport* support)
    {
        bool _Constructed = false;
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetHandleTarget((GCHandleRef*)support, "The C++ module failed to load.\n");
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            // The empty try makes the finally a constrained region, so the increment and the flag
            // change happen together without being interrupted.
            try
            {
            }
            finally
            {
                System.Threading.Interlocked.Increment(ref mv);
                _Constructed = true;
            }
            // Runs after the increment. If it throws, _Constructed is already true, so cleanup
            // runs.
            abf(support);
        }
        catch (System.Exception ex)
        {
            // The cleanup decrements mv, so it runs only when the increment above actually
            // happened.
            if (_Constructed)
            {
                HandleRegistrationFailure(support, ex);
            }
            ThrowModuleLoadExceptionWithInner(GetHandleTarget((GCHandleRef*)support), ex);
        }
        catch
        {
            // This catch also handles exceptions that do not derive from System.Exception; it
            // throws with no inner exception.
            if (_Constructed)
            {
                HandleRegistrationFailure(support, null);
            }
            ThrowModuleLoadExceptionWithInner(GetHandleTarget((GCHandleRef*)support), (System.Exception)null);
        }
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static unsafe GCHandleRef* AllocateHandleSlot(GCHandleRef* slot)
    {
        GCHandleRef* result;
        System.IntPtr h = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc((object)null);
        *((int*)slot) = (int)h.ToPointer();
        result = slot;
        return result;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeHandleSlot(GCHandleRef* slot)
    {
        System.IntPtr handlePointer = new System.IntPtr(*((int*)slot));
        System.Runtime.InteropServices.GCHandle _Handle = (System.Runtime.InteropServices.GCHandle)handlePointer;
        _Handle.Free();
        *((int*)slot) = 0;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe GCHandleRef* SetHandleTarget(GCHandleRef* slot, string value)
    {
        GCHandleRef* result;
        System.IntPtr handlePointer = new System.IntPtr(*((int*)slot));
        System.Runtime.InteropServices.GCHandle _Handle_local = (System.Runtime.InteropServices.GCHandle)handlePointer;
        _Handle_local.Target = value;
        result = slot;
        return result;
    }
    [System.Security.SecuritySafeCritical]
    internal static unsafe string GetHandleTarget(GCHandleRef* slot)
    {
        string result;
        System.IntPtr handlePointer = new System.IntPtr(*((int*)slot));
        System.Runtime.InteropServices.GCHandle _Handle_local = (System.Runtime.InteropServices.GCHandle)handlePointer;
        result = (string)_Handle_local.Target;
        return result;
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe System.ValueType GetAppDomainValue()
    {
        System.ValueType result;
        if (appDomainHandle != null)
        {
            System.IntPtr handle = new System.IntPtr(appDomainHandle);
            result = (System.ValueType)System.Runtime.InteropServices.GCHandle.FromIntPtr(handle);
        }
        else
        {
            result = null;
        }
        return result;
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void SetAppDomainValue(object _Value)
    {
        appDomainHandle = null;
        abv(_Value);
    }
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool HasLockState()
    {
        bool result;
        int present;
        if (abw() == null)
        {
            present = 0;
        }
        else
        {
            present = 1;
        }
        result = (byte)present != 0;
        return result;
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void EnterLockDepth()
    {
        if (!HasLockState())
        {
            SetAppDomainValue(new object());
            lockDepth = 0;
        }
        lockDepth = lockDepth + 1;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void ExitLockDepth()
    {
        lockDepth = lockDepth - 1;
        if (lockDepth == 0)
        {
            abx();
        }
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void EnterLockMonitor()
    {
        System.Threading.Monitor.Enter(abw());
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void ExitLockMonitor()
    {
        System.Threading.Monitor.Exit(abw());
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool TryEnterLock()
    {
        bool result;
        result = false;
        if (HasLockState())
        {
            EnterLockMonitor();
            result = true;
        }
        return result;
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool TryExitLock()
    {
        bool result;
        result = false;
        if (HasLockState())
        {
            ExitLockMonitor();
            result = true;
        }
        return result;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool InitLockState()
    {
        bool result;
        EnterLockDepth();
        result = HasLockState();
        return result;
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void DecrementLockDepth()
    {
        ExitLockDepth();
    }
    [System.Security.SecurityCritical]
    internal static unsafe int _atexit_helper(delegate*<void> func, uint* pexit_list_size, delegate*<void>** ponexitend_e, delegate*<void>** ponexitbegin_e)
    {
        delegate*<void>* listEnd;
        delegate*<void>* listBegin;
        delegate*<void> registered = null;
        bool _success = true;

        if (func == null)
        {
            return -1;
        }
        // Registration happens only while the monitor is held. The finally block below releases it
        // even if something inside throws.
        if (TryEnterLock() == _success)
        {
            try
            {
                try
                {
                    listBegin = (delegate*<void>*)DecodePointer(*ponexitbegin_e);
                    listEnd = (delegate*<void>*)DecodePointer(*ponexitend_e);
                    // The byte distance between the decoded bounds. For example, 31 stored entries
                    // give 124.
                    int usedBytes = (int)((nint)listEnd - (nint)listBegin);
                    // Grows once the stored entries reach the capacity. With capacity 32, 31
                    // entries still fit (31 < 31 is false), while 32 entries trigger growth (31 <
                    // 32).
                    if (*pexit_list_size - 1 < (uint)usedBytes >> 2)
                    {
                        try
                        {
                            uint currentBytes = *pexit_list_size * 4;
                            uint extraBytes;
                            // Adds as many bytes as are already in use, up to 2048. A 128-byte
                            // list grows to 256 bytes, and a 4000-byte list grows to 6048.
                            if (currentBytes < 2048u)
                            {
                                extraBytes = currentBytes;
                            }
                            else
                            {
                                extraBytes = 2048u;
                            }
                            System.IntPtr newBlock = System.Runtime.InteropServices.Marshal.ReAllocHGlobal(new System.IntPtr((void*)listBegin), new System.IntPtr((int)(currentBytes + extraBytes)));
                            // Rebuilt from the new block plus the old byte distance, because the
                            // reallocated block may start at a different address.
                            listEnd = (delegate*<void>*)((nint)newBlock.ToPointer() + usedBytes);
                            listBegin = (delegate*<void>*)newBlock.ToPointer();
                            uint _Oldsize = *pexit_list_size;
                            uint increment;
                            // Adds the same number of entries that the byte growth above covers.
                            // 32 entries become 64, and 1000 entries become 1512, which is 6048
                            // bytes.
                            if (512u < _Oldsize)
                            {
                                increment = 512u;
                            }
                            else
                            {
                                increment = _Oldsize;
                            }
                            *pexit_list_size = _Oldsize + increment;
                        }
                        catch (System.OutOfMemoryException)
                        {
                            // Fallback when the larger request fails: it asks for exactly 16 more
                            // bytes, which is room for 4 entries.
                            System.IntPtr newBlock = System.Runtime.InteropServices.Marshal.ReAllocHGlobal(new System.IntPtr((void*)listBegin), new System.IntPtr((int)(*pexit_list_size * 4 + 16)));
                            // Moves the end pointer by the same amount the block start moved,
                            // which keeps the stored entries counted correctly.
                            listEnd = (delegate*<void>*)((nint)newBlock.ToPointer() - (nint)listBegin + (nint)listEnd);
                            listBegin = (delegate*<void>*)newBlock.ToPointer();
                            *pexit_list_size = *pexit_list_size + 4;
                        }
                    }
                    *listEnd = func;
                    // Moves the end pointer past the new entry, one 4-byte slot. Both bounds are
                    // then stored encoded again.
                    listEnd = (delegate*<void>*)((nint)listEnd + 4);
                    registered = func;
                    *ponexitbegin_e = (delegate*<void>*)EncodePointer((void*)listBegin);
                    *ponexitend_e = (delegate*<void>*)EncodePointer((void*)listEnd);
                }
                catch (System.OutOfMemoryException)
                {
                }
            }
            finally
            {
                TryExitLock();
            }
            // registered is set only after the store. An OutOfMemoryException swallowed above
            // leaves it null, and the method then returns -1.
            if (registered != null)
            {
                return 0;
            }
        }
        return -1;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe int _initatexit_m()
    {
        bool _success = true;
        int initializedList = 0;
        if (InitLockState() == _success)
        {
            // 128 bytes hold 32 entries of 4 bytes each, which matches the capacity stored below.
            System.IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            ni = (delegate*<void>*)EncodePointer(ptr.ToPointer());
            nj = ni;
            nh = 32u;
            initializedList = 1;
        }
        return initializedList;
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe int _initatexit_app_domain()
    {
        bool _success = true;
        if (InitLockState() == _success)
        {
            System.IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(ptr.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        return 1;
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal static System.ModuleHandle GetThisModuleHandle()
    {
        return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        delegate*<void*> result;
        System.ModuleHandle module = GetThisModuleHandle();
        System.RuntimeMethodHandle handle = module.ResolveMethodHandle((int)(void*)methodToken);
        System.IntPtr value = handle.GetFunctionPointer();
        result = (delegate*<void*>)value.ToPointer();
        return result;
    }
}
