/*
 * Low-level helpers for native containers and for handles that cross between native and managed
 * code. Every field is read and written as a raw 32-bit value at a fixed byte offset, so the
 * layouts assume 4-byte pointers. The first group builds, swaps and tears down a node-based hash
 * table. Its parts are circular doubly linked lists with a self-linked sentinel, 36-byte nodes
 * whose key/string pair starts at offset 8, and a bucket array of 4-byte entries. Allocation for
 * nodes and buckets goes through AllocateNodes and AllocateArray, which choose a route by size.
 * The second group handles two-word shared handles (object pointer at offset 0, counter at offset
 * 4) for responses, tasks, report delegates and send parameters: initializers zero both words,
 * moves copy both words and zero the source, and release paths call DecrementRefCount only when a
 * counter exists.
 */
using bp_titancpp;
using cppcli_titancpp;
using std;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1 {
    /// <summary>
    /// Native sized release. FreeBuffer passes 36, the size AllocateNodes uses per node, and the
    /// proxy deleters pass 16, the size of a cache entry.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig|MethodImplOptions.Unmanaged)]
    internal extern static unsafe void delete(void* p0, uint p1);

    /// <summary>
    /// Unsized overload of the same native release, for callers that pass no block size.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.PreserveSig|MethodImplOptions.Unmanaged)]
    internal extern static unsafe void delete(void* p0);

    /// <summary>
    /// Builds a key/value pair in place. The 4-byte key goes to offset 0 and the string is
    /// copy-constructed at offset 4, so the caller's value is left as it was.
    /// </summary>
    internal static unsafe void InitPairNode(HashNodeAlloc* allocator, HashKeyValue* _Ptr, NervBatchUploadTaskExtInfoKey* key, NativeString* value) {
        HashKeyValue* pair = _Ptr;
        *(int*)_Ptr = *(int*)key;
        CopyConstructString((NativeString*)((nint)_Ptr + 4), value);
    }

    internal static unsafe void ResetNodeHandle(HashNode** _Obj) {
    }

    /// <summary>
    /// Stores the new pointer and returns the old one, so the caller takes over whatever node was
    /// held before. Both pointers are handled as 32-bit values.
    /// </summary>
    internal static unsafe HashNode* ExchangeNodePointer(HashNode** _Val, void** _New_val) {
        int previous = *(int*)_Val;
        *(int*)_Val = *(int*)_New_val;
        return (HashNode*)previous;
    }

    internal static unsafe HashBucketRef* AsListRef(HashBucketRef* _Val) {
        return _Val;
    }

    internal static unsafe void AssignNodePointer(HashNode** _Obj, HashNode** other) {
        *(int*)_Obj = *(int*)other;
    }

    internal static unsafe HashNodeBase* AsAllocatorRef(HashNodeBase* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// The head pointer (offset 0) and element count (offset 4) are zeroed before InitSentinelNode,
    /// so the count starts at 0 and offset 0 is then replaced only by the fresh sentinel. The move
    /// tag and allocator are not used, so the new list always allocates its own sentinel.
    /// </summary>
    internal static unsafe UploadVectorRaw* InitMoveListAlloc(UploadVectorRaw* self, _Move_allocator_tag tag, HashNodeAlloc* _Al) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;

        InitSentinelNode(self);

        return self;
    }

    /// <summary>
    /// Sets the three pointers (first at 0, last at 4, end at 8) to null, the state that
    /// ComputeVectorSize reports as 0 elements. The allocator argument is not read.
    /// </summary>
    internal static unsafe UploadVectorView* InitVectorEmpty(UploadVectorView* self, HashNodeBase* _Al) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
        return self;
    }

    internal static unsafe UploadVectorView* InitVectorEmptyAlloc(UploadVectorView* self, HashEquality* _Al) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// Only the float is stored, at offset 0. The tag and the args carry no data into the object.
    /// </summary>
    internal static unsafe FloatValuePair* InitFloatVariadic(FloatValuePair* self, _Zero_then_variadic_args_t tag, _Zero_then_variadic_args_t* args, float* value) {
        _Zero_then_variadic_args_t _Args3 = *args;
        *((float*)self) = *value;
        return self;
    }

    /// <summary>
    /// Offset 4 holds a node that has not been handed on. A non-null pointer goes back to native
    /// delete with size 36, the per-node size from AllocateNodes. A null pointer is skipped.
    /// </summary>
    internal static unsafe void FreeBuffer(HashNodeHolder* self) {
        uint buffer = (uint)(*(int*)((nint)self + 4));
        if (buffer != 0) {
            uint size = 36u;
            Module1.delete((void *)buffer, size);
        }
    }

    /// <summary>
    /// Offset 0 must already hold the allocator recorded by InitWithAllocator, because that value
    /// is passed to AllocateNodes. Offset 4 is cleared first and then holds the one new 36-byte
    /// node.
    /// </summary>
    internal static unsafe void ResetCapacity(HashNodeHolder* self) {
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 4) = (int)AllocateNodes((HashNodeAlloc*)*(int*)self, 1u);
    }

    /// <summary>
    /// Records the allocator and starts with no node, so FreeBuffer releases nothing until
    /// ResetCapacity has allocated one.
    /// </summary>
    internal static unsafe HashNodeHolder* InitWithAllocator(HashNodeHolder* self, HashNodeAlloc* _Al_) {
        *(int*)self = (int)_Al_;

        *(int*)((nint)self + 4) = 0;
        return self;
    }

    /// <summary>
    /// Exchanges the three 4-byte fields one at a time. Nothing is allocated or freed, so ownership
    /// of the bucket storage moves with the fields.
    /// </summary>
    internal static unsafe void SwapContainers(TriplePointerSet* self, TriplePointerSet* _Right) {
        HashBucket* third;
        HashBucket* second;
        HashBucket* first = (HashBucket*)*(int*)self;
        *(int*)self = *(int*)_Right;
        *(int*)_Right = (int)first;

        second = (HashBucket*)*(int*)((nint)self + 4);
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)((nint)_Right + 4) = (int)second;

        third = (HashBucket*)*(int*)((nint)self + 8);
        *(int*)((nint)self + 8) = *(int*)((nint)_Right + 8);
        *(int*)((nint)_Right + 8) = (int)third;
    }

    internal static unsafe HashNodeAlloc* AsNodeAllocator(ListAllocPair* self) {
        return (HashNodeAlloc*)self;
    }

    /// <summary>
    /// Only the node pointer is stored and the list argument is dropped, so two iterators are equal
    /// exactly when they point at the same node.
    /// </summary>
    internal static unsafe NodeIterator* InitIteratorNode(NodeIterator* self, HashNode* _Pnode, HashBucketRef* _Plist) {
        *(int*)self = (int)_Pnode;
        return self;
    }

    /// <summary>
    /// This is the largest count whose byte size, count × 36, still fits in 32 bits. 119304647 × 36
    /// = 4294967292, and one more node would wrap.
    /// </summary>
    internal static unsafe uint MaxNodeCount(UploadVectorRaw* self) {
        return 119304647u;
    }

    /// <summary>
    /// Element count kept at offset 4, next to the head pointer at offset 0.
    /// </summary>
    internal static unsafe uint ReadSizeField(UploadVectorRaw* self) {
        return (uint)(*(int*)((nint)self + 4));
    }

    /// <summary>
    /// Copies the head pointer, which is the self-linked sentinel from InitSentinelNode, into the
    /// caller's iterator.
    /// </summary>
    internal static unsafe HashBucket* CopyFirstField(UploadVectorRaw* self, HashBucket* result) {
        *(int*)result = *(int*)self;
        return result;
    }

    /// <summary>
    /// Swaps the head and count words. Each list keeps its own sentinel and nodes, so no link
    /// inside any node needs updating.
    /// </summary>
    internal static unsafe void SwapHeads(UploadVectorRaw* self, UploadVectorRaw* _Right) {
        uint size;
        HashNode* head = (HashNode*)*(int*)self;
        *(int*)self = *(int*)_Right;
        *(int*)_Right = (int)head;

        size = (uint)(*(int*)((nint)self + 4));
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)((nint)_Right + 4) = (int)size;
    }

    /// <summary>
    /// Same steps as InitMoveListAlloc: zero the head and count, then allocate a self-linked
    /// sentinel. The allocator argument is not read.
    /// </summary>
    internal static unsafe UploadVectorRaw* InitListEmptyAlloc(UploadVectorRaw* self, HashEquality* _Al) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;

        InitSentinelNode(self);

        return self;
    }

    internal static unsafe FloatValueBase* AsZbRef(FloatValuePair* self) {
        return (FloatValueBase*)self;
    }

    internal static unsafe float* AsFloatPointer(HashTable* self) {
        return (float*)self;
    }

    internal static unsafe float ReadFloat(HashTable* self) {
        return *(float*)self;
    }

    /// <summary>
    /// Reads the 32-bit word at offset 28 of the table as unsigned.
    /// </summary>
    internal static unsafe uint ReadFloatCount(HashTable* self) {
        return (uint)(*(int*)((nint)self + 28));
    }

    /// <summary>
    /// Copies the pointer stored at offset 4 of the table into the caller's iterator and returns
    /// that iterator.
    /// </summary>
    internal static unsafe HashBucket* ReadSecondField(HashTable* self, HashBucket* result) {
        *(int*)result = *(int*)((nint)self + 4);
        return result;
    }

    internal static unsafe HashBucket* InitIteratorPair(HashBucket* self, HashNode* node, HashBucketRef* bucket) {
        *(int*)self = (int)node;
        return self;
    }

    internal static unsafe HasherPair* InitFloatZero(HasherPair* self, _Zero_then_variadic_args_t tag, float* value) {
        *(float*)self = *value;
        return self;
    }

    /// <summary>
    /// Same layout as InitPairNode (key at 0, string copy at 4), but returns self so calls can be
    /// chained.
    /// </summary>
    internal static unsafe HashKeyValue* InitPairWithValue(HashKeyValue* self, NervBatchUploadTaskExtInfoKey* _Val1, NativeString* _Val2) {
        *(int*)self = *(int*)_Val1;

        CopyConstructString((NativeString*)((nint)self + 4), _Val2);

        return self;
    }

    internal static unsafe HashNode** AsNodeHandleRef(HashNode** _Val) {
        return _Val;
    }

    internal static unsafe HashNode** AsNodeHandleArg(HashNode** _Arg) {
        return _Arg;
    }

    internal static unsafe HashNodeAlloc* AsListArg(HashNodeAlloc* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Zeroes both words. The allocator argument has no state, so nothing from it is stored.
    /// </summary>
    internal static unsafe ListAllocPair* InitListOneArg(ListAllocPair* self, _One_then_variadic_args_t tag, HashNodeAlloc* _Val1) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }

    internal static unsafe HashNodeBase* AsAllocatorArg(HashNodeBase* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Zeroes all three pointer words, giving the same empty state as InitVectorEmpty.
    /// </summary>
    internal static unsafe HashNodeRaw* InitOneArgThree(HashNodeRaw* self, _One_then_variadic_args_t tag, HashNodeBase* _Val1) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
        return self;
    }

    internal static unsafe HashEquality* AsAllocatorArgAlt(HashEquality* _Arg) {
        return _Arg;
    }

    internal static unsafe HashNodeRaw* InitOneArgThreeAlt(HashNodeRaw* self, _One_then_variadic_args_t tag, HashEquality* _Val1) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// Swaps the two pointers through a temporary. Neither pointed-to object is touched.
    /// </summary>
    internal static unsafe void SwapSetPointers(HashBucket** _Left, HashBucket** _Right) {
        HashBucket* temp = (HashBucket*)*(int*)_Left;
        *(int*)_Left = *(int*)_Right;
        *(int*)_Right = (int)temp;
    }

    /// <summary>
    /// Reads the pointer held in the slot without advancing it.
    /// </summary>
    internal static unsafe HashBucket* DerefIterator(HashBucket** _It) {
        return (HashBucket*)*(int*)_It;
    }

    internal static unsafe void SwapNodeHandles(HashNode** _Left, HashNode** _Right) {
        HashNode* temp = (HashNode*)*(int*)_Left;
        *(int*)_Left = *(int*)_Right;
        *(int*)_Right = (int)temp;
    }

    internal static unsafe ListAllocPair* InitListOneArgAlt(ListAllocPair* self, _One_then_variadic_args_t tag, HashEquality* _Val1) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }

    /// <summary>
    /// This is the largest element count for which count &lt;&lt; 2 fits in 32 bits: 1073741823 × 4
    /// = 4294967292.
    /// </summary>
    internal static unsafe uint MaxVectorSize(UploadVectorView* self) {
        return 1073741823u;
    }

    /// <summary>
    /// Takes the byte distance from first (offset 0) to last (offset 4) and divides it by 4 with
    /// the shift. For example, first 0x1000 and last 0x1010 are 16 bytes apart, giving 4 elements.
    /// A zeroed vector gives 0.
    /// </summary>
    internal static unsafe uint ComputeVectorSize(UploadVectorView* self) {
        return (uint)(*(int*)((nint)self + 4) - *(int*)self >> 2);
    }

    /// <summary>
    /// Runs TidyDeallocate on the recorded table unless the stored pointer is null. Zeroing the
    /// field before this runs skips the cleanup.
    /// </summary>
    internal static unsafe void ReleaseClearGuard(HashTable._Clear_guard* self) {
        uint target = (uint)(*(int *)self);
        if (target != 0) {
            TidyDeallocate(target);
        }
    }

    /// <summary>
    /// Arms the guard with the table that ReleaseClearGuard will tidy.
    /// </summary>
    internal static unsafe HashTable._Clear_guard* InitClearGuard(HashTable._Clear_guard* self, HashTable* _Target_) {
        *(int*)self = (int)_Target_;
        return self;
    }

    /// <summary>
    /// Counts above 1073741823 are sent to ThrowLengthError before the shift, so the byte count
    /// cannot wrap.
    /// </summary>
    internal static unsafe HashBucket* AllocateArray(HashNodeBase* self, uint _Count) {
        if (_Count > 1073741823u)
        {
            ThrowLengthError();
        }

        // Each bucket entry is 4 bytes; for example, 10 entries give 40 bytes.
        uint bytes = _Count << 2;
        void* block;
        // A zero count returns null without calling any allocator.
        if (bytes == 0)
        {
            block = null;
        }
        else
        {
            // Requests of 4096 bytes or more use AllocateAligned and smaller ones use @new. For
            // example, 1024 entries are 4096 bytes and take the aligned path, while 1023 entries
            // are 4092 bytes and do not.
            if (bytes >= 4096u)
            {
                block = AllocateAligned(bytes);
            }
            else
            {
                block = @new(bytes);
            }
        }

        return (HashBucket*)block;
    }

    /// <summary>
    /// Compares only the stored node pointers, as the negation of EqualNodes.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NotEqualNodes(NodeIterator* self, NodeIterator* _Right) {
        return (byte)((*(int*)self == *(int*)_Right ? 1 : 0) == 0 ? 1 : 0) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EqualNodes(NodeIterator* self, NodeIterator* _Right) {
        return (byte)(*(int*)self == *(int*)_Right ? 1 : 0) != 0;
    }

    /// <summary>
    /// A node holds next at offset 0, prev at offset 4 and the value from offset 8, so the
    /// key/value pair starts 8 bytes into the node.
    /// </summary>
    internal static unsafe HashKeyValue* NodeValueAddress(NodeIterator* self) {
        return (HashKeyValue*)(*(int*)self + 8);
    }

    /// <summary>
    /// Same offset-8 rule, applied to a node reached through a bucket iterator.
    /// </summary>
    internal static unsafe HashKeyValue* NodeValueAddressFromSet(HashBucket* self) {
        return (HashKeyValue*)(*(int*)self + 8);
    }

    /// <summary>
    /// Moves the nodes [_First, _Last) of a circular doubly linked list (next at offset 0, prev at
    /// offset 4) to sit just before _Before. Only six links are rewritten and nothing is allocated.
    /// The three old prev pointers are read before any prev field is overwritten, so the final
    /// three writes can reuse them.
    /// </summary>
    internal static unsafe HashNode* SpliceNodes(HashNode* _Before, HashNode* _First, HashNode* _Last) {
        HashNode* beforePrev;
        HashNode* lastPrev;
        HashNode* firstPrev;
        // The node before _First now points forward to _Last, which closes the gap left by the
        // moved range.
        firstPrev = (HashNode*)*(int*)((nint)_First + 4);
        *(int*)firstPrev = (int)_Last;

        // The last moved node, the one before _Last, now points forward to _Before.
        lastPrev = (HashNode*)*(int*)((nint)_Last + 4);
        *(int*)lastPrev = (int)_Before;

        // The node before _Before now points forward to _First. The three prev writes that follow
        // mirror these forward links.
        beforePrev = (HashNode*)*(int*)((nint)_Before + 4);
        *(int*)beforePrev = (int)_First;

        *(int*)((nint)_Before + 4) = (int)lastPrev;
        *(int*)((nint)_Last + 4) = (int)firstPrev;
        *(int*)((nint)_First + 4) = (int)beforePrev;

        // Returns _Last, which stays where it was and now follows the node that used to precede
        // _First.
        return _Last;
    }

    internal static unsafe uint MaxNodeCountAlt(HashNodeAlloc* allocator) {
        return 119304647u;
    }

    internal static unsafe HashNode* AllocateNodes(HashNodeAlloc* self, uint _Count) {
        if (_Count > 119304647u)
        {
            ThrowLengthError();
        }

        uint bytes = _Count * 36u;
        void* block;
        if (bytes == 0u)
        {
            block = null;
        }
        else
        {
            if (bytes >= 4096u)
            {
                block = AllocateAligned(bytes);
            }
            else
            {
                block = @new(bytes);
            }
        }

        return (HashNode*)block;
    }

    internal static unsafe HashNodeAlloc* AsListPtr(UploadVectorRaw* self) {
        return (HashNodeAlloc*)self;
    }

    /// <summary>
    /// Allocates one node and points its next and prev at itself, so an empty list is a single
    /// self-linked node and link walks never meet null. The list's head pointer is set only after
    /// the links are in place.
    /// </summary>
    internal static unsafe void InitSentinelNode(UploadVectorRaw* self) {
        HashNode* head = AllocateNodes((HashNodeAlloc*)self, 1u);

        *(int*)head = (int)head;
        *(int*)((nint)head + 4) = (int)head;
        *(int*)self = (int)head;
    }

    internal static unsafe KeyEqualTo* AsPairRef(HasherPair* self) {
        return (KeyEqualTo*)self;
    }

    internal static unsafe float* AsFloatPtrFromU(HashTable* self) {
        return (float*)self;
    }

    internal static unsafe float* AsFloatPtrFromH(HashHasher* self) {
        return (float*)self;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EqualPairKeys(KeyEqualTo* self, NervBatchUploadTaskExtInfoKey* _Left, NervBatchUploadTaskExtInfoKey* _Right) {
        return (byte)(*(int*)_Left == *(int*)_Right ? 1 : 0) != 0;
    }

    [SpecialName]
    internal static unsafe HashNodeAlloc* AssignList(HashNodeAlloc* self, HashNodeAlloc* other) {
        return self;
    }

    [SpecialName]
    internal static unsafe HashNodeBase* AssignVector(HashNodeBase* self, HashNodeBase* other) {
        return self;
    }

    internal static unsafe HashNodeBase* AssignVectorFromAlloc(HashNodeBase* self, HashEquality* other) {
        return self;
    }

    internal static unsafe HashNodeAlloc* AssignListFromAlloc(HashNodeAlloc* self, HashEquality* other) {
        return self;
    }

    internal static unsafe HashNodeAlloc* AsListRefSelf(HashNodeAlloc* _Arg) {
        return _Arg;
    }

    internal static unsafe HashBucket** AsPointerArg(HashBucket** _Arg) {
        return _Arg;
    }

    internal static unsafe void NoopRange(HashBucket** _First, HashBucket** _Last) {
    }

    internal static unsafe HashNode** AsHandleArg(HashNode** _Arg) {
        return _Arg;
    }

    internal static unsafe void AssignHandle(HashNode** _Obj, HashNode** other) {
        *(int*)_Obj = *(int*)other;
    }

    /// <summary>
    /// Advances the range: the second field becomes the current one, and that pointer is returned.
    /// </summary>
    internal static unsafe HashBucket* ReadNextIterator(IteratorRange* self) {
        int next = *(int*)((nint)self + 4);
        *(int*)self = next;
        return (HashBucket*)next;
    }

    internal static unsafe void NoopIterator(IteratorRange* self) {
    }

    /// <summary>
    /// Both fields start at the destination, so ReadNextIterator keeps returning _Dest until the
    /// second field is moved on.
    /// </summary>
    internal static unsafe IteratorRange* InitIteratorRange(IteratorRange* self, HashBucket* _Dest) {
        *(int*)self = (int)_Dest;
        *(int*)((nint)self + 4) = (int)_Dest;
        return self;
    }

    internal static unsafe HashNodeBase* AsVectorRef(HashNodeRaw* self) {
        return (HashNodeBase*)self;
    }

    /// <summary>
    /// Zeroes all three pointers of the set, the same empty state as InitVectorEmpty.
    /// </summary>
    internal static unsafe TriplePointerSet* InitSetThree(TriplePointerSet* self) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
        return self;
    }

    internal static unsafe uint MaxVectorSizeAlt(HashNodeBase* allocator) {
        return 1073741823u;
    }

    internal static unsafe HashNodeAlloc* AsListRefAlt(ListAllocPair* self) {
        return (HashNodeAlloc*)self;
    }

    internal static unsafe HashBucketRef* InitSetEmpty(HashBucketRef* self) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }

    internal static unsafe float* AsFloatRefAlt(HashHasher* self) {
        return (float*)self;
    }

    internal static unsafe HashBucket* AsIteratorArg(HashBucket* _Arg) {
        return _Arg;
    }

    internal static unsafe HashNode** AsHandleArgAlt(HashNode** _Arg) {
        return _Arg;
    }

    internal static unsafe HashBucket* AsIteratorArgAlt(HashBucket* _Val) {
        return _Val;
    }

    internal static unsafe void NoopBuffer(HashBucketRef* self) {
    }

    /// <summary>
    /// Placement form: returns the given address unchanged so the object is built in storage the
    /// caller already owns. The size is ignored.
    /// </summary>
    internal static unsafe void* PlacementNew(uint size, void* _Where, ListScope.__clr_placement_new_t tag) {
      return _Where;
    }

    /// <summary>
    /// Offset 0 of the two-word handle is the object pointer. Offset 4 is the counter released by
    /// FreeResponseBuffer.
    /// </summary>
    internal static unsafe bp_titancpp.NervResponse* ReadResponseHandle(NativeNervResponse* self) {
        return (bp_titancpp.NervResponse*)*(int*)self;
    }

    internal static unsafe NervResponseCppProxy WrapResponseProxy(NativeNervResponse* cppRef) {
        return CreateResponseProxy(cppRef);
    }

    /// <summary>
    /// The native handle sits 8 bytes into a proxy cache entry.
    /// </summary>
    internal static unsafe NativeNervResponse* ResponseProxyFromPtr(djinni.ProxyCache.ResponseProxyEntry* self) {
        return (NativeNervResponse*)((nint)self + 8);
    }

    /// <summary>
    /// True when the object pointer is non-null. The counter word is not checked.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasResponseHandle(NativeNervResponse* self) {
        int present;
        if (*(int*)self == 0)
        {
            present = 0;
        }
        else
        {
            present = 1;
        }
        return (byte)present != 0;
    }

    /// <summary>
    /// Releases one reference through DecrementRefCount only when a counter exists, so an empty
    /// handle (both words 0) does nothing. The words are not cleared afterwards.
    /// </summary>
    internal static unsafe void FreeResponseBuffer(NativeNervResponse* self) {
        uint counter = (uint)(*(int*)((nint)self + 4));
        if (counter != 0)
        {
            DecrementRefCount(counter);
        }
    }

    /// <summary>
    /// Zeroes both words, the empty state that HasResponseHandle reports as false.
    /// </summary>
    internal static unsafe NativeNervResponse* InitResponseEmpty(NativeNervResponse* self, void* nullValue) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }

    internal static unsafe ResponseSharedPtr* InitResponseZero(ResponseSharedPtr* self) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }

    /// <summary>
    /// Destroys the entry's contents first. Bit 0 of _Flags then decides whether the 16-byte block
    /// itself is also freed, so with flags 0 the memory stays with the caller. Self is returned
    /// either way.
    /// </summary>
    internal static unsafe void* DeleteResponseProxy(djinni.ProxyCache.ResponseProxyEntry* self, uint _Flags) {
        DestroyResponseProxy(self);

        if ((_Flags & 1u) != 0u)
        {
            Module1.delete((void*)self, 16u);
        }

        return (void *)self;
    }

    internal static unsafe NativeNervResponse* PassThroughResponse(NativeNervResponse* _Arg) {
        return _Arg;
    }

    internal static unsafe void FreeResponseBuffer2(ResponseSharedPtr* self) {
        uint counter = (uint)(*(int*)((nint)self + 4));
        if (counter != 0)
        {
            DecrementRefCount(counter);
        }
    }

    internal static unsafe bp_titancpp.NervResponse* ReadResponseHandle2(ResponseSharedPtr* self) {
        return (bp_titancpp.NervResponse*)*(int*)self;
    }

    internal static unsafe bp_titancpp.NervResponse* ReadResponseFromPtr(NativeNervResponse* ptr) {
        return (bp_titancpp.NervResponse*)*(int*)ptr;
    }

    internal static unsafe void* PlacementNew(uint size, void* _Where, ResponseScope.__clr_placement_new_t tag) {
      return _Where;
    }

    /// <summary>
    /// Same two-word layout as the response handle, with the task object pointer at offset 0.
    /// </summary>
    internal static unsafe bp_titancpp.NervTask* ReadTaskHandle(NativeNervTask* self) {
        return (bp_titancpp.NervTask*)*(int*)self;
    }

    internal static unsafe NervTaskCppProxy WrapTaskProxy(NativeNervTask* cppRef) {
        return CreateTaskProxy(cppRef);
    }

    /// <summary>
    /// Converts by numeric value, so the two enums must give each state the same number.
    /// </summary>
    internal static cppcli_titancpp.NervTaskState ConvertTaskState(bp_titancpp.NervTaskState state) {
        return (cppcli_titancpp.NervTaskState)state;
    }

    internal static unsafe NativeNervTask* TaskProxyFromPtr(djinni.ProxyCache.TaskProxyEntry* self) {
        return (NativeNervTask*)((nint)self + 8);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasTaskHandle(NativeNervTask* self) {
        int present;
        if (*(int*)self == 0)
        {
            present = 0;
        }
        else
        {
            present = 1;
        }
        return (byte)present != 0;
    }

    internal static unsafe NativeNervTask* InitTaskEmpty(NativeNervTask* self, void* nullValue) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }

    internal static unsafe TaskSharedPtr* InitTaskList(TaskSharedPtr* self) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }

    /// <summary>
    /// Same order as DeleteResponseProxy: contents are destroyed first, then the 16-byte block is
    /// freed only when bit 0 of _Flags is set.
    /// </summary>
    internal static unsafe void* DeleteTaskProxy(djinni.ProxyCache.TaskProxyEntry* self, uint _Flags) {
        DestroyTaskProxy(self);

        if ((_Flags & 1u) != 0u)
        {
            Module1.delete((void*)self, 16u);
        }

        return (void *)self;
    }

    internal static unsafe NativeNervTask* PassThroughTask(NativeNervTask* _Arg) {
        return _Arg;
    }

    internal static unsafe bp_titancpp.NervTask* ReadTaskHandle2(TaskSharedPtr* self) {
        return (bp_titancpp.NervTask*)*(int*)self;
    }

    internal static unsafe bp_titancpp.NervTask* ReadTaskFromPtr(NativeNervTask* ptr) {
        return (bp_titancpp.NervTask*)*(int*)ptr;
    }

    /// <summary>
    /// The placement forms for the remaining scopes behave the same way and hand back _Where
    /// unchanged.
    /// </summary>
    internal static unsafe void* PlacementNew(uint size, void* _Where, TaskScope.__clr_placement_new_t tag) {
      return _Where;
    }

    internal static unsafe void* PlacementNew(uint size, void* _Where, UploadScope.__clr_placement_new_t tag) {
      return _Where;
    }

    internal static unsafe void* PlacementNew(uint size, void* _Where, BatchScope.__clr_placement_new_t tag) {
      return _Where;
    }

    internal static unsafe void* PlacementNew(uint size, void* _Where, StatScope.__clr_placement_new_t tag) {
      return _Where;
    }

    internal static unsafe void* PlacementNew(uint size, void* _Where, ReportScope.__clr_placement_new_t tag) {
      return _Where;
    }

    /// <summary>
    /// The matching placement delete releases nothing, because placement new allocated nothing.
    /// </summary>
    internal static unsafe void delete(void* A_0, void* A_1, ReportScope.__clr_placement_new_t A_2) {
    }

    /// <summary>
    /// The managed ReportDelegate is held in a GCHandle slot 12 bytes into the proxy. The native
    /// string and data are converted to managed values before ReportStat is called, and delay is
    /// passed through as given.
    /// </summary>
    internal static unsafe void ReportStatEvent(ReportDelegateCsProxy* self, NativeString* eventId, ElementPointer* data, [MarshalAs(UnmanagedType.U1)] bool delay) {
        GetDelegateFromHandle((GcHandleSlot2*)((nint)self + 12)).ReportStat(ToManagedString(eventId), ToManagedData(data), delay);
    }

    /// <summary>
    /// Copies the native bytes into a new managed array before forwarding, so the delegate never
    /// sees native memory.
    /// </summary>
    internal static unsafe void ReportStatBaseEvent2(ReportDelegateCsProxy* self, NativeByteArray* msg, int uri, [MarshalAs(UnmanagedType.U1)] bool delay) {
        GetDelegateFromHandle((GcHandleSlot2*)((nint)self + 12)).ReportStatBaseEvent(CopyToByteArray(msg), uri, delay);
    }

    internal static unsafe cppcli_titancpp.ReportDelegate GetReportDelegate(ReportDelegateCsProxy* self) {
        return GetDelegateFromHandle((GcHandleSlot2*)((nint)self + 12));
    }

    internal static unsafe void FreeReportHandle(djinni.ReportDelegateHandle* self) {
        FreeGcHandle((GcHandleSlot2*)self);
    }

    /// <summary>
    /// Fills self's slot with a fresh GCHandle to rhs's target through CopyGcHandle. Any handle
    /// previously in self is not freed here.
    /// </summary>
    internal static unsafe djinni.ReportDelegateHandle* AssignReportHandle(djinni.ReportDelegateHandle* self, djinni.ReportDelegateHandle* rhs) {
        CopyGcHandle((GcHandleSlot2*)self, (GcHandleSlot2*)rhs);
        return self;
    }

    internal static unsafe djinni.ReportDelegateHandle* PassThroughReportHandle(djinni.ReportDelegateHandle* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Takes both words from _Right and zeroes them there, so only one holder will release the
    /// counter. No reference count changes on a move.
    /// </summary>
    internal static unsafe AfqCell* MoveSharedHandle(AfqCell* self, ReportSharedPtr* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);

        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;

        return self;
    }

    internal static unsafe void FreeSharedBuffer(ReportSharedPtr* self) {
        uint counter = (uint)(*(int*)((nint)self + 4));
        if (counter != 0)
        {
            DecrementRefCount(counter);
        }
    }

    internal static unsafe bp_titancpp.ReportDelegate* ReadDelegatePtr(ReportDelegatePtr* self) {
        return (bp_titancpp.ReportDelegate*)*(int*)self;
    }

    /// <summary>
    /// Rebuilds the GCHandle from the 32-bit value in the slot, frees it, then zeroes the slot so a
    /// later read sees 0 rather than a freed handle.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeGcHandle(GcHandleSlot2* self) {
        nint handlePtr = (nint)new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Free();
        *(int*)self = 0;
    }

    /// <summary>
    /// Allocates a new handle to the same managed object instead of copying the handle value. Each
    /// slot can then be freed on its own without invalidating the other.
    /// </summary>
    [SpecialName]
    internal static unsafe GcHandleSlot2* CopyGcHandle(GcHandleSlot2* self, GcHandleSlot2* r) {
        nint sourcePtr = (nint)new IntPtr(*(int*)r);
        IntPtr copy;
        GCHandle source = (GCHandle)sourcePtr;
        copy = (nint)GCHandle.Alloc(source.Target);
        *(int*)self = (int)copy.ToPointer();
        return self;
    }

    internal static unsafe djinni.ReportDelegateHandle* ReportFromLr(djinni.DjinniLayout.ReportProxyEntry* self) {
        return (djinni.ReportDelegateHandle*)((nint)self + 8);
    }

    internal static unsafe cppcli_titancpp.ReportDelegate GetReportDelegateFromAfr(djinni.ReportDelegateHandle* ptr) {
        return GetDelegateFromHandle((GcHandleSlot2*)ptr);
    }

    /// <summary>
    /// Allocates a normal GCHandle, which keeps the delegate alive until FreeReportHandle frees the
    /// slot.
    /// </summary>
    internal static unsafe djinni.ReportDelegateHandle* CreateReportHandle(djinni.ReportDelegateHandle* self, cppcli_titancpp.ReportDelegate t) {
        IntPtr handle = (nint)GCHandle.Alloc(t);
        *(int*)self = (int)handle.ToPointer();
        return self;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasSharedHandle(AfqCell* self) {
        int present;
        if (*(int*)self == 0)
        {
            present = 0;
        }
        else
        {
            present = 1;
        }
        return (byte)present != 0;
    }

    internal static unsafe void FreeSharedBuffer2(AfqCell* self) {
        uint counter = (uint)(*(int*)((nint)self + 4));
        if (counter != 0)
        {
            DecrementRefCount(counter);
        }
    }

    internal static unsafe AfqCell* InitSharedEmpty(AfqCell* self, void* nullValue) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }

    internal static unsafe ReportDelegatePtr* InitGcEmpty(ReportDelegatePtr* self) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }

    internal static unsafe djinni.ReportDelegateHandle* PassThroughAfr(djinni.ReportDelegateHandle* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Same move as MoveSharedHandle, written with int indexing: both words are copied and then
    /// cleared in the source.
    /// </summary>
    internal static unsafe MovablePairSource* MoveSharedToIm(MovablePairSource* self, ReportSharedPtr* _Right) {
        *((int*)self + 0) = *((int*)_Right + 0);
        *((int*)self + 1) = *((int*) _Right + 1);

        *((int*)_Right + 0) = 0;
        *((int*)_Right + 1) = 0;
        return self;
    }

    internal static unsafe ReportSharedPtr* PassThroughAft(ReportSharedPtr* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Moves object and counter into self and empties _Right. Self's old words are overwritten
    /// without being released.
    /// </summary>
    internal static unsafe void MoveSharedFromAfx(ReportDelegatePtr* self, ReportProxyPtr* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((nint)self + 4) = *(int*) ((nint)_Right + 4);

        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
    }

    internal static unsafe cppcli_titancpp.ReportDelegate GetDelegateFromPtr(djinni.ReportDelegateHandle* ptr) {
        return GetDelegateFromHandle((GcHandleSlot2*)ptr);
    }

    internal static unsafe void FreeAfxBuffer(ReportProxyPtr* self) {
        uint counter = (uint)(*(int*)((nint)self + 4));
        if (counter != 0)
        {
            DecrementRefCount(counter);
        }
    }

    internal static unsafe void FreeAfvBuffer(ReportDelegatePtr* self) {
        uint counter = (uint)(*(int*)((nint)self + 4));
        if (counter != 0)
        {
            DecrementRefCount(counter);
        }
    }

    /// <summary>
    /// Casts the handle's Target to ReportDelegate. A handle made for any other type would fail
    /// this cast.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe cppcli_titancpp.ReportDelegate GetDelegateFromHandle(GcHandleSlot2* self) {
        nint handlePtr = (nint)new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        return (cppcli_titancpp.ReportDelegate)handle.Target;
    }

    internal static unsafe GcHandleSlot2* CopyGcHandleFromDelegate(GcHandleSlot2* self, cppcli_titancpp.ReportDelegate t) {
        IntPtr handle = (nint)GCHandle.Alloc(t);
        *(int*)self = (int)handle.ToPointer();
        return self;
    }

    /// <summary>
    /// Unlike HasSharedHandle, this reads through the handle to the managed object and tests
    /// whether Target is null.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasDelegate(djinni.ReportDelegateHandle* self) {
        int present;
        if (GetDelegateFromHandle((GcHandleSlot2*)self) == null)
        {
            present = 0;
        }
        else
        {
            present = 1;
        }
        return (byte)present != 0;
    }

    internal static unsafe ReportSharedPtr* InitAftEmpty(ReportSharedPtr* self) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;

        return self;
    }

    internal static unsafe ReportProxyPtr* InitAfxEmpty(ReportProxyPtr* self) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }

    internal static unsafe ReportDelegateCsProxy* PassThroughProxy(ReportDelegateCsProxy* _Val) {
        return _Val;
    }

    /// <summary>
    /// Stores the object and counter pointers exactly as given. No reference is added here.
    /// </summary>
    internal static unsafe void SetSharedPointers(ReportSharedPtr* self, ReportDelegateCsProxy* _Px, _Ref_count_base* _Rx) {
        *(int*)self = (int)_Px;
        *(int*)((nint)self + 4) = (int)_Rx;
    }

    internal static unsafe void MoveAfxToJm(CountRef* self, ReportProxyPtr* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);

        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
    }

    /// <summary>
    /// Takes the counter from _Right but the object pointer from _Px, so the result can point at a
    /// different object that shares _Right's count. _Right is emptied.
    /// </summary>
    internal static unsafe ReportSharedPtr* MoveAftFromIm(ReportSharedPtr* self, MovablePairSource* _Right, ReportDelegateCsProxy* _Px) {
        *(int*)self = (int)_Px;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);

        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return self;
    }

    internal static unsafe ReportSharedPtr* MoveAft(ReportSharedPtr* self, ReportSharedPtr* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);

        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return self;
    }

    /// <summary>
    /// Hands the proxy and the packed arguments to ReportViaProxy without inspecting them.
    /// </summary>
    internal static unsafe void ForwardReport(ReportDelegateCsProxy* _Obj, djinni.HandleValue* _Args) {
        ReportViaProxy(_Obj, _Args);
    }

    /// <summary>
    /// Same split as MoveAftFromIm: the pointer comes from _Px, the counter from _Other, and _Other
    /// is zeroed.
    /// </summary>
    internal static unsafe void SetAfxFromIm(ReportProxyPtr* self, MovablePairSource* _Other, ReportDelegateCsProxy* _Px) {
        *(int*)self = (int)_Px;
        *(int*)((nint)self + 4) = *(int*)((nint)_Other + 4);

        *(int*)_Other = 0;
        *(int*)((nint)_Other + 4) = 0;
    }

    internal static unsafe void MoveAfx(ReportProxyPtr* self, ReportProxyPtr* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);

        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
    }

    internal static unsafe void* PlacementNew(uint size, void* _Where, SendParamsScope.__clr_placement_new_t tag) {
      return _Where;
    }

    internal static unsafe void delete(void* A_0, void* A_1, SendParamsScope.__clr_placement_new_t A_2) {
    }

    /// <summary>
    /// Each SendParams accessor below reads the managed object from the GCHandle slot at offset 12
    /// of the proxy and returns its answer unchanged.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CanEarlySendProxy(SendParamsCsProxy* self) {
        return GetSendParamsFromHandle((NativeHandle*)((nint)self + 12)).CanEarlySend();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NeedAuthProxy(SendParamsCsProxy* self) {
        return GetSendParamsFromHandle((NativeHandle*)((nint)self + 12)).NeedAuth();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasResponseProxy(SendParamsCsProxy* self) {
        return GetSendParamsFromHandle((NativeHandle*)((nint)self + 12)).HasResponse();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NeedPreSendProxy(SendParamsCsProxy* self) {
        return GetSendParamsFromHandle((NativeHandle*)((nint)self + 12)).NeedPreSend();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool QuickResendProxy(SendParamsCsProxy* self) {
        return GetSendParamsFromHandle((NativeHandle*)((nint)self + 12)).QuickResend();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsCustomTimeoutProxy(SendParamsCsProxy* self) {
        return GetSendParamsFromHandle((NativeHandle*)((nint)self + 12)).IsCustomTimeout();
    }

    /// <summary>
    /// The int accessors follow the same path and return the managed value without range checks.
    /// </summary>
    internal static unsafe int GetTimeoutProxy(SendParamsCsProxy* self) {
        return GetSendParamsFromHandle((NativeHandle*)((nint)self + 12)).GetTimeout();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsCustomResendCountProxy(SendParamsCsProxy* self) {
        return GetSendParamsFromHandle((NativeHandle*)((nint)self + 12)).IsCustomResendCount();
    }

    internal static unsafe int GetResendCountProxy(SendParamsCsProxy* self) {
        return GetSendParamsFromHandle((NativeHandle*)((nint)self + 12)).GetResendCount();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsCustomPriorityProxy(SendParamsCsProxy* self) {
        return GetSendParamsFromHandle((NativeHandle*)((nint)self + 12)).IsCustomPriority();
    }

    internal static unsafe int GetPriorityProxy(SendParamsCsProxy* self) {
        return GetSendParamsFromHandle((NativeHandle*)((nint)self + 12)).GetPriority();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsCustomSendChannelProxy(SendParamsCsProxy* self) {
        return GetSendParamsFromHandle((NativeHandle*)((nint)self + 12)).IsCustomSendChannel();
    }

    internal static unsafe int GetSendChannelProxy(SendParamsCsProxy* self) {
        return GetSendParamsFromHandle((NativeHandle*)((nint)self + 12)).GetSendChannel();
    }

    internal static unsafe cppcli_titancpp.SendParams GetSendParams(SendParamsCsProxy* self) {
        return GetSendParamsFromHandle((NativeHandle*)((nint)self + 12));
    }

    /// <summary>
    /// Frees the handle through the same FreeGcHandle path as the report delegate, leaving the slot
    /// at 0.
    /// </summary>
    internal static unsafe void FreeSendParamsHandle(djinni.SendParamsHandle* self) {
        FreeGcHandle((NativeHandle*)self);
    }

    internal static unsafe djinni.SendParamsHandle* AssignSendParamsHandle(djinni.SendParamsHandle* self, djinni.SendParamsHandle* other) {
        CopyGcHandle((NativeHandle*)self, (NativeHandle*)other);
        return self;
    }

    internal static unsafe bp_titancpp.SendParams* ReadSendParamsPtr(NativePointerPair* self) {
        return (bp_titancpp.SendParams*)*(int*)self;
    }

    internal static unsafe djinni.SendParamsHandle* PassThroughSendParams(djinni.SendParamsHandle* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Moves object and counter from the shared pair and zeroes the source, so only self will
    /// release the count.
    /// </summary>
    internal static unsafe NativePointerPair* MoveSendParams(NativePointerPair* self, SharedPtrPair* _Right) {
        *(int*)self = *(int*)_Right;
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);

        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;

        return self;
    }

    internal static unsafe SendParamsCppProxy WrapSendParamsProxy(NativePointerPair* cppRef) {
        return CreateSendParamsProxy(cppRef);
    }

    /// <summary>
    /// Same release rule as the other handles: DecrementRefCount runs only when the counter at
    /// offset 4 is non-null.
    /// </summary>
    internal static unsafe void FreeSendParamsBuffer(SharedPtrPair* self) {
        uint counter = (uint)(*(int*)((nint)self + 4));
        if (counter != 0)
        {
            DecrementRefCount(counter);
        }
    }
}
