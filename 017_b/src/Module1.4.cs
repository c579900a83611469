/*
 * Provides the low-level helpers behind native shared-pointer pairs, managed-object handles and an
 * int-to-string hash table, all working on raw 32-bit memory through fixed byte offsets. Two-word
 * handles keep an object pointer at offset 0 and a reference-count block at offset 4. Move helpers
 * copy both words and zero the source, and release helpers pass a nonzero count block to
 * DecrementRefCount. Managed listeners and parse delegates are stored in native memory as GCHandle
 * values in an int slot and are read back through the handle's Target. The hash table keeps its
 * max load factor at offset 0, a doubly linked node list at offsets 4 and 8, an array of 8-byte
 * buckets at offset 12, a mask at 24 and a bucket count at 28. Each 36-byte list node holds next,
 * prev and then the int key and string pair.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

using nuint = System.UInt32;

#pragma warning disable 109
partial class Module1
{
    /// <summary>
    /// Unmanaged sized delete: the second argument is the byte count being freed, which is 16 for
    /// the holders destroyed in this class and 36 for list nodes.
    /// </summary>
    [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    unsafe internal extern static void delete(void* p0, uint p1);

    [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    unsafe internal extern static void delete(void* p0);

    /// <summary>
    /// Puts the pair in its empty state by zeroing both the object pointer and the count block.
    /// nullValue is never read.
    /// </summary>
    unsafe internal static std.ListenerBase* ClearPairHandle(std.ListenerBase* self, void* nullValue)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        return self;
    }

    /// <summary>
    /// Same empty state as ClearPairHandle, for the ListenerPointer layout, so a later
    /// ReleaseTvHandle finds zero at offset 4 and does nothing.
    /// </summary>
    unsafe internal static std.ListenerPointer* ClearTvHandle(std.ListenerPointer* self)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        return self;
    }

    /// <summary>
    /// Destroys the 16-byte holder in place, then uses bit 0 of flags to decide whether its storage
    /// is also returned through sized delete. self is returned either way, even when its memory has
    /// just been freed.
    /// </summary>
    unsafe internal static void* DestroyNode(djinni.fp.ListenerBaseHolder* self, uint flags)
    {
        DestructListenerBaseHolder(self);
        // For example, flags 1 or 3 free the 16 bytes, while flags 0 or 2 only run
        // DestructListenerBaseHolder.
        if ((flags & (uint)1) != (uint)0)
        {
            delete((void*)self, (uint)16);
        }

        return (void*)self;
    }

    unsafe internal static std.ListenerBase* AsTlPointer(std.ListenerBase* _Arg) { return _Arg; }

    unsafe internal static djinni.MediaEventListenerOps* AsTqPointer(djinni.MediaEventListenerOps* _Arg) { return _Arg; }

    /// <summary>
    /// Takes ownership from _Right by copying both words and then zeroing _Right, so only self will
    /// later hand the count block to DecrementRefCount. Leaving _Right intact would let both pairs
    /// decrement the same block.
    /// </summary>
    unsafe internal static std.MovablePairSource* MoveConstructIm(std.MovablePairSource* self, std.ListenerBuffer* _Right)
    {
        *(int*)self = *(int*)_Right;
        *(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        return self;
    }

    unsafe internal static std.ListenerBuffer* AsTsPointer(std.ListenerBuffer* _Arg) { return _Arg; }

    /// <summary>
    /// Same transfer as MoveConstructIm, but into an existing pair. Whatever count block self held
    /// before is overwritten without being passed to DecrementRefCount.
    /// </summary>
    unsafe internal static void MoveAssignTv(std.ListenerPointer* self, std.ListenerProxyPtr* _Right)
    {
        *(int*)self = *(int*)_Right;
        *(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
    }

    /// <summary>
    /// Reads the GCHandle stored at the start of the ops block and returns the listener it targets.
    /// </summary>
    unsafe internal static cppcli_titancpp.MediaEventListener GetMediaEventListener(djinni.MediaEventListenerOps* ptr)
    {
        return ResolveListenerHandle((ListenerGcHandle*)ptr);
    }

    /// <summary>
    /// Only the count block at offset 4 is examined. An empty pair, with zero there, needs no
    /// release, and the object pointer at offset 0 is left untouched.
    /// </summary>
    unsafe internal static void ReleaseTwHandle(std.ListenerProxyPtr* self)
    {
        uint e_object;

        e_object = *(uint*)((byte*)self + 4);
        if ((uint)0 != e_object)
        {
            DecrementRefCount(e_object);
        }
    }

    [SecuritySafeCritical]
    unsafe internal static cppcli_titancpp.MediaEventListener ResolveListenerHandle(ListenerGcHandle* self)
    {
        IntPtr handlePtr;

        // The handle value is kept as a 32-bit int and widened back to IntPtr before conversion,
        // so this round trip depends on handle values fitting in 32 bits, as the rest of this
        // layout does for pointers.
        handlePtr = new IntPtr(*(int*)self);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        // Target is null when the handle refers to no object, which HasListenerHandle relies on. A
        // target of another type makes the cast throw InvalidCastException.
        return (cppcli_titancpp.MediaEventListener)handle.Target;
    }

    unsafe internal static ListenerGcHandle* StoreListenerHandle(ListenerGcHandle* self, cppcli_titancpp.MediaEventListener listener)
    {
        IntPtr handlePtr;

        // GCHandle.Alloc without a type makes a normal handle, which keeps the listener alive
        // until the handle is freed. Any handle already in the slot is overwritten, not freed.
        handlePtr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(listener);
        *(int*)self = (int)handlePtr.ToPointer();
        return self;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    unsafe internal static bool HasListenerHandle(djinni.MediaEventListenerOps* self)
    {
        int Result;

        // Returns true exactly when the stored handle's target is non-null.
        if (ResolveListenerHandle((ListenerGcHandle*)self) == null)
        {
            Result = 0;
        }
        else
        {
            Result = 1;
        }

        return (byte)Result != 0;
    }

    /// <summary>
    /// Same release rule as ReleaseTwHandle, applied to the ListenerPointer layout.
    /// </summary>
    unsafe internal static void ReleaseTvHandle(std.ListenerPointer* self)
    {
        uint e_object;

        e_object = *(uint*)((byte*)self + 4);
        if ((uint)0 != e_object)
        {
            DecrementRefCount(e_object);
        }
    }

    /// <summary>
    /// Zeroes both words, giving an empty pair that MoveTs can later fill.
    /// </summary>
    unsafe internal static std.ListenerBuffer* ClearTs(std.ListenerBuffer* self)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        return self;
    }

    unsafe internal static std.ListenerProxyPtr* ClearTw(std.ListenerProxyPtr* self)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        return self;
    }

    unsafe internal static cppcli_titancpp.MediaEventListenerCsProxy* AsListenerProxyPointer(cppcli_titancpp.MediaEventListenerCsProxy* _Val)
    { return _Val; }

    /// <summary>
    /// Builds a pair from a fresh object pointer and count block. No reference count is taken here,
    /// so the count block must already account for this reference.
    /// </summary>
    unsafe internal static void InitListenerProxyPair(std.ListenerBuffer* self, cppcli_titancpp.MediaEventListenerCsProxy* _Px, std._Ref_count_base* _Rx)
    {
        *(int*)self = (int)_Px;
        *(int*)((byte*)self + 4) = (int)_Rx;
    }

    /// <summary>
    /// Same zero-the-source move as MoveTw, landing in a CountRef.
    /// </summary>
    unsafe internal static void MoveTwToJm(std.CountRef* self, std.ListenerProxyPtr* _Right)
    {
        *(int*)self = *(int*)_Right;
        *(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
    }

    /// <summary>
    /// Aliasing move: self takes the new object pointer _Px but inherits _Right's count block, so
    /// _Px lives as long as whatever that block controls. Both words of _Right are cleared, so the
    /// reference moves rather than being shared.
    /// </summary>
    unsafe internal static std.ListenerBuffer* InitTsFromIm(std.ListenerBuffer* self, std.MovablePairSource* _Right, cppcli_titancpp.MediaEventListenerCsProxy* _Px)
    {
        *(int*)self = (int)_Px;
        *(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        return self;
    }

    /// <summary>
    /// Returns the raw object pointer word only. No count changes, and the pair keeps its
    /// ownership.
    /// </summary>
    unsafe internal static bp_titancpp.MediaEventListener* GetListenerPointer2(std.ListenerBase* ptr)
    { return (bp_titancpp.MediaEventListener*)*(int*)ptr; }

    /// <summary>
    /// Full move between two buffers, after which _Right reads as empty.
    /// </summary>
    unsafe internal static std.ListenerBuffer* MoveTs(std.ListenerBuffer* self, std.ListenerBuffer* _Right)
    {
        *(int*)self = *(int*)_Right;
        *(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        return self;
    }

    unsafe internal static void ForwardToListenerProxy(cppcli_titancpp.MediaEventListenerCsProxy* _Obj, djinni.HandleValue* handle)
    { InitListenerProxy(_Obj, handle); }

    /// <summary>
    /// Same aliasing move as InitTsFromIm, written into a ListenerProxyPtr.
    /// </summary>
    unsafe internal static void InitTwFromIm(std.ListenerProxyPtr* self, std.MovablePairSource* _Other, cppcli_titancpp.MediaEventListenerCsProxy* _Px)
    {
        *(int*)self = (int)_Px;
        *(int*)((byte*)self + 4) = *(int*)((byte*)_Other + 4);
        *(int*)_Other = 0;
        *(int*)((byte*)_Other + 4) = 0;
    }

    unsafe internal static void MoveTw(std.ListenerProxyPtr* self, std.ListenerProxyPtr* _Right)
    {
        *(int*)self = *(int*)_Right;
        *(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
    }

    /// <summary>
    /// Placement form: no memory is allocated, the caller constructs into _Where, and size is
    /// ignored.
    /// </summary>
    unsafe internal static void* PlacementNew(nuint size, void* _Where, ag.__clr_placement_new_t tag)
    { return _Where; }

    unsafe internal static void* PlacementNew(nuint size, void* _Where, ay.__clr_placement_new_t tag)
    { return _Where; }

    /// <summary>
    /// Reads the object pointer word of the pair without touching its count block.
    /// </summary>
    unsafe internal static bp_titancpp.MediaProtoX* GetMediaProtoXPointer(std.NativeMediaProtoX* self)
    {
        return (bp_titancpp.MediaProtoX*)*(int*)self;
    }

    unsafe internal static cppcli_titancpp.MediaProtoXCppProxy GetMediaProtoXCppProxy(std.NativeMediaProtoX* cppRef)
    { return CreateMediaProtoXCppProxy(cppRef); }

    unsafe internal static void DestroyVa(std.BucketVector* self)
    { DestructBucketVector(self); }

    unsafe internal static void DestroyVb(std.NodeList* self)
    { DestructNodeList(self); }

    /// <summary>
    /// Converts by underlying number only, so a value of the first enum becomes the second enum's
    /// member with the same number. The two enums must keep matching numbering.
    /// </summary>
    internal static bp_titancpp.MediaNetworkType ToBpMediaNetworkType(cppcli_titancpp.MediaNetworkType self)
    { return (bp_titancpp.MediaNetworkType)self; }

    /// <summary>
    /// The shared pair sits 8 bytes into the ref block, after its leading fields.
    /// </summary>
    unsafe internal static std.NativeMediaProtoX* GetUrPayload(djinni.fp.NativeMediaProtoXRef* self)
    { return (std.NativeMediaProtoX*)((byte*)self + 8); }

    [return: MarshalAs(UnmanagedType.U1)]
    unsafe internal static bool HasUqValue(std.NativeMediaProtoX* self)
    {
        int Result;

        // A zero object pointer means empty, whatever the count block word holds.
        if (*(int*)self == 0)
        {
            Result = 0;
        }
        else
        {
            Result = 1;
        }

        return (byte)Result != 0;
    }

    unsafe internal static void ReleaseUq(std.NativeMediaProtoX* self)
    {
        uint e_object;

        e_object = *(uint*)((byte*)self + 4);
        if ((uint)0 != e_object)
        {
            DecrementRefCount(e_object);
        }
    }

    /// <summary>
    /// Null construction: both words are zero, so HasUqValue reports false and ReleaseUq does
    /// nothing for this pair. nullValue is not read.
    /// </summary>
    unsafe internal static std.NativeMediaProtoX* InitUq(std.NativeMediaProtoX* self, void* nullValue)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        return self;
    }

    unsafe internal static std.MediaProtoXPtr* ClearVf(std.MediaProtoXPtr* self)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        return self;
    }

    unsafe internal static void ReleaseUp(std.NativePointerPair* self)
    {
        uint e_object;

        e_object = *(uint*)((byte*)self + 4);
        if ((uint)0 != e_object)
        {
            DecrementRefCount(e_object);
        }
    }

    unsafe internal static void ReleaseUo(std.NativeMediaStateListener* self)
    {
        uint e_object;

        e_object = *(uint*)((byte*)self + 4);
        if ((uint)0 != e_object)
        {
            DecrementRefCount(e_object);
        }
    }

    /// <summary>
    /// Forwards to FnvHashKey, so every key hasher in this class gives the same value for the same
    /// int.
    /// </summary>
    unsafe internal static nuint HashKey(int* _Keyval)
    { return FnvHashKey(_Keyval); }

    /// <summary>
    /// Same destroy-then-maybe-free pattern as DestroyNode: bit 0 of flags decides whether the
    /// 16-byte ref block is deleted after DestructMediaProtoXRef runs.
    /// </summary>
    unsafe internal static void* DestroyUr(djinni.fp.NativeMediaProtoXRef* self, nuint flags)
    {
        DestructMediaProtoXRef(self);
        if ((flags & (uint)1) != (uint)0)
        {
            delete((void*)self, (uint)16);
        }

        return (void*)self;
    }

    unsafe internal static std.NativeMediaProtoX* AsUqPointer(std.NativeMediaProtoX* _Arg) { return _Arg; }

    /// <summary>
    /// Turns a wanted element count into a bucket count through the max load factor, then rehashes.
    /// For example, 100 elements at load factor 1.0 ask for 100 buckets.
    /// </summary>
    unsafe internal static void ReserveBuckets(std.HashTable* self, nuint _Maxcount)
    { RehashBuckets(self, ComputeBucketCount(self, _Maxcount)); }

    unsafe internal static void ReleaseVi(std.SharedHandle* self)
    {
        uint e_object;

        e_object = *(uint*)((byte*)self + 4);
        if ((uint)0 != e_object)
        {
            DecrementRefCount(e_object);
        }
    }

    unsafe internal static void ReleaseVj(std.RawHandlePair* self)
    {
        uint e_object;

        e_object = *(uint*)((byte*)self + 4);
        if ((uint)0 != e_object)
        {
            DecrementRefCount(e_object);
        }
    }

    unsafe internal static void ReleaseVf(std.MediaProtoXPtr* self)
    {
        uint e_object;

        e_object = *(uint*)((byte*)self + 4);
        if ((uint)0 != e_object)
        {
            DecrementRefCount(e_object);
        }
    }

    unsafe internal static bp_titancpp.MediaProtoX* GetVfProtoX(std.MediaProtoXPtr* self)
    {
        return (bp_titancpp.MediaProtoX*)*(int*)self;
    }

    /// <summary>
    /// Copies through the HashTable view, so the map at self takes the contents of the table at
    /// _Right's address.
    /// </summary>
    unsafe internal static std.HashMap* CopyUy(std.HashMap* self, std.HashMap* _Right)
    {
        CopyHashTable((std.HashTable*)self, (std.HashTable*)_Right);
        return self;
    }

    unsafe internal static nuint HashKeyAlt(int* _Keyval)
    { return FnvHashKey(_Keyval); }

    unsafe internal static nuint HashVkKey(std.HashCompare* self, int* _Keyval)
    { return FnvHashKey(_Keyval); }

    unsafe internal static int* AsIntPointer(int* _Arg) { return _Arg; }

    /// <summary>
    /// The key is the pair's first field, so the pair's address is also the key's address.
    /// </summary>
    unsafe internal static int* AsVqIntPointer(std.PairIntString* _Val)
    { return (int*)_Val; }

    /// <summary>
    /// List iterators need no destruction, so the range is left as it is.
    /// </summary>
    unsafe internal static void DestroyIteratorRange(std.UncheckedListIterator* _First, std.UncheckedListIterator* _Last)
    { }

    /// <summary>
    /// Frees one 36-byte node, the per-node size AllocateNodes uses. _Ptr is taken to come from a
    /// single-node allocation.
    /// </summary>
    unsafe internal static void DeallocateNodes(std.NodeAllocator* _Al, std.ListNode* _Ptr)
    {
        delete((void*)_Ptr, (uint)36);
    }

    unsafe internal static bp_titancpp.MediaProtoX* GetUqProtoX(std.NativeMediaProtoX* ptr)
    { return (bp_titancpp.MediaProtoX*)*(int*)ptr; }

    unsafe internal static std.HashMap* AsUyPointer(std.HashMap* _Arg) { return _Arg; }

    /// <summary>
    /// 32-bit FNV-1a over the key's four bytes in memory order. It starts from the offset basis
    /// 2166136261 and, for each byte, XORs it in and multiplies by 16777619 with wraparound. On a
    /// little-endian machine, key 1 feeds the bytes 1, 0, 0, 0.
    /// </summary>
    unsafe internal static nuint FnvHashKey(int* _Keyval)
    {
        return (uint)((((((byte*)_Keyval)[0] ^ 2166136261U) * 16777619U ^ ((byte*)_Keyval)[1]) * 16777619U ^ ((byte*)_Keyval)[2]) * 16777619U ^ ((byte*)_Keyval)[3]) * 16777619U;
    }

    /// <summary>
    /// Hands the held node to the caller and zeroes the slot, so FreeHeldNode later finds zero and
    /// does not free a node that is now owned elsewhere.
    /// </summary>
    unsafe internal static std.ListNode* ReleaseVsHead(std.NodeHolder* self)
    {
        int _Myptr;

        _Myptr = *(int*)((byte*)self + 4);
        *(int*)((byte*)self + 4) = 0;
        return (std.ListNode*)_Myptr;
    }

    /// <summary>
    /// The key is the stored int itself; value plays no part in hashing or comparing.
    /// </summary>
    unsafe internal static int* SelectKey(int* _Val, std.NativeString* value)
    { return _Val; }

    unsafe internal static std.IteratorAllocator* GetIteratorAllocator(std.VectorStorage* self)
    { return (std.IteratorAllocator*)self; }

    /// <summary>
    /// Capacity in 4-byte slots: the end-of-storage word at offset 8 minus begin, divided by 4. For
    /// example, begin 0x1000 and end 0x1020 give 8.
    /// </summary>
    unsafe internal static nuint GetVaSize(std.BucketVector* self)
    { return (uint)(*(int*)((byte*)self + 8) - *(int*)self >> 2); }

    unsafe internal static std.NodeAllocator* GetListNodeAllocator(std.NodeList* self)
    { return (std.NodeAllocator*)self; }

    /// <summary>
    /// Only the node pointer is stored; the list is not recorded in the iterator.
    /// </summary>
    unsafe internal static std.ListIterator* MakeIterator(std.NodeList* self, std.ListIterator* result, std.ListNode* _Where)
    {
        *(int*)result = (int)_Where;
        return result;
    }

    /// <summary>
    /// Rounds up so the load stays at or under the factor. For example, 10 elements at 0.75 give
    /// ceil(13.33) = 14 buckets.
    /// </summary>
    unsafe internal static nuint ComputeBucketCount(std.HashTable* self, nuint _For_size)
    {
        float _Max_load_factor;

        _Max_load_factor = *(float*)self;
        return (uint)(float)System.Math.Ceiling((float)_For_size / _Max_load_factor);
    }

    /// <summary>
    /// Plans for one element more than the count at offset 8, and forces a rehash to whatever
    /// bucket count DesiredBucketCount returns for that size.
    /// </summary>
    unsafe internal static void GrowHashTable(std.HashTable* self)
    {
        nuint _Newsize;

        _Newsize = (uint)(*(int*)((byte*)self + 8) + 1);
        ForceRehash(self, DesiredBucketCount(self, _Newsize));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    unsafe internal static bool NeedsRehash(std.HashTable* self)
    {
        float _Max_load_factor;
        int Result;

        _Max_load_factor = *(float*)self;
        // A rehash is due when adding one element would push size over buckets above the factor.
        // With 8 elements, 8 buckets and factor 1.0, 9/8 = 1.125 > 1, so the result is true; with
        // 7 elements, 8/8 = 1.0 is not above it. A bucket count of zero gives an infinite ratio,
        // so the result is true.
        if (_Max_load_factor < (float)(uint)(*(int*)((byte*)self + 8) + 1) / (float)(uint)(*(int*)((byte*)self + 28)))
        {
            Result = 1;
        }
        else
        {
            Result = 0;
        }

        return (byte)Result != 0;
    }

    /// <summary>
    /// Links _Newnode into the shared list directly in front of _Insert_before and increments the
    /// element count at offset 8. It then keeps the bucket chosen by _Hashval pointing at its first
    /// and last nodes, and returns the new node.
    /// </summary>
    unsafe internal static std.ListNode* InsertNodeAfter(std.HashTable* self, nuint _Hashval, std.ListNode* _Insert_before, std.ListNode* _Newnode)
    {
        std.UncheckedListIterator* _Bucket;
        std.ListNode* _Prevnode;
        uint _Bucket_lo;

        // This is the node currently in front of the insertion point; it becomes the new node's
        // predecessor.
        _Prevnode = (std.ListNode*)*(int*)((byte*)_Insert_before + 4);

        *(int*)((byte*)self + 8) = (*(int*)((byte*)self + 8) + 1);
        *(int*)_Newnode = (int)_Insert_before;
        *(int*)((byte*)_Newnode + 4) = (int)_Prevnode;
        *(int*)_Prevnode = (int)_Newnode;
        *(int*)((byte*)_Insert_before + 4) = (int)_Newnode;

        // Each bucket is 8 bytes, with its first node at offset 0 and its last node at offset 4.
        // The index is hash & mask: mask 7 and hash 0x2D pick bucket 5, at byte 40 of the array.
        _Bucket = (std.UncheckedListIterator*)((byte*)*(int*)((byte*)self + 12) + (*(int*)((byte*)self + 24) & (int)_Hashval) * 8);
        _Bucket_lo = *(uint*)_Bucket;
        // Three cases keep the bucket's range correct. An empty bucket, whose first entry equals
        // the list sentinel stored at offset 4, takes the node as both first and last. Inserting
        // in front of the bucket's first node makes it the new first. Inserting right after the
        // bucket's last node makes it the new last. Anywhere else the node falls inside the range
        // and the bucket is left unchanged.
        if ((int)_Bucket_lo == *(int*)((byte*)self + 4))
        {
            *(int*)_Bucket = (int)_Newnode;
            *(int*)((byte*)_Bucket + 4) = (int)_Newnode;
        }
        else if (_Bucket_lo == (uint)_Insert_before)
        {
            *(int*)_Bucket = (int)_Newnode;
        }
        else if (*(uint*)((byte*)_Bucket + 4) == (uint)_Prevnode)
        {
            *(int*)((byte*)_Bucket + 4) = (int)_Newnode;
        }

        return _Newnode;
    }

    /// <summary>
    /// Sets the stored max load factor to zero.
    /// </summary>
    unsafe internal static std.HashCompare* ZeroInitVk(std.HashCompare* self)
    {
        *(float*)self = 0;
        return self;
    }

    unsafe internal static std.PairAllocator* AsPairAllocator(std.PairAllocator* self) { return self; }

    unsafe internal static std.ListIterator* MakeListIterator(std.ListIterator* self, std.ListNode* node, std.ListBase* list)
    {
        *(int*)self = (int)node;
        return self;
    }

    unsafe internal static std.ConstListIterator* MakeConstListIterator(std.ConstListIterator* self, std.ListNode* node, std.ListBase* list)
    {
        *(int*)self = (int)node;
        return self;
    }

    /// <summary>
    /// Keys compare by their int value only.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    unsafe internal static bool KeysNotEqual(std.HashCompare* self, int* _Keyval1, int* _Keyval2)
    {
        return !(_Keyval1[0] == _Keyval2[0]);
    }

    unsafe internal static std.ListIterator* AsListIteratorPointer(std.ListIterator* _Arg)
    { return _Arg; }

    unsafe internal static std.PairIntString* AsPairPointer(std.PairIntString* _Val)
    { return _Val; }

    /// <summary>
    /// Lays out the pair as the int key at offset 0 and a copy-constructed string at offset 4. The
    /// allocator argument is not used.
    /// </summary>
    unsafe internal static void ConstructPairInNode(std.NodeAllocator* allocator, std.PairIntString* _Ptr, int* key, std.NativeString* value)
    {
        *(int*)_Ptr = *(int*)key;
        CopyConstructString((std.NativeString*)((byte*)_Ptr + 4), value);
    }

    unsafe internal static void DestroyNodePointer(std.ListNode** _Obj)
    { }

    /// <summary>
    /// Same FNV-1a steps as FnvHashKey, but starting from _Val. Passing 2166136261 reproduces
    /// FnvHashKey, and other seeds continue a hash over further bytes.
    /// </summary>
    unsafe internal static nuint SeededHashKey(nuint _Val, int* _Keyval)
    {
        return (uint)((((((byte*)_Keyval)[0] ^ _Val) * 16777619U ^ ((byte*)_Keyval)[1]) * 16777619U ^ ((byte*)_Keyval)[2]) * 16777619U ^ ((byte*)_Keyval)[3]) * 16777619U;
    }

    /// <summary>
    /// Stores the new pointer and returns the one it replaced.
    /// </summary>
    unsafe internal static std.ListNode* ExchangeNodePointer(std.ListNode** _Val, void** _New_val)
    {
        std.ListNode* _Ptr;

        _Ptr = (std.ListNode*)*(int*)_Val;
        *(int*)_Val = *(int*)_New_val;
        return _Ptr;
    }

    unsafe internal static std.ListBase* AsListBasePointer(std.ListBase* _Val)
    { return _Val; }

    unsafe internal static void ConstructNodePointer(std.ListNode** _Obj, std.ListNode** source)
    { *(int*)_Obj = *(int*)source; }

    unsafe internal static std.IteratorAllocator* AsIteratorAllocatorPointer(std.IteratorAllocator* _Arg)
    { return _Arg; }

    /// <summary>
    /// Produces a fresh empty list: a count of zero and a new self-linked sentinel. Nothing is
    /// taken from another list, and _Tag and _Al are ignored.
    /// </summary>
    unsafe internal static std.NodeList* MoveConstructNodeList(std.NodeList* self, std._Move_allocator_tag _Tag, std.NodeAllocator* _Al)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        InitSentinelNode(self);
        return self;
    }

    /// <summary>
    /// Zero begin, last and end words mean no storage, so both GetVaSize and GetBucketVectorLength
    /// report 0.
    /// </summary>
    unsafe internal static std.BucketVector* InitBucketVector(std.BucketVector* self, std.IteratorAllocator* _Al)
    {
        *(nuint*)self = (uint)0;
        *(nuint*)((byte*)self + 4) = (uint)0;
        *(nuint*)((byte*)self + 8) = (uint)0;
        return self;
    }

    unsafe internal static std.BucketVector* InitBucketVectorFromPairAllocator(std.BucketVector* self, std.PairAllocator* _Al)
    {
        *(nuint*)self = (uint)0;
        *(nuint*)((byte*)self + 4) = (uint)0;
        *(nuint*)((byte*)self + 8) = (uint)0;
        return self;
    }

    /// <summary>
    /// Only the max load factor is stored; the hasher itself holds no state.
    /// </summary>
    unsafe internal static std.HasherPair* InitHasherPair(std.HasherPair* self, std._Zero_then_variadic_args_t tag, std._Zero_then_variadic_args_t* args, float* maxLoadFactor)
    {
        *(float*)self = *maxLoadFactor;
        return self;
    }

    /// <summary>
    /// Frees a node the holder still owns, that is, one never taken through ReleaseVsHead. A zero
    /// slot is skipped.
    /// </summary>
    unsafe internal static void FreeHeldNode(std.NodeHolder* self)
    {
        uint _Myptr;

        _Myptr = (uint)(*(int*)((byte*)self + 4));
        if ((uint)0 != _Myptr)
        {
            delete((void*)_Myptr, (uint)36);
        }
    }

    /// <summary>
    /// The slot is zeroed before allocating, so the holder stays empty if allocation does not
    /// return. It then asks the allocator stored at offset 0 for one node.
    /// </summary>
    unsafe internal static void AllocateHeldNode(std.NodeHolder* self)
    {
        nuint _Num;

        *(int*)((byte*)self + 4) = 0;
        _Num = 1;
        *(int*)((byte*)self + 4) = (int)AllocateNodes((std.NodeAllocator*)*(int*)self, _Num);
    }

    /// <summary>
    /// Records the allocator at offset 0 and starts with no node.
    /// </summary>
    unsafe internal static std.NodeHolder* InitNodeHolder(std.NodeHolder* self, std.NodeAllocator* _Al_)
    {
        *(int*)self = (int)_Al_;
        *(int*)((byte*)self + 4) = 0;
        return self;
    }

    /// <summary>
    /// Swaps the three pointer words one pair at a time, with no allocation.
    /// </summary>
    unsafe internal static void SwapVectorValues(std.VectorValues* self, std.VectorValues* _Right)
    {
        std.UncheckedListIterator* _Tmp;
        std.UncheckedListIterator* _Tmp_2;
        std.UncheckedListIterator* _Tmp_1;

        _Tmp = (std.UncheckedListIterator*)*(int*)self;
        *(int*)self = *(int*)_Right;
        *(int*)_Right = (int)_Tmp;

        _Tmp_2 = (std.UncheckedListIterator*)*(int*)((byte*)self + 4);
        *(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
        *(int*)((byte*)_Right + 4) = (int)_Tmp_2;

        _Tmp_1 = (std.UncheckedListIterator*)*(int*)((byte*)self + 8);
        *(int*)((byte*)self + 8) = *(int*)((byte*)_Right + 8);
        *(int*)((byte*)_Right + 8) = (int)_Tmp_1;
    }

    unsafe internal static std.NodeAllocator* GetListAllocator(std.ListStorage* self)
    { return (std.NodeAllocator*)self; }

    unsafe internal static std.UncheckedConstIterator* InitUncheckedConstIterator(std.UncheckedConstIterator* self, std.ListNode* _Pnode, std.ListBase* _Plist)
    {
        *(int*)self = (int)_Pnode;
        return self;
    }

    /// <summary>
    /// The largest count for which count * 36 still fits in 32 bits: 119304647 * 36 = 4294967292,
    /// while one more node would overflow.
    /// </summary>
    unsafe internal static nuint GetListMaxSize(std.NodeList* self)
    { return (uint)119304647; }

    /// <summary>
    /// The element count is kept at offset 4; the sentinel is not counted.
    /// </summary>
    unsafe internal static nuint GetListSize(std.NodeList* self)
    { return (uint)(*(int*)((byte*)self + 4)); }

    /// <summary>
    /// Returns the head word, which is the sentinel; the sentinel's next link is the first element.
    /// </summary>
    unsafe internal static std.UncheckedListIterator* GetListHeadIterator(std.NodeList* self, std.UncheckedListIterator* result)
    {
        *(int*)result = *(int*)self;
        return result;
    }

    /// <summary>
    /// Exchanges sentinel and count only. The nodes stay where they are, since each list reaches
    /// them through its own sentinel.
    /// </summary>
    unsafe internal static void SwapNodeLists(std.NodeList* self, std.NodeList* _Right)
    {
        std.ListNode* _Tmp;
        nuint _Tmp_1;

        _Tmp = (std.ListNode*)*(int*)self;
        *(int*)self = *(int*)_Right;
        *(int*)_Right = (int)_Tmp;

        _Tmp_1 = (uint)(*(int*)((byte*)self + 4));
        *(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
        *(int*)((byte*)_Right + 4) = (int)_Tmp_1;
    }

    /// <summary>
    /// Same construction as MoveConstructNodeList: zeroed fields followed by a fresh sentinel.
    /// </summary>
    unsafe internal static std.NodeList* InitNodeList(std.NodeList* self, std.PairAllocator* _Al)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        InitSentinelNode(self);
        return self;
    }

    unsafe internal static std.KeyHasher* GetKeyHasher(std.HasherPair* self)
    { return (std.KeyHasher*)self; }

    unsafe internal static float* GetMaxLoadFactorPointer(std.HashTable* self)
    { return (float*)self; }

    unsafe internal static float GetMaxLoadFactor(std.HashTable* self)
    { return *(float*)self; }

    unsafe internal static nuint GetBucketCount(std.HashTable* self)
    { return (uint)(*(int*)((byte*)self + 28)); }

    /// <summary>
    /// The iterator is placed at the hash table's list sentinel, stored at offset 4.
    /// </summary>
    unsafe internal static std.UncheckedListIterator* GetHashListHead(std.HashTable* self, std.UncheckedListIterator* result)
    {
        *(int*)result = *(int*)((byte*)self + 4);
        return result;
    }

    unsafe internal static std.UncheckedListIterator* MakeUncheckedIterator(std.UncheckedListIterator* self, std.ListNode* node, std.ListBase* list)
    {
        *(int*)self = (int)node;
        return self;
    }

    unsafe internal static std.EqualPair* InitEqualPair(std.EqualPair* self, std._Zero_then_variadic_args_t tag, float* maxLoadFactor)
    { *(float*)self = *maxLoadFactor; return self; }

    unsafe internal static std.PairIntString* ConstructPair(std.PairIntString* self, int* _Val1, std.NativeString* _Val2)
    {
        *(int*)self = *_Val1;
        CopyConstructString((std.NativeString*)((byte*)self + 4), _Val2);
        return self;
    }

    unsafe internal static std.ListNode** ForwardNodePointerRef(std.ListNode** _Val)
    { return _Val; }

    unsafe internal static std.ListNode** AddressOfNodePointer(std.ListNode** _Arg)
    { return _Arg; }

    unsafe internal static std.NodeAllocator* AsNodeAllocatorPointer(std.NodeAllocator* _Arg)
    { return _Arg; }

    /// <summary>
    /// Zeroes head and count without allocating a sentinel, unlike InitNodeList. The allocator
    /// argument is ignored.
    /// </summary>
    unsafe internal static std.ListStorage* InitListStorage(std.ListStorage* self, std._One_then_variadic_args_t tag, std.NodeAllocator* _Val1)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        return self;
    }

    unsafe internal static std.IteratorAllocator* ForwardIteratorAllocator(std.IteratorAllocator* _Arg) { return _Arg; }

    /// <summary>
    /// Zeroes all three vector words, giving no storage.
    /// </summary>
    unsafe internal static std.VectorStorage* InitVectorStorage(std.VectorStorage* self, std._One_then_variadic_args_t tag, std.IteratorAllocator* _Val1)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    unsafe internal static std.PairAllocator* ForwardPairAllocator(std.PairAllocator* _Arg) { return _Arg; }

    unsafe internal static std.VectorStorage* InitVectorStorageFromPairAllocator(std.VectorStorage* self, std._One_then_variadic_args_t tag, std.PairAllocator* _Val1)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// Swaps the two stored pointer values through a temporary.
    /// </summary>
    unsafe internal static void SwapIterators(std.UncheckedListIterator** _Left, std.UncheckedListIterator** _Right)
    {
        std.UncheckedListIterator* _Temp;

        _Temp = (std.UncheckedListIterator*)*(int*)_Left;
        *(int*)_Left = *(int*)_Right;
        *(int*)_Right = (int)_Temp;
    }

    unsafe internal static std.UncheckedListIterator* UnwrapIterator(std.UncheckedListIterator** _It)
    { return (std.UncheckedListIterator*)*(int*)_It; }

    unsafe internal static void SwapNodePointers(std.ListNode** _Left, std.ListNode** _Right)
    {
        std.ListNode* _Temp;

        _Temp = (std.ListNode*)*(int*)_Left;
        *(int*)_Left = *(int*)_Right;
        *(int*)_Right = (int)_Temp;
    }

    unsafe internal static std.ListStorage* InitListStorageFromPairAllocator(std.ListStorage* self, std._One_then_variadic_args_t tag, std.PairAllocator* _Val1)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        return self;
    }

    /// <summary>
    /// The largest count for which count &lt;&lt; 2 fits in 32 bits, matching the check in
    /// AllocateVvBuckets.
    /// </summary>
    unsafe internal static uint GetVaMaxSize(std.BucketVector* self)
    { return (uint)1073741823; }

    /// <summary>
    /// Element count: the last word at offset 4 minus begin, divided by 4.
    /// </summary>
    unsafe internal static nuint GetBucketVectorLength(std.BucketVector* self)
    { return (uint)(*(int*)((byte*)self + 4) - *(int*)self >> 2); }

    /// <summary>
    /// When the guard still holds a table pointer, that table is cleared; a zero pointer makes
    /// disposal do nothing.
    /// </summary>
    unsafe internal static void DisposeClearGuard(std.HashTable._Clear_guard* self)
    {
        uint _Mybuf;

        _Mybuf = (uint)(*(int*)self);
        if ((uint)0 != _Mybuf)
        {
            ClearHashTable(_Mybuf);
        }
    }

    unsafe internal static std.HashTable._Clear_guard* InitClearGuard(std.HashTable._Clear_guard* self, std.HashTable* _Target_)
    {
        *(int*)self = (int)_Target_;
        return self;
    }

    unsafe internal static std.UncheckedListIterator* AllocateVvBuckets(std.IteratorAllocator* self, nuint _Count)
    {
        nuint _Bytes_sized;
        void* _Ptr_sized;

        if (_Count > 1073741823)
        {
            ThrowLengthError();
        }

        _Bytes_sized = _Count << (int)2;

        if (_Bytes_sized == (uint)0)
        {
            _Ptr_sized = null;
        }
        else if (_Bytes_sized >= 4096)
        {
            _Ptr_sized = AllocateAligned(_Bytes_sized);
        }
        else
        {
            _Ptr_sized = @new(_Bytes_sized);
        }

        return (std.UncheckedListIterator*)_Ptr_sized;
    }

    /// <summary>
    /// Two iterators are equal exactly when they hold the same node pointer.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    unsafe internal static bool IsNotEqualWd(std.UncheckedConstIterator* self, std.UncheckedConstIterator* _Right)
    { return !(*(int*)self == *(int*)_Right); }

    [return: MarshalAs(UnmanagedType.U1)]
    unsafe internal static bool IsEqualWd(std.UncheckedConstIterator* self, std.UncheckedConstIterator* _Right)
    { return *(int*)self == *(int*)_Right; }

    /// <summary>
    /// A node's value pair starts 8 bytes in, after its next and prev links.
    /// </summary>
    unsafe internal static std.PairIntString* GetUncheckedIteratorValue(std.UncheckedConstIterator* self)
    { return (std.PairIntString*)(*(int*)self + 8); }

    unsafe internal static std.PairIntString* GetIteratorValue(std.UncheckedListIterator* self)
    { return (std.PairIntString*)(*(int*)self + 8); }

    /// <summary>
    /// Moves the nodes from _First up to, but not including, _Last so that they sit just in front
    /// of _Before, by rewriting the next and prev links at both ends. It returns _Last, the node
    /// that followed the moved range in its old list.
    /// </summary>
    unsafe internal static std.ListNode* SpliceNodes(std.ListNode* _Before, std.ListNode* _First, std.ListNode* _Last)
    {
        std.ListNode* _Point1_next;
        std.ListNode* _Point1_prev;
        std.ListNode* _Point2_prev;

        // _Point1_next holds _First's old predecessor, which now links forward straight to _Last,
        // closing the gap in the source.
        _Point1_next = (std.ListNode*)*(int*)((byte*)_First + 4);
        *(int*)_Point1_next = (int)_Last;

        // _Point1_prev is the last node of the moved range; it now leads forward to _Before.
        _Point1_prev = (std.ListNode*)*(int*)((byte*)_Last + 4);
        *(int*)_Point1_prev = (int)_Before;

        // _Before's old predecessor now leads to _First, and _Before's back link now points to the
        // range's last node. The last two writes fix the back links of _Last and _First.
        _Point2_prev = (std.ListNode*)*(int*)((byte*)_Before + 4);
        *(int*)_Point2_prev = (int)_First;
        *(int*)((byte*)_Before + 4) = (int)_Point1_prev;

        *(int*)((byte*)_Last + 4) = (int)_Point1_next;
        *(int*)((byte*)_First + 4) = (int)_Point2_prev;

        return _Last;
    }

    unsafe internal static nuint GetNodeAllocatorMaxSize(std.NodeAllocator* allocator)
    { return (uint)119304647; }

    unsafe internal static std.ListNode* AllocateNodes(std.NodeAllocator* self, nuint _Count)
    {
        nuint _Bytes_sized;
        void* _Ptr_sized;

        if (_Count > 119304647)
        {
            ThrowLengthError();
        }

        _Bytes_sized = _Count * 36;

        if (_Bytes_sized == (uint)0)
        {
            _Ptr_sized = null;
        }
        else if (_Bytes_sized >= 4096)
        {
            _Ptr_sized = AllocateAligned(_Bytes_sized);
        }
        else
        {
            _Ptr_sized = @new(_Bytes_sized);
        }

        return (std.ListNode*)_Ptr_sized;
    }

    unsafe internal static std.NodeAllocator* GetNodeAllocatorOfList(std.NodeList* self)
    { return (std.NodeAllocator*)self; }

    /// <summary>
    /// Allocates one node and links it to itself in both directions. An empty list is exactly this
    /// sentinel, and the head word at offset 0 points to it. The node's value bytes are left unset.
    /// </summary>
    unsafe internal static void InitSentinelNode(std.NodeList* self)
    {
        std.ListNode* _Myptr;

        _Myptr = AllocateNodes((std.NodeAllocator*)self, (uint)1);

        *(int*)_Myptr = (int)_Myptr;
        *(int*)((byte*)_Myptr + 4) = (int)_Myptr;
        *(int*)self = (int)_Myptr;
    }

    unsafe internal static std.KeyEqual* GetKeyEqual(std.EqualPair* self)
    { return (std.KeyEqual*)self; }

    unsafe internal static float* GetMaxLoadFactorRef(std.HashTable* self)
    { return (float*)self; }

    /// <summary>
    /// Bucket index from the FNV-1a hash and the mask at offset 24; the result is never above the
    /// mask value.
    /// </summary>
    unsafe internal static nuint BucketIndexOf(std.HashTable* self, int* _Keyval)
    {
        nuint _Hashval;

        _Hashval = FnvHashKey(_Keyval);
        return _Hashval & (uint)(*(int*)((byte*)self + 24));
    }

    unsafe internal static float* GetCompareMaxLoadFactor(std.HashCompare* self)
    { return (float*)self; }

    [return: MarshalAs(UnmanagedType.U1)]
    unsafe internal static bool KeysEqual(std.KeyEqual* self, int* _Left, int* _Right)
    { return *_Left == *_Right; }

    [System.Runtime.CompilerServices.SpecialName]
    unsafe internal static std.NodeAllocator* AssignNodeAllocator(std.NodeAllocator* self, std.NodeAllocator* other)
    { return self; }

    [System.Runtime.CompilerServices.SpecialName]
    unsafe internal static std.IteratorAllocator* AssignIteratorAllocator(std.IteratorAllocator* self, std.IteratorAllocator* other)
    { return self; }

    unsafe internal static std.IteratorAllocator* ConvertToIteratorAllocator(std.IteratorAllocator* self, std.PairAllocator* source) { return self; }

    unsafe internal static std.NodeAllocator* ConvertToNodeAllocator(std.NodeAllocator* self, std.PairAllocator* source)
    { return self; }

    unsafe internal static std.NodeAllocator* ForwardNodeAllocator(std.NodeAllocator* _Arg) { return _Arg; }

    unsafe internal static std.UncheckedListIterator** AsIteratorPointerPointer(std.UncheckedListIterator** _Arg) { return _Arg; }

    unsafe internal static void DestroyIteratorPointerRange(std.UncheckedListIterator** _First, std.UncheckedListIterator** _Last)
    { }

    unsafe internal static std.ListNode** UnfancyNodePointer(std.ListNode** _Arg) { return _Arg; }

    /// <summary>
    /// Applies the same limit and size rule as AllocateNodes without allocating anything.
    /// </summary>
    unsafe internal static nuint GetNodeBytes(nuint _Count)
    {
        nuint _Bytes_required;

        if (_Count > 119304647)
        {
            ThrowLengthError();
        }

        _Bytes_required = _Count * 36;

        return _Bytes_required;
    }

    unsafe internal static void CopyNodePointer(std.ListNode** _Obj, std.ListNode** source)
    { *(int*)_Obj = *(int*)source; }

    /// <summary>
    /// Marks the constructed range as kept: first is moved up to the current end at offset 4, and
    /// that end is returned.
    /// </summary>
    unsafe internal static std.UncheckedListIterator* ReleaseBackout(std.UninitializedBackout* self)
    {
        std.UncheckedListIterator* _Result;

        _Result = (std.UncheckedListIterator*)*(int*)((byte*)self + 4);
        *(int*)self = (int)_Result;
        return _Result;
    }

    unsafe internal static void DestroyBackout(std.UninitializedBackout* self)
    { }

    /// <summary>
    /// Both words start at _Dest, which describes an empty constructed range.
    /// </summary>
    unsafe internal static std.UninitializedBackout* InitBackout(std.UninitializedBackout* self, std.UncheckedListIterator* _Dest)
    {
        *(int*)self = (int)_Dest;
        *(int*)((byte*)self + 4) = (int)_Dest;
        return self;
    }

    unsafe internal static std.IteratorAllocator* GetStorageIteratorAllocator(std.VectorStorage* self)
    { return (std.IteratorAllocator*)self; }

    unsafe internal static std.VectorValues* InitVectorValues(std.VectorValues* self)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    unsafe internal static nuint GetIteratorAllocatorMaxSize(std.IteratorAllocator* allocator)
    { return (uint)1073741823; }

    unsafe internal static std.NodeAllocator* GetListStorageNodeAllocator(std.ListStorage* self)
    { return (std.NodeAllocator*)self; }

    unsafe internal static std.ListBase* InitListBase(std.ListBase* self)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        return self;
    }

    unsafe internal static float* GetHashCompareMaxLoadFactorRef(std.HashCompare* self)
    { return (float*)self; }

    unsafe internal static std.UncheckedListIterator* AsUncheckedIterator(std.UncheckedListIterator* _Arg)
    { return _Arg; }

    unsafe internal static std.ListNode** MoveNodePointer(std.ListNode** _Arg) { return _Arg; }

    unsafe internal static std.UncheckedListIterator* ForwardUncheckedIterator(std.UncheckedListIterator* _Val)
    { return _Val; }

    /// <summary>
    /// Records the list, the node just in front of _First (its back link) and _First itself.
    /// </summary>
    unsafe internal static std.HashTable._Range_eraser* InitRangeEraser(std.HashTable._Range_eraser* self, std.NodeList* _List_, std.ListNode* _First_)
    {
        *(int*)self = (int)_List_;
        *(int*)((byte*)self + 4) = *(int*)((byte*)_First_ + 4);
        *(int*)((byte*)self + 8) = (int)_First_;
        return self;
    }

    unsafe internal static void DestroyListBase(std.ListBase* self) { }

    /// <summary>
    /// Placement form: returns _Where and allocates nothing.
    /// </summary>
    unsafe internal static void* PlacementNew(nuint size, void* _Where, i.__clr_placement_new_t tag)
    { return _Where; }

    /// <summary>
    /// Matching placement delete; it frees nothing.
    /// </summary>
    unsafe internal static void delete(void* ptr, void* where, i.__clr_placement_new_t tag)
    { }

    /// <summary>
    /// The managed delegate's handle sits 12 bytes into the proxy. name and data are converted to a
    /// managed string and a byte array before ParseSeq runs, and its long result is returned
    /// unchanged.
    /// </summary>
    unsafe internal static long ParseSeqThroughProxy(cppcli_titancpp.MediaSeqParseDelegateCsProxy* self, std.NativeString* name, std.NativeByteArray* data)
    { return ResolveParseDelegate((NativeMediaSeqParseDelegateObject*)((byte*)self + 12)).ParseSeq(ToManagedString(name), CopyToByteArray(data)); }

    unsafe internal static cppcli_titancpp.MediaSeqParseDelegate GetSeqParseDelegate(cppcli_titancpp.MediaSeqParseDelegateCsProxy* self)
    { return ResolveParseDelegate((NativeMediaSeqParseDelegateObject*)((byte*)self + 12)); }

    /// <summary>
    /// Frees the handle held in the ops slot and leaves the slot zeroed.
    /// </summary>
    unsafe internal static void ReleaseSeqDelegateHandle(djinni.MediaSeqParseDelegateOps* self)
    { FreeSeqDelegateHandle((NativeMediaSeqParseDelegateObject*)self); }

    /// <summary>
    /// self gets its own handle to the same target. The handle self held before is overwritten, not
    /// freed.
    /// </summary>
    unsafe internal static djinni.MediaSeqParseDelegateOps* CopySeqDelegateOps(djinni.MediaSeqParseDelegateOps* self, djinni.MediaSeqParseDelegateOps* other)
    {
        CopySeqDelegateHandle((NativeMediaSeqParseDelegateObject*)self, (NativeMediaSeqParseDelegateObject*)other);
        return self;
    }

    unsafe internal static djinni.MediaSeqParseDelegateOps* AsSeqDelegateOpsPointer(djinni.MediaSeqParseDelegateOps* _Arg) { return _Arg; }

    /// <summary>
    /// Moves both words and zeroes _Right, so only self releases the count block.
    /// </summary>
    unsafe internal static std.NativeMediaSeqParseDelegate* MoveConstructSeqDelegate(std.NativeMediaSeqParseDelegate* self, std.DelegateSharedPtr* _Right)
    {
        *(int*)self = *(int*)_Right;
        *(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        return self;
    }

    /// <summary>
    /// Releases only through the count block at offset 4, and only when it is nonzero.
    /// </summary>
    unsafe internal static void ReleaseDelegateSharedPtr(std.DelegateSharedPtr* self)
    {
        uint e_object;

        e_object = *(uint*)((byte*)self + 4);
        if ((uint)0 != e_object)
        {
            DecrementRefCount(e_object);
        }
    }

    unsafe internal static bp_titancpp.MediaSeqParseDelegate* GetSeqParseDelegatePointer(std.DelegatePtr* self)
    { return (bp_titancpp.MediaSeqParseDelegate*)*(int*)self; }

    /// <summary>
    /// Frees the GCHandle and then zeroes the slot, so a later reader sees zero rather than the
    /// value of a freed handle.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    unsafe internal static void FreeSeqDelegateHandle(NativeMediaSeqParseDelegateObject* self)
    {
        IntPtr handlePtr;

        handlePtr = new IntPtr(*(int*)self);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePtr;
        handle.Free();
        *(int*)self = 0;
    }

    /// <summary>
    /// Each copy owns a separate normal handle to the same object, so each slot must be freed with
    /// FreeSeqDelegateHandle on its own; the object stays reachable until all of them are freed.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    unsafe internal static NativeMediaSeqParseDelegateObject* CopySeqDelegateHandle(NativeMediaSeqParseDelegateObject* self, NativeMediaSeqParseDelegateObject* other)
    {
        IntPtr sourcePtr;
        IntPtr handlePtr;

        sourcePtr = new IntPtr(*(int*)other);
        System.Runtime.InteropServices.GCHandle source = (System.Runtime.InteropServices.GCHandle)sourcePtr;
        handlePtr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(source.Target);
        *(int*)self = (int)handlePtr.ToPointer();
        return self;
    }

    /// <summary>
    /// The ops block sits 8 bytes into the entry.
    /// </summary>
    unsafe internal static djinni.MediaSeqParseDelegateOps* GetSeqDelegateOps(djinni.DjinniLayout.ParseDelegateEntry* self)
    { return (djinni.MediaSeqParseDelegateOps*)((byte*)self + 8); }

    unsafe internal static cppcli_titancpp.MediaSeqParseDelegate GetSeqDelegateFromOps(djinni.MediaSeqParseDelegateOps* self)
    { return ResolveParseDelegate((NativeMediaSeqParseDelegateObject*)self); }

    /// <summary>
    /// Same storage as StoreListenerHandle: a new normal handle kept as an int, which overwrites
    /// the slot without freeing the old handle.
    /// </summary>
    unsafe internal static djinni.MediaSeqParseDelegateOps* StoreSeqDelegateInOps(djinni.MediaSeqParseDelegateOps* self, cppcli_titancpp.MediaSeqParseDelegate @ref)
    {
        IntPtr handlePtr;

        handlePtr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(@ref);
        *(int*)self = (int)handlePtr.ToPointer();
        return self;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    unsafe internal static bool HasWsValue(std.NativeMediaSeqParseDelegate* self)
    {
        int Result;

        // A zero object pointer at offset 0 means the shared delegate pointer is empty.
        if (*(int*)self == 0)
        {
            Result = 0;
        }
        else
        {
            Result = 1;
        }

        return (byte)Result != 0;
    }
}
