internal partial class Module1 {
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsLoadFactorBelowLimit(std.beb* self) {
        float maxLoad = *(float*)self;
        int result;
        // The count plus one is taken as unsigned and rounded through float before dividing, so
        // very large counts lose precision. If the bucket count is zero, the quotient is positive
        // infinity and the test is true.
        if (maxLoad < (double)(float)(double)(uint)(*(int*)((nint)self + 8) + 1) / (double)(float)(double)(uint)(*(int*)((nint)self + 28))) {
            result = 1;
        } else {
            result = 0;
        }
        return (byte)result != 0;
    }
    /// <summary>
    /// Links _Newnode into the circular doubly linked list just before _Insert_before, increments
    /// the element count, then updates the bucket chosen by _Hashval. Each node keeps its next
    /// pointer at offset 0 and its previous pointer at offset 4. Each bucket is 8 bytes: its first
    /// node, then its last node. Pointers are stored as 32-bit ints, so this layout assumes 4-byte
    /// pointers.
    /// </summary>
    internal static unsafe std.bfb* InsertNodeIntoHashTable(std.beb* self, uint _Hashval, std.bfb* _Insert_before, std.bfb* _Newnode) {
        std.bdw* bucket, bucketLow;
        std.bfb* previous;
        uint low;
        std.bfb* prevLink = (std.bfb*)((nint)_Insert_before + 4);
        // The old predecessor is captured before relinking, because the bucket checks below
        // compare the bucket's last node against it.
        previous = (std.bfb*)*(int*)prevLink;
        *(int*)((nint)self + 8) = *(int*)((nint)self + 8) + 1;
        *(int*)_Newnode = (int)_Insert_before;
        *(int*)((nint)_Newnode + 4) = (int)previous;
        *(int*)previous = (int)_Newnode;
        *(int*)prevLink = (int)_Newnode;
        std.bdw* buckets = (std.bdw*)*(int*)((nint)self + 12);
        // The bucket index is the hash ANDed with the mask at offset 24, not a modulo. It is
        // scaled by 8 bytes per bucket. For example, with mask 7 and hash 0x2D, the index is 5, so
        // the bucket starts 40 bytes into the array.
        bucket = (std.bdw*)((*(int*)((nint)self + 24) & (int)_Hashval) * 8 + (nint)buckets);
        bucketLow = bucket;
        low = (uint)(*(int*)bucketLow);
        // A bucket whose first slot equals the list end pointer at offset 4 is empty, so the new
        // node becomes both its first and last node. If the node was inserted before the bucket's
        // first node, it becomes the new first node. If it was inserted after the bucket's last
        // node, it becomes the new last node. Any other position lies inside the bucket's range
        // and leaves the bucket unchanged.
        if ((int)low == *(int*)((nint)self + 4)) {
            *(int*)bucketLow = (int)_Newnode;
            *(int*)((nint)bucket + 4) = (int)_Newnode;
        } else if (!((nint)(nuint)low != (nint)_Insert_before)) {
            *(int*)bucketLow = (int)_Newnode;
        } else if (!((nint)(nuint)(uint)(*(int*)((nint)bucket + 4)) != (nint)previous)) {
            *(int*)((nint)bucket + 4) = (int)_Newnode;
        }
        // Returns the inserted node so the caller can form an iterator to it without searching.
        return _Newnode;
    }
    internal static unsafe void SwapTableHandles(std.beq* self, std.beq* _Other) {
        // std.beq is swapped through the same two-word layout SwapRefCountHandles uses: an object
        // pointer at offset 0 and a reference-count pointer at offset 4.
        SwapRefCountHandles((CountRef*)self, (CountRef*)_Other);
    }
    internal static unsafe void ReleaseTableHandle(std.beq* self) {
        jqg((CountRef*)self);
    }
    /// <summary>
    /// Exchanges both 4-byte words of the two pairs. No reference count is touched, because
    /// ownership only trades places.
    /// </summary>
    internal static unsafe void SwapBucketPairs(std.bez* self, std.bez* _Right) {
        std._Ref_count_base* refCount;
        nerv.NervTaskCallback* callback = (nerv.NervTaskCallback*)*(int*)self;
        *(int*)self = *(int*)_Right;
        *(int*)_Right = (int)callback;
        refCount = (std._Ref_count_base*)*(int*)((nint)self + 4);
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)((nint)_Right + 4) = (int)refCount;
    }
    internal static unsafe void ReleaseBucketArray(std.bez* self) {
        // The word at offset 4 is handed to dzc only when it is nonzero, so releasing an empty
        // pair does nothing.
        uint refCount = (uint)(*(int*)((nint)self + 4));
        if (refCount != 0u) {
            dzc(refCount);
        }
    }
    /// <summary>
    /// Stores only the node pointer. The list argument is accepted but not used.
    /// </summary>
    internal static unsafe std.bdw* InitializeBucketHead(std.bdw* self, std.bfb* node, std.bfm* list) {
        *(int*)self = (int)node;
        return self;
    }
    internal static unsafe std.bfn* InitializeFloatValue(std.bfn* self, std._Zero_then_variadic_args_t tag, float* value) {
        *(float*)self = *value;
        return self;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AreBatchKeysEqual(std.bex* self, zensalio_djinni.BatchUploadTaskExtInfoKey* _Keyval1, zensalio_djinni.BatchUploadTaskExtInfoKey* _Keyval2) {
        // Compares only the leading 32-bit value of each key. It returns true when those values
        // differ and false when they match.
        return (byte)((byte)(*(int*)_Keyval1 == *(int*)_Keyval2 ? 1 : 0) == 0 ? 1 : 0) != 0;
    }
    internal static unsafe std.bfb** GetNodeAddress(std.bfb** _Arg) {
        return _Arg;
    }
    internal static unsafe std.bfc* InitializeKeyPointer(std.bfc* self, zensalio_djinni.BatchUploadTaskExtInfoKey* _This_arg) {
        *(int*)self = (int)_This_arg;
        return self;
    }
    internal static unsafe std.bfg* GetValueAddress(std.bfg* _Val) {
        return _Val;
    }
    internal static unsafe std.bfc* GetKeyPointerAddress(std.bfc* _Arg) {
        return _Arg;
    }
    internal static unsafe std.bfb** GetNodeHandleAddress(std.bfb** _Arg) {
        return _Arg;
    }
    internal static unsafe std.bfh* InitializeIntPointer(std.bfh* self, int* _This_arg) {
        *(int*)self = (int)_This_arg;
        return self;
    }
    internal static unsafe std.bfh* GetIntPointerAddress(std.bfh* _Arg) {
        return _Arg;
    }
    internal static unsafe void DiscardNodeHandle(std.bfb** _Obj) {
    }
    internal static unsafe std.bey* GetIteratorAddress(std.bey* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Zeroes all three words. The tag and the _Val1 argument are not used.
    /// </summary>
    internal static unsafe std.bfk* InitializeEmptyList(std.bfk* self, std._One_then_variadic_args_t tag, std.bey* _Val1) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
        return self;
    }
    /// <summary>
    /// Stores *_New_val into *_Val and returns the value that was there before, as an exchange
    /// operation.
    /// </summary>
    internal static unsafe std.bfb* ExchangeNodePointer(std.bfb** _Val, void** _New_val) {
        int old = *(int*)_Val;
        *(int*)_Val = *(int*)_New_val;
        return (std.bfb*)old;
    }
    internal static unsafe void SwapNodeTaskPointers(nerv.NervTask** _Left, nerv.NervTask** _Right) {
        nerv.NervTask* temp = *_Left;
        *_Left = *_Right;
        *_Right = temp;
    }
    internal static unsafe void SwapTaskInfoPointers(zensalio_djinni.TaskInfo** _Left, zensalio_djinni.TaskInfo** _Right) {
        zensalio_djinni.TaskInfo* temp = *_Left;
        *_Left = *_Right;
        *_Right = temp;
    }
    internal static unsafe void SwapResponsePointers(bp_titancpp.NervResponse** _Left, bp_titancpp.NervResponse** _Right) {
        bp_titancpp.NervResponse* temp = *_Left;
        *_Left = *_Right;
        *_Right = temp;
    }
    internal static unsafe std.bdw* GetBucketFromIterator(std.bdw** _It) {
        return *_It;
    }
    internal static unsafe std.bfp* InitializeEmptyPair(std.bfp* self, std._One_then_variadic_args_t tag, std.bey* _Val1) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }
    internal static unsafe void AssignNodeHandle(std.bfb** _Obj, std.bfb** source) {
        *_Obj = *source;
    }
    internal static unsafe void SwapCallbackPointers(nerv.NervTaskCallback** _Left, nerv.NervTaskCallback** _Right) {
        nerv.NervTaskCallback* temp = *_Left;
        *_Left = *_Right;
        *_Right = temp;
    }
    internal static unsafe void ReleaseNodeArray(std.bfj* self) {
        // The block at offset 4 is freed as a single 36-byte node, the same size AllocateNodes
        // uses for a count of 1. A null slot is skipped.
        uint nodes = (uint)(*(int*)((nint)self + 4));
        if (nodes != 0u) {
            delete((void*)nodes, 36u);
        }
    }
    /// <summary>
    /// The slot is cleared before allocating, so it never holds a stale pointer while allocation
    /// runs. Any earlier pointer held there is overwritten without being freed by this method.
    /// </summary>
    internal static unsafe void ResetAndAllocateNodes(std.bfj* self) {
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 4) = (int)AllocateNodes((std.bfe*)*(int*)self, 1u);
    }
    internal static unsafe std.bfj* InitializeNodeAllocator(std.bfj* self, std.bfe* _Al_) {
        *(int*)self = (int)_Al_;
        *(int*)((nint)self + 4) = 0;
        return self;
    }
    internal static unsafe uint GetNodeCount(std.beg* self) {
        // Subtracts the begin pointer at offset 0 from the end pointer at offset 4 and shifts
        // right by 2 to count 4-byte elements. For example, begin 0x1000 and end 0x1010 differ by
        // 16 bytes, giving 4 elements.
        return (uint)(*(int*)((nint)self + 4) - *(int*)self >> 2);
    }
    internal static unsafe std.bdw* AllocateBucketArray(std.bfl* self, uint _Count) {
        // 1073741823 is the largest count whose product with 4 fits in 32 bits (4294967292 bytes).
        // A larger count goes to dye before the size is computed.
        if (_Count > 1073741823u) {
            dye();
        }
        uint size = _Count << 2;
        void* memory;
        // A zero-byte request yields null without allocating. Requests of 4096 bytes or more go
        // through AllocateAligned and smaller ones through @new. For example, a count of 1024
        // (4096 bytes) takes the aligned path, while 1023 (4092 bytes) does not.
        if (size == 0u) {
            memory = null;
        } else if (size >= 4096u) {
            memory = AllocateAligned(size);
        } else {
            memory = @new(size);
        }
        return (std.bdw*)memory;
    }
    internal static unsafe std.bfe* GetAllocatorAddress(std.bfp* self) {
        return (std.bfe*)self;
    }
    internal static unsafe std.bfq* InitializeListHandle(std.bfq* self, std.bfb* _Pnode, std.bfm* _Plist) {
        *(int*)self = (int)_Pnode;
        return self;
    }
    /// <summary>
    /// Creates an empty circular list: one node whose next and previous pointers both point back to
    /// itself, stored at offset 0 as the list head.
    /// </summary>
    internal static unsafe void InitializeSentinelNode(std.beh* self) {
        std.bfb* node = AllocateNodes((std.bfe*)self, 1u);
        *(int*)node = (int)node;
        *(int*)((nint)node + 4) = (int)node;
        *(int*)self = (int)node;
    }
    internal static unsafe uint GetMaxNodeCount(std.beh* self) {
        // 119304647 is the largest count whose product with the 36-byte node size fits in 32 bits:
        // 119304647 × 36 = 4294967292.
        return 119304647u;
    }
    internal static unsafe std.bbf* GetBaseAddress(std.bfi* self) {
        return (std.bbf*)self;
    }
    /// <summary>
    /// Returns the maximum load factor kept in the first four bytes of the table.
    /// </summary>
    internal static unsafe float GetLoadFactor(std.beb* self) {
        return *(float*)self;
    }
    internal static unsafe uint GetBucketCount(std.beb* self) {
        // Returns the bucket count stored at offset 28, the same value IsLoadFactorBelowLimit
        // divides by.
        return (uint)(*(int*)((nint)self + 28));
    }
    internal static unsafe float* GetFloatAddress(std.bex* self) {
        return (float*)self;
    }
    /// <summary>
    /// Exchanges the object pointers, then the reference-count pointers. Neither count changes,
    /// because each owner simply receives the other's references.
    /// </summary>
    internal static unsafe void SwapRefCountHandles(CountRef* self, CountRef* _Right) {
        std._Ref_count_base* refCount;
        void* pointer = (void*)*(int*)self;
        *(int*)self = *(int*)_Right;
        *(int*)_Right = (int)pointer;
        refCount = (std._Ref_count_base*)*(int*)((nint)self + 4);
        *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
        *(int*)((nint)_Right + 4) = (int)refCount;
    }
    /// <summary>
    /// Returns self unchanged; the allocator argument is not used.
    /// </summary>
    internal static unsafe std.bfl* GetBucketListAddress(std.bfl* self, std.bey* allocator) {
        return self;
    }
    internal static unsafe std.bfe* GetNodeAllocatorAddress(std.bfe* self, std.bey* allocator) {
        return self;
    }
    internal static unsafe std.bfc* InitializeExactKeyPointer(std.bfc* self, std._Exact_args_t tag, zensalio_djinni.BatchUploadTaskExtInfoKey* _This_arg) {
        *(int*)self = (int)_This_arg;
        return self;
    }
    internal static unsafe std.bfh* InitializeExactIntPointer(std.bfh* self, std._Exact_args_t tag, int* _This_arg) {
        *(int*)self = (int)_This_arg;
        return self;
    }
    internal static unsafe nerv.NervTask** GetNervTaskPointerAddress(nerv.NervTask** _Arg) {
        return _Arg;
    }
    internal static unsafe zensalio_djinni.TaskInfo** GetTaskInfoPointerAddress(zensalio_djinni.TaskInfo** _Arg) {
        return _Arg;
    }
    internal static unsafe bp_titancpp.NervResponse** GetResponsePointerAddress(bp_titancpp.NervResponse** _Arg) {
        return _Arg;
    }
    internal static unsafe void ClearRange(std.bdw** _First, std.bdw** _Last) {
    }
    internal static unsafe std.bfb** GetNodeIteratorAddress(std.bfb** _Val) {
        return _Val;
    }
    internal static unsafe std.bfb** GetNodeHandleAddressCopy(std.bfb** _Arg) {
        return _Arg;
    }
    internal static unsafe nerv.NervTaskCallback** GetCallbackPointerAddress(nerv.NervTaskCallback** _Arg) {
        return _Arg;
    }
    internal static unsafe void AssignNodeFromPointer(std.bfb** _Obj, std.bfb** source) {
        *_Obj = *source;
    }
    internal static unsafe void SwapVoidPointers(void** _Left, void** _Right) {
        void* temp = *_Left;
        *_Left = *_Right;
        *_Right = temp;
    }
    /// <summary>
    /// Copies the pointer at offset 4 into offset 0 and returns it, so both words name the same
    /// node afterwards.
    /// </summary>
    internal static unsafe std.bdw* AssignHeadFromNode(std.bfr* self) {
        int node = *(int*)((nint)self + 4);
        *(int*)self = node;
        return (std.bdw*)node;
    }
    internal static unsafe void NoOpNodeCleanup(std.bfr* self) {
    }
    /// <summary>
    /// Both words start at _Dest, which describes an empty range that begins and currently ends at
    /// the same place.
    /// </summary>
    internal static unsafe std.bfr* InitializeRangeIterator(std.bfr* self, std.bdw* _Dest) {
        *(int*)self = (int)_Dest;
        *(int*)((nint)self + 4) = (int)_Dest;
        return self;
    }
    internal static unsafe std.bfs* InitializeEmptyVector(std.bfs* self) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
        return self;
    }
    internal static unsafe uint GetMaxVectorSize(std.beg* self) {
        // The same 4-byte-element ceiling that AllocateBucketArray enforces.
        return 1073741823u;
    }
    internal static unsafe void ReleaseClearGuard2(std.beb._Clear_guard* self) {
        // InitializeClearGuard stores the target table. This release calls jsk only while that
        // pointer is still nonzero, so zeroing the guard's word first prevents the call.
        uint target = (uint)(*(int*)self);
        if (target != 0u) {
            jsk(target);
        }
    }
    internal static unsafe std.beb._Clear_guard* InitializeClearGuard(std.beb._Clear_guard* self, std.beb* _Target_) {
        *(int*)self = (int)_Target_;
        return self;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AreListIteratorsNotEqual(std.bfq* self, std.bfq* _Right) {
        // Iterators are compared by the node address in their first word alone.
        return (byte)((byte)(*(int*)self == *(int*)_Right ? 1 : 0) == 0 ? 1 : 0) != 0;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AreListIteratorsEqual(std.bfq* self, std.bfq* _Right) {
        return (byte)(*(int*)self == *(int*)_Right ? 1 : 0) != 0;
    }
    internal static unsafe std.bfg* GetListValueAddress(std.bfq* self) {
        // The stored value begins 8 bytes into a node, after the next and previous pointers. That
        // leaves 28 of the 36 node bytes for the value.
        return (std.bfg*)(*(int*)self + 8);
    }
    internal static unsafe std.bfg* GetNodeValueAddress(std.bdw* self) {
        // Applies the same 8-byte offset, starting from the node pointer held in a bucket slot.
        return (std.bfg*)(*(int*)self + 8);
    }
    /// <summary>
    /// Moves the nodes from _First up to but not including _Last so they sit just before _Before,
    /// then returns _Last. The range must be non-empty and _Before must lie outside it. Each
    /// predecessor is read before its link is overwritten, which is why the six steps run in this
    /// order.
    /// </summary>
    internal static unsafe std.bfb* SpliceNodeRange(std.bfb* _Before, std.bfb* _First, std.bfb* _Last) {
        std.bfb* beforePrevious, lastPrevious;
        std.bfb* firstPrevious = (std.bfb*)*(int*)((nint)_First + 4);
        *(int*)firstPrevious = (int)_Last;
        lastPrevious = (std.bfb*)*(int*)((nint)_Last + 4);
        *(int*)lastPrevious = (int)_Before;
        // Reading _Before's old predecessor here must happen before _Before's previous pointer is
        // replaced two lines below.
        beforePrevious = (std.bfb*)*(int*)((nint)_Before + 4);
        *(int*)beforePrevious = (int)_First;
        *(int*)((nint)_Before + 4) = (int)lastPrevious;
        *(int*)((nint)_Last + 4) = (int)firstPrevious;
        *(int*)((nint)_First + 4) = (int)beforePrevious;
        return _Last;
    }
    internal static unsafe std.bfm* InitializeEmptyListHead(std.bfm* self) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        return self;
    }
    internal static unsafe uint GetMaxNodeAllocation(std.bfe* allocator) {
        return 119304647u;
    }
    internal static unsafe std.bfb* AllocateNodes(std.bfe* self, uint _Count) {
        // Same size guard and allocation split as AllocateBucketArray, but with 36 bytes per node.
        // One node (36 bytes) is always served by @new.
        if (_Count > 119304647u) {
            dye();
        }
        uint size = _Count * 36u;
        void* memory;
        if (size == 0u) {
            memory = null;
        } else if (size >= 4096u) {
            memory = AllocateAligned(size);
        } else {
            memory = @new(size);
        }
        return (std.bfb*)memory;
    }
    internal static unsafe std.bfe* GetNodeAllocatorFromList(std.beh* self) {
        return (std.bfe*)self;
    }
    internal static unsafe std.bft* GetFloatNodeAddress(std.bfn* self) {
        return (std.bft*)self;
    }
    internal static unsafe float* GetFloatPointerAddress(std.beb* self) {
        return (float*)self;
    }
    internal static unsafe uint ComputeRequiredBuckets(std.beb* self, uint _For_size) {
        // Returns the smallest bucket count that keeps _For_size elements within the maximum load
        // factor: ceiling(_For_size / maxLoad). For example, 10 elements at 0.75 gives 13.33,
        // which rounds up to 14. At 1.0 the result is 10.
        float maxLoad = *(float*)self;
        return (uint)(double)(float)System.Math.Ceiling((double)(float)((double)(float)(double)_For_size / (double)maxLoad));
    }
    internal static unsafe std.bdw* AssignBucketFromNode(std.beb* self, std.bdw* result) {
        *(int*)result = *(int*)((nint)self + 4);
        return result;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AreBatchKeysIdentical(std.bft* self, zensalio_djinni.BatchUploadTaskExtInfoKey* _Left, zensalio_djinni.BatchUploadTaskExtInfoKey* _Right) {
        // Unlike AreBatchKeysEqual, this returns true when the leading 32-bit values match.
        return (byte)(*(int*)_Left == *(int*)_Right ? 1 : 0) != 0;
    }
    internal static unsafe std.bfu* InitializeKeyHandle(std.bfu* self, zensalio_djinni.BatchUploadTaskExtInfoKey* _Arg) {
        *(int*)self = (int)_Arg;
        return self;
    }
    internal static unsafe zensalio_djinni.BatchUploadTaskExtInfoKey* GetKeyFromTuple(std.bfc* _Tuple) {
        // Reads back the key pointer that InitializeKeyPointer or InitializeExactKeyPointer stored
        // in the tuple's first word.
        return (zensalio_djinni.BatchUploadTaskExtInfoKey*)*(int*)_Tuple;
    }
    internal static unsafe std.bfv* InitializeIntHandle(std.bfv* self, int* _Arg) {
        *(int*)self = (int)_Arg;
        return self;
    }
    internal static unsafe int* GetIntFromTuple(std.bfh* _Tuple) {
        // Reads back the int pointer stored by InitializeIntPointer or InitializeExactIntPointer.
        return (int*)*(int*)_Tuple;
    }
    internal static unsafe std.bdw* GetNodeIdentity(std.bdw* _Arg) {
        return _Arg;
    }
    internal static unsafe void** GetVoidPointerAddress(void** _Arg) {
        return _Arg;
    }
    internal static unsafe std.bfl* GetListFromAllocator(std.bfk* self) {
        return (std.bfl*)self;
    }
    internal static unsafe uint GetMaxListSize(std.bfl* allocator) {
        return 1073741823u;
    }
    internal static unsafe std.bfe* GetNodeFromPairAllocator(std.bfp* self) {
        return (std.bfe*)self;
    }
    internal static unsafe float* GetFloatFromAllocator(std.bex* self) {
        return (float*)self;
    }
    internal static unsafe std.bfc* GetKeyAddress(std.bfc* _Arg) {
        return _Arg;
    }
    internal static unsafe std.bfh* GetIntAddress(std.bfh* _Arg) {
        return _Arg;
    }
    internal static unsafe std.bdw* GetNodeValueIdentity(std.bdw* _Val) {
        return _Val;
    }
    internal static unsafe void NoOpListCleanup(std.bfm* self) {
    }
    /// <summary>
    /// Returns _Where unchanged, so construction happens in caller-provided memory. The size is
    /// ignored.
    /// </summary>
    internal static unsafe void* PlacementNew(uint size, void* _Where, j.__clr_placement_new_t tag) {
        return _Where;
    }
    /// <summary>
    /// The matching placement delete releases nothing, because placement construction allocated
    /// nothing.
    /// </summary>
    internal static unsafe void delete(void* memory, void* place, j.__clr_placement_new_t tag) {
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool AlwaysFalse() {
        return false;
    }
    internal static unsafe char* wmemchr(char* _S, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] char _C, uint _N) {
        // Scans _N 16-bit units and returns the address of the first one equal to _C, or null if
        // none matches. For example, searching for 'c' in "abc" with _N = 3 finds index 2 and
        // returns _S plus 4 bytes. When _N is zero, no memory is read.
        uint index = 0u;
        if (0u < _N) {
            do {
                if (*(ushort*)((int)(index * 2u) + (nint)_S) == _C) {
                    return (char*)((int)(index * 2u) + (nint)_S);
                }
                index = index + 1u;
            } while (index < _N);
        }
        return null;
    }
    internal static unsafe char* wmemset(char* _S, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] char _C, uint _N) {
        // Writes _C into _N consecutive 16-bit units and returns the original start. When _N is
        // zero, nothing is written.
        char* cursor = _S;
        if (0u < _N) {
            do {
                *cursor = _C;
                cursor = (char*)((nint)cursor + 2);
                _N = _N - 1u;
            } while (_N > 0u);
        }
        return _S;
    }
    internal static unsafe std._Container_base0* GetNullContainerBase(std._Iterator_base0* self) {
        return null;
    }
    internal static void SetMemoryOrder(std.memory_order _Order) {
    }
    internal static void SetMemoryOrderRelaxed(std.memory_order _Order) {
    }
    internal static unsafe std.error_category._Addr_storage* InitializeAddressStorage(std.error_category._Addr_storage* self, uint _Addr_num) {
        *(int*)self = (int)_Addr_num;
        return self;
    }
    internal static unsafe std.error_category* InitializeErrorCategoryAddress(std.error_category* self, uint _Addr_) {
        *(int*)((nint)self + 4) = (int)_Addr_;
        return self;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AreErrorCategoriesEqual(std.error_category* self, std.error_category* _Right) {
        // Categories are equal when the address numbers at offset 4 match, not when the two
        // pointers are the same.
        return (byte)(*(int*)((nint)self + 4) == *(int*)((nint)_Right + 4) ? 1 : 0) != 0;
    }
    internal static unsafe void NoOpErrorCategoryCleanup(std.error_category* self) {
    }
    /// <summary>
    /// A value of 0 with the category from msm, the same category GetGenericErrorCategory returns.
    /// </summary>
    internal static unsafe std.error_code* ResetErrorCodeToSystem(std.error_code* self) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = (int)msm();
        return self;
    }
    internal static unsafe std.error_code* InitializeErrorCode(std.error_code* self, int _Val, std.error_category* _Cat) {
        *(int*)self = _Val;
        *(int*)((nint)self + 4) = (int)_Cat;
        return self;
    }
    internal static unsafe void ResetErrorCodeDefault(std.error_code* self) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = (int)msm();
    }
    internal static unsafe int GetErrorCodeValue(std.error_code* self) {
        return *(int*)self;
    }
    internal static unsafe std.error_category* GetErrorCodeCategory(std.error_code* self) {
        return (std.error_category*)*(int*)((nint)self + 4);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasErrorCode(std.error_code* self) {
        // The result depends only on the value at offset 0. Any nonzero value counts as an error,
        // and the category is ignored.
        int result;
        if (*(int*)self == 0) {
            result = 0;
        } else {
            result = 1;
        }
        return (byte)result != 0;
    }
    internal static unsafe std.error_condition* InitializeErrorCondition(std.error_condition* self, int _Val, std.error_category* _Cat) {
        *(int*)self = _Val;
        *(int*)((nint)self + 4) = (int)_Cat;
        return self;
    }
    internal static unsafe int GetErrorConditionValue(std.error_condition* self) {
        return *(int*)self;
    }
    internal static unsafe std.error_category* GetErrorConditionCategory(std.error_condition* self) {
        return (std.error_category*)*(int*)((nint)self + 4);
    }
    internal static unsafe std.error_condition* InitializeErrorConditionFromCategory(std.error_category* self, std.error_condition* result, int _Errval) {
        *(int*)result = _Errval;
        *(int*)((nint)result + 4) = (int)self;
        return result;
    }
    internal static unsafe std.error_code* InitializeErrorCodeFromEnum(std.error_code* self, std.errc _Ec) {
        // The category comes from msl, the same one GetSystemErrorCategory returns, and is stored
        // beside the enum value.
        std.error_category* category = (std.error_category*)msl();
        *(int*)self = (int)_Ec;
        *(int*)((nint)self + 4) = (int)category;
        return self;
    }
    internal static unsafe std._System_error_message* InitializeSystemErrorMessage(std._System_error_message* self, uint _Ec) {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = (int)__std_system_error_allocate_message(_Ec, (sbyte**)self);
        return self;
    }
    internal static unsafe void ReleaseSystemErrorMessage(std._System_error_message* self) {
        __std_system_error_deallocate_message((sbyte*)*(int*)self);
    }
    internal static unsafe void NoOpGenericErrorCleanup(std._Generic_error_category* self) {
    }
    internal static unsafe std.error_condition* InitializeSystemErrorCondition(std._System_error_category* self, std.error_condition* result, int _Errval) {
        int mapped;
        std.error_category* mappedCategory, ownCategory;
        // A zero value maps to 0 with the msl category and skips mst altogether.
        if (_Errval == 0) {
            std.error_category* defaultCategory = (std.error_category*)msl();
            *(int*)result = 0;
            *(int*)((nint)result + 4) = (int)defaultCategory;
            return result;
        }
        // Nonzero values go through mst. A zero result keeps the original value with the msm
        // category; for example, 5 mapping to 0 yields (5, msm). A nonzero result is stored with
        // the msl category.
        mapped = mst(_Errval);
        if (mapped == 0) {
            ownCategory = (std.error_category*)msm();
            *(int*)result = _Errval;
            *(int*)((nint)result + 4) = (int)ownCategory;
            return result;
        }
        mappedCategory = (std.error_category*)msl();
        *(int*)result = mapped;
        *(int*)((nint)result + 4) = (int)mappedCategory;
        return result;
    }
    internal static unsafe void NoOpSystemErrorCleanup(std._System_error_category* self) {
    }
    internal static unsafe std.error_category* GetSystemErrorCategory() {
        return (std.error_category*)msl();
    }
    internal static unsafe std.error_category* GetGenericErrorCategory() {
        return (std.error_category*)msm();
    }
    internal static unsafe std.locale* InitializeLocale(std.locale* self) {
        *(int*)((nint)self + 4) = (int)msv(true);
        return self;
    }
    internal static unsafe std.experimental.filesystem.v1.file_status* InitializeFileStatus(std.experimental.filesystem.v1.file_status* self, std.experimental.filesystem.v1.file_type _Ftype, std.experimental.filesystem.v1.perms _Prms) {
        *(int*)self = (int)_Ftype;
        *(int*)((nint)self + 4) = (int)_Prms;
        return self;
    }
    internal static unsafe std.experimental.filesystem.v1.file_type GetFileStatusType(std.experimental.filesystem.v1.file_status* self) {
        return (std.experimental.filesystem.v1.file_type)(*(int*)self);
    }
    internal static unsafe std.experimental.filesystem.v1.path* AssignPathFromPath(std.experimental.filesystem.v1.path* self, std.experimental.filesystem.v1.path* _Right) {
        kdx((NativeString2*)self, (NativeString2*)_Right);
        return self;
    }
    internal static unsafe std.experimental.filesystem.v1.path* AppendPath(std.experimental.filesystem.v1.path* self, std.experimental.filesystem.v1.path* _Path) {
        return jzm(self, (NativeString2*)_Path);
    }
    internal static unsafe char* GetPathData(std.experimental.filesystem.v1.path* self) {
        return heb((IgTag*)self);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsPathEmpty(std.experimental.filesystem.v1.path* self) {
        // The path is empty when the length stored at offset 16 is zero.
        return (byte)(*(int*)((nint)self + 16) == 0 ? 1 : 0) != 0;
    }
    /// <summary>
    /// Returns how many leading characters form the root name. 47 is '/' and 92 is '\\'. A path
    /// longer than two characters that starts with exactly two separators is treated as a network
    /// name, which runs up to the next separator. For example, \\server\share gives 8, and with no
    /// later separator the whole length is returned.
    /// </summary>
    internal static unsafe uint GetRootNameLength(std.experimental.filesystem.v1.path* self) {
        uint colonIndex, index;
        int offset;
        if (2u < (uint)(*(int*)((nint)self + 16))) {
            if (*(ushort*)heb((IgTag*)self) == 47 || *(ushort*)heb((IgTag*)self) == 92) {
                if (*(ushort*)((nint)heb((IgTag*)self) + 2) == 47 || *(ushort*)((nint)heb((IgTag*)self) + 2) == 92) {
                    // Three leading separators fail this test, so such paths fall through to the
                    // colon search below.
                    if (*(ushort*)((nint)heb((IgTag*)self) + 4) != 47 && *(ushort*)((nint)heb((IgTag*)self) + 4) != 92) {
                        index = 3u;
                        if (3u < (uint)(*(int*)((nint)self + 16))) {
                            do {
                                offset = (int)index * 2;
                                if (*(ushort*)(offset + (nint)heb((IgTag*)self)) == 47 || *(ushort*)(offset + (nint)heb((IgTag*)self)) == 92) {
                                    break;
                                }
                                index = index + 1u;
                            } while (index < (uint)(*(int*)((nint)self + 16)));
                        }
                        return index;
                    }
                }
            }
        }
        uint length = (uint)(*(int*)((nint)self + 16));
        // khj is given the data, the length, start index 0 and ':'. A result of uint.MaxValue is
        // treated as no colon and gives 0. Otherwise the colon is included in the count, so C:\x
        // gives 2.
        colonIndex = khj(heb((IgTag*)self), length, 0u, ':');
        if (colonIndex == uint.MaxValue) {
            colonIndex = 0u;
        } else {
            colonIndex = colonIndex + 1u;
        }
        return colonIndex;
    }
    internal static unsafe void WaitForMutex(basex.WinMutex* self) {
        // The handle is the first word. A timeout of uint.MaxValue is the Win32 infinite wait, so
        // the call blocks until the mutex is acquired.
        WaitForSingleObject((void*)*(int*)self, uint.MaxValue);
    }
    internal static unsafe void ReleaseMutexHandle(basex.WinMutex* self) {
        // Releases the same handle WaitForMutex waited on; the two calls are meant to be used as a
        // pair.
        ReleaseMutex((void*)*(int*)self);
    }
    internal static unsafe void SetLbsConfig(nerv.NervController* self, std.avi* lbsConfig) {
        // The configuration is copied into the controller's field at offset 352 by kci.
        kci((std.avi*)((nint)self + 352), lbsConfig);
    }
    internal static unsafe zensalio_djinni.LbsConfig* AssignLbsConfig(zensalio_djinni.LbsConfig* self, zensalio_djinni.LbsConfig* other) {
        // Assigns field by field in layout order. List fields sit at offsets 0, 12, 48 and 60 (12
        // bytes each), string fields at 24 and 84, and the int vector at 72. It returns self so
        // assignments can be chained.
        kcz((NativeStringList*)self, (NativeStringList*)other);
        kcz((NativeStringList*)((nint)self + 12), (NativeStringList*)((nint)other + 12));
        AssignGmFrom((NativeString*)((nint)self + 24), (NativeString*)((nint)other + 24));
        kcz((NativeStringList*)((nint)self + 48), (NativeStringList*)((nint)other + 48));
        kcz((NativeStringList*)((nint)self + 60), (NativeStringList*)((nint)other + 60));
        kcx((IntVector*)((nint)self + 72), (IntVector*)((nint)other + 72));
        AssignGmFrom((NativeString*)((nint)self + 84), (NativeString*)((nint)other + 84));
        return self;
    }
    internal static unsafe void DisposeTaskCallbackL2(BhbBlock* self) {
        // The block's first word is passed as a plain int, together with the slot that starts at
        // offset 4.
        jxm(*(int*)self, (KeyValueSlot*)((nint)self + 4));
    }
    internal static unsafe void DisposeTaskCallbackL10(BhcBlock* self) {
        // Same block layout as the L2 form, but goes through jyk with the fixed flags true and
        // false.
        jyk(*(int*)self, (KeyValueSlot*)((nint)self + 4), true, false);
    }
    internal static unsafe void ReleaseTaskBufferL2(BhbBlock* self) {
        // Offset 4 + 4 is the second word of the slot at offset 4. It is passed to dzc only when
        // nonzero, the same rule ReleaseBucketArray follows.
        uint refCount = (uint)(*(int*)((nint)self + 4 + 4));
        if (refCount != 0u) {
            dzc(refCount);
        }
    }
    internal static unsafe void ReleaseTaskBufferL10(BhcBlock* self) {
        // Same release rule as ReleaseTaskBufferL2, applied to the BhcBlock layout.
        uint refCount = (uint)(*(int*)((nint)self + 4 + 4));
        if (refCount != 0u) {
            dzc(refCount);
        }
    }
    internal static unsafe void DisposeEventHandlerL2(BhdBlock* self) {
        // Here the second argument is the std.bec at offset 4 rather than a KeyValueSlot.
        jxt(*(int*)self, (std.bec*)((nint)self + 4));
    }
    internal static unsafe void ReleaseEventBufferL2(BhdBlock* self) {
        // Same release rule: the word at offset 8 is handed to dzc only when nonzero.
        uint refCount = (uint)(*(int*)((nint)self + 4 + 4));
        if (refCount != 0u) {
            dzc(refCount);
        }
    }
    internal static unsafe void ReleaseEventBufferL10(BheBlock* self) {
        // Same release rule, applied to BheBlock.
        uint refCount = (uint)(*(int*)((nint)self + 4 + 4));
        if (refCount != 0u) {
            dzc(refCount);
        }
    }
    internal static unsafe void DisposeDataHandlerL2(BhfBlock* self) {
        // Same first-word-plus-slot call shape as DisposeTaskCallbackL2, routed through jya.
        jya(*(int*)self, (KeyValueSlot*)((nint)self + 4));
    }
    internal static unsafe void DisposeDataHandlerL10(BhgBlock* self) {
        // Uses the same jyk call with true and false as DisposeTaskCallbackL10.
        jyk(*(int*)self, (KeyValueSlot*)((nint)self + 4), true, false);
    }
    internal static unsafe void ReleaseDataBufferL2(BhfBlock* self) {
        // Same release rule: a nonzero word at offset 8 goes to dzc.
        uint refCount = (uint)(*(int*)((nint)self + 4 + 4));
        if (refCount != 0u) {
            dzc(refCount);
        }
    }
    internal static unsafe void ReleaseDataBufferL10(BhgBlock* self) {
        // Same release rule, applied to BhgBlock.
        uint refCount = (uint)(*(int*)((nint)self + 4 + 4));
        if (refCount != 0u) {
            dzc(refCount);
        }
    }
    internal static unsafe void DisposeFlaggedHandlerL2(BhhBlock* self) {
        // The byte at offset 12, just past the slot, is passed on as a bool flag; any nonzero byte
        // means true.
        jyf(*(int*)self, (KeyValueSlot*)((nint)self + 4), *(byte*)((nint)self + 12) != 0);
    }
    internal static unsafe void ReleaseFlaggedBufferL2(BhhBlock* self) {
        // Same release rule, applied to BhhBlock.
        uint refCount = (uint)(*(int*)((nint)self + 4 + 4));
        if (refCount != 0u) {
            dzc(refCount);
        }
    }
    internal static unsafe void DisposeFlaggedPairHandlerL2(BhiBlock* self) {
        // Like DisposeFlaggedHandlerL2, the byte at offset 12 becomes a flag, but here it is the
        // last argument to jyk, after a fixed false.
        jyk(*(int*)self, (KeyValueSlot*)((nint)self + 4), false, *(byte*)((nint)self + 12) != 0);
    }
    internal static unsafe void ReleaseFlaggedPairBufferL2(BhiBlock* self) {
        // Same release rule, applied to BhiBlock.
        uint refCount = (uint)(*(int*)((nint)self + 4 + 4));
        if (refCount != 0u) {
            dzc(refCount);
        }
    }
    internal static unsafe void DisposeSimpleHandlerL2(BhjBlock* self) {
        // Same call shape as the other L2 handlers, through jys.
        jys(*(int*)self, (KeyValueSlot*)((nint)self + 4));
    }
    internal static unsafe void ReleaseSimpleBufferL2(BhjBlock* self) {
        // Same release rule, applied to BhjBlock.
        uint refCount = (uint)(*(int*)((nint)self + 4 + 4));
        if (refCount != 0u) {
            dzc(refCount);
        }
    }
    /// <summary>
    /// Stores the range pointer in the first word and the slot pointer in the second. The L46, L55,
    /// L8, L12 and L26 initializers below use the same two-word layout.
    /// </summary>
    internal static unsafe nerv.du.__l42.bhm* InitializeRangeHandleL42(nerv.du.__l42.bhm* self, std.bdy* range, KeyValueSlot* slot) {
        *(int*)self = (int)range;
        *(int*)((nint)self + 4) = (int)slot;
        return self;
    }
    internal static unsafe nerv.du.__l46.bhn* InitializeRangeHandleL46(nerv.du.__l46.bhn* self, std.bdy* range, KeyValueSlot* slot) {
        *(int*)self = (int)range;
        *(int*)((nint)self + 4) = (int)slot;
        return self;
    }
    internal static unsafe nerv.du.__l55.bho* InitializeRangeHandleL55(nerv.du.__l55.bho* self, std.bdy* range, KeyValueSlot* slot) {
        *(int*)self = (int)range;
        *(int*)((nint)self + 4) = (int)slot;
        return self;
    }
    internal static unsafe nerv.dv.__l8.bhp* InitializeRangeHandleL8(nerv.dv.__l8.bhp* self, std.bdy* range, std.bec* slot) {
        *(int*)self = (int)range;
        *(int*)((nint)self + 4) = (int)slot;
        return self;
    }
    internal static unsafe nerv.dv.__l12.bhq* InitializeRangeHandleL12(nerv.dv.__l12.bhq* self, std.bdy* range, std.bec* slot) {
        *(int*)self = (int)range;
        *(int*)((nint)self + 4) = (int)slot;
        return self;
    }
    internal static unsafe nerv.dv.__l26.bhr* InitializeRangeHandleL26(nerv.dv.__l26.bhr* self, std.bdy* range, std.bec* slot) {
        *(int*)self = (int)range;
        *(int*)((nint)self + 4) = (int)slot;
        return self;
    }
    /// <summary>
    /// Extends the two-word layout with the controller pointer at offset 8.
    /// </summary>
    internal static unsafe nerv.dr.__l2.bhs* InitializeControllerHandle(nerv.dr.__l2.bhs* self, std.bdy* range, KeyValueSlot* slot, nerv.NervController* _This) {
        *(int*)self = (int)range;
        *(int*)((nint)self + 4) = (int)slot;
        *(int*)((nint)self + 8) = (int)_This;
        return self;
    }
    internal static unsafe nerv.bht* InitializeTaskHandle(nerv.bht* self, KeyValueSlot* slot) {
        *(int*)self = (int)slot;
        return self;
    }
    internal static unsafe void AddPendingTask(nerv.bht* self, AzbSource* pendingTasks) {
        // Passes the pending-task container, its current first word and the slot pointer stored in
        // this handle to kgm.
        kgm(pendingTasks, *(int*)pendingTasks, *(int*)self);
    }
    internal static unsafe nerv.ds.__l2.bhu* InitializeHandleL2(nerv.ds.__l2.bhu* self, KeyValueSlot* slot) {
        *(int*)self = (int)slot;
        return self;
    }
    /// <summary>
    /// Same three-word layout as InitializeControllerHandle: range, slot, then controller.
    /// </summary>
    internal static unsafe nerv.ds.__l18.bhv* InitializeControllerHandleL18(nerv.ds.__l18.bhv* self, std.bdy* range, KeyValueSlot* slot, nerv.NervController* _This) {
        *(int*)self = (int)range;
        *(int*)((nint)self + 4) = (int)slot;
        *(int*)((nint)self + 8) = (int)_This;
        return self;
    }
}
