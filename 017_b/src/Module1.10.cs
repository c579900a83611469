/*
 * Low-level helpers over native memory laid out in 32-bit words. Most of the code works on
 * two-word handles, with the object pointer at offset 0 and a reference-count block at offset 4.
 * SetXRef fills both words. MoveX and AssignX copy them across and zero the source. ResetX zeroes
 * them in place, and ReleaseX passes a non-zero count word to DecrementRefCount. Alongside these
 * are growable byte arrays, backward decimal formatting, a Mersenne Twister engine with bounded
 * and uniform draws, a Win32 mutex wrapper and field setters for config and controller structures;
 * every random draw goes through MersenneTwisterNext, which refills its state buffer on demand
 * before tempering the word it returns.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Yields the byte pointer stored in the iterator slot; there is no bounds or null check.
    /// </summary>
    internal static unsafe byte* ReadBytePointer(byte** _It) => *_It;
    
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasPointerValue(std.SharedHttpClient* _Left, void* __unnamed001) => *(int*)_Left != 0;
    
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsPointerNull(std.SharedHttpClient* _Left, void* __unnamed001) => *(int*)_Left == 0;
    /// <summary>
    /// Reads the first word as the client pointer with no null check; pair it with HasPointerValue
    /// when the handle may be empty.
    /// </summary>
    internal static unsafe bp_proxy.HttpClient* GetHttpClientPointer(std.SharedHttpClient* e) => *(bp_proxy.HttpClient**)e;
    /// <summary>
    /// Transfers both words from _Right to e, then zeroes _Right. Only one handle then refers to
    /// the count block, so no count change is needed. Returns e so the call can be chained.
    /// </summary>
    internal static unsafe std.SharedCallback* MoveSharedHandle(std.SharedCallback* e, std.SharedCallbackWrapper* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        return e;
    }
    /// <summary>
    /// Reads the object pointer from the first word; an empty handle yields null.
    /// </summary>
    internal static unsafe antiban.ProxyImpl* GetProxyImplPointer(std.SharedProxyImpl* e) => *(antiban.ProxyImpl**)e;
    
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasAtlValue(std.SharedAntibanClient* _Left, void* __unnamed001) => *(int*)_Left != 0;
    internal static unsafe bp_titancpp.AntibanHttpClientImpl* GetAntibanClientPointer(std.SharedAntibanClient* e) => *(bp_titancpp.AntibanHttpClientImpl**)e;
    /// <summary>
    /// The same word-by-word transfer between two handle types that share the 8-byte layout.
    /// Afterwards _Right is empty, and a ReleaseAtlHandle on it has no effect.
    /// </summary>
    internal static unsafe std.SharedAntibanClientTarget* MoveAtlHandle(std.SharedAntibanClientTarget* e, std.SharedAntibanClient* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        return e;
    }
    /// <summary>
    /// Release goes through the count block at offset 4, not the object pointer. A zeroed or
    /// moved-from handle has 0 there and is skipped, so releasing after a move or reset does
    /// nothing. Each ReleaseXHandle below repeats this pattern for its own handle type.
    /// </summary>
    internal static unsafe void ReleaseAtlHandle(std.SharedAntibanClient* e)
    {
        uint h = *(uint*)((byte*)e + 4);
        if ((h != 0u))
        {
            DecrementRefCount(h);
        }
    }
    internal static unsafe void ReleaseAtgHandle(std.SharedCallbackWrapper* e)
    {
        uint h = *(uint*)((byte*)e + 4);
        if ((h != 0u))
        {
            DecrementRefCount(h);
        }
    }
    internal static unsafe void ReleaseAthHandle(std.SharedCallback* e)
    {
        uint h = *(uint*)((byte*)e + 4);
        if ((h != 0u))
        {
            DecrementRefCount(h);
        }
    }
    internal static unsafe void ReleaseAtfHandle(std.SharedHttpClient* e)
    {
        uint h = *(uint*)((byte*)e + 4);
        if ((h != 0u))
        {
            DecrementRefCount(h);
        }
    }
    internal static unsafe void ReleaseAtkHandle(std.AtkSharedPointer* e)
    {
        uint h = *(uint*)((byte*)e + 4);
        if ((h != 0u))
        {
            DecrementRefCount(h);
        }
    }
    internal static unsafe void ReleaseAtjHandle(std.AtjSharedPointer* e)
    {
        uint h = *(uint*)((byte*)e + 4);
        if ((h != 0u))
        {
            DecrementRefCount(h);
        }
    }
    internal static unsafe void ReleaseAtiHandle(std.SharedProxyImpl* e)
    {
        uint h = *(uint*)((byte*)e + 4);
        if ((h != 0u))
        {
            DecrementRefCount(h);
        }
    }
    /// <summary>
    /// The first word of the array is the start of its byte block, as ReallocateHk sets it.
    /// </summary>
    internal static unsafe byte* ReadHkPointer(std.NativeByteArray* e) => *(byte**)e;
    /// <summary>
    /// Zeroing both words gives the empty state that HasX reports as false and ReleaseX skips. A
    /// count block held before is not released here, so call the matching ReleaseX first if the
    /// handle held one. Each ResetXHandle below does the same for its own type.
    /// </summary>
    internal static unsafe std.SharedCallbackWrapper* ResetAtgHandle(std.SharedCallbackWrapper* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }
    internal static unsafe std.AtmSharedPointer* ResetAtmHandle(std.AtmSharedPointer* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }
    internal static unsafe std.AtnSharedPointer* ResetAtnHandle(std.AtnSharedPointer* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }
    internal static unsafe std.SharedProxyImpl* ResetAtiHandle(std.SharedProxyImpl* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }
    internal static unsafe std.SharedProxySource* ResetAtoHandle(std.SharedProxySource* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }
    internal static unsafe std.AtpSharedPointer* ResetAtpHandle(std.AtpSharedPointer* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }
    internal static unsafe std.AtqSharedPointer* ResetAtqHandle(std.AtqSharedPointer* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }
    internal static unsafe std.SharedAntibanClient* ResetAtlHandle(std.SharedAntibanClient* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }
    internal static unsafe std.SharedAntibanClientSource* ResetAtrHandle(std.SharedAntibanClientSource* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }
    /// <summary>
    /// Returns its argument unchanged; like the other IdentityX members, it only passes a pointer
    /// through at its declared type.
    /// </summary>
    internal static unsafe int* IdentityIntPointer(int* _Arg) => _Arg;
    /// <summary>
    /// Three zero words form an empty begin/current/limit triple, the same three slots that
    /// ReallocateHk later fills.
    /// </summary>
    internal static unsafe std.ByteVectorStorage* InitThreeSlots(std.ByteVectorStorage* e, std._One_then_variadic_args_t __unnamed000, std.ByteAllocator* _Val1)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        *(int*)((byte*)e + 8) = 0;
        return e;
    }
    /// <summary>
    /// Has an empty body, so both pointers stay as they were.
    /// </summary>
    internal static unsafe void SwapBytePointers(byte** _First, byte** _Last)
    {
    }
    /// <summary>
    /// Byte count from _First to _Last, truncated to int. For example, _First at p and _Last at p +
    /// 16 gives 16; the result is negative when _Last comes before _First.
    /// </summary>
    internal static unsafe int PointerDistance(byte* _First, byte* _Last) => (int)(_Last - _First);
    internal static unsafe std.WrapperAllocator* IdentityFkPointer(std.WrapperAllocator* _Arg) => _Arg;
    internal static unsafe bp_titancpp.AntibanHttpCallbackWrapper* IdentityCallbackWrapper(bp_titancpp.AntibanHttpCallbackWrapper* _Val) => _Val;
    /// <summary>
    /// Stores the object at offset 0 and the count block at offset 4 without changing the count, so
    /// the block's existing reference now belongs to this handle.
    /// </summary>
    internal static unsafe void SetCallbackWrapperRef(std.SharedCallbackWrapper* e, bp_titancpp.AntibanHttpCallbackWrapper* _Px, std._Ref_count_base* _Rx)
    {
        *(bp_titancpp.AntibanHttpCallbackWrapper**)e = _Px;
        *(std._Ref_count_base**)((byte*)e + 4) = _Rx;
    }
    internal static unsafe std.SharedCallbackWrapper* IdentityAtgPointer(std.SharedCallbackWrapper* _Arg) => _Arg;
    /// <summary>
    /// A move between two distinct handle types with the same two-word layout. The AtmSharedPointer
    /// is left empty, and ReleaseAtmHandle on it then does nothing.
    /// </summary>
    internal static unsafe void MoveAtnFromAtm(std.AtnSharedPointer* e, std.AtmSharedPointer* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
    }
    internal static unsafe antiban.ProxyImpl* IdentityProxyImpl(antiban.ProxyImpl* _Val) => _Val;
    /// <summary>
    /// Same two-word fill as SetCallbackWrapperRef, here for a proxy implementation: the object
    /// goes at offset 0, the count block at offset 4, with no count change.
    /// </summary>
    internal static unsafe void SetProxyImplRef(std.SharedProxyImpl* e, antiban.ProxyImpl* _Px, std._Ref_count_base* _Rx)
    {
        *(antiban.ProxyImpl**)e = _Px;
        *(std._Ref_count_base**)((byte*)e + 4) = _Rx;
    }
    internal static unsafe std.ElementPointer* IdentityGpPointer(std.ElementPointer* _Arg) => _Arg;
    internal static unsafe std.NativeString* IdentityGmPointer(std.NativeString* _Arg) => _Arg;
    internal static unsafe bp_titancpp.AntibanHttpClientImpl* IdentityAntibanClient(bp_titancpp.AntibanHttpClientImpl* _Val) => _Val;
    /// <summary>
    /// Same fill for the antiban client handle; the reference passed in via _Rx is taken over as
    /// is.
    /// </summary>
    internal static unsafe void SetAntibanClientRef(std.SharedAntibanClient* e, bp_titancpp.AntibanHttpClientImpl* _Px, std._Ref_count_base* _Rx)
    {
        *(bp_titancpp.AntibanHttpClientImpl**)e = _Px;
        *(std._Ref_count_base**)((byte*)e + 4) = _Rx;
    }
    internal static unsafe std.SharedAntibanClient* IdentityAtlPointer(std.SharedAntibanClient* _Arg) => _Arg;
    /// <summary>
    /// A cross-type move: the target takes both words and the source handle is zeroed.
    /// </summary>
    internal static unsafe void MoveItFromAtr(std.SharedClientTarget* e, std.SharedAntibanClientSource* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
    }
    internal static unsafe byte* IdentityBytePointer(byte* _Ptr) => _Ptr;
    internal static unsafe void NoOpAtv(std.AtvTag* e)
    {
    }
    internal static unsafe void ReleaseAtrHandle(std.SharedAntibanClientSource* e)
    {
        uint h = *(uint*)((byte*)e + 4);
        if ((h != 0u))
        {
            DecrementRefCount(h);
        }
    }
    /// <summary>
    /// Reads the object pointer from the first word of the source handle; there is no null check.
    /// </summary>
    internal static unsafe bp_titancpp.AntibanHttpClientImpl* GetAntibanClientFromAtr(std.SharedAntibanClientSource* e) => *(bp_titancpp.AntibanHttpClientImpl**)e;
    /// <summary>
    /// Same steal as MoveAtlHandle, but between two handles of the same type. The earlier words of
    /// e are overwritten directly, and e is returned.
    /// </summary>
    internal static unsafe std.SharedAntibanClient* AssignAtlHandle(std.SharedAntibanClient* e, std.SharedAntibanClient* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        return e;
    }
    internal static unsafe void ReleaseAtqHandle(std.AtqSharedPointer* e)
    {
        uint h = *(uint*)((byte*)e + 4);
        if ((h != 0u))
        {
            DecrementRefCount(h);
        }
    }
    internal static unsafe void ReleaseAtpHandle(std.AtpSharedPointer* e)
    {
        uint h = *(uint*)((byte*)e + 4);
        if ((h != 0u))
        {
            DecrementRefCount(h);
        }
    }
    internal static unsafe void ReleaseAtnHandle(std.AtnSharedPointer* e)
    {
        uint h = *(uint*)((byte*)e + 4);
        if ((h != 0u))
        {
            DecrementRefCount(h);
        }
    }
    internal static unsafe void ReleaseAtmHandle(std.AtmSharedPointer* e)
    {
        uint h = *(uint*)((byte*)e + 4);
        if ((h != 0u))
        {
            DecrementRefCount(h);
        }
    }
    /// <summary>
    /// The same steal-and-zero assignment for callback wrapper handles.
    /// </summary>
    internal static unsafe std.SharedCallbackWrapper* AssignAtgHandle(std.SharedCallbackWrapper* e, std.SharedCallbackWrapper* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        return e;
    }
    internal static unsafe void ReleaseAtzHandle(std.SharedHttpClientSource* e)
    {
        uint h = *(uint*)((byte*)e + 4);
        if ((h != 0u))
        {
            DecrementRefCount(h);
        }
    }
    /// <summary>
    /// The first word of the source handle, read as the client pointer.
    /// </summary>
    internal static unsafe bp_proxy.HttpClient* GetHttpClientFromAtz(std.SharedHttpClientSource* e) => *(bp_proxy.HttpClient**)e;
    internal static unsafe void ReleaseAtoHandle(std.SharedProxySource* e)
    {
        uint h = *(uint*)((byte*)e + 4);
        if ((h != 0u))
        {
            DecrementRefCount(h);
        }
    }
    internal static unsafe antiban.ProxyImpl* GetProxyImplFromAto(std.SharedProxySource* e) => *(antiban.ProxyImpl**)e;
    /// <summary>
    /// The same steal-and-zero assignment for proxy implementation handles; returns e.
    /// </summary>
    internal static unsafe std.SharedProxyImpl* AssignAtiHandle(std.SharedProxyImpl* e, std.SharedProxyImpl* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        return e;
    }
    /// <summary>
    /// Returns e as it is; nothing is copied from _Al.
    /// </summary>
    internal static unsafe std.CharAllocator* PassthroughJcAllocator(std.CharAllocator* e, std.CharAllocator* _Al) => e;
    /// <summary>
    /// The char allocator sits 4 bytes into the pair, so this computes e + 4 instead of reading a
    /// field.
    /// </summary>
    internal static unsafe std.CharAllocator* GetJcFromGq(std.AllocatorPair* e) => (std.CharAllocator*)((byte*)e + 4);
    internal static unsafe std.ByteAllocator* IdentityIqPointer(std.ByteAllocator* _Arg) => _Arg;
    /// <summary>
    /// Copies the range and returns the end of the written bytes. Copying 10 bytes from _First to
    /// destination d returns d + 10, ready for a following append.
    /// </summary>
    internal static unsafe byte* CopyBytesToDest(byte* _First, byte* _Last, byte* _Dest, std.ByteAllocator* _Al)
    {
        CopyBytes(_First, _Last, _Dest);
        return _Dest + (_Last - _First);
    }
    internal static unsafe byte* ReadBytePointerIter(byte** _It) => *_It;
    /// <summary>
    /// Only forwards to ReleaseCallbackWrapper, passing both arguments in the same order.
    /// </summary>
    internal static unsafe void ForwardCallbackRelease(bp_titancpp.AntibanHttpCallbackWrapper* _Obj, std.WrapperAllocator* e) => ReleaseCallbackWrapper(_Obj, e);
    internal static unsafe void NoOpProxyImpl(antiban.ProxyImpl* _Obj)
    {
    }
    internal static unsafe std.AllocatorWrapper* IdentityIwWithJc(std.AllocatorWrapper* e, std.CharAllocator* A_0) => e;
    /// <summary>
    /// Zeroes three words at offsets 0, 4 and 8 to give empty storage, the same layout
    /// InitThreeSlots clears.
    /// </summary>
    internal static unsafe std.StringStorage* InitHuThreeSlots(std.StringStorage* e, std.CharAllocator* _Al)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        *(int*)((byte*)e + 8) = 0;
        return e;
    }
    internal static unsafe void NoOpProxyImplDispose(antiban.ProxyImpl* _Obj)
    {
    }
    /// <summary>
    /// Moves both words into e and zeroes _Right, for handles of the same type.
    /// </summary>
    internal static unsafe void MoveAtrHandle(std.SharedAntibanClientSource* e, std.SharedAntibanClientSource* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
    }
    internal static unsafe void MoveAtmHandle(std.AtmSharedPointer* e, std.AtmSharedPointer* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
    }
    internal static unsafe std.SharedProxyImpl* IdentityAtiPointer(std.SharedProxyImpl* _Arg) => _Arg;
    internal static unsafe void MoveAtoHandle(std.SharedProxySource* e, std.SharedProxySource* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
    }
    /// <summary>
    /// Unlike the count-block handles, this one keeps its resource in the first word and frees it
    /// through FreeUniqueBuffer; a zero word is skipped.
    /// </summary>
    internal static unsafe void ReleaseAuaHandle(std.UniqueBuffer* e)
    {
        uint h = *(uint*)e;
        if ((h != 0u))
        {
            FreeUniqueBuffer(h);
        }
    }
    /// <summary>
    /// An oversized request is refused with ThrowLengthError before anything is allocated, so it
    /// leaves e untouched. A request within GetMaxBytes goes on to ReallocateHk.
    /// </summary>
    internal static unsafe void ReserveHkCapacity(std.NativeByteArray* e, uint _Newcapacity)
    {
        if ((GetMaxBytes(e) < _Newcapacity))
        {
            ThrowLengthError();
        }
        ReallocateHk(e, _Newcapacity);
    }
    internal static unsafe std.CharAllocator* IdentityJcPointer(std.CharAllocator* _Arg) => _Arg;
    internal static unsafe std.VectorStorage* InitJpThreeSlots(std.VectorStorage* e, std._One_then_variadic_args_t __unnamed000, std.CharAllocator* _Val1)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        *(int*)((byte*)e + 8) = 0;
        return e;
    }
    /// <summary>
    /// AllocateBytes gets e itself as the allocator. Begin and current end then point at the new
    /// block and the limit at h + _Newcapacity, so the array holds 0 bytes with room for
    /// _Newcapacity. For example, a capacity of 64 gives limit = begin + 64. The earlier pointers
    /// in e are overwritten.
    /// </summary>
    internal static unsafe void ReallocateHk(std.NativeByteArray* e, uint _Newcapacity)
    {
        byte* h = AllocateBytes((std.ByteAllocator*)e, _Newcapacity);
        *(byte**)e = h;
        *(byte**)((byte*)e + 4) = h;
        *(byte**)((byte*)e + 8) = h + _Newcapacity;
    }
    internal static unsafe std.AllocatorAdapter* IdentityJiWithJc(std.AllocatorAdapter* e, std.CharAllocator* A_0) => e;
    internal static unsafe std.StringValue* IdentityJePointer(std.StringValue* _Arg) => _Arg;
    internal static unsafe std.NativeString* CastJeToGm(std.StringValue* _Val) => (std.NativeString*)_Val;
    /// <summary>
    /// Returns _Where unchanged: the caller supplies the storage and nothing is allocated.
    /// </summary>
    internal static unsafe void* PlacementNew(uint __unnamed000, void* _Where, PlacementTagsA.__clr_placement_new_t __unnamed002) => _Where;
    internal static unsafe void NoOpSbytePointers(sbyte** _First, sbyte** _Last)
    {
    }
    /// <summary>
    /// The address 21 bytes into the digit buffer.
    /// </summary>
    internal static unsafe sbyte* GetSbyteDataOffset(Formatting.DigitBuffer* _Array) => (sbyte*)_Array + 21;
    internal static unsafe bp_titancpp.EnvironmentInfoProvider* GetEnvironmentInfoFromNj(std.NativeHandleSlot* e) => *(bp_titancpp.EnvironmentInfoProvider**)e;
    /// <summary>
    /// Adds _Off bytes to the mutable data pointer from GetMutableStringData, with no check against
    /// the string's length.
    /// </summary>
    internal static unsafe sbyte* GetGmOffsetPointer(std.NativeString* e, uint _Off) => (sbyte*)GetMutableStringData((std.StringBase*)e) + _Off;
    internal static unsafe sbyte* ReadSbytePointerIter(sbyte** _It) => *_It;
    /// <summary>
    /// Writes digits right to left, ending just before _RNext, and returns the address of the first
    /// digit, so the text spans from the return value up to the original _RNext. The caller must
    /// leave room for up to 20 digits before _RNext, enough for the largest ulong.
    /// </summary>
    internal static unsafe sbyte* WriteDecimalDigits(sbyte* _RNext, ulong _UVal)
    {
        uint e;
        // A value above the 32-bit range is split into base-1e9 chunks, so the digit loops can
        // divide with 32-bit values.
        if ((_UVal > 4294967295u))
        {
            do
            {
                ulong m = _UVal / 1000000000u;
                uint k = unchecked((uint)(_UVal - m * 1000000000u));
                _UVal = m;
                // Each chunk writes exactly 9 digits, zero-padded. For 10000000001, m is 10 and k
                // is 1, so "000000001" is written first. The final loop then adds "10" in front,
                // which gives "10000000001".
                uint h = 9u;
                do
                {
                    _RNext--;
                    uint l = k / 10u;
                    *_RNext = unchecked((sbyte)(48 + (k - l * 10)));
                    k = l;
                    h--;
                }
                while ((h > 0u));
            }
            while ((_UVal > 4294967295u));
        }
        e = unchecked((uint)_UVal);
        // A do-while writes at least one digit, so 0 gives "0".
        do
        {
            _RNext--;
            uint l = e / 10u;
            *_RNext = unchecked((sbyte)(48 + (e - l * 10)));
            e = l;
        }
        while ((e != 0u));
        return _RNext;
    }
    /// <summary>
    /// Reads the minimum from offset 0 and the maximum from offset 4, and passes both with the
    /// engine to GenerateUniformInRange.
    /// </summary>
    internal static unsafe uint GenerateUniformFromAnv(std.UniformDistribution* e, std.RandomEngine* _Eng) => GenerateUniformInRange((std.UniformIntDistribution*)e, _Eng, *(uint*)e, *(uint*)((byte*)e + 4));
    /// <summary>
    /// Stores the bounds as given, with no check that min is at most max.
    /// </summary>
    internal static unsafe std.UniformDistribution* InitAnvRange(std.UniformDistribution* e, uint _Min0, uint _Max0)
    {
        *(int*)e = (int)_Min0;
        *(int*)((byte*)e + 4) = (int)_Max0;
        return e;
    }
    internal static unsafe uint GenerateUniformFromApk(std.UniformIntDistribution* e, std.RandomEngine* _Eng) => GenerateUniformInRange(e, _Eng, *(uint*)e, *(uint*)((byte*)e + 4));
    internal static unsafe std.UniformIntDistribution* InitApkRange(std.UniformIntDistribution* e, uint _Min0, uint _Max0)
    {
        *(int*)e = (int)_Min0;
        *(int*)((byte*)e + 4) = (int)_Max0;
        return e;
    }
    internal static unsafe std.IteratorTag* IdentityIiPointer(std.IteratorTag* _Arg) => _Arg;
    /// <summary>
    /// The parameter block uses the same min-at-0, max-at-4 layout as the distributions themselves.
    /// </summary>
    internal static unsafe std.UniformIntDistribution.param_type* InitParamRange(std.UniformIntDistribution.param_type* e, uint _Min0, uint _Max0)
    {
        *(int*)e = (int)_Min0;
        *(int*)((byte*)e + 4) = (int)_Max0;
        return e;
    }
    internal static unsafe uint GenerateNextRandom(std.RandomBitsAdapter* e)
    {
        uint h = MersenneTwisterNext(*(std.MersenneTwister**)e);
        return h;
    }
    /// <summary>
    /// Maps a draw into [0, _Index). It takes the high 32 bits of draw × _Index and redraws while
    /// the low 32 bits fall below (2^32 − _Index) mod _Index, which removes bias. With _Index 6 the
    /// threshold is 4294967296 mod 6 = 4, so only low words 0 to 3 are redrawn. With _Index 0 the
    /// product is 0, the branch is skipped and the result is 0.
    /// </summary>
    internal static unsafe uint GenerateBoundedRandom(std.RandomBitsAdapter* e, uint _Index)
    {
        uint h;
        ulong k;
        uint l = MersenneTwisterNext(*(std.MersenneTwister**)e);
        uint m, p;
        ulong r = _Index;
        k = l * r;
        p = unchecked((uint)k);
        // A low word at or above _Index is surely at or above the threshold, which is always below
        // _Index, so the modulo is skipped on this common path.
        if ((p < _Index))
        {
            // The unchecked 0 − _Index wraps to 2^32 − _Index, and its remainder is the count of
            // low words to reject.
            m = unchecked(0u - _Index) % _Index;
            if ((p < m))
            {
                do
                {
                    h = MersenneTwisterNext(*(std.MersenneTwister**)e);
                    k = h * r;
                }
                while ((unchecked((uint)k) < m));
            }
        }
        // The high word of the 64-bit product is the bounded result.
        return unchecked((uint)(k >> 32));
    }
    internal static unsafe std.RandomBitsAdapter* SetAqlEngine(std.RandomBitsAdapter* e, std.RandomEngine* _Func)
    {
        *(std.RandomEngine**)e = _Func;
        return e;
    }
    internal static unsafe void InitParamRangeVoid(std.UniformIntDistribution.param_type* e, uint _Min0, uint _Max0)
    {
        *(int*)e = (int)_Min0;
        *(int*)((byte*)e + 4) = (int)_Max0;
    }
    internal static uint IdentityUvalUint(uint _Uval) => _Uval;
    /// <summary>
    /// Returns the full 64-bit product of one draw and _Index. Its high 32 bits lie in [0, _Index),
    /// but unlike GenerateBoundedRandom no draw is rejected.
    /// </summary>
    internal static unsafe ulong GenerateScaledRandom(std.RandomBitsAdapter* e, uint _Index, uint _Niter)
    {
        uint h = MersenneTwisterNext(*(std.MersenneTwister**)e);
        return (ulong)h * _Index;
    }
    internal static unsafe uint NextRandomUnsigned(std.RandomBitsAdapter* e)
    {
        uint h = MersenneTwisterNext(*(std.MersenneTwister**)e);
        return h;
    }
    internal static unsafe uint NextRandomFromAnw(std.RandomEngine* e) => MersenneTwisterNext((std.MersenneTwister*)e);
    /// <summary>
    /// The word at offset 0 is the read index, and the words from offset 4 form a 1248-word buffer
    /// that holds two 624-word generations. An index of 624 means the first half is used up, so
    /// MersenneTwisterRegenerate fills the second half. An index of 1248 or more means both halves
    /// are used, so MersenneTwisterRegenerateBlocks rebuilds the first half and sets the index to
    /// 0. Any other index reads the buffer directly.
    /// </summary>
    internal static unsafe uint MersenneTwisterNext(std.MersenneTwister* e)
    {
        uint h, l;
        uint k = *(uint*)e;
        if ((k == 624u))
        {
            MersenneTwisterRegenerate(e);
        }
        else if ((1248u <= k))
        {
            MersenneTwisterRegenerateBlocks(e);
        }
        l = *(uint*)e;
        // State word l sits at offset 4 + 4·l; for example, index 624 reads offset 2500.
        h = *(uint*)((byte*)e + l * 4u + 4);
        *(uint*)e = l + 1u;
        // Tempering uses the MT19937 shifts 11, 7, 15 and 18. By operator precedence, this line is
        // h ^ ((h >> 11) & the word at offset 4996).
        h = h ^ *(uint*)((byte*)e + 4996) & h >> 11;
        h = h ^ (h & 4282013869u) << 7;
        h = h ^ (h & 4294958988u) << 15;
        return h >> 18 ^ h;
    }
    /// <summary>
    /// For i from 0 to 623, y takes the top bit of word i and the low 31 bits of word i+1. Then
    /// word i+624 = word i+397 XOR (y &gt;&gt; 1), also XORed with the twist constant when y is
    /// odd. The index is left at 624, so the next read starts in the newly written half.
    /// </summary>
    internal static unsafe void MersenneTwisterRegenerate(std.MersenneTwister* e)
    {
        byte* h = (byte*)e + 8;
        uint k = 624u;
        do
        {
            uint l = *(uint*)(h - 4) & 2147483648u | *(uint*)h & 2147483647u;
            int p;
            if (((l & 1u) == 0u))
            {
                p = 0;
            }
            else
            {
                p = -1727483681;
            }
            uint m = unchecked((uint)p);
            *(uint*)(h + 2492) = *(uint*)(h + 1584) ^ l >> 1 ^ m;
            h = h + 4;
            k--;
        }
        while (k > 0u);
    }
    /// <summary>
    /// Rebuilds words 0 to 623 from the second half in three passes. The first 227 steps produce
    /// words 0 to 226 from words 624+j, 625+j and 1021+j. The next 396 steps produce words 227 to
    /// 622 from words 851+j, 852+j and j, which the earlier steps have already renewed. The last
    /// step produces word 623 from words 1247, 0 and 396.
    /// </summary>
    internal static unsafe void MersenneTwisterRegenerateBlocks(std.MersenneTwister* e)
    {
        byte* h;
        byte* k = (byte*)e + 2500;
        uint l, m = 227u;
        uint p;
        byte* r;
        uint s, t;
        byte* v;
        do
        {
            v = k + 4;
            t = *(uint*)k & 2147483648u | *(uint*)v & 2147483647u;
            int bx;
            if (((t & 1u) == 0u))
            {
                bx = 0;
            }
            else
            {
                bx = -1727483681;
            }
            uint by = unchecked((uint)bx);
            *(uint*)(k - 2496) = *(uint*)(k + 1588) ^ t >> 1 ^ by;
            k = v;
            m--;
        }
        while (m > 0u);
        h = (byte*)e + 3408;
        l = 396u;
        do
        {
            r = h + 4;
            s = *(uint*)r & 2147483647u | *(uint*)h & 2147483648u;
            int bz;
            if (((s & 1u) == 0u))
            {
                bz = 0;
            }
            else
            {
                bz = -1727483681;
            }
            uint ca = unchecked((uint)bz);
            *(uint*)(h - 2496) = *(uint*)(h - 3404) ^ s >> 1 ^ ca;
            h = r;
            l--;
        }
        while (l > 0u);
        p = *(uint*)((byte*)e + 4992) & 2147483648u | *(uint*)((byte*)e + 4) & 2147483647u;
        int cb;
        if (((p & 1u) == 0u))
        {
            cb = 0;
        }
        else
        {
            cb = -1727483681;
        }
        uint cc = unchecked((uint)cb);
        *(uint*)((byte*)e + 2496) = *(uint*)((byte*)e + 1588) ^ p >> 1 ^ cc;
        *(uint*)e = 0u;
    }
    internal static unsafe void* PlacementNew(uint __unnamed000, void* _Where, PlacementTagsB.__clr_placement_new_t __unnamed002) => _Where;
    /// <summary>
    /// Only initializes the string storage at the start of the path through InitializePathString,
    /// then returns e.
    /// </summary>
    internal static unsafe std.experimental.filesystem.v1.path* NormalizePath(std.experimental.filesystem.v1.path* e)
    {
        InitializePathString((std.NativeString2*)e);
        return e;
    }
    /// <summary>
    /// CreateMutexA gets null attributes, not initially owned (0), and no name. The result is
    /// stored whatever it is, and Win32 returns null on failure.
    /// </summary>
    internal static unsafe basex.WinMutex* CreateWinMutex(basex.WinMutex* e)
    {
        *(void**)e = CreateMutexA(null, 0, null);
        return e;
    }
    /// <summary>
    /// Closes only a non-null handle and then nulls it, so a second call does nothing.
    /// </summary>
    internal static unsafe void DisposeWinMutex(basex.WinMutex* e)
    {
        void* h = *(void**)e;
        if ((h != null))
        {
            CloseHandle(h);
            *(void**)e = null;
        }
    }
    /// <summary>
    /// Four ints go at offsets 0, 4, 8 and 16, and a one-byte bool at offset 12; bytes 13 to 15 are
    /// not written.
    /// </summary>
    internal static unsafe zensalio_djinni.ConnectionPoolConfig* InitConnectionPoolConfig(zensalio_djinni.ConnectionPoolConfig* e, int holdConnectCnt_, int foregroundKeepAliveSeconds_, int backgroundKeepAliveSeconds_, [MarshalAs(UnmanagedType.U1)] bool autoConnectEnterForeground_, int pingIntervalSeconds_)
    {
        *(int*)e = holdConnectCnt_;
        *(int*)((byte*)e + 4) = foregroundKeepAliveSeconds_;
        *(int*)((byte*)e + 8) = backgroundKeepAliveSeconds_;
        *(bool*)((byte*)e + 12) = autoConnectEnterForeground_;
        *(int*)((byte*)e + 16) = pingIntervalSeconds_;
        return e;
    }
    /// <summary>
    /// Copies cc into the string field at offset 64 through AssignGmFrom, which skips
    /// self-assignment.
    /// </summary>
    internal static unsafe void SetNervControllerCc(nerv.NervController* e, std.NativeString* cc) => AssignGmFrom((std.NativeString*)((byte*)e + 64), cc);
    /// <summary>
    /// The loop cell sits at offset 312 and is assigned through AssignAlgCell.
    /// </summary>
    internal static unsafe void SetNervControllerLoop(nerv.NervController* e, std.AlgCell* l) => AssignAlgCell((std.AlgCell*)((byte*)e + 312), l);
    /// <summary>
    /// The stats cell sits at offset 328 and is assigned through AssignAlhCell.
    /// </summary>
    internal static unsafe void SetNervControllerStats(nerv.NervController* e, std.AlhCell* statMgr) => AssignAlhCell((std.AlhCell*)((byte*)e + 328), statMgr);
    /// <summary>
    /// Writes a single-byte flag at offset 132.
    /// </summary>
    internal static unsafe void SetNervControllerSame(nerv.NervController* e, [MarshalAs(UnmanagedType.U1)] bool isSame) => *(bool*)((byte*)e + 132) = isSame;
    /// <summary>
    /// The word at offset 4 serves as the controller handle. The notification is made only when
    /// that word is non-zero, so an unset implementation ignores the call; k only mirrors h != 0.
    /// </summary>
    internal static unsafe void SetNervAvailable(titancpp.NervImpl* e, [MarshalAs(UnmanagedType.U1)] bool available)
    {
        uint h = *(uint*)((byte*)e + 4);
        int k;
        if ((h == 0u))
        {
            k = 0;
        }
        else
        {
            k = 1;
        }
        if (((byte)k != 0))
        {
            NotifyControllerAvailable(h, available);
        }
    }
    /// <summary>
    /// Uses the same guard as SetNervAvailable: a zero word at offset 4 means NotifyControllerReset
    /// is not called.
    /// </summary>
    internal static unsafe void ResetNervAvailable(titancpp.NervImpl* e)
    {
        uint h = *(uint*)((byte*)e + 4);
        int k;
        if ((h == 0u))
        {
            k = 0;
        }
        else
        {
            k = 1;
        }
        if (((byte)k != 0))
        {
            NotifyControllerReset(h);
        }
    }
    internal static unsafe nerv.NervController* GetNervControllerFromApy(std.ControllerSource* e) => *(nerv.NervController**)e;
    /// <summary>
    /// Transfers both words from _Right to e and zeroes _Right; returns e.
    /// </summary>
    internal static unsafe std.NativeNervTask* MoveYgHandle(std.NativeNervTask* e, std.OwnedBlock* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        return e;
    }
    internal static unsafe bp_titancpp.NervM3u8UrlFetchCallback* GetM3u8FetchCallback(std.NativeNervM3u8UrlFetchCallback* e) => *(bp_titancpp.NervM3u8UrlFetchCallback**)e;
    internal static unsafe void ReleaseAvlHandle(std.SharedM3u8UrlFetch* e)
    {
        uint h = *(uint*)((byte*)e + 4);
        if ((h != 0u))
        {
            DecrementRefCount(h);
        }
    }
    internal static unsafe void ReleaseAvkHandle(std.OwnedBlock* e)
    {
        uint h = *(uint*)((byte*)e + 4);
        if ((h != 0u))
        {
            DecrementRefCount(h);
        }
    }
    internal static unsafe void ReleaseAvjHandle(std.AvjSharedPointer* e)
    {
        uint h = *(uint*)((byte*)e + 4);
        if ((h != 0u))
        {
            DecrementRefCount(h);
        }
    }
    /// <summary>
    /// Only forwards to DestroyListHolder.
    /// </summary>
    internal static unsafe void DisposeAvo(std.ListHolder* e) => DestroyListHolder(e);
    /// <summary>
    /// Only forwards to EraseListNodes.
    /// </summary>
    internal static unsafe void DisposeAvp(std.ListEraser* e) => EraseListNodes(e);
    internal static unsafe void ReleaseAviHandle(std.SharedLbsConfig* e)
    {
        uint h = *(uint*)((byte*)e + 4);
        if ((h != 0u))
        {
            DecrementRefCount(h);
        }
    }
    
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasApyValue(std.ControllerSource* e) => *(int*)e != 0;
    /// <summary>
    /// All of the work is delegated to AssignSharedConfig on the shared base layout; e is returned
    /// for chaining.
    /// </summary>
    internal static unsafe std.SharedConfigHandle* AssignAvgFromAvh(std.SharedConfigHandle* e, std.SharedConfigHandle* _Right)
    {
        AssignSharedConfig((std.SharedConfigBase*)e, (std.SharedConfigBase*)_Right);
        return e;
    }
    /// <summary>
    /// The same steal-and-zero move for request handles of one type.
    /// </summary>
    internal static unsafe std.NativeNervRequestHandle* MoveYeHandle(std.NativeNervRequestHandle* e, std.NativeNervRequestHandle* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        return e;
    }
    internal static unsafe void ReleaseAvmHandle(std.AvmSharedPointer* e)
    {
        uint h = *(uint*)((byte*)e + 4);
        if ((h != 0u))
        {
            DecrementRefCount(h);
        }
    }
    /// <summary>
    /// Self-assignment returns before _Right's data is read, so a string assigned to itself is left
    /// untouched. Otherwise the length comes from the word at offset 16 and the data from
    /// GetStringData, and AssignString gets both.
    /// </summary>
    internal static unsafe std.NativeString* AssignGmFrom(std.NativeString* e, std.NativeString* _Right)
    {
        if ((e == _Right))
        {
            return e;
        }
        uint h = *(uint*)((byte*)_Right + 16);
        AssignString(e, GetStringData((std.StringBase*)_Right), h);
        return e;
    }
    internal static unsafe std.SharedLbsConfig* ResetAviHandle(std.SharedLbsConfig* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }
    internal static unsafe std.AvvSharedPointer* ResetAvvHandle(std.AvvSharedPointer* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }
    internal static unsafe std.OwnedBlock* ResetAvkHandle(std.OwnedBlock* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }
    internal static unsafe std.SharedRequestSource* ResetAvwHandle(std.SharedRequestSource* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }
    internal static unsafe std.SharedM3u8UrlFetch* ResetAvlHandle(std.SharedM3u8UrlFetch* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }
    internal static unsafe std.AvxSharedPointer* ResetAvxHandle(std.AvxSharedPointer* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }
    internal static unsafe std.AvySharedPointer* ResetAvyHandle(std.AvySharedPointer* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }
    internal static unsafe nerv.NervController* IdentityNervController(nerv.NervController* _Val) => _Val;
    internal static unsafe std.NativeStringList* IdentityZuPointer(std.NativeStringList* _Arg) => _Arg;
    internal static unsafe std.NativeStringList* IdentityZuPointerAlt(std.NativeStringList* _Arg) => _Arg;
    internal static unsafe std.IntVector* IdentityZvPointer(std.IntVector* _Arg) => _Arg;
    internal static unsafe zensalio_djinni.LbsConfig* IdentityLbsConfig(zensalio_djinni.LbsConfig* _Val) => _Val;
    /// <summary>
    /// Stores the config at offset 0 and the count block at offset 4, taking over the reference in
    /// _Rx without changing its count.
    /// </summary>
    internal static unsafe void SetLbsConfigRef(std.SharedLbsConfig* e, zensalio_djinni.LbsConfig* _Px, std._Ref_count_base* _Rx)
    {
        *(zensalio_djinni.LbsConfig**)e = _Px;
        *(std._Ref_count_base**)((byte*)e + 4) = _Rx;
    }
    internal static unsafe std.ControllerSource* IdentityApyPointer(std.ControllerSource* _Arg) => _Arg;
    internal static unsafe std.AvjSharedPointer* IdentityAvjPointer(std.AvjSharedPointer* _Arg) => _Arg;
    internal static unsafe titancpp.NervTaskImpl* IdentityNervTaskImpl(titancpp.NervTaskImpl* _Val) => _Val;
    internal static unsafe std.OwnedBlock* IdentityAvkPointer(std.OwnedBlock* _Arg) => _Arg;
    /// <summary>
    /// A cross-type move: the target gets both words and the source is zeroed.
    /// </summary>
    internal static unsafe void MoveYoFromAvw(std.SharedRequestTarget* e, std.SharedRequestSource* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
    }
    internal static unsafe std.NativeNervM3u8UrlFetchCallback* IdentityYdPointer(std.NativeNervM3u8UrlFetchCallback* _Arg) => _Arg;
    internal static unsafe titancpp._M3u8UrlFetch* IdentityM3u8UrlFetch(titancpp._M3u8UrlFetch* _Val) => _Val;
    /// <summary>
    /// Stores the fetch object and its count block as they are, with no count change.
    /// </summary>
    internal static unsafe void SetM3u8UrlFetchRef(std.SharedM3u8UrlFetch* e, titancpp._M3u8UrlFetch* _Px, std._Ref_count_base* _Rx)
    {
        *(titancpp._M3u8UrlFetch**)e = _Px;
        *(std._Ref_count_base**)((byte*)e + 4) = _Rx;
    }
    internal static unsafe zensalio_djinni.ChanType* IdentityChanType(zensalio_djinni.ChanType* _Arg) => _Arg;
    internal static unsafe zensalio_djinni.ConnectionPoolConfig* IdentityConnectionPoolConfig(zensalio_djinni.ConnectionPoolConfig* _Arg) => _Arg;
    /// <summary>
    /// Reinterprets the storage address as a ChanType pointer; no data is copied.
    /// </summary>
    internal static unsafe zensalio_djinni.ChanType* CastAwoToChanType(std.ChanTypeStorage* _Val) => (zensalio_djinni.ChanType*)_Val;
    internal static unsafe std.ControllerSource* IdentityApyPointerAlt(std.ControllerSource* _Arg) => _Arg;
    internal static unsafe std.SharedConfigHandle* IdentityAvgPointer(std.SharedConfigHandle* _Arg) => _Arg;
    internal static unsafe std.NativeNervRequestHandle* IdentityYePointer(std.NativeNervRequestHandle* _Arg) => _Arg;
    /// <summary>
    /// Moves both words of a raw handle slot and zeroes the source.
    /// </summary>
    internal static unsafe void MoveYpHandle(std.HandleSlotRaw* e, std.HandleSlotRaw* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
    }
    internal static unsafe std.NativeString* IdentityGmPointerAlt(std.NativeString* _Val) => _Val;
    internal static unsafe void NoOpIiPair(std.IteratorTag* _Left, std.IteratorTag* _Right)
    {
    }
    /// <summary>
    /// Takes the node pointer at offset 4 out of the holder and nulls that slot. The holder then
    /// records no node, and the returned pointer is the caller's to handle.
    /// </summary>
    internal static unsafe std.ListElement* ReleaseAwpIntoAwq(std.ListNodeHolder* e)
    {
        std.ListElement* h = *(std.ListElement**)((byte*)e + 4);
        *(std.ListElement**)((byte*)e + 4) = null;
        return h;
    }
    /// <summary>
    /// Treats the deleter as a ListNodeHolder and forwards it to DisposeListNodeHolder.
    /// </summary>
    internal static unsafe void DisposeAwl(std.ListNodeDeleter* e) => DisposeListNodeHolder((std.ListNodeHolder*)e);
    internal static unsafe zensalio_djinni.ChanType* IdentityChanTypeWithConfig(zensalio_djinni.ChanType* _Val, zensalio_djinni.ConnectionPoolConfig* __unnamed001) => _Val;
}
