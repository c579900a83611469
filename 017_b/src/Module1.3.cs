/// <summary>
/// Helpers over native memory stored as 32-bit words: a growable array of 52-byte MediaAddress
/// elements, two-word pointer-and-count pairs, and one-word GCHandle slots for managed providers
/// and listeners. The array holds first, last and end at offsets 0, 4 and 8. EmplaceBackAddress
/// builds an element in place while last differs from end, and CalculateGrowth and AllocateElements
/// size new storage, capped at 82595524 elements. The pair move helpers copy both words and then
/// zero the source. A handle slot is filled by an Alloc helper, duplicated by a Copy helper into a
/// second handle, read through a Get...FromGcHandle method, and released by its Free helper, which
/// zeroes the slot.
/// </summary>
internal class Module1 {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete(void* p0, uint p1);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete(void* p0);
    /// <summary>
    /// Moves the three words of _Right (first, last, end) into self and leaves _Right zeroed, so
    /// _Right reads as an empty array and no element is copied or destroyed. Each word is saved in
    /// a local before its slot in _Right is zeroed, and self is written last. Passing the same
    /// address for both therefore keeps the original three words.
    /// </summary>
    internal static unsafe std.AddressVector* MoveVectorInit(std.AddressVector* self, std.AddressVector* _Right) {
        bp_titancpp.MediaAddress* first, last;
        bp_titancpp.MediaAddress* end = (bp_titancpp.MediaAddress*)*(int*)((nint)_Right + 8);
        *(int*)((nint)_Right + 8) = 0;
        last = (bp_titancpp.MediaAddress*)*(int*)((nint)_Right + 4);
        *(int*)((nint)_Right + 4) = 0;
        first = (bp_titancpp.MediaAddress*)*(int*)_Right;
        *(int*)_Right = 0;
        *(int*)self = (int)first;
        *(int*)((nint)self + 4) = (int)last;
        *(int*)((nint)self + 8) = (int)end;
        return self;
    }
    /// <summary>
    /// Zeroes first, last and end. With first equal to last, GetElementCount gives 0. With last
    /// equal to end, the next EmplaceBackAddress takes the faa path.
    /// </summary>
    internal static unsafe std.AddressVector* ResetVector(std.AddressVector* self) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
        return self;
    }
    internal static unsafe std.MediaAddressSlotQx* ResetSharedPair(std.MediaAddressSlotQx* self) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }
    internal static unsafe std.CountHolder* ResetCount(std.CountHolder* self) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }
    internal static unsafe cppcli_titancpp.MediaAddressProviderCsProxy* ForwardProxyPointer(cppcli_titancpp.MediaAddressProviderCsProxy* _Val) {
        return _Val;
    }
    /// <summary>
    /// Writes _Px into word 0 and _Rx into word 4. The earlier contents of self are overwritten
    /// without being read, so self is expected to hold an empty pair.
    /// </summary>
    internal static unsafe void SetSharedPair(std.MediaAddressSlotQx* self, cppcli_titancpp.MediaAddressProviderCsProxy* _Px, std._Ref_count_base* _Rx) {
        *(int*)self = (int)_Px;
        *(int*)((nint)self + 4) = (int)_Rx;
    }
    /// <summary>
    /// Transfers both words from _Right to self and then zeroes _Right, so only self holds the
    /// count word afterwards. The Free helpers in this class skip a zero word 4, so an emptied pair
    /// of those kinds triggers no dzc call.
    /// </summary>
    internal static unsafe void MoveCountInto(std.CountRef* self, std.CountHolder* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
    }
    /// <summary>
    /// Builds self from _Px and the count word of _Right. Word 0 of _Right is dropped rather than
    /// copied, word 4 moves across, and both words of _Right are then zeroed. Example: _Right
    /// holding (0x2000, 0x3000) and _Px 0x2010 gives self (0x2010, 0x3000) and leaves _Right at (0,
    /// 0).
    /// </summary>
    internal static unsafe std.MediaAddressSlotQx* InitSharedFromParts(std.MediaAddressSlotQx* self, std.MovablePairSource* _Right, cppcli_titancpp.MediaAddressProviderCsProxy* _Px) {
        *(int*)self = (int)_Px;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return self;
    }
    internal static unsafe bp_titancpp.MediaAddress* ForwardAddress(bp_titancpp.MediaAddress* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Appends value to the array. While last is below end there is spare capacity, and
    /// PushBackAddress builds the element in place. When last equals end the array is full, and the
    /// call is handed to faa together with the current last pointer. The returned pointer comes
    /// from whichever path ran.
    /// </summary>
    internal static unsafe bp_titancpp.MediaAddress* EmplaceBackAddress(std.AddressVector* self, bp_titancpp.MediaAddress* value) {
        bp_titancpp.MediaAddress* last = (bp_titancpp.MediaAddress*)*(int*)((nint)self + 4);
        if ((int)last != *(int*)((nint)self + 8)) {
            return PushBackAddress(self, value);
        }
        return faa(self, last, value);
    }
    /// <summary>
    /// Calls fap with 0 on each 52-byte element from _First up to, but not including, _Last. An
    /// empty range, where the two pointers are equal, makes no call. _Last must be _First plus a
    /// whole multiple of 52; otherwise the inequality test steps past _Last without stopping the
    /// loop.
    /// </summary>
    internal static unsafe void DestroyAddressRange(bp_titancpp.MediaAddress* _First, bp_titancpp.MediaAddress* _Last, std.Allocator2* _Al) {
        if ((nint)_First != (nint)_Last) {
            do {
                fap(_First, 0u);
                _First = (bp_titancpp.MediaAddress*)((nint)_First + 52);
            } while ((nint)_First != (nint)_Last);
        }
    }
    internal static unsafe std.Allocator2* ForwardAllocator(std.Allocator2* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Stores the word at _New_val into *_Val and returns the old word. Example: *_Val 0x1000 and
    /// *_New_val 0x2000 leave *_Val at 0x2000 and return 0x1000. The word at _New_val itself is
    /// left unchanged.
    /// </summary>
    internal static unsafe bp_titancpp.MediaAddress* ExchangePointer(bp_titancpp.MediaAddress** _Val, void** _New_val) {
        int old = *(int*)_Val;
        *(int*)_Val = *(int*)_New_val;
        return (bp_titancpp.MediaAddress*)old;
    }
    /// <summary>
    /// Copies the words behind first, last and end into offsets 0, 4 and 8 of self. The three
    /// sources keep their values, so unlike MoveVectorInit nothing is zeroed.
    /// </summary>
    internal static unsafe std.AllocatorCompressed* ConstructFromThreeParts(std.AllocatorCompressed* self, std._One_then_variadic_args_t tag, std.Allocator2* _Val1, bp_titancpp.MediaAddress** first, bp_titancpp.MediaAddress** last, bp_titancpp.MediaAddress** end) {
        *(int*)self = *(int*)first;
        *(int*)((nint)self + 4) = *(int*)last;
        *(int*)((nint)self + 8) = *(int*)end;
        return self;
    }
    /// <summary>
    /// Zeroes the same three words, giving the empty first/last/end state.
    /// </summary>
    internal static unsafe std.AllocatorCompressed* ConstructZeroed(std.AllocatorCompressed* self, std._Zero_then_variadic_args_t tag) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
        return self;
    }
    /// <summary>
    /// Moves the pair from _Right into self and then zeroes _Right. Because the zeroing comes last,
    /// passing the same address for self and _Right leaves that pair empty.
    /// </summary>
    internal static unsafe std.MediaAddressSlotQx* MoveSharedPair(std.MediaAddressSlotQx* self, std.MediaAddressSlotQx* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return self;
    }
    internal static unsafe std.Allocator2* ViewAsAllocator(std.AddressVector* self) {
        return (std.Allocator2*)self;
    }
    /// <summary>
    /// Reads the words at offsets 0 and 4, each MediaAddress taking 52 bytes. With 0x1000 at offset
    /// 0 and 0x1068 at offset 4 the result is 104 / 52 = 2.
    /// </summary>
    internal static unsafe uint GetElementCount(std.AddressVector* self) {
        return (uint)((*(int*)((nint)self + 4) - *(int*)self) / 52);
    }
    /// <summary>
    /// This is the same limit as MaxAllocationSize and the checks in AllocateElements and
    /// ElementBytes. 82595524 × 52 = 4294967248, which still fits in a uint, so the byte count for
    /// any count within the limit does not wrap.
    /// </summary>
    internal static unsafe uint GetMaxElementCount(std.AddressVector* self) {
        return 82595524u;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.Allocator2* AssignAllocator(std.Allocator2* self, std.Allocator2* other) {
        return self;
    }
    internal static unsafe void SetProxyHandle(cppcli_titancpp.MediaAddressProviderCsProxy* _Obj, djinni.HandleValue* self) {
        exh(_Obj, self);
    }
    internal static unsafe void InitCountFromParts(std.CountHolder* self, std.MovablePairSource* _Other, cppcli_titancpp.MediaAddressProviderCsProxy* _Px) {
        *(int*)self = (int)_Px;
        *(int*)((nint)self + 4) = *(int*)((nint)_Other + 4);
        *(int*)_Other = 0;
        *(int*)((nint)_Other + 4) = 0;
    }
    /// <summary>
    /// Builds the new element at last through mzc, then moves last forward by 52 bytes and returns
    /// the old last, which now points at the new element. Example: last 0x1000 gives an element at
    /// 0x1000, last 0x1034 and result 0x1000. The caller must already have checked last against
    /// end, as EmplaceBackAddress does.
    /// </summary>
    internal static unsafe bp_titancpp.MediaAddress* PushBackAddress(std.AddressVector* self, bp_titancpp.MediaAddress* value) {
        mzc((bp_titancpp.MediaAddress*)*(int*)((nint)self + 4), value);
        int last = *(int*)((nint)self + 4);
        int result = last;
        *(int*)((nint)self + 4) = last + 52;
        return (bp_titancpp.MediaAddress*)result;
    }
    internal static unsafe bp_titancpp.MediaAddress* ForwardElement(bp_titancpp.MediaAddress* _Ptr) {
        return _Ptr;
    }
    internal static unsafe void DestroyElement(std.Allocator2* allocator, bp_titancpp.MediaAddress* _Ptr) {
        fap(_Ptr, 0u);
    }
    /// <summary>
    /// Reads the count as a 32-bit word and forwards it to AllocateElements, which applies the size
    /// limit.
    /// </summary>
    internal static unsafe bp_titancpp.MediaAddress* AllocateCount(std.Allocator2* _Al, uint* _Count) {
        return AllocateElements(_Al, (uint)(*(int*)_Count));
    }
    /// <summary>
    /// Returns the pointer stored at _It, with no bounds check and no advance.
    /// </summary>
    internal static unsafe bp_titancpp.MediaAddress* DereferenceIterator(bp_titancpp.MediaAddress** _It) {
        return (bp_titancpp.MediaAddress*)*(int*)_It;
    }
    internal static unsafe std.Allocator2* ForwardAllocatorRef(std.Allocator2* _Arg) {
        return _Arg;
    }
    internal static unsafe bp_titancpp.MediaAddress** ForwardIterator(bp_titancpp.MediaAddress** _Arg) {
        return _Arg;
    }
    internal static unsafe void MoveCount(std.CountHolder* self, std.CountHolder* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
    }
    internal static unsafe std.Allocator2* AsAllocator(std.AllocatorCompressed* self) {
        return (std.Allocator2*)self;
    }
    /// <summary>
    /// Stores the three pointers at offsets 0, 4 and 8, the same layout AddressVector uses, without
    /// allocating or copying elements.
    /// </summary>
    internal static unsafe std.AddressRange* InitAddressRange(std.AddressRange* self, bp_titancpp.MediaAddress* _First, bp_titancpp.MediaAddress* _Last, bp_titancpp.MediaAddress* _End) {
        *(int*)self = (int)_First;
        *(int*)((nint)self + 4) = (int)_Last;
        *(int*)((nint)self + 8) = (int)_End;
        return self;
    }
    internal static unsafe std.AddressRange* ResetAddressRange(std.AddressRange* self) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
        return self;
    }
    /// <summary>
    /// Returns the same fixed limit as GetMaxElementCount, whatever allocator is passed.
    /// </summary>
    internal static unsafe uint MaxAllocationSize(std.Allocator2* allocator) {
        return 82595524u;
    }
    internal static unsafe std.Allocator2* AsAllocatorView(std.AddressVector* self) {
        return (std.Allocator2*)self;
    }
    internal static unsafe std.Allocator2* SelfAllocator(std.Allocator2* self) {
        return self;
    }
    /// <summary>
    /// Builds the element at _Obj from value through mzc, the same call that PushBackAddress and
    /// AppendAddress use.
    /// </summary>
    internal static unsafe void ConstructAddressAt(bp_titancpp.MediaAddress* _Obj, bp_titancpp.MediaAddress* value) {
        mzc(_Obj, value);
    }
    internal static unsafe void ConstructElementAt(std.Allocator2* allocator, bp_titancpp.MediaAddress* _Ptr, bp_titancpp.MediaAddress* value) {
        mzc(_Ptr, value);
    }
    internal static unsafe bp_titancpp.MediaAddress* ForwardAddressPointer(bp_titancpp.MediaAddress* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Builds an element at the current position (word 4) and then advances that word by 52.
    /// Successive calls therefore fill consecutive 52-byte slots, starting from the _Dest given to
    /// InitVectorBase.
    /// </summary>
    internal static unsafe void AppendAddress(std.AddressIterator* self, bp_titancpp.MediaAddress* value) {
        mzc((bp_titancpp.MediaAddress*)*(int*)((nint)self + 4), value);
        *(int*)((nint)self + 4) = *(int*)((nint)self + 4) + 52;
    }
    /// <summary>
    /// Copies word 4 into word 0 and returns it. Once start equals current, DestroyAllAddresses
    /// walks an empty range, so the elements appended so far are no longer destroyed through this
    /// object.
    /// </summary>
    internal static unsafe bp_titancpp.MediaAddress* BeginAddress(std.AddressIterator* self) {
        int last = *(int*)((nint)self + 4);
        *(int*)self = last;
        return (bp_titancpp.MediaAddress*)last;
    }
    /// <summary>
    /// Destroys each element from word 0 up to word 4 with fap, in 52-byte steps. Nothing happens
    /// when the two words are equal.
    /// </summary>
    internal static unsafe void DestroyAllAddresses(std.AddressIterator* self) {
        bp_titancpp.MediaAddress* current;
        bp_titancpp.MediaAddress* last = (bp_titancpp.MediaAddress*)*(int*)((nint)self + 4);
        current = (bp_titancpp.MediaAddress*)*(int*)self;
        if ((nint)current != (nint)last) {
            do {
                fap(current, 0u);
                current = (bp_titancpp.MediaAddress*)((nint)current + 52);
            } while ((nint)current != (nint)last);
        }
    }
    /// <summary>
    /// Sets start and current to _Dest and keeps the allocator pointer in word 8. Example: _Dest
    /// 0x4000 followed by two AppendAddress calls leaves start at 0x4000 and current at 0x4068.
    /// DestroyAllAddresses would then call fap at 0x4000 and 0x4034.
    /// </summary>
    internal static unsafe std.AddressIterator* InitVectorBase(std.AddressIterator* self, bp_titancpp.MediaAddress* _Dest, std.Allocator2* _Al_) {
        *(int*)self = (int)_Dest;
        *(int*)((nint)self + 4) = (int)_Dest;
        *(int*)((nint)self + 8) = (int)_Al_;
        return self;
    }
    internal static unsafe std.Allocator2* AsAllocatorBase(std.AllocatorCompressed* self) {
        return (std.Allocator2*)self;
    }
    internal static unsafe void NoOpRange(std.AddressVector* self, bp_titancpp.MediaAddress* first, bp_titancpp.MediaAddress* last) {
    }
    /// <summary>
    /// Picks the next capacity in elements: the current capacity grown by half, or _Newsize if that
    /// is larger, capped at the maximum. Capacity is derived from end minus first, not from the
    /// element count.
    /// </summary>
    internal static unsafe uint CalculateGrowth(std.AddressVector* self, uint _Newsize) {
        uint oldCapacity = (uint)((*(int*)((nint)self + 8) - *(int*)self) / 52);
        uint geometric, half;
        uint max = GetMaxElementCount(self);
        half = oldCapacity >> 1;
        // Returns the maximum when adding half would exceed it. The test is written as capacity >
        // max - half, so the sum is never formed and cannot wrap. Example: capacity 60000000 gives
        // half 30000000; since 60000000 > 52595524, 82595524 is returned.
        if (oldCapacity > max - half) {
            return max;
        }
        geometric = half + oldCapacity;
        uint result;
        // Examples: capacity 4 and _Newsize 5 give half 2 and geometric 6, so the result is 6.
        // Capacity 0 and _Newsize 1 give geometric 0, so the result is 1. Capacity 1 gives half 0
        // and geometric 1, so with _Newsize 2 the result is 2.
        if (geometric >= _Newsize) {
            result = geometric;
        } else {
            result = _Newsize;
        }
        return result;
    }
    /// <summary>
    /// Turns an element count into a byte count and chooses how to obtain the memory.
    /// </summary>
    internal static unsafe bp_titancpp.MediaAddress* AllocateElements(std.Allocator2* self, uint _Count) {
        // Counts above the limit go to dye before any multiplication.
        if (_Count > 82595524u) {
            dye();
        }
        uint bytes = _Count * 52u;
        void* memory;
        // Zero elements give a null pointer without calling any allocator.
        if (bytes == 0u) {
            memory = null;
        } else if (bytes >= 4096u) {
            memory = AllocateAligned(bytes);
        } else {
            memory = @new(bytes);
        }
        return (bp_titancpp.MediaAddress*)memory;
    }
    internal static unsafe bp_titancpp.MediaAddress* ForwardStorage(bp_titancpp.MediaAddress* _Val) {
        return _Val;
    }
    /// <summary>
    /// Applies the same limit check and multiplication as AllocateElements, without allocating; a
    /// count of 3 gives 156.
    /// </summary>
    internal static uint ElementBytes(uint _Count) {
        if (_Count > 82595524u) {
            dye();
        }
        return _Count * 52u;
    }
    /// <summary>
    /// Returns _Where itself and obtains no memory, so whatever is built there lives in storage the
    /// caller already owns. The matching placement delete below does nothing.
    /// </summary>
    internal static unsafe void* PlacementNew(uint size, void* _Where, ab.__clr_placement_new_t tag) {
        return _Where;
    }
    internal static unsafe void delete(void* pointer, void* place, ab.__clr_placement_new_t tag) {
    }
    /// <summary>
    /// The managed provider's GC handle sits 12 bytes into the proxy, and the object is recovered
    /// through GetAuthProviderFromGcHandle.
    /// </summary>
    internal static unsafe cppcli_titancpp.MediaAuthInfoProvider GetAuthProvider(cppcli_titancpp.MediaAuthInfoProviderCsProxy* self) {
        return GetAuthProviderFromGcHandle((AuthGcHandle*)((nint)self + 12));
    }
    /// <summary>
    /// Releases the handle word at self through FreeAuthGcHandle, which also zeroes the slot.
    /// </summary>
    internal static unsafe void ReleaseAuthHandle(djinni.MediaAuthInfoProviderOps* self) {
        FreeAuthGcHandle((AuthGcHandle*)self);
    }
    /// <summary>
    /// Gives self its own new handle to the same provider, so self and other must each be released
    /// separately.
    /// </summary>
    internal static unsafe djinni.MediaAuthInfoProviderOps* CopyAuthHandle(djinni.MediaAuthInfoProviderOps* self, djinni.MediaAuthInfoProviderOps* other) {
        CopyAuthGcHandle((AuthGcHandle*)self, (AuthGcHandle*)other);
        return self;
    }
    internal static unsafe djinni.MediaAuthInfoProviderOps* ForwardAuthHandle(djinni.MediaAuthInfoProviderOps* _Arg) {
        return _Arg;
    }
    internal static unsafe std.AuthBuffer* MoveAuthBuffer(std.AuthBuffer* self, std.AuthPair* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return self;
    }
    /// <summary>
    /// Word 4 is passed to dzc only when it is non-zero, so a pair emptied by a move or reset makes
    /// no call. Word 0 is left untouched.
    /// </summary>
    internal static unsafe void FreeAuthBuffer(std.AuthPair* self) {
        uint counter = (uint)(*(int*)((nint)self + 4));
        if (counter != 0u) {
            dzc(counter);
        }
    }
    internal static unsafe bp_titancpp.MediaAuthInfoProvider* GetAuthPointer(std.AuthPointer* self) {
        return (bp_titancpp.MediaAuthInfoProvider*)*(int*)self;
    }
    /// <summary>
    /// Allocates a second, independent handle to the object that other refers to and stores it in
    /// self. Whatever word self held is overwritten, so self should be empty or already freed.
    /// other must hold an allocated handle, because reading Target through a zero word throws
    /// InvalidOperationException.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe AuthGcHandle* CopyAuthGcHandle(AuthGcHandle* self, AuthGcHandle* other) {
        nint source = new System.IntPtr(*(int*)other);
        System.IntPtr copy;
        // The 32-bit word is widened to an IntPtr and converted back into the GCHandle it was
        // created from.
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)source;
        copy = (nint)System.Runtime.InteropServices.GCHandle.Alloc(handle.Target);
        *(int*)self = (int)copy.ToPointer();
        return self;
    }
    /// <summary>
    /// Frees the handle and zeroes the word. A second call on the same slot reaches Free with a
    /// zero handle, which throws InvalidOperationException, so each allocated handle is freed once.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeAuthGcHandle(AuthGcHandle* self) {
        nint pointer = new System.IntPtr(*(int*)self);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)pointer;
        handle.Free();
        *(int*)self = 0;
    }
    /// <summary>
    /// The handle slot is the word 8 bytes into the holder.
    /// </summary>
    internal static unsafe djinni.MediaAuthInfoProviderOps* GetAuthHandleField(djinni.DjinniLayout.AuthHandleHolder* self) {
        return (djinni.MediaAuthInfoProviderOps*)((nint)self + 8);
    }
    internal static unsafe cppcli_titancpp.MediaAuthInfoProvider GetAuthProviderFromHandle(djinni.MediaAuthInfoProviderOps* self) {
        return GetAuthProviderFromGcHandle((AuthGcHandle*)self);
    }
    internal static unsafe djinni.MediaAuthInfoProviderOps* AllocAuthHandle(djinni.MediaAuthInfoProviderOps* self, cppcli_titancpp.MediaAuthInfoProvider @ref) {
        System.IntPtr handle = (nint)System.Runtime.InteropServices.GCHandle.Alloc((object)@ref);
        *(int*)self = (int)handle.ToPointer();
        return self;
    }
    /// <summary>
    /// Returns true when word 0 is non-zero; word 4 is not consulted.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasAuthValue(std.AuthBuffer* self) {
        int result;
        if (*(int*)self == 0) {
            result = 0;
        } else {
            result = 1;
        }
        return (byte)result != 0;
    }
    /// <summary>
    /// Makes the same conditional dzc call on word 4 as FreeAuthBuffer, for the AuthBuffer layout.
    /// </summary>
    internal static unsafe void FreeAuthDataIfAny(std.AuthBuffer* self) {
        uint counter = (uint)(*(int*)((nint)self + 4));
        if (counter != 0u) {
            dzc(counter);
        }
    }
    internal static unsafe std.AuthBuffer* ResetAuthBuffer(std.AuthBuffer* self, void* unused) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }
    internal static unsafe std.AuthPointer* ResetAuthPointer(std.AuthPointer* self) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }
    internal static unsafe djinni.MediaAuthInfoProviderOps* ForwardAuthHandleRef(djinni.MediaAuthInfoProviderOps* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Moves an AuthPair into a MovablePairSource and zeroes the AuthPair. InitAuthSharedFromParts
    /// or InitAuthCountFromParts can then take its word 4 across together with a new pointer.
    /// </summary>
    internal static unsafe std.MovablePairSource* MoveAuthPair(std.MovablePairSource* self, std.AuthPair* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return self;
    }
    internal static unsafe std.AuthPair* ForwardAuthPair(std.AuthPair* _Arg) {
        return _Arg;
    }
    internal static unsafe void MoveAuthPointer(std.AuthPointer* self, std.AuthCount* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
    }
    internal static unsafe cppcli_titancpp.MediaAuthInfoProvider GetAuthProviderByPointer(djinni.MediaAuthInfoProviderOps* ptr) {
        return GetAuthProviderFromGcHandle((AuthGcHandle*)ptr);
    }
    internal static unsafe void FreeAuthCount(std.AuthCount* self) {
        uint counter = (uint)(*(int*)((nint)self + 4));
        if (counter != 0u) {
            dzc(counter);
        }
    }
    internal static unsafe void FreeAuthData(std.AuthPointer* self) {
        uint counter = (uint)(*(int*)((nint)self + 4));
        if (counter != 0u) {
            dzc(counter);
        }
    }
    /// <summary>
    /// Returns the handle's target cast to MediaAuthInfoProvider. A null target gives null, and a
    /// target of another type throws InvalidCastException.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe cppcli_titancpp.MediaAuthInfoProvider GetAuthProviderFromGcHandle(AuthGcHandle* self) {
        nint pointer = new System.IntPtr(*(int*)self);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)pointer;
        return (cppcli_titancpp.MediaAuthInfoProvider)handle.Target;
    }
    /// <summary>
    /// Works like AllocAuthHandle, but typed on the GC handle slot.
    /// </summary>
    internal static unsafe AuthGcHandle* AllocAuthGcHandle(AuthGcHandle* self, cppcli_titancpp.MediaAuthInfoProvider provider) {
        System.IntPtr handle = (nint)System.Runtime.InteropServices.GCHandle.Alloc((object)provider);
        *(int*)self = (int)handle.ToPointer();
        return self;
    }
    /// <summary>
    /// Returns false only when the live handle's target is null. The slot must still hold an
    /// allocated handle, since a zeroed slot throws in GetAuthProviderFromGcHandle before the
    /// comparison is reached.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasAuthProvider(djinni.MediaAuthInfoProviderOps* self) {
        int result;
        if (GetAuthProviderFromGcHandle((AuthGcHandle*)self) == null) {
            result = 0;
        } else {
            result = 1;
        }
        return (byte)result != 0;
    }
    internal static unsafe std.AuthPair* ResetAuthPair(std.AuthPair* self) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }
    internal static unsafe std.AuthCount* ResetAuthCount(std.AuthCount* self) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }
    internal static unsafe cppcli_titancpp.MediaAuthInfoProviderCsProxy* ForwardAuthProxy(cppcli_titancpp.MediaAuthInfoProviderCsProxy* _Val) {
        return _Val;
    }
    /// <summary>
    /// Sets the proxy pointer and the _Ref_count_base pointer directly, overwriting self without
    /// reading it.
    /// </summary>
    internal static unsafe void SetAuthSharedPair(std.AuthPair* self, cppcli_titancpp.MediaAuthInfoProviderCsProxy* _Px, std._Ref_count_base* _Rx) {
        *(int*)self = (int)_Px;
        *(int*)((nint)self + 4) = (int)_Rx;
    }
    internal static unsafe void MoveAuthCountInto(std.CountRef* self, std.AuthCount* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
    }
    /// <summary>
    /// Mirrors InitSharedFromParts for the auth proxy: word 0 of _Right is replaced by _Px, word 4
    /// moves over, and _Right ends zeroed.
    /// </summary>
    internal static unsafe std.AuthPair* InitAuthSharedFromParts(std.AuthPair* self, std.MovablePairSource* _Right, cppcli_titancpp.MediaAuthInfoProviderCsProxy* _Px) {
        *(int*)self = (int)_Px;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return self;
    }
    internal static unsafe std.AuthPair* MoveAuthPairFrom(std.AuthPair* self, std.AuthPair* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return self;
    }
    /// <summary>
    /// Passes the proxy and the handle value on to fbf; nothing else happens here.
    /// </summary>
    internal static unsafe void SetAuthProxyHandle(cppcli_titancpp.MediaAuthInfoProviderCsProxy* _Obj, djinni.HandleValue* self) {
        fbf(_Obj, self);
    }
    internal static unsafe void InitAuthCountFromParts(std.AuthCount* self, std.MovablePairSource* _Other, cppcli_titancpp.MediaAuthInfoProviderCsProxy* _Px) {
        *(int*)self = (int)_Px;
        *(int*)((nint)self + 4) = *(int*)((nint)_Other + 4);
        *(int*)_Other = 0;
        *(int*)((nint)_Other + 4) = 0;
    }
    internal static unsafe void MoveAuthCount(std.AuthCount* self, std.AuthCount* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
    }
    /// <summary>
    /// Uses the same pass-through as the other PlacementNew overload, selected by the tag type.
    /// </summary>
    internal static unsafe void* PlacementNew(uint size, void* _Where, c.__clr_placement_new_t tag) {
        return _Where;
    }
    internal static unsafe void delete(void* pointer, void* place, c.__clr_placement_new_t tag) {
    }
    /// <summary>
    /// Environment counterpart of GetAuthProvider: the handle is read at offset 12 of the proxy.
    /// </summary>
    internal static unsafe cppcli_titancpp.MediaEnvironmentInfoProvider GetEnvironmentProvider(cppcli_titancpp.MediaEnvironmentInfoProviderCsProxy* self) {
        return GetEnvProviderFromGcHandle((EnvGcHandle*)((nint)self + 12));
    }
    internal static unsafe void ReleaseEnvHandle(djinni.MediaEnvironmentInfoProviderOps* self) {
        FreeEnvGcHandle((EnvGcHandle*)self);
    }
    /// <summary>
    /// Allocates a fresh handle for self, so self and other are released independently.
    /// </summary>
    internal static unsafe djinni.MediaEnvironmentInfoProviderOps* CopyEnvHandle(djinni.MediaEnvironmentInfoProviderOps* self, djinni.MediaEnvironmentInfoProviderOps* other) {
        CopyEnvGcHandle((EnvGcHandle*)self, (EnvGcHandle*)other);
        return self;
    }
    internal static unsafe djinni.MediaEnvironmentInfoProviderOps* ForwardEnvHandle(djinni.MediaEnvironmentInfoProviderOps* _Arg) {
        return _Arg;
    }
    internal static unsafe std.EnvBuffer* MoveEnvBuffer(std.EnvBuffer* self, std.EnvPair* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return self;
    }
    /// <summary>
    /// Calls dzc with word 4 only when that word is non-zero.
    /// </summary>
    internal static unsafe void FreeEnvBuffer(std.EnvPair* self) {
        uint counter = (uint)(*(int*)((nint)self + 4));
        if (counter != 0u) {
            dzc(counter);
        }
    }
    internal static unsafe bp_titancpp.MediaEnvironmentInfoProvider* GetEnvPointer(std.EnvPointer* self) {
        return (bp_titancpp.MediaEnvironmentInfoProvider*)*(int*)self;
    }
    /// <summary>
    /// Frees the handle and zeroes the slot; freeing a zeroed slot throws
    /// InvalidOperationException.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeEnvGcHandle(EnvGcHandle* self) {
        nint pointer = new System.IntPtr(*(int*)self);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)pointer;
        handle.Free();
        *(int*)self = 0;
    }
    /// <summary>
    /// Allocates a new handle to the same target as other and overwrites the word in self.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe EnvGcHandle* CopyEnvGcHandle(EnvGcHandle* self, EnvGcHandle* other) {
        nint source = new System.IntPtr(*(int*)other);
        System.IntPtr copy;
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)source;
        copy = (nint)System.Runtime.InteropServices.GCHandle.Alloc(handle.Target);
        *(int*)self = (int)copy.ToPointer();
        return self;
    }
    /// <summary>
    /// The slot address is the holder plus 8 bytes.
    /// </summary>
    internal static unsafe djinni.MediaEnvironmentInfoProviderOps* GetEnvHandleField(djinni.DjinniLayout.EnvHandleHolder* self) {
        return (djinni.MediaEnvironmentInfoProviderOps*)((nint)self + 8);
    }
    internal static unsafe cppcli_titancpp.MediaEnvironmentInfoProvider GetEnvProviderFromHandle(djinni.MediaEnvironmentInfoProviderOps* self) {
        return GetEnvProviderFromGcHandle((EnvGcHandle*)self);
    }
    internal static unsafe djinni.MediaEnvironmentInfoProviderOps* AllocEnvHandle(djinni.MediaEnvironmentInfoProviderOps* self, cppcli_titancpp.MediaEnvironmentInfoProvider @ref) {
        System.IntPtr handle = (nint)System.Runtime.InteropServices.GCHandle.Alloc((object)@ref);
        *(int*)self = (int)handle.ToPointer();
        return self;
    }
    /// <summary>
    /// Reports whether word 0 is set.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasEnvValue(std.EnvBuffer* self) {
        int result;
        if (*(int*)self == 0) {
            result = 0;
        } else {
            result = 1;
        }
        return (byte)result != 0;
    }
    internal static unsafe void FreeEnvDataIfAny(std.EnvBuffer* self) {
        uint counter = (uint)(*(int*)((nint)self + 4));
        if (counter != 0u) {
            dzc(counter);
        }
    }
    internal static unsafe std.EnvBuffer* ResetEnvBuffer(std.EnvBuffer* self, void* unused) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }
    internal static unsafe std.EnvPointer* ResetEnvPointer(std.EnvPointer* self) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }
    internal static unsafe djinni.MediaEnvironmentInfoProviderOps* ForwardEnvHandleRef(djinni.MediaEnvironmentInfoProviderOps* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Moves both words and leaves the EnvPair zeroed.
    /// </summary>
    internal static unsafe std.MovablePairSource* MoveEnvPair(std.MovablePairSource* self, std.EnvPair* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return self;
    }
    internal static unsafe std.EnvPair* ForwardEnvPair(std.EnvPair* _Arg) {
        return _Arg;
    }
    internal static unsafe void MoveEnvPointer(std.EnvPointer* self, std.EnvCount* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
    }
    internal static unsafe cppcli_titancpp.MediaEnvironmentInfoProvider GetEnvProviderByPointer(djinni.MediaEnvironmentInfoProviderOps* ptr) {
        return GetEnvProviderFromGcHandle((EnvGcHandle*)ptr);
    }
    internal static unsafe void FreeEnvCount(std.EnvCount* self) {
        uint counter = (uint)(*(int*)((nint)self + 4));
        if (counter != 0u) {
            dzc(counter);
        }
    }
    internal static unsafe void FreeEnvData(std.EnvPointer* self) {
        uint counter = (uint)(*(int*)((nint)self + 4));
        if (counter != 0u) {
            dzc(counter);
        }
    }
    /// <summary>
    /// A null target gives null, and a target of another type throws InvalidCastException.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe cppcli_titancpp.MediaEnvironmentInfoProvider GetEnvProviderFromGcHandle(EnvGcHandle* self) {
        nint pointer = new System.IntPtr(*(int*)self);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)pointer;
        return (cppcli_titancpp.MediaEnvironmentInfoProvider)handle.Target;
    }
    internal static unsafe EnvGcHandle* AllocEnvGcHandle(EnvGcHandle* self, cppcli_titancpp.MediaEnvironmentInfoProvider provider) {
        System.IntPtr handle = (nint)System.Runtime.InteropServices.GCHandle.Alloc((object)provider);
        *(int*)self = (int)handle.ToPointer();
        return self;
    }
    /// <summary>
    /// Returns false only for a live handle whose target is null; a zeroed slot throws before the
    /// comparison is reached.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasEnvProvider(djinni.MediaEnvironmentInfoProviderOps* self) {
        int result;
        if (GetEnvProviderFromGcHandle((EnvGcHandle*)self) == null) {
            result = 0;
        } else {
            result = 1;
        }
        return (byte)result != 0;
    }
    internal static unsafe std.EnvPair* ResetEnvPair(std.EnvPair* self) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }
    internal static unsafe std.EnvCount* ResetEnvCount(std.EnvCount* self) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }
    internal static unsafe cppcli_titancpp.MediaEnvironmentInfoProviderCsProxy* ForwardEnvProxy(cppcli_titancpp.MediaEnvironmentInfoProviderCsProxy* _Val) {
        return _Val;
    }
    /// <summary>
    /// Writes the pair directly, without releasing what self held.
    /// </summary>
    internal static unsafe void SetEnvSharedPair(std.EnvPair* self, cppcli_titancpp.MediaEnvironmentInfoProviderCsProxy* _Px, std._Ref_count_base* _Rx) {
        *(int*)self = (int)_Px;
        *(int*)((nint)self + 4) = (int)_Rx;
    }
    internal static unsafe void MoveEnvCountInto(std.CountRef* self, std.EnvCount* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
    }
    /// <summary>
    /// Word 0 of _Right is discarded in favor of _Px, word 4 moves over, and _Right is zeroed.
    /// </summary>
    internal static unsafe std.EnvPair* InitEnvSharedFromParts(std.EnvPair* self, std.MovablePairSource* _Right, cppcli_titancpp.MediaEnvironmentInfoProviderCsProxy* _Px) {
        *(int*)self = (int)_Px;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return self;
    }
    internal static unsafe std.EnvPair* MoveEnvPairFrom(std.EnvPair* self, std.EnvPair* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return self;
    }
    internal static unsafe void SetEnvProxyHandle(cppcli_titancpp.MediaEnvironmentInfoProviderCsProxy* _Obj, djinni.HandleValue* self) {
        // Forwards the proxy and handle value to fdi.
        fdi(_Obj, self);
    }
    internal static unsafe void InitEnvCountFromParts(std.EnvCount* self, std.MovablePairSource* _Other, cppcli_titancpp.MediaEnvironmentInfoProviderCsProxy* _Px) {
        *(int*)self = (int)_Px;
        *(int*)((nint)self + 4) = *(int*)((nint)_Other + 4);
        *(int*)_Other = 0;
        *(int*)((nint)_Other + 4) = 0;
    }
    internal static unsafe void MoveEnvCount(std.EnvCount* self, std.EnvCount* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
    }
    /// <summary>
    /// Returns _Where unchanged, like the other overloads.
    /// </summary>
    internal static unsafe void* PlacementNew(uint size, void* _Where, br.__clr_placement_new_t tag) {
        return _Where;
    }
    internal static unsafe void delete(void* pointer, void* place, br.__clr_placement_new_t tag) {
    }
    /// <summary>
    /// Looks up the listener through the handle 12 bytes into the proxy and calls OnAddrRequestFail
    /// with errCode unchanged. A handle whose target is null makes this call throw
    /// NullReferenceException.
    /// </summary>
    internal static unsafe void NotifyAddrRequestFail(cppcli_titancpp.MediaEventListenerCsProxy* self, int errCode) {
        ResolveListenerHandle((ListenerGcHandle*)((nint)self + 12)).OnAddrRequestFail(errCode);
    }
    /// <summary>
    /// Uses the same lookup, then calls OnLoginFail with errCode.
    /// </summary>
    internal static unsafe void NotifyLoginFail(cppcli_titancpp.MediaEventListenerCsProxy* self, int errCode) {
        ResolveListenerHandle((ListenerGcHandle*)((nint)self + 12)).OnLoginFail(errCode);
    }
    internal static unsafe cppcli_titancpp.MediaEventListener GetEventListener(cppcli_titancpp.MediaEventListenerCsProxy* self) {
        return ResolveListenerHandle((ListenerGcHandle*)((nint)self + 12));
    }
    internal static unsafe void ReleaseListenerHandle(djinni.MediaEventListenerOps* self) {
        FreeListenerGcHandle((ListenerGcHandle*)self);
    }
    /// <summary>
    /// Copies by allocating a second handle, so each side is freed on its own.
    /// </summary>
    internal static unsafe djinni.MediaEventListenerOps* CopyListenerHandle(djinni.MediaEventListenerOps* self, djinni.MediaEventListenerOps* other) {
        CopyListenerGcHandle((ListenerGcHandle*)self, (ListenerGcHandle*)other);
        return self;
    }
    internal static unsafe bp_titancpp.MediaEventListener* GetListenerPointer(std.ListenerBase* self) {
        return (bp_titancpp.MediaEventListener*)*(int*)self;
    }
    internal static unsafe djinni.MediaEventListenerOps* ForwardListenerHandle(djinni.MediaEventListenerOps* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Moves the ListenerBuffer into the ListenerBase and zeroes the buffer.
    /// </summary>
    internal static unsafe std.ListenerBase* MoveListenerBase(std.ListenerBase* self, std.ListenerBuffer* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return self;
    }
    /// <summary>
    /// Passes the base pointer on to fgy and returns its result.
    /// </summary>
    internal static unsafe cppcli_titancpp.MediaEventListenerCppProxy GetListenerCppProxy(std.ListenerBase* cppRef) {
        return fgy(cppRef);
    }
    /// <summary>
    /// dzc runs only for a non-zero word 4.
    /// </summary>
    internal static unsafe void FreeListenerBuffer(std.ListenerBuffer* self) {
        uint counter = (uint)(*(int*)((nint)self + 4));
        if (counter != 0u) {
            dzc(counter);
        }
    }
    /// <summary>
    /// Frees the handle and zeroes the word; a second call on the same slot throws
    /// InvalidOperationException.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeListenerGcHandle(ListenerGcHandle* self) {
        nint pointer = new System.IntPtr(*(int*)self);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)pointer;
        handle.Free();
        *(int*)self = 0;
    }
    /// <summary>
    /// Allocates a new handle to the target of other and overwrites the word in self.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe ListenerGcHandle* CopyListenerGcHandle(ListenerGcHandle* self, ListenerGcHandle* other) {
        nint source = new System.IntPtr(*(int*)other);
        System.IntPtr copy;
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)source;
        copy = (nint)System.Runtime.InteropServices.GCHandle.Alloc(handle.Target);
        *(int*)self = (int)copy.ToPointer();
        return self;
    }
    /// <summary>
    /// The handle slot is at offset 8 of the holder.
    /// </summary>
    internal static unsafe djinni.MediaEventListenerOps* GetListenerHandleField(djinni.DjinniLayout.ListenerHandleHolder* self) {
        return (djinni.MediaEventListenerOps*)((nint)self + 8);
    }
    internal static unsafe cppcli_titancpp.MediaEventListener GetListenerFromHandle(djinni.MediaEventListenerOps* self) {
        return ResolveListenerHandle((ListenerGcHandle*)self);
    }
    internal static unsafe djinni.MediaEventListenerOps* AllocListenerHandle(djinni.MediaEventListenerOps* self, cppcli_titancpp.MediaEventListener @ref) {
        System.IntPtr handle = (nint)System.Runtime.InteropServices.GCHandle.Alloc((object)@ref);
        *(int*)self = (int)handle.ToPointer();
        return self;
    }
    internal static unsafe bp_titancpp.MediaEventListener* GetListenerPointerFromValue(std.ListenerPointer* self) {
        return (bp_titancpp.MediaEventListener*)*(int*)self;
    }
    /// <summary>
    /// ListenerBase sits 8 bytes into the holder, the same offset the handle holders use.
    /// </summary>
    internal static unsafe std.ListenerBase* GetListenerBase(djinni.fp.ListenerBaseHolder* self) {
        return (std.ListenerBase*)((nint)self + 8);
    }
    /// <summary>
    /// Returns true when the pointer word is non-zero; GetListenerPointer returns that same word.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasListenerValue(std.ListenerBase* self) {
        int result;
        if (*(int*)self == 0) {
            result = 0;
        } else {
            result = 1;
        }
        return (byte)result != 0;
    }
    /// <summary>
    /// Word 4 goes to dzc only when it is non-zero, matching the other Free helpers.
    /// </summary>
    internal static unsafe void FreeListenerData(std.ListenerBase* self) {
        uint counter = (uint)(*(int*)((nint)self + 4));
        if (counter != 0u) {
            dzc(counter);
        }
    }
}
