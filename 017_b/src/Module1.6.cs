/*
 * Bridges managed code to native containers and callback objects that are laid out as raw 32-bit
 * words. Vectors of ints and of 24-byte native strings are three pointers (first, last, end of
 * storage). They are read into List<int> or List<string>, grown geometrically, appended to through
 * gae, gaf, gah and EmplaceStringBack, and given storage by AllocateIntStorage or
 * AllocateStringStorage. Native callback proxies hold a GCHandle word at offset 12 that resolves
 * to the managed callback, so native success and error events reach it. Shared pointers are
 * two-word pairs whose moves zero the source, so the control block is released through dzc by one
 * holder only. A hash table keyed by batch upload ext info keys keeps a sentinel-headed node list
 * plus per-bucket first and last pointers, and InsertHashNode keeps the two in step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1 {
    /// <summary>
    /// Sized form of the unmanaged delete; DeleteRequestWrapper and DeleteRequestBuilderWrapper
    /// pass 16 bytes and ReleaseHashNode passes 36.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete(void* ptr, uint size);
    /// <summary>
    /// Unsized form of the same unmanaged release, taking only the block address.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete(void* ptr);
    /// <summary>
    /// The other argument is never read, so the result is always self.
    /// </summary>
    [SpecialName]
    internal static unsafe std.ListAllocator* ForwardStringAllocatorRef(std.ListAllocator* self, std.ListAllocator* other) {
        return self;
    }
    /// <summary>
    /// Identity helpers like this one return their argument unchanged, so the caller gets back the
    /// same address and nothing it points to is touched.
    /// </summary>
    internal static unsafe std.IntAllocator* ForwardIntAllocator(std.IntAllocator* _Arg) {
        return _Arg;
    }
    internal static unsafe int** ForwardIntPointerRef(int** _Arg) {
        return _Arg;
    }
    internal static unsafe std.ListAllocator* ForwardStringAllocator(std.ListAllocator* _Arg) {
        return _Arg;
    }
    internal static unsafe std.NativeString** ForwardStringPointerRef(std.NativeString** _Arg) {
        return _Arg;
    }
    /// <summary>
    /// The body is empty, so destroying a range of ints leaves the memory exactly as it was.
    /// </summary>
    internal static unsafe void DestroyIntRange(int* _First, int* _Last, std.IntAllocator* _Al) {
    }
    /// <summary>
    /// Returns the same address typed as the allocator, so the allocator view and the raw vector
    /// view both start at byte 0.
    /// </summary>
    internal static unsafe std.IntAllocator* CastIntVectorRaw(std.IntVectorRaw* self) {
        return (std.IntAllocator*)self;
    }
    /// <summary>
    /// Writes three 4-byte pointer words: first at offset 0, last at 4 and end of storage at 8.
    /// These offsets assume 32-bit pointers and match what ReadIntVector and IntVectorEnd read.
    /// </summary>
    internal static unsafe std.IntRange* InitIntRange(std.IntRange* self, int* _First, int* _Last, int* _End) {
        *(int**)self = _First;
        *(int**)((byte*)self + 4) = _Last;
        *(int**)((byte*)self + 8) = _End;
        return self;
    }
    internal static unsafe std.ListAllocator* CastStringVectorRaw(std.StringVectorRaw* self) {
        return (std.ListAllocator*)self;
    }
    /// <summary>
    /// Same three-word layout as InitIntRange; elements here are 24 bytes apart, which the string
    /// vector code uses for every stride.
    /// </summary>
    internal static unsafe std.StringRange* InitStringRange(std.StringRange* self, std.NativeString* _First, std.NativeString* _Last, std.NativeString* _End) {
        *(std.NativeString**)self = _First;
        *(std.NativeString**)((byte*)self + 4) = _Last;
        *(std.NativeString**)((byte*)self + 8) = _End;
        return self;
    }
    internal static unsafe std.NativeString* ForwardNativeString(std.NativeString* _Ptr) {
        return _Ptr;
    }
    /// <summary>
    /// No memory is obtained: size and tag are ignored and the caller constructs its object in
    /// place at _Where.
    /// </summary>
    internal static unsafe void* PlacementNew(uint size, void* _Where, bd.__clr_placement_new_t tag) {
        return _Where;
    }
    internal static unsafe void* PlacementNew(uint size, void* _Where, bq.__clr_placement_new_t tag) {
        return _Where;
    }
    internal static unsafe void* PlacementNew(uint size, void* _Where, am.__clr_placement_new_t tag) {
        return _Where;
    }
    internal static unsafe std.NativeStringList* ForwardStringVector(std.NativeStringList* _Arg) {
        return _Arg;
    }
    internal static unsafe std.IntVector* ForwardIntVector(std.IntVector* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Copies ints from first (offset 0) up to, but not including, last (offset 4) in 4-byte steps.
    /// When first equals last, including both being null after ResetIntVector, the loop is skipped
    /// and an empty list is returned. Example: first 0x1000 and last 0x100C give three ints.
    /// </summary>
    internal static unsafe List<int> ReadIntVector(std.IntVector* v) {
        int* current;
        int* last;
        List<int> items = new List<int>();
        current = *(int**)v;
        last = *(int**)((byte*)v + 4);
        if (current != last) {
            do {
                items.Add(*current);
                current = (int*)((byte*)current + 4);
            } while (current != last);
        }
        return items;
    }
    /// <summary>
    /// Same walk with a 24-byte stride. Each native string is converted through enb before it is
    /// added, so the list keeps storage order.
    /// </summary>
    internal static unsafe List<string> ReadStringVector(std.NativeStringList* v) {
        std.NativeString* current;
        std.NativeString* last;
        List<string> items = new List<string>();
        current = *(std.NativeString**)v;
        last = *(std.NativeString**)((byte*)v + 4);
        if (current != last) {
            do {
                items.Add(enb(current));
                current = (std.NativeString*)((byte*)current + 24);
            } while (current != last);
        }
        return items;
    }
    /// <summary>
    /// Zeroing all three words is the empty state: first, last and end of storage are null, so size
    /// and capacity read 0 and the next append takes the gaf path to allocate.
    /// </summary>
    internal static unsafe std.IntVector* ResetIntVector(std.IntVector* self) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }
    internal static unsafe std.NativeStringList* ResetStringVector(std.NativeStringList* self) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }
    /// <summary>
    /// The inserted element's address from InsertIntAtEnd is dropped here.
    /// </summary>
    internal static unsafe void AppendInt(std.IntVector* self, int* value) {
        InsertIntAtEnd(self, value);
    }
    internal static unsafe void AppendString(std.NativeStringList* self, std.NativeString* value) {
        InsertStringAtEnd(self, value);
    }
    /// <summary>
    /// The tag only selects this overload; the effect is the same three zero words as
    /// ResetIntVector.
    /// </summary>
    internal static unsafe std.IntVectorRaw* ZeroIntVectorRaw(std.IntVectorRaw* self, std._Zero_then_variadic_args_t tag) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }
    internal static unsafe std.StringVectorRaw* ZeroStringVectorRaw(std.StringVectorRaw* self, std._Zero_then_variadic_args_t tag) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }
    /// <summary>
    /// Offset 4 is one past the last element, not the end of storage at offset 8.
    /// </summary>
    internal static unsafe int* IntVectorEnd(std.IntVector* self) {
        return *(int**)((byte*)self + 4);
    }
    internal static unsafe int* IntVectorBegin(std.IntVector* self) {
        return *(int**)self;
    }
    internal static unsafe std.NativeString* StringVectorEnd(std.NativeStringList* self) {
        return *(std.NativeString**)((byte*)self + 4);
    }
    internal static unsafe std.NativeString* StringVectorBegin(std.NativeStringList* self) {
        return *(std.NativeString**)self;
    }
    /// <summary>
    /// Compares last with end of storage as raw 32-bit values. When they differ there is spare room
    /// and gae receives the value. When they match, the buffer is full or both are null in an empty
    /// vector, and gaf receives last as the insertion position.
    /// </summary>
    internal static unsafe int* InsertIntAtEnd(std.IntVector* self, int* value) {
        uint last = *(uint*)((byte*)self + 4);
        if (last != *(uint*)((byte*)self + 8)) {
            return gae(self, value);
        }
        return gaf(self, last, value);
    }
    /// <summary>
    /// Same dispatch for strings: spare room goes to EmplaceStringBack and a full or empty buffer
    /// goes to gah with the current last.
    /// </summary>
    internal static unsafe std.NativeString* InsertStringAtEnd(std.NativeStringList* self, std.NativeString* value) {
        uint last = *(uint*)((byte*)self + 4);
        if (last != *(uint*)((byte*)self + 8)) {
            return EmplaceStringBack(self, value);
        }
        return gah(self, last, value);
    }
    internal static unsafe int* ForwardIntPtr(int* _Ptr) {
        return _Ptr;
    }
    internal static unsafe std.NativeString* ForwardNativeStringPtr(std.NativeString* _Ptr) {
        return _Ptr;
    }
    /// <summary>
    /// Clears first, last and end of storage to null, matching the empty state of a fresh range.
    /// </summary>
    internal static unsafe std.IntRange* ResetIntRange(std.IntRange* self) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }
    /// <summary>
    /// Subtracts the word at offset 0 from the word at offset 8 and shifts right by 2, giving the
    /// int slots between first and end of storage. Example: first 0x2000 and end 0x2028 give 10.
    /// </summary>
    internal static unsafe uint IntVectorSize(std.IntVector* self) {
        return (uint)(*(int*)((byte*)self + 8) - *(int*)self >> 2);
    }
    /// <summary>
    /// 1073741823 is uint.MaxValue / 4 rounded down, the largest count whose byte size (count
    /// &lt;&lt; 2) still fits in 32 bits.
    /// </summary>
    internal static unsafe uint IntVectorMaxSize(std.IntVector* self) {
        return 1073741823u;
    }
    internal static unsafe std.IntAllocator* ForwardIntAllocatorRef(std.IntAllocator* self) {
        return self;
    }
    internal static unsafe std.StringRange* ResetStringRange(std.StringRange* self) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }
    internal static unsafe uint StringVectorSize(std.NativeStringList* self) {
        // Divides the byte distance from offset 0 to offset 8 by 24. Example: 0x3000 to 0x3078 is
        // 120 bytes, giving 5 strings.
        return (uint)((*(int*)((byte*)self + 8) - *(int*)self) / 24);
    }
    internal static unsafe uint StringVectorMaxSize(std.NativeStringList* self) {
        // 178956970 is uint.MaxValue / 24 rounded down, so count * 24 never overflows a uint.
        return 178956970u;
    }
    internal static unsafe std.ListAllocator* ForwardStringAllocatorRef(std.ListAllocator* self) {
        return self;
    }
    /// <summary>
    /// Constructs a copy of value at last through myj, then moves last forward 24 bytes and returns
    /// the slot just filled. Constructing first keeps last covering only built elements. Callers
    /// must ensure last differs from end of storage, as InsertStringAtEnd does.
    /// </summary>
    internal static unsafe std.NativeString* EmplaceStringBack(std.NativeStringList* self, std.NativeString* value) {
        myj(*(std.NativeString**)((byte*)self + 4), value);
        std.NativeString* last = *(std.NativeString**)((byte*)self + 4);
        std.NativeString* inserted = last;
        *(std.NativeString**)((byte*)self + 4) = (std.NativeString*)((byte*)last + 24);
        return inserted;
    }
    internal static unsafe int* AllocateIntBuffer(std.IntAllocator* _Al, uint* _Count) {
        return AllocateIntStorage(_Al, *_Count);
    }
    /// <summary>
    /// MoveIntRange does the copy. The result is computed by typed pointer subtraction, so it is
    /// _Dest plus the element count: the same address MoveIntRange returns.
    /// </summary>
    internal static unsafe int* CopyIntRange(int* _First, int* _Last, int* _Dest, std.IntAllocator* _Al) {
        MoveIntRange(_First, _Last, _Dest);
        return _Dest + (_Last - _First);
    }
    internal static unsafe int* DereferenceIntPointer(int** _It) {
        return *_It;
    }
    internal static unsafe std.NativeString* AllocateStringBuffer(std.ListAllocator* _Al, uint* _Count) {
        return AllocateStringStorage(_Al, *_Count);
    }
    internal static unsafe std.NativeString* DereferenceStringPointer(std.NativeString** _It) {
        return *_It;
    }
    /// <summary>
    /// Same bound as IntVectorMaxSize; the allocator argument is not read.
    /// </summary>
    internal static unsafe uint IntAllocatorMaxSize(std.IntAllocator* allocator) {
        return 1073741823u;
    }
    internal static unsafe std.IntAllocator* CastIntVectorToAllocator(std.IntVector* self) {
        return (std.IntAllocator*)self;
    }
    /// <summary>
    /// Same bound as StringVectorMaxSize, kept in step with the 24-byte element size.
    /// </summary>
    internal static unsafe uint StringAllocatorMaxSize(std.ListAllocator* allocator) {
        return 178956970u;
    }
    internal static unsafe std.ListAllocator* CastStringVectorToAllocator(std.NativeStringList* self) {
        return (std.ListAllocator*)self;
    }
    /// <summary>
    /// Ints are constructed by a plain copy of the source value.
    /// </summary>
    internal static unsafe void AssignInt(int* _Obj, int* value) {
        *_Obj = *value;
    }
    internal static unsafe int* ForwardIntRawPtr(int* _Ptr) {
        return _Ptr;
    }
    /// <summary>
    /// The allocator argument is ignored; the effect equals AssignInt.
    /// </summary>
    internal static unsafe void AssignIntWithAllocator(std.IntAllocator* allocator, int* _Ptr, int* value) {
        *_Ptr = *value;
    }
    /// <summary>
    /// Native strings are built by myj from value; the allocator-taking overload below does the
    /// same and ignores its allocator.
    /// </summary>
    internal static unsafe void AssignNativeString(std.NativeString* _Obj, std.NativeString* value) {
        myj(_Obj, value);
    }
    internal static unsafe void AssignNativeStringWithAllocator(std.ListAllocator* allocator, std.NativeString* _Ptr, std.NativeString* value) {
        myj(_Ptr, value);
    }
    /// <summary>
    /// The byte count is last minus first. memmove tolerates overlapping source and destination, so
    /// a range can shift within one buffer. Returns one past the last int written; three ints
    /// return _Dest + 12 bytes.
    /// </summary>
    internal static unsafe int* MoveIntRange(int* _First, int* _Last, int* _Dest) {
        uint byteCount = (uint)((byte*)_Last - (byte*)_First);
        memmove((void*)_Dest, (void*)_First, byteCount);
        return (int*)((byte*)_Dest + byteCount);
    }
    internal static unsafe int* DereferenceIntRef(int** _Val) {
        return *_Val;
    }
    /// <summary>
    /// Constructs at the cursor's current position (offset 4) and advances it by 24 bytes. Offset 0
    /// stays where it was until AdvanceStringCursor copies the current position into it.
    /// </summary>
    internal static unsafe void AppendToStringCursor(std.ListHandle* self, std.NativeString* value) {
        myj(*(std.NativeString**)((byte*)self + 4), value);
        *(int*)((byte*)self + 4) += 24;
    }
    /// <summary>
    /// Copies the current position into offset 0 and returns it, so offset 0 then marks one past
    /// the last constructed string.
    /// </summary>
    internal static unsafe std.NativeString* AdvanceStringCursor(std.ListHandle* self) {
        std.NativeString* last = *(std.NativeString**)((byte*)self + 4);
        *(std.NativeString**)self = last;
        return last;
    }
    /// <summary>
    /// Start (offset 0) and current position (offset 4) both begin at _Dest, so nothing is yet
    /// counted as built; the allocator pointer sits at offset 8.
    /// </summary>
    internal static unsafe std.ListHandle* InitStringCursor(std.ListHandle* self, std.NativeString* _Dest, std.ListAllocator* _Al_) {
        *(std.NativeString**)self = _Dest;
        *(std.NativeString**)((byte*)self + 4) = _Dest;
        *(std.ListAllocator**)((byte*)self + 8) = _Al_;
        return self;
    }
    /// <summary>
    /// Int counterpart of AdvanceStringCursor: offset 4 is copied into offset 0 and returned.
    /// </summary>
    internal static unsafe int* AdvanceIntCursor(std.IntCursor* self) {
        int* last = *(int**)((byte*)self + 4);
        *(int**)self = last;
        return last;
    }
    internal static unsafe void DisposeIntCursor(std.IntCursor* self) {
    }
    /// <summary>
    /// Int counterpart of InitStringCursor with the same three-word layout.
    /// </summary>
    internal static unsafe std.IntCursor* InitIntCursor(std.IntCursor* self, int* _Dest, std.IntAllocator* _Al_) {
        *(int**)self = _Dest;
        *(int**)((byte*)self + 4) = _Dest;
        *(std.IntAllocator**)((byte*)self + 8) = _Al_;
        return self;
    }
    internal static unsafe std.IntAllocator* CastIntVectorRawToAllocator(std.IntVectorRaw* self) {
        return (std.IntAllocator*)self;
    }
    internal static unsafe void NoOpIntVector(std.IntVector* self, int* first, int* last) {
    }
    /// <summary>
    /// Capacity is read as the distance from first to end of storage. Growth is 1.5 times that
    /// capacity, never less than _Newsize and never more than IntVectorMaxSize.
    /// </summary>
    internal static unsafe uint GrowIntCapacity(std.IntVector* self, uint _Newsize) {
        uint capacity = (uint)(*(int*)((byte*)self + 8) - *(int*)self >> 2);
        uint maxSize = IntVectorMaxSize(self);
        uint half = capacity >> 1;
        // Stops capacity + half from exceeding maxSize. Example: capacity 1000000000 gives half
        // 500000000 and maxSize - half 573741823, which is below capacity, so maxSize is returned.
        if (capacity > maxSize - half) {
            return maxSize;
        }
        uint geometric = half + capacity;
        uint result;
        // Takes the larger of 1.5x growth and the request. Capacity 10 gives 15, so a request of
        // 12 gets 15 and a request of 20 gets 20. Capacity 0 gives 0, so the request is used as
        // is.
        if (geometric >= _Newsize) {
            result = geometric;
        } else {
            result = _Newsize;
        }
        return result;
    }
    /// <summary>
    /// Counts over 1073741823 go to dye before the byte size is computed, so the shift below cannot
    /// overflow.
    /// </summary>
    internal static unsafe int* AllocateIntStorage(std.IntAllocator* self, uint _Count) {
        if (_Count > 1073741823u) {
            dye();
        }
        uint byteCount = _Count << 2;
        void* block;
        // A zero count yields null without allocating. Requests of 4096 bytes or more go to
        // AllocateAligned and smaller ones to @new. Example: 1024 ints is 4096 bytes and takes the
        // aligned path; 1023 ints is 4092 bytes and uses @new.
        if (byteCount == 0u) {
            block = null;
        } else if (byteCount >= 4096u) {
            block = AllocateAligned(byteCount);
        } else {
            block = @new(byteCount);
        }
        return (int*)block;
    }
    internal static unsafe std.ListAllocator* CastStringVectorRawToAllocator(std.StringVectorRaw* self) {
        return (std.ListAllocator*)self;
    }
    internal static unsafe void NoOpStringVector(std.NativeStringList* self, std.NativeString* first, std.NativeString* last) {
    }
    /// <summary>
    /// Same 1.5x growth rule as GrowIntCapacity, with capacity measured in 24-byte strings and
    /// capped at StringVectorMaxSize.
    /// </summary>
    internal static unsafe uint GrowStringCapacity(std.NativeStringList* self, uint _Newsize) {
        uint capacity = (uint)((*(int*)((byte*)self + 8) - *(int*)self) / 24);
        uint maxSize = StringVectorMaxSize(self);
        uint half = capacity >> 1;
        if (capacity > maxSize - half) {
            return maxSize;
        }
        uint geometric = half + capacity;
        uint result;
        if (geometric >= _Newsize) {
            result = geometric;
        } else {
            result = _Newsize;
        }
        return result;
    }
    /// <summary>
    /// Counts over 178956970 go to dye first so the 24-byte multiply stays within 32 bits.
    /// </summary>
    internal static unsafe std.NativeString* AllocateStringStorage(std.ListAllocator* self, uint _Count) {
        if (_Count > 178956970u) {
            dye();
        }
        uint byteCount = _Count * 24u;
        void* block;
        // Same size tiers as ints: 170 strings is 4080 bytes and uses @new, while 171 strings is
        // 4104 bytes and uses AllocateAligned.
        if (byteCount == 0u) {
            block = null;
        } else if (byteCount >= 4096u) {
            block = AllocateAligned(byteCount);
        } else {
            block = @new(byteCount);
        }
        return (std.NativeString*)block;
    }
    internal static unsafe int* ForwardIntValue(int* _Val) {
        return _Val;
    }
    internal static unsafe std.NativeString* ForwardNativeStringValue(std.NativeString* _Val) {
        return _Val;
    }
    internal static unsafe int** ForwardIntPointerValue(int** _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Copies _Byte_count raw bytes into the int buffer; _Object_count is not read. Returns the
    /// address just past the copied bytes.
    /// </summary>
    internal static unsafe int* CopyBytesToInt(sbyte* _First_ch, int* _Dest, uint _Byte_count, uint _Object_count) {
        memmove((void*)_Dest, (void*)_First_ch, _Byte_count);
        return (int*)((byte*)_Dest + (int)_Byte_count);
    }
    /// <summary>
    /// Applies the same bound as AllocateStringStorage, then returns the byte size for _Count
    /// strings.
    /// </summary>
    internal static uint StringStorageBytes(uint _Count) {
        if (_Count > 178956970u) {
            dye();
        }
        return _Count * 24u;
    }
    internal static unsafe void* PlacementNew(uint size, void* _Where, al.__clr_placement_new_t tag) {
        return _Where;
    }
    /// <summary>
    /// Placement delete has nothing to release, because placement new obtained no memory.
    /// </summary>
    internal static unsafe void delete(void* ptr, void* where, al.__clr_placement_new_t tag) {
    }
    /// <summary>
    /// The managed callback is looked up through the GCHandle word at byte 12 on every call. The
    /// code enum is cast numerically, the three strings go through enb and progMap through eqc
    /// before OnSuccess is invoked.
    /// </summary>
    internal static unsafe void RaiseUrlFetchSuccess(cppcli_titancpp.NervM3u8UrlFetchCallbackCsProxy* self, bp_titancpp.NervM3U8UrlFetchCode code, std.NativeString* topUrl, std.ElementPointer* progMap, std.NativeString* cover_url, std.NativeString* ext_str) {
        cppcli_titancpp.NervM3u8UrlFetchCallback callback = GetCallbackFromGcHandle((GcHandleSlot*)((byte*)self + 12));
        callback.OnSuccess((cppcli_titancpp.NervM3U8UrlFetchCode)code, enb(topUrl), eqc(progMap), enb(cover_url), enb(ext_str));
    }
    /// <summary>
    /// The three error integers are passed to OnError unchanged.
    /// </summary>
    internal static unsafe void RaiseUrlFetchError(cppcli_titancpp.NervM3u8UrlFetchCallbackCsProxy* self, int seq, int err_stage, int err_code) {
        GetCallbackFromGcHandle((GcHandleSlot*)((byte*)self + 12)).OnError(seq, err_stage, err_code);
    }
    internal static unsafe cppcli_titancpp.NervM3u8UrlFetchCallback GetUrlFetchCallback(cppcli_titancpp.NervM3u8UrlFetchCallbackCsProxy* self) {
        return GetCallbackFromGcHandle((GcHandleSlot*)((byte*)self + 12));
    }
    /// <summary>
    /// Frees the GCHandle held in the slot and leaves the slot zeroed.
    /// </summary>
    internal static unsafe void ReleaseHandleRef(djinni.HandleRef* self) {
        FreeGcHandle((GcHandleSlot*)self);
    }
    /// <summary>
    /// CopyGcHandleSlot allocates a fresh handle, so self and other each own their own handle and
    /// must each be released.
    /// </summary>
    internal static unsafe djinni.HandleRef* CopyHandleRef(djinni.HandleRef* self, djinni.HandleRef* other) {
        CopyGcHandleSlot((GcHandleSlot*)self, (GcHandleSlot*)other);
        return self;
    }
    internal static unsafe djinni.HandleRef* ForwardHandleRef(djinni.HandleRef* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Takes both words (object pointer, control block) from _Right and zeroes them, so only self
    /// goes on to release the control block; no count changes.
    /// </summary>
    internal static unsafe std.NativeNervM3u8UrlFetchCallback* MoveSharedHandle(std.NativeNervM3u8UrlFetchCallback* self, std.SharedCallbackPtr* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        return self;
    }
    /// <summary>
    /// The word at offset 4 is the control block; dzc is called only when it is nonzero, so an
    /// empty pair is a no-op.
    /// </summary>
    internal static unsafe void ReleaseSharedCallbackPtr(std.SharedCallbackPtr* self) {
        uint refCount = *(uint*)((byte*)self + 4);
        if (refCount != 0u) {
            dzc(refCount);
        }
    }
    internal static unsafe bp_titancpp.NervM3u8UrlFetchCallback* ReadHandleSlotPointer(std.HandleSlot* self) {
        return *(bp_titancpp.NervM3u8UrlFetchCallback**)self;
    }
    /// <summary>
    /// Numeric cast: each value keeps its integer, so the two enum declarations must agree member
    /// by member.
    /// </summary>
    internal static cppcli_titancpp.NervM3U8UrlFetchCode ConvertUrlFetchCode(bp_titancpp.NervM3U8UrlFetchCode code) {
        return (cppcli_titancpp.NervM3U8UrlFetchCode)code;
    }
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeGcHandle(GcHandleSlot* slot) {
        IntPtr target = new IntPtr(*(int*)slot);
        GCHandle value = (GCHandle)target;
        value.Free();
        *(int*)slot = 0;
    }
    [SpecialName]
    internal static unsafe GcHandleSlot* CopyGcHandleSlot(GcHandleSlot* self, GcHandleSlot* source) {
        IntPtr target = new IntPtr(*(int*)source);
        IntPtr copy = (IntPtr)GCHandle.Alloc(((GCHandle)target).Target);
        *(int*)self = copy.ToInt32();
        return self;
    }
    /// <summary>
    /// The handle word lives 8 bytes into the holder.
    /// </summary>
    internal static unsafe djinni.HandleRef* HandleHolderValue(djinni.DjinniLayout.HandleHolder* self) {
        return (djinni.HandleRef*)((byte*)self + 8);
    }
    internal static unsafe cppcli_titancpp.NervM3u8UrlFetchCallback GetCallbackFromHandle(djinni.HandleRef* self) {
        return GetCallbackFromGcHandle((GcHandleSlot*)self);
    }
    /// <summary>
    /// GCHandle.Alloc with the default Normal type keeps the callback reachable until FreeGcHandle
    /// or ReleaseHandleRef frees it. The handle is stored as a 32-bit word.
    /// </summary>
    internal static unsafe djinni.HandleRef* AllocateCallbackHandle(djinni.HandleRef* self, cppcli_titancpp.NervM3u8UrlFetchCallback @ref) {
        IntPtr handle = (IntPtr)GCHandle.Alloc((object)@ref);
        *(int*)self = handle.ToInt32();
        return self;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasSharedHandle(std.NativeNervM3u8UrlFetchCallback* self) {
        int present;
        if (*(int*)self == 0) {
            present = 0;
        } else {
            present = 1;
        }
        return (byte)present != 0;
    }
    /// <summary>
    /// The unused argument only selects this overload; zeroing both words gives an empty pair.
    /// </summary>
    internal static unsafe std.NativeNervM3u8UrlFetchCallback* ResetSharedHandle(std.NativeNervM3u8UrlFetchCallback* self, void* unused) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        return self;
    }
    /// <summary>
    /// Zeroes both words of the slot, the empty state later read by ReadHandleSlotPointer.
    /// </summary>
    internal static unsafe std.HandleSlot* ResetHandleSlot(std.HandleSlot* self) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        return self;
    }
    internal static unsafe djinni.HandleRef* ForwardHandleValue(djinni.HandleRef* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Same move pattern as MoveSharedHandle: both words are copied and the source is zeroed.
    /// </summary>
    internal static unsafe std.MovablePairSource* MoveSharedCallbackSource(std.MovablePairSource* self, std.SharedCallbackPtr* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        return self;
    }
    internal static unsafe std.SharedCallbackPtr* ForwardSharedCallbackPtr(std.SharedCallbackPtr* _Arg) {
        return _Arg;
    }
    internal static unsafe void MoveHandleSlot(std.HandleSlot* self, std.SharedCallbackMove* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
    }
    internal static unsafe cppcli_titancpp.NervM3u8UrlFetchCallback GetCallbackFromHandlePtr(djinni.HandleRef* ptr) {
        return GetCallbackFromGcHandle((GcHandleSlot*)ptr);
    }
    internal static unsafe void ReleaseSharedCallbackMove(std.SharedCallbackMove* self) {
        uint refCount = *(uint*)((byte*)self + 4);
        if (refCount != 0u) {
            dzc(refCount);
        }
    }
    [SecuritySafeCritical]
    internal static unsafe cppcli_titancpp.NervM3u8UrlFetchCallback GetCallbackFromGcHandle(GcHandleSlot* slot) {
        IntPtr target = new IntPtr(*(int*)slot);
        GCHandle value = (GCHandle)target;
        return (cppcli_titancpp.NervM3u8UrlFetchCallback)value.Target;
    }
    internal static unsafe GcHandleSlot* AllocateGcHandleForCallback(GcHandleSlot* self, cppcli_titancpp.NervM3u8UrlFetchCallback callback) {
        IntPtr handle = (IntPtr)GCHandle.Alloc((object)callback);
        *(int*)self = handle.ToInt32();
        return self;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsHandleNull(djinni.HandleRef* self) {
        int present;
        if (GetCallbackFromGcHandle((GcHandleSlot*)self) == null) {
            present = 0;
        } else {
            present = 1;
        }
        return (byte)present != 0;
    }
    internal static unsafe std.SharedCallbackPtr* ResetSharedCallbackPtr(std.SharedCallbackPtr* self) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        return self;
    }
    internal static unsafe std.SharedCallbackMove* ResetSharedCallbackMove(std.SharedCallbackMove* self) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        return self;
    }
    internal static unsafe cppcli_titancpp.NervM3u8UrlFetchCallbackCsProxy* ForwardUrlFetchProxy(cppcli_titancpp.NervM3u8UrlFetchCallbackCsProxy* _Val) {
        return _Val;
    }
    /// <summary>
    /// Stores the proxy pointer and control block as given, with no count change; the caller hands
    /// ownership of _Rx to self.
    /// </summary>
    internal static unsafe void InitSharedCallbackPtr(std.SharedCallbackPtr* self, cppcli_titancpp.NervM3u8UrlFetchCallbackCsProxy* _Px, std._Ref_count_base* _Rx) {
        *(cppcli_titancpp.NervM3u8UrlFetchCallbackCsProxy**)self = _Px;
        *(std._Ref_count_base**)((byte*)self + 4) = _Rx;
    }
    internal static unsafe void MoveSharedCallbackTarget(std.CountRef* self, std.SharedCallbackMove* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
    }
    /// <summary>
    /// The object pointer comes from _Px while the control block is taken from _Right. Both of
    /// _Right's words are then zeroed, so the object pointer it held is dropped.
    /// </summary>
    internal static unsafe std.SharedCallbackPtr* InitSharedCallbackFromSource(std.SharedCallbackPtr* self, std.MovablePairSource* _Right, cppcli_titancpp.NervM3u8UrlFetchCallbackCsProxy* _Px) {
        *(cppcli_titancpp.NervM3u8UrlFetchCallbackCsProxy**)self = _Px;
        *(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        return self;
    }
    internal static unsafe std.SharedCallbackPtr* MoveSharedCallbackPtr(std.SharedCallbackPtr* self, std.SharedCallbackPtr* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        return self;
    }
    internal static unsafe void AssignUrlFetchProxyHandle(cppcli_titancpp.NervM3u8UrlFetchCallbackCsProxy* _Obj, djinni.HandleValue* value) {
        gby(_Obj, value);
    }
    /// <summary>
    /// Same as InitSharedCallbackFromSource but without returning self.
    /// </summary>
    internal static unsafe void InitSharedCallbackMove(std.SharedCallbackMove* self, std.MovablePairSource* _Other, cppcli_titancpp.NervM3u8UrlFetchCallbackCsProxy* _Px) {
        *(cppcli_titancpp.NervM3u8UrlFetchCallbackCsProxy**)self = _Px;
        *(int*)((byte*)self + 4) = *(int*)((byte*)_Other + 4);
        *(int*)_Other = 0;
        *(int*)((byte*)_Other + 4) = 0;
    }
    internal static unsafe void MoveSharedCallbackMove(std.SharedCallbackMove* self, std.SharedCallbackMove* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
    }
    internal static unsafe void* PlacementNew(uint size, void* _Where, bt.__clr_placement_new_t tag) {
        return _Where;
    }
    internal static unsafe void* PlacementNew(uint size, void* _Where, ax.__clr_placement_new_t tag) {
        return _Where;
    }
    internal static unsafe void* PlacementNew(uint size, void* _Where, ba.__clr_placement_new_t tag) {
        return _Where;
    }
    internal static unsafe bp_titancpp.NervRequest* ReadSharedRequestPointer(std.NativeNervRequestHandle* self) {
        return *(bp_titancpp.NervRequest**)self;
    }
    /// <summary>
    /// The shared request handle is handed to geh, which produces the managed proxy.
    /// </summary>
    internal static unsafe cppcli_titancpp.NervRequestCppProxy WrapSharedRequest(std.NativeNervRequestHandle* cppRef) {
        return geh(cppRef);
    }
    internal static unsafe std.NativeNervRequestHandle* RequestWrapperValue(djinni.fp.RequestWrapper* self) {
        // The shared request handle sits 8 bytes into the wrapper.
        return (std.NativeNervRequestHandle*)((byte*)self + 8);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasSharedRequest(std.NativeNervRequestHandle* self) {
        int present;
        if (*(int*)self == 0) {
            present = 0;
        } else {
            present = 1;
        }
        return (byte)present != 0;
    }
    internal static unsafe std.NativeNervRequestHandle* ResetSharedRequest(std.NativeNervRequestHandle* self, void* unused) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        return self;
    }
    internal static unsafe std.HandleSlotRaw* ResetRequestSlot(std.HandleSlotRaw* self) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        return self;
    }
    /// <summary>
    /// Calls gen to tear the wrapper down, then frees its 16-byte block only when flag bit 0 is
    /// set. Flags 1 destroys and frees; flags 0 only destroys. self is returned either way.
    /// </summary>
    internal static unsafe void* DeleteRequestWrapper(djinni.fp.RequestWrapper* self, uint flags) {
        gen(self);
        if ((flags & 1u) != 0u) {
            delete((void*)self, 16u);
        }
        return (void*)self;
    }
    internal static unsafe std.NativeNervRequestHandle* ForwardSharedRequest(std.NativeNervRequestHandle* _Arg) {
        return _Arg;
    }
    internal static unsafe bp_titancpp.NervRequest* ReadRequestSlotPointer(std.HandleSlotRaw* self) {
        return *(bp_titancpp.NervRequest**)self;
    }
    internal static unsafe bp_titancpp.NervRequest* ReadSharedRequestTarget(std.NativeNervRequestHandle* ptr) {
        return *(bp_titancpp.NervRequest**)ptr;
    }
    internal static unsafe void* PlacementNew(uint size, void* _Where, bp.__clr_placement_new_t tag) {
        return _Where;
    }
    internal static unsafe bp_titancpp.NervRequestBuilder* ReadRequestBuilderPointer(std.SharedRequestBuilder* self) {
        return *(bp_titancpp.NervRequestBuilder**)self;
    }
    /// <summary>
    /// The shared builder handle is handed to gfq, which produces the managed proxy.
    /// </summary>
    internal static unsafe cppcli_titancpp.NervRequestBuilderCppProxy WrapRequestBuilder(std.SharedRequestBuilder* cppRef) {
        return gfq(cppRef);
    }
    /// <summary>
    /// Numeric casts like this one rely on matching integer values in both enum declarations.
    /// </summary>
    internal static bp_titancpp.NervUploadResultUrlType ConvertUploadResultUrlType(cppcli_titancpp.NervUploadResultUrlType value) {
        return (bp_titancpp.NervUploadResultUrlType)value;
    }
    internal static unsafe void ReleaseUploadVectorView(std.UploadVectorView* self) {
        gfw(self);
    }
    internal static unsafe void ReleaseUploadVectorRaw(std.UploadVectorRaw* self) {
        gfx(self);
    }
    internal static bp_titancpp.NervUploadType ConvertUploadType(cppcli_titancpp.NervUploadType value) {
        return (bp_titancpp.NervUploadType)value;
    }
    internal static bp_titancpp.NervDownloadType ConvertDownloadType(cppcli_titancpp.NervDownloadType value) {
        return (bp_titancpp.NervDownloadType)value;
    }
    internal static bp_titancpp.NervPriority ConvertPriority(cppcli_titancpp.NervPriority value) {
        return (bp_titancpp.NervPriority)value;
    }
    internal static unsafe std.SharedRequestBuilder* RequestBuilderWrapperValue(djinni.fp.RequestBuilderWrapper* self) {
        // The shared builder handle sits 8 bytes into the wrapper.
        return (std.SharedRequestBuilder*)((byte*)self + 8);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasSharedRequestBuilder(std.SharedRequestBuilder* self) {
        int present;
        if (*(int*)self == 0) {
            present = 0;
        } else {
            present = 1;
        }
        return (byte)present != 0;
    }
    /// <summary>
    /// Releases the control block at offset 4 through dzc only when that word is nonzero.
    /// </summary>
    internal static unsafe void ReleaseRequestBuilder(std.SharedRequestBuilder* self) {
        uint refCount = *(uint*)((byte*)self + 4);
        if (refCount != 0u) {
            dzc(refCount);
        }
    }
    internal static unsafe std.SharedRequestBuilder* ResetSharedRequestBuilder(std.SharedRequestBuilder* self, void* unused) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        return self;
    }
    internal static unsafe std.RequestBuilderSlot* ResetRequestBuilderSlot(std.RequestBuilderSlot* self) {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        return self;
    }
    /// <summary>
    /// Same pattern as DeleteRequestWrapper, with gga doing the teardown and the same 16-byte block
    /// size.
    /// </summary>
    internal static unsafe void* DeleteRequestBuilderWrapper(djinni.fp.RequestBuilderWrapper* self, uint flags) {
        gga(self);
        if ((flags & 1u) != 0u) {
            delete((void*)self, 16u);
        }
        return (void*)self;
    }
    internal static unsafe std.SharedRequestBuilder* ForwardSharedRequestBuilder(std.SharedRequestBuilder* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// The bucket count needed for _Maxcount elements at the current load factor is computed first,
    /// then handed to ghe.
    /// </summary>
    internal static unsafe void RehashTable(std.HashTable* self, uint _Maxcount) {
        ghe(self, ComputeHashBucketCount(self, _Maxcount));
    }
    internal static bp_titancpp.NervBatchUploadTaskExtInfoKey ConvertBatchUploadTaskExtInfoKey(cppcli_titancpp.NervBatchUploadTaskExtInfoKey value) {
        return (bp_titancpp.NervBatchUploadTaskExtInfoKey)value;
    }
    internal static unsafe void ReleaseRequestBuilderSlot(std.RequestBuilderSlot* self) {
        uint refCount = *(uint*)((byte*)self + 4);
        if (refCount != 0u) {
            dzc(refCount);
        }
    }
    internal static unsafe bp_titancpp.NervRequestBuilder* ReadRequestBuilderSlotPointer(std.RequestBuilderSlot* self) {
        return *(bp_titancpp.NervRequestBuilder**)self;
    }
    /// <summary>
    /// ghf does the work on the two tables viewed as std.HashTable; self is returned for chaining.
    /// </summary>
    internal static unsafe std.HashTableMove* MoveHashTable(std.HashTableMove* self, std.HashTableMove* _Right) {
        ghf((std.HashTable*)self, (std.HashTable*)_Right);
        return self;
    }
    internal static unsafe bp_titancpp.NervBatchUploadTaskExtInfoKey* ForwardBatchUploadKeyPtr(bp_titancpp.NervBatchUploadTaskExtInfoKey* _Arg) {
        return _Arg;
    }
    internal static unsafe bp_titancpp.NervBatchUploadTaskExtInfoKey* CastHashKeyValue(std.HashKeyValue* _Val) {
        return (bp_titancpp.NervBatchUploadTaskExtInfoKey*)_Val;
    }
    internal static unsafe void NoOpHashBucketRange(std.HashBucket* _First, std.HashBucket* _Last) {
    }
    /// <summary>
    /// Nodes are freed with a fixed 36-byte size; the allocator is not read.
    /// </summary>
    internal static unsafe void ReleaseHashNode(std.HashNodeAlloc* _Al, std.HashNode* _Ptr) {
        delete((void*)_Ptr, 36u);
    }
    internal static unsafe bp_titancpp.NervRequestBuilder* ReadRequestBuilderPointerValue(std.SharedRequestBuilder* ptr) {
        return *(bp_titancpp.NervRequestBuilder**)ptr;
    }
    internal static unsafe std.HashTableMove* ForwardHashTable(std.HashTableMove* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Returns the node at offset 4 and clears that word, so the holder no longer owns the node and
    /// the caller becomes responsible for it.
    /// </summary>
    internal static unsafe std.HashNode* TakeHashNode(std.HashNodeHolder* self) {
        std.HashNode* node = *(std.HashNode**)((byte*)self + 4);
        *(int*)((byte*)self + 4) = 0;
        return node;
    }
    internal static unsafe bp_titancpp.NervBatchUploadTaskExtInfoKey* ForwardBatchUploadKeyWithString(bp_titancpp.NervBatchUploadTaskExtInfoKey* _Val, std.NativeString* unused) {
        return _Val;
    }
    internal static unsafe std.HashNodeBase* CastHashNodeBase(std.HashNodeRaw* self) {
        return (std.HashNodeBase*)self;
    }
    /// <summary>
    /// Word at offset 8 minus word at offset 0, shifted right by 2, so the result counts 4-byte
    /// entries.
    /// </summary>
    internal static unsafe uint UploadVectorSize(std.UploadVectorView* self) {
        return (uint)(*(int*)((byte*)self + 8) - *(int*)self >> 2);
    }
    internal static unsafe std.HashNodeAlloc* CastUploadVectorRaw(std.UploadVectorRaw* self) {
        return (std.HashNodeAlloc*)self;
    }
    /// <summary>
    /// self is not read; only the node pointer is written into the iterator.
    /// </summary>
    internal static unsafe std.HashIterator* InitHashIterator(std.UploadVectorRaw* self, std.HashIterator* iterator, std.HashNode* _Where) {
        *(std.HashNode**)iterator = _Where;
        return iterator;
    }
    /// <summary>
    /// Returns ceil(count / maxLoadFactor), with the load factor read as a float at offset 0.
    /// Example: 10 elements at 0.75 give 13.33, rounded up to 14; at 1.0 they give 10.
    /// </summary>
    internal static unsafe uint ComputeHashBucketCount(std.HashTable* self, uint _For_size) {
        float maxLoadFactor = *(float*)self;
        float size = (float)(double)_For_size;
        float ratio = (float)((double)size / (double)maxLoadFactor);
        return (uint)(double)(float)Math.Ceiling((double)ratio);
    }
    internal static unsafe void GrowHashTable(std.HashTable* self) {
        // The element count at offset 8 plus one is passed to gis, and its result goes to gir.
        uint newSize = (uint)(*(int*)((byte*)self + 8) + 1);
        gir(self, gis(self, newSize));
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NeedsRehash(std.HashTable* self) {
        float maxLoadFactor = *(float*)self;
        uint newSize = (uint)(*(int*)((byte*)self + 8) + 1);
        uint bucketCount = *(uint*)((byte*)self + 28);
        return maxLoadFactor < (double)(float)newSize / (double)(float)bucketCount;
    }
    /// <summary>
    /// Splices _Newnode into the doubly linked node list just before _Insert_before, then adjusts
    /// the bucket's first and last pointers. Nodes hold next at offset 0 and prev at offset 4.
    /// </summary>
    internal static unsafe std.HashNode* InsertHashNode(std.HashTable* self, uint _Hashval, std.HashNode* _Insert_before, std.HashNode* _Newnode) {
        std.HashNode** prevSlot = (std.HashNode**)((byte*)_Insert_before + 4);
        std.HashNode* prev = *prevSlot;
        *(int*)((byte*)self + 8) += 1;
        *(std.HashNode**)_Newnode = _Insert_before;
        *(std.HashNode**)((byte*)_Newnode + 4) = prev;
        *(std.HashNode**)prev = _Newnode;
        *prevSlot = _Newnode;
        // Each bucket is 8 bytes (first, last) and its index is _Hashval masked by the word at
        // offset 24. Example: hash 0x1D with mask 7 selects bucket 5, 40 bytes into the array.
        byte* buckets = *(byte**)((byte*)self + 12);
        std.HashNode** bucket = (std.HashNode**)(buckets + (*(uint*)((byte*)self + 24) & _Hashval) * 8);
        std.HashNode* first = bucket[0];
        // A bucket whose first is the list sentinel (offset 4) is empty, so the new node becomes
        // both its first and its last.
        if (first == *(std.HashNode**)((byte*)self + 4)) {
            bucket[0] = _Newnode;
            bucket[1] = _Newnode;
        } else if (first == _Insert_before) {
            bucket[0] = _Newnode;
        } else if (bucket[1] == prev) {
            bucket[1] = _Newnode;
        }
        return _Newnode;
    }
    /// <summary>
    /// Writes 0.0f into the first float word.
    /// </summary>
    internal static unsafe std.HashHasher* ResetHasher(std.HashHasher* self) {
        *(float*)self = 0f;
        return self;
    }
    internal static unsafe std.HashEquality* ForwardHashEquality(std.HashEquality* self) {
        return self;
    }
    /// <summary>
    /// Only the node is stored; the bucket reference is not read.
    /// </summary>
    internal static unsafe std.HashIterator* InitHashIteratorNode(std.HashIterator* self, std.HashNode* node, std.HashBucketRef* bucket) {
        *(std.HashNode**)self = node;
        return self;
    }
    internal static unsafe std.HashIteratorRaw* InitHashIteratorRaw(std.HashIteratorRaw* self, std.HashNode* node, std.HashBucketRef* bucket) {
        *(std.HashNode**)self = node;
        return self;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AreBatchUploadKeysEqual(std.HashHasher* self, bp_titancpp.NervBatchUploadTaskExtInfoKey* _Keyval1, bp_titancpp.NervBatchUploadTaskExtInfoKey* _Keyval2) {
        return ((*_Keyval1 != *_Keyval2) ? 1 : 0) != 0;
    }
    internal static unsafe std.HashIterator* ForwardHashIterator(std.HashIterator* _Arg) {
        return _Arg;
    }
    internal static unsafe std.HashKeyValue* ForwardHashKeyValue(std.HashKeyValue* _Val) {
        return _Val;
    }
}
