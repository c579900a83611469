internal unsafe partial class Module1
{
	/// <summary>
	/// Runs the LbsConfig destructor on an object that sits 12 bytes into the holder. The holder's
	/// own memory is not freed here.
	/// </summary>
	internal static void ReleaseLbsConfigAt(std.LbsConfigHolder* holder)
	{
		LbsConfigDestructor((zensalio_djinni.LbsConfig*)((nint)holder + 12));
	}

	/// <summary>
	/// Follows the same pattern as ReleaseLbsConfigAt, except the NervController sits 16 bytes into
	/// its holder.
	/// </summary>
	internal static void ReleaseNervControllerAt(std.NervControllerHolder* holder)
	{
		NervControllerDestructor((nerv.NervController*)((nint)holder + 16));
	}

	/// <summary>
	/// The owned block pointer is the second 32-bit word, at offset 4. A zero there means the
	/// buffer owns nothing, so FreeBlock is skipped.
	/// </summary>
	internal static void ReleasePointerBuffer(std.PointerBuffer* buffer)
	{
		// The stored int is read as unsigned so it can be passed to FreeBlock as an address.
		uint block = (uint)(*(int*)((nint)buffer + 4));
		if (block != 0u)
		{
			FreeBlock(block);
		}
	}

	/// <summary>
	/// Follows the same rule as ReleasePointerBuffer: the block at offset 4 is freed only when that
	/// word is non-zero.
	/// </summary>
	internal static void ReleaseArrayBuffer(std.ArrayBuffer* buffer)
	{
		uint block = (uint)(*(int*)((nint)buffer + 4));
		if (block != 0u)
		{
			FreeBlock(block);
		}
	}

	/// <summary>
	/// Copies both 32-bit words from source to target, then zeroes the source so only the target
	/// holds the pair. Whatever the target held before is overwritten without being released.
	/// </summary>
	internal static std.PairLeft* MoveConstructPairLeft(std.PairLeft* target, std.PairLeft* source)
	{
		*(int*)target = *(int*)source;
		*(int*)((nint)target + 4) = *(int*)((nint)source + 4);
		*(int*)source = 0;
		*(int*)((nint)source + 4) = 0;
		return target;
	}

	/// <summary>
	/// Frees the block at offset 4 only when that word is non-zero.
	/// </summary>
	internal static void ReleaseStringBuffer(std.StringBuffer2* buffer)
	{
		uint block = (uint)(*(int*)((nint)buffer + 4));
		if (block != 0u)
		{
			FreeBlock(block);
		}
	}

	/// <summary>
	/// Moves the two words exactly as MoveConstructPairLeft does and leaves the source zeroed.
	/// </summary>
	internal static std.OwnedBlock* MoveConstructPairRight(std.OwnedBlock* target, std.OwnedBlock* source)
	{
		*(int*)target = *(int*)source;
		*(int*)((nint)target + 4) = *(int*)((nint)source + 4);
		*(int*)source = 0;
		*(int*)((nint)source + 4) = 0;
		return target;
	}

	/// <summary>
	/// Follows the same zero-checked release of the word at offset 4.
	/// </summary>
	internal static void ReleaseVectorBuffer(std.VectorBuffer* buffer)
	{
		uint block = (uint)(*(int*)((nint)buffer + 4));
		if (block != 0u)
		{
			FreeBlock(block);
		}
	}

	/// <summary>
	/// Follows the same zero-checked release of the word at offset 4.
	/// </summary>
	internal static void ReleaseMapBuffer(std.MapBuffer* buffer)
	{
		uint block = (uint)(*(int*)((nint)buffer + 4));
		if (block != 0u)
		{
			FreeBlock(block);
		}
	}

	/// <summary>
	/// Reinterprets the list as its allocator without moving the address, so the allocator is taken
	/// to begin at the list's first byte.
	/// </summary>
	internal static std.AllocatorTag* CastToNodeList(std.ListEraser* list)
	{
		return (std.AllocatorTag*)list;
	}

	/// <summary>
	/// Hands the sentinel to FreeNodeChain first and deletes the sentinel itself, as a 32-byte
	/// node, afterwards. The sentinel is therefore still allocated while the chain is released.
	/// </summary>
	internal static void DestroyNodeList(std.ListEraser* list)
	{
		// The list's first word is the sentinel address, which serves both as the chain start here
		// and as the block deleted on the next line.
		FreeNodeChain((std.AllocatorTag*)list, (std.ListElement*)*(int*)list);
		delete((void*)*(int*)list, 32u);
	}

	/// <summary>
	/// Stores the node address as the iterator's only word. The list argument is not read.
	/// </summary>
	internal static std.NodeIterator* BindNodeRef(std.ListEraser* list, std.NodeIterator* iterator, std.ListElement* node)
	{
		*(int*)iterator = (int)node;
		return iterator;
	}

	/// <summary>
	/// Asks MinBucketCountFor for a bucket count that can hold one more element than the count at
	/// offset 8, then rehashes the table to that count.
	/// </summary>
	internal static void RehashGrow(std.HashTable2* table)
	{
		uint newSize = (uint)(*(int*)((nint)table + 8) + 1);
		Rehash(table, MinBucketCountFor(table, newSize));
	}

	/// <summary>
	/// Reports whether adding one element would push the load (elements / buckets) above the
	/// maximum load, which is stored as a float at offset 0. Example: max load 1.0, 8 elements and
	/// 8 buckets gives 9 / 8 = 1.125, so the result is true.
	/// </summary>
	internal static bool NeedsRehash(std.HashTable2* table)
	{
		float maxLoad = *(float*)table;
		float newSize = (uint)(*(int*)((nint)table + 8) + 1);
		// The bucket count lives at offset 28, and the ratio is computed in double precision.
		float bucketCount = (uint)(*(int*)((nint)table + 28));
		return maxLoad < (double)newSize / bucketCount;
	}

	/// <summary>
	/// Links newNode into the doubly linked element list just before insertBefore and increments
	/// the element count. It then adjusts the bucket chosen by hashValue so that the bucket's
	/// first/last pair still brackets its nodes.
	/// </summary>
	internal static std.ListElement* InsertHashedNode(std.HashTable2* table, uint hashValue, std.ListElement* insertBefore, std.ListElement* newNode)
	{
		// Each node keeps its next link at offset 0 and its previous link at offset 4. This points
		// at insertBefore's previous link so the link can be rewritten after its old value is
		// saved.
		std.ListElement* previousLink = (std.ListElement*)((nint)insertBefore + 4);
		// The old predecessor is read before the next four stores, because one of them overwrites
		// the link it comes from.
		int previous = *(int*)previousLink;
		*(int*)((nint)table + 8) = *(int*)((nint)table + 8) + 1;
		*(int*)newNode = (int)insertBefore;
		*(int*)((nint)newNode + 4) = previous;
		*(int*)previous = (int)newNode;
		*(int*)previousLink = (int)newNode;
		// The bucket array base is at offset 12. Each bucket is 8 bytes: the first node, then the
		// last node.
		int buckets = *(int*)((nint)table + 12);
		// The bucket index is hashValue ANDed with the word at offset 24, then scaled by 8.
		// Example: hash 13 with mask 7 selects bucket 5, at byte 40 of the array.
		std.NodeHead* bucket = (std.NodeHead*)((*(int*)((nint)table + 24) & (int)hashValue) * 8 + buckets);
		int first = *(int*)bucket;
		// A bucket whose first entry equals the word at offset 4 counts as empty, so newNode
		// becomes both its first and last. If insertBefore was the bucket's first, newNode takes
		// that place. If the bucket's last was the old predecessor, newNode becomes the last.
		// Otherwise newNode falls inside the bucket's range and the bucket is left unchanged.
		if (first == *(int*)((nint)table + 4))
		{
			*(int*)bucket = (int)newNode;
			*(int*)((nint)bucket + 4) = (int)newNode;
		}
		else if (first == (int)insertBefore)
		{
			*(int*)bucket = (int)newNode;
		}
		else if (*(int*)((nint)bucket + 4) == previous)
		{
			*(int*)((nint)bucket + 4) = (int)newNode;
		}
		return newNode;
	}

	/// <summary>
	/// Writes 0.0f into the bucket's first four bytes.
	/// </summary>
	internal static std.FloatBucket* ZeroFloatBucket(std.FloatBucket* bucket)
	{
		*(float*)bucket = 0f;
		return bucket;
	}

	/// <summary>
	/// Moves the two words to the target and zeroes the source, so the source no longer refers to
	/// them.
	/// </summary>
	internal static std.PairHolder* MoveConstructIteratorPair(std.PairHolder* target, std.PairHolder* source)
	{
		*(int*)target = *(int*)source;
		*(int*)((nint)target + 4) = *(int*)((nint)source + 4);
		*(int*)source = 0;
		*(int*)((nint)source + 4) = 0;
		return target;
	}

	/// <summary>
	/// Returns the controller pointer held in the handle's first word. The second word, which
	/// SwapControllerRefsB swaps alongside it, is not read.
	/// </summary>
	internal static nerv.NervController* GetControllerHandle(std.ControllerHandle* handle)
	{
		return (nerv.NervController*)*(int*)handle;
	}

	/// <summary>
	/// Reinterprets both sources as ControllerHandle and swaps their two words through
	/// SwapControllerRefsB.
	/// </summary>
	internal static void SwapControllerRefs(std.ControllerSource* first, std.ControllerSource* other)
	{
		SwapControllerRefsB((std.ControllerHandle*)first, (std.ControllerHandle*)other);
	}

	/// <summary>
	/// Moves the two words to the target and zeroes the source.
	/// </summary>
	internal static std.ControllerSource* MoveConstructPairY(std.ControllerSource* target, std.ControllerSource* source)
	{
		*(int*)target = *(int*)source;
		*(int*)((nint)target + 4) = *(int*)((nint)source + 4);
		*(int*)source = 0;
		*(int*)((nint)source + 4) = 0;
		return target;
	}

	internal static std.NodeAllocatorTag* IdentityPointer(std.NodeAllocatorTag* value)
	{
		return value;
	}

	/// <summary>
	/// Frees the block at offset 4 only when that word is non-zero.
	/// </summary>
	internal static void ReleaseSetBuffer(std.SetBuffer* buffer)
	{
		uint block = (uint)(*(int*)((nint)buffer + 4));
		if (block != 0u)
		{
			FreeBlock(block);
		}
	}

	/// <summary>
	/// Frees the block at offset 4 only when that word is non-zero.
	/// </summary>
	internal static void ReleaseTableBuffer(std.TableBuffer* buffer)
	{
		uint block = (uint)(*(int*)((nint)buffer + 4));
		if (block != 0u)
		{
			FreeBlock(block);
		}
	}

	/// <summary>
	/// Reinterprets both cells as AnlCell and exchanges their two words through
	/// SwapStatManagerRefs.
	/// </summary>
	internal static void MoveSwapStatManagerRefs(std.AlhCell* first, std.AlhCell* other)
	{
		SwapStatManagerRefs((std.AnlCell*)first, (std.AnlCell*)other);
	}

	/// <summary>
	/// Reinterprets both cells as AnkCell and exchanges their two words through SwapLoggerRefs.
	/// </summary>
	internal static void MoveSwapLoggerRefs(std.AlgCell* first, std.AlgCell* other)
	{
		SwapLoggerRefs((std.AnkCell*)first, (std.AnkCell*)other);
	}

	/// <summary>
	/// Frees the block at offset 4 only when that word is non-zero.
	/// </summary>
	internal static void ReleaseDequeBuffer(std.DequeBuffer* buffer)
	{
		uint block = (uint)(*(int*)((nint)buffer + 4));
		if (block != 0u)
		{
			FreeBlock(block);
		}
	}

	/// <summary>
	/// Writes 0 to the 32-bit word at offset 16, 7 to the word at offset 20, and a 16-bit zero at
	/// offset 0. No other bytes are touched.
	/// </summary>
	internal static void InitFloatBucketDefaults(std.NativeString2* text)
	{
		*(int*)((nint)text + 16) = 0;
		*(int*)((nint)text + 20) = 7;
		*(short*)text = 0;
	}

	internal static std.IjTag* IdentityHolderPointer(std.IjTag* value)
	{
		return value;
	}

	/// <summary>
	/// Only the node address is stored; the list argument is not read.
	/// </summary>
	internal static std.NodeIterator* BindMapKey(std.NodeIterator* iterator, std.ListElement* node, std.ListData* list)
	{
		*(int*)iterator = (int)node;
		return iterator;
	}

	/// <summary>
	/// Zeroes both words, so a later ReleaseListBuffer finds no block at offset 4 and frees
	/// nothing.
	/// </summary>
	internal static std.ListBufferA* ResetNodeHead(std.ListBufferA* buffer)
	{
		*(int*)buffer = 0;
		*(int*)((nint)buffer + 4) = 0;
		return buffer;
	}

	internal static std.ListBufferB* ResetNodeHeadB(std.ListBufferB* buffer)
	{
		*(int*)buffer = 0;
		*(int*)((nint)buffer + 4) = 0;
		return buffer;
	}

	internal static std.ListBufferC* ResetNodeHeadC(std.ListBufferC* buffer)
	{
		*(int*)buffer = 0;
		*(int*)((nint)buffer + 4) = 0;
		return buffer;
	}

	/// <summary>
	/// Stores the node address as the binding's only word; the list argument is ignored.
	/// </summary>
	internal static std.NodeBindingA* BindMapKeyB(std.NodeBindingA* binding, std.ListElement* node, std.ListData* list)
	{
		*(int*)binding = (int)node;
		return binding;
	}

	/// <summary>
	/// Passes all three arguments unchanged to ConstructNervTaskImpl.
	/// </summary>
	internal static void ForwardNervTask(titancpp.NervTaskImpl* task, std.ControllerSource* source, std.TaskArgument* argument)
	{
		ConstructNervTaskImpl(task, source, argument);
	}

	/// <summary>
	/// Passes both arguments unchanged to ConstructM3u8UrlFetch.
	/// </summary>
	internal static void ForwardM3u8Fetch(titancpp._M3u8UrlFetch* fetch, std.NativeNervM3u8UrlFetchCallback* callback)
	{
		ConstructM3u8UrlFetch(fetch, callback);
	}

	/// <summary>
	/// Compares only the first 32-bit word of each ChanType and ignores the bucket argument. The
	/// result is the opposite of EqualChanType for the same pair.
	/// </summary>
	internal static bool ChanTypesDiffer(std.FloatBucket* bucket, zensalio_djinni.ChanType* first, zensalio_djinni.ChanType* second)
	{
		return *(int*)first != *(int*)second;
	}

	internal static std.NodeIterator* IdentityNodeIterator(std.NodeIterator* value)
	{
		return value;
	}

	internal static std.NodeValuePointer* IdentityNodeValuePointer(std.NodeValuePointer* value)
	{
		return value;
	}

	/// <summary>
	/// Stores the new pointer and returns the old one, so the caller receives whatever target held
	/// before.
	/// </summary>
	internal static std.ListElement* ExchangePointerValue(std.ListElement** target, void** newValue)
	{
		int oldValue = *(int*)target;
		*(int*)target = *(int*)newValue;
		return (std.ListElement*)oldValue;
	}

	/// <summary>
	/// Has no body; the allocator and value are not used.
	/// </summary>
	internal static void NoOpDeallocate(std.AllocatorTag* allocator, std.NodeValuePointer* value)
	{
	}

	/// <summary>
	/// Runs the destructor only and frees no memory, unlike DestroyLbsConfigRelease.
	/// </summary>
	internal static void DestroyLbsConfig(zensalio_djinni.LbsConfig* config)
	{
		LbsConfigDestructor(config);
	}

	/// <summary>
	/// Runs the destructor only and frees no memory, unlike DestroyNervControllerRelease.
	/// </summary>
	internal static void DestroyNervController(nerv.NervController* controller)
	{
		NervControllerDestructor(controller);
	}

	internal static std.PairLeft* IdentityPairLeft(std.PairLeft* value)
	{
		return value;
	}

	/// <summary>
	/// Moves both words and zeroes the source. Any block the target held at offset 4 is overwritten
	/// here without being freed.
	/// </summary>
	internal static void MoveAssignArrayBuffer(std.ArrayBuffer* target, std.ArrayBuffer* source)
	{
		*(int*)target = *(int*)source;
		*(int*)((nint)target + 4) = *(int*)((nint)source + 4);
		*(int*)source = 0;
		*(int*)((nint)source + 4) = 0;
	}

	/// <summary>
	/// Moves both words and zeroes the source. The target's previous block is overwritten without
	/// being freed.
	/// </summary>
	internal static void MoveAssignStringBuffer(std.StringBuffer2* target, std.StringBuffer2* source)
	{
		*(int*)target = *(int*)source;
		*(int*)((nint)target + 4) = *(int*)((nint)source + 4);
		*(int*)source = 0;
		*(int*)((nint)source + 4) = 0;
	}

	/// <summary>
	/// Has no body; the range is left untouched.
	/// </summary>
	internal static void NoOpRange(std.NodeHead* first, std.NodeHead* last)
	{
	}

	/// <summary>
	/// Deletes exactly 32 bytes, which is the per-node size AllocateNodeBlock uses.
	/// </summary>
	internal static void FreeNodeStorage(std.AllocatorTag* allocator, std.ListElement* node)
	{
		delete((void*)node, 32u);
	}

	internal static std.ListData* IdentityNodeValue(std.ListData* value)
	{
		return value;
	}

	/// <summary>
	/// Copies a single pointer-sized word from source to target.
	/// </summary>
	internal static void CopyNodePointer(std.ListElement** target, std.ListElement** source)
	{
		*(int*)target = *(int*)source;
	}

	internal static std.NoOpAllocator* IdentityNodeAllocatorHolder(std.NoOpAllocator* value)
	{
		return value;
	}

	/// <summary>
	/// Zeroes the head and count, then allocates a self-linked sentinel. The tag and allocator
	/// arguments are not read.
	/// </summary>
	internal static std.ListEraser* InitNodeListWithAllocator(std.ListEraser* list, std._Move_allocator_tag tag, std.AllocatorTag* allocator)
	{
		*(int*)list = 0;
		*(int*)((nint)list + 4) = 0;
		InitListWithSentinel(list);
		return list;
	}

	/// <summary>
	/// An empty vector is three zero words: begin, end (offset 4, read by VectorSizeOf) and
	/// capacity end (offset 8, read by NodeCountFromVector).
	/// </summary>
	internal static std.VectorHeader* InitVectorEmpty(std.VectorHeader* vector, std.NoOpAllocator* allocator)
	{
		*(int*)vector = 0;
		*(int*)((nint)vector + 4) = 0;
		*(int*)((nint)vector + 8) = 0;
		return vector;
	}

	/// <summary>
	/// Produces the same three-zero empty vector as InitVectorEmpty; the allocator argument is
	/// ignored.
	/// </summary>
	internal static std.VectorHeader* InitVectorEmptyTagged(std.VectorHeader* vector, std.NodeAllocatorTag* allocator)
	{
		*(int*)vector = 0;
		*(int*)((nint)vector + 4) = 0;
		*(int*)((nint)vector + 8) = 0;
		return vector;
	}

	/// <summary>
	/// Copies the pointed-to float into the cell; the tag arguments are unused.
	/// </summary>
	internal static std.FloatCell* ConstructFloatZero(std.FloatCell* cell, std._Zero_then_variadic_args_t tag, std._Zero_then_variadic_args_t* tagSource, float* value)
	{
		*(float*)cell = *value;
		return cell;
	}

	internal static std.PairHolder* IdentityPairHolder(std.PairHolder* value)
	{
		return value;
	}

	/// <summary>
	/// Moves both words into the target and zeroes the source.
	/// </summary>
	internal static void MoveAssignMapBuffer(std.MapBuffer* target, std.MapBuffer* source)
	{
		*(int*)target = *(int*)source;
		*(int*)((nint)target + 4) = *(int*)((nint)source + 4);
		*(int*)source = 0;
		*(int*)((nint)source + 4) = 0;
	}

	/// <summary>
	/// Moves both words into the target and zeroes the source, leaving the source handle empty.
	/// </summary>
	internal static void MoveAssignControllerRef(std.ControllerHandle* target, std.ControllerHandle* source)
	{
		*(int*)target = *(int*)source;
		*(int*)((nint)target + 4) = *(int*)((nint)source + 4);
		*(int*)source = 0;
		*(int*)((nint)source + 4) = 0;
	}

	/// <summary>
	/// Deletes the single 32-byte node at offset 4, if there is one. Offset 0 holds the allocator
	/// recorded by InitAllocatorHolder.
	/// </summary>
	internal static void ReleaseSizedBuffer(std.NodeAllocHolder* holder)
	{
		uint node = (uint)(*(int*)((nint)holder + 4));
		if (node != 0u)
		{
			delete((void*)node, 32u);
		}
	}

	/// <summary>
	/// Stores a newly allocated one-node block of 32 bytes in the slot at offset 4, using the
	/// allocator pointer from offset 0. A node already in that slot is not freed first.
	/// </summary>
	internal static void ResetBufferHandle(std.NodeAllocHolder* holder)
	{
		*(int*)((nint)holder + 4) = 0;
		*(int*)((nint)holder + 4) = (int)AllocateNodeBlock((std.AllocatorTag*)*(int*)holder, 1u);
	}

	/// <summary>
	/// Records the allocator and an empty node slot, which is the state ReleaseSizedBuffer treats
	/// as owning nothing.
	/// </summary>
	internal static std.NodeAllocHolder* InitAllocatorHolder(std.NodeAllocHolder* holder, std.AllocatorTag* allocator)
	{
		*(int*)holder = (int)allocator;
		*(int*)((nint)holder + 4) = 0;
		return holder;
	}

	/// <summary>
	/// Frees the block at offset 4 only when that word is non-zero.
	/// </summary>
	internal static void ReleaseListBuffer(std.ListBufferA* buffer)
	{
		uint block = (uint)(*(int*)((nint)buffer + 4));
		if (block != 0u)
		{
			FreeBlock(block);
		}
	}

	/// <summary>
	/// Frees the block at offset 4 only when that word is non-zero.
	/// </summary>
	internal static void ReleaseDequeBufferB(std.ListBufferB* buffer)
	{
		uint block = (uint)(*(int*)((nint)buffer + 4));
		if (block != 0u)
		{
			FreeBlock(block);
		}
	}

	/// <summary>
	/// Swaps the first words and then the second words of the two cells, so each pair stays matched
	/// on its new side.
	/// </summary>
	internal static void SwapStatManagerRefs(std.AnlCell* first, std.AnlCell* second)
	{
		int manager = *(int*)first;
		*(int*)first = *(int*)second;
		*(int*)second = manager;
		int counter = *(int*)((nint)first + 4);
		*(int*)((nint)first + 4) = *(int*)((nint)second + 4);
		*(int*)((nint)second + 4) = counter;
	}

	/// <summary>
	/// Frees the block at offset 4 only when that word is non-zero.
	/// </summary>
	internal static void ReleaseListBufferB(std.ListBufferC* buffer)
	{
		uint block = (uint)(*(int*)((nint)buffer + 4));
		if (block != 0u)
		{
			FreeBlock(block);
		}
	}

	/// <summary>
	/// Swaps both words of the two cells, as SwapStatManagerRefs does.
	/// </summary>
	internal static void SwapLoggerRefs(std.AnkCell* first, std.AnkCell* second)
	{
		int logger = *(int*)first;
		*(int*)first = *(int*)second;
		*(int*)second = logger;
		int counter = *(int*)((nint)first + 4);
		*(int*)((nint)first + 4) = *(int*)((nint)second + 4);
		*(int*)((nint)second + 4) = counter;
	}

	/// <summary>
	/// Reinterprets the holder's address as a NoOpAllocator without adjusting it.
	/// </summary>
	internal static std.NoOpAllocator* CastToNodeAllocatorHolder(std.VectorAllocHolder* holder)
	{
		return (std.NoOpAllocator*)holder;
	}

	/// <summary>
	/// Swaps all three words (begin, end, capacity end), so each side keeps a consistent triple.
	/// </summary>
	internal static void SwapListHeads(std.ListHeadPair* first, std.ListHeadPair* second)
	{
		int begin = *(int*)first;
		*(int*)first = *(int*)second;
		*(int*)second = begin;
		int end = *(int*)((nint)first + 4);
		*(int*)((nint)first + 4) = *(int*)((nint)second + 4);
		*(int*)((nint)second + 4) = end;
		int capacity = *(int*)((nint)first + 8);
		*(int*)((nint)first + 8) = *(int*)((nint)second + 8);
		*(int*)((nint)second + 8) = capacity;
	}

	/// <summary>
	/// Returns the capacity in 4-byte elements, taken from capacity end (offset 8) minus begin.
	/// </summary>
	internal static uint NodeCountFromVector(std.VectorHeader* vector)
	{
		// Subtraction binds tighter than the shift, so this computes (capEnd - begin) >> 2.
		// Example: begin 0x1000 and capacity end 0x1020 span 32 bytes, which is 8 elements.
		return (uint)(*(int*)((nint)vector + 8) - *(int*)vector >> 2);
	}

	internal static std.AllocatorTag* CastToNodeAllocatorWrapper(std.NodeAllocatorWrapper* wrapper)
	{
		return (std.AllocatorTag*)wrapper;
	}

	internal static std.NodeRefHolder* InitNodeListLink(std.NodeRefHolder* holder, std.ListElement* node, std.ListData* list)
	{
		*(int*)holder = (int)node;
		return holder;
	}

	/// <summary>
	/// 134217727 is the largest count whose size at 32 bytes per node fits in 32 bits: 134217727 *
	/// 32 = 4294967264, while one more node would reach 2^32.
	/// </summary>
	internal static uint MaxNodeCount(std.ListEraser* list)
	{
		return 134217727u;
	}

	/// <summary>
	/// Copies the list's head word (its sentinel address) into result.
	/// </summary>
	internal static std.NodeHead* CopyHeadToPointer(std.ListEraser* list, std.NodeHead* result)
	{
		*(int*)result = *(int*)list;
		return result;
	}

	/// <summary>
	/// Swaps the head words and then the count words, so each list keeps its own sentinel and size
	/// together.
	/// </summary>
	internal static void SwapNodeCounts(std.ListEraser* first, std.ListEraser* second)
	{
		int head = *(int*)first;
		*(int*)first = *(int*)second;
		*(int*)second = head;
		int count = *(int*)((nint)first + 4);
		*(int*)((nint)first + 4) = *(int*)((nint)second + 4);
		*(int*)((nint)second + 4) = count;
	}

	/// <summary>
	/// Performs the same steps as InitNodeListWithAllocator: it zeroes head and count, then
	/// installs a self-linked sentinel.
	/// </summary>
	internal static std.ListEraser* InitListWithAllocator(std.ListEraser* list, std.NodeAllocatorTag* allocator)
	{
		*(int*)list = 0;
		*(int*)((nint)list + 4) = 0;
		InitListWithSentinel(list);
		return list;
	}

	internal static std.FloatCellBase* CastToArn(std.FloatCell* cell)
	{
		return (std.FloatCellBase*)cell;
	}

	/// <summary>
	/// Points at the maximum-load float, which is the table's first field.
	/// </summary>
	internal static float* FloatBucketPointer(std.HashTable2* table)
	{
		return (float*)table;
	}

	/// <summary>
	/// Reads the maximum-load float that NeedsRehash and ComputeBucketCount divide by or compare
	/// against.
	/// </summary>
	internal static float ReadFloatBucket(std.HashTable2* table)
	{
		return *(float*)table;
	}

	/// <summary>
	/// Returns the bucket count stored at offset 28, which NeedsRehash uses as the divisor.
	/// </summary>
	internal static uint LoadFactorDenominator(std.HashTable2* table)
	{
		return (uint)(*(int*)((nint)table + 28));
	}

	/// <summary>
	/// Copies the word at offset 4, the same value InsertHashedNode compares a bucket's first entry
	/// against to detect an empty bucket.
	/// </summary>
	internal static std.NodeHead* CopyBucketHead(std.HashTable2* table, std.NodeHead* result)
	{
		*(int*)result = *(int*)((nint)table + 4);
		return result;
	}

	/// <summary>
	/// Swaps the controller words, then the second words, keeping each pointer paired with the word
	/// stored beside it.
	/// </summary>
	internal static void SwapControllerRefsB(std.ControllerHandle* first, std.ControllerHandle* second)
	{
		int controller = *(int*)first;
		*(int*)first = *(int*)second;
		*(int*)second = controller;
		int counter = *(int*)((nint)first + 4);
		*(int*)((nint)first + 4) = *(int*)((nint)second + 4);
		*(int*)((nint)second + 4) = counter;
	}

	/// <summary>
	/// Zeroes both words of the cell.
	/// </summary>
	internal static std.AlgCell* ResetNodeRefA(std.AlgCell* cell)
	{
		*(int*)cell = 0;
		*(int*)((nint)cell + 4) = 0;
		return cell;
	}

	/// <summary>
	/// Zeroes both words, so ReleaseDequeBuffer later finds no block.
	/// </summary>
	internal static std.DequeBuffer* ResetDequeBufferHandle(std.DequeBuffer* buffer)
	{
		*(int*)buffer = 0;
		*(int*)((nint)buffer + 4) = 0;
		return buffer;
	}

	internal static std.AlhCell* ResetNodeRefB(std.AlhCell* cell)
	{
		*(int*)cell = 0;
		*(int*)((nint)cell + 4) = 0;
		return cell;
	}

	/// <summary>
	/// Zeroes both words, so ReleaseTableBuffer later finds no block.
	/// </summary>
	internal static std.TableBuffer* ResetTableBufferHandle(std.TableBuffer* buffer)
	{
		*(int*)buffer = 0;
		*(int*)((nint)buffer + 4) = 0;
		return buffer;
	}

	/// <summary>
	/// Zeroes both words, so ReleaseSetBuffer later finds no block.
	/// </summary>
	internal static std.SetBuffer* ResetSetBufferHandle(std.SetBuffer* buffer)
	{
		*(int*)buffer = 0;
		*(int*)((nint)buffer + 4) = 0;
		return buffer;
	}

	internal static std.BufferA* ResetBufferHandleA(std.BufferA* buffer)
	{
		*(int*)buffer = 0;
		*(int*)((nint)buffer + 4) = 0;
		return buffer;
	}

	internal static std.BufferB* ResetBufferHandleB(std.BufferB* buffer)
	{
		*(int*)buffer = 0;
		*(int*)((nint)buffer + 4) = 0;
		return buffer;
	}

	internal static std.BufferC* ResetBufferHandleC(std.BufferC* buffer)
	{
		*(int*)buffer = 0;
		*(int*)((nint)buffer + 4) = 0;
		return buffer;
	}

	internal static std.BufferD* ResetBufferHandleD(std.BufferD* buffer)
	{
		*(int*)buffer = 0;
		*(int*)((nint)buffer + 4) = 0;
		return buffer;
	}

	internal static std.BufferE* ResetBufferHandleE(std.BufferE* buffer)
	{
		*(int*)buffer = 0;
		*(int*)((nint)buffer + 4) = 0;
		return buffer;
	}

	internal static std.BufferF* ResetBufferHandleF(std.BufferF* buffer)
	{
		*(int*)buffer = 0;
		*(int*)((nint)buffer + 4) = 0;
		return buffer;
	}

	/// <summary>
	/// Zeroes both words, so ReleaseVectorBuffer later finds no block.
	/// </summary>
	internal static std.VectorBuffer* ResetVectorBufferHandle(std.VectorBuffer* buffer)
	{
		*(int*)buffer = 0;
		*(int*)((nint)buffer + 4) = 0;
		return buffer;
	}

	/// <summary>
	/// Runs the destructor, then frees the 108-byte object only when bit 0 of flags is set. The
	/// original address is returned either way. Example: flags 1 destroys and deletes the object,
	/// while flags 0 destroys it and leaves the memory to its owner.
	/// </summary>
	internal static void* DestroyLbsConfigRelease(zensalio_djinni.LbsConfig* config, uint flags)
	{
		LbsConfigDestructor(config);
		if ((flags & 1u) != 0u)
		{
			delete((void*)config, 108u);
		}
		return (void*)config;
	}

	/// <summary>
	/// Follows the same flag rule as DestroyLbsConfigRelease, but frees 440 bytes when bit 0 is
	/// set.
	/// </summary>
	internal static void* DestroyNervControllerRelease(nerv.NervController* controller, uint flags)
	{
		NervControllerDestructor(controller);
		if ((flags & 1u) != 0u)
		{
			delete((void*)controller, 440u);
		}
		return (void*)controller;
	}

	/// <summary>
	/// Stores the node address in the head's first word; the list argument is ignored.
	/// </summary>
	internal static std.NodeHead* BindAllocatorValue(std.NodeHead* head, std.ListElement* node, std.ListData* list)
	{
		*(int*)head = (int)node;
		return head;
	}

	/// <summary>
	/// Treats the slot as a ControllerHandle and releases it through ReleaseControllerHandle.
	/// </summary>
	internal static void ReleaseControllerSlot(std.ControllerRefSlot* slot)
	{
		ReleaseControllerHandle((std.ControllerHandle*)slot);
	}

	/// <summary>
	/// Copies the pointed-to float into the target; the tag argument is not read.
	/// </summary>
	internal static std.FloatValue* InitFloatValue(std.FloatValue* target, std._Zero_then_variadic_args_t tag, float* value)
	{
		*(float*)target = *value;
		return target;
	}

	/// <summary>
	/// Deletes one 32-byte node, the same way FreeNodeStorage does.
	/// </summary>
	internal static void DestroyNodeStorage(std.AllocatorTag* allocator, std.ListElement* node)
	{
		delete((void*)node, 32u);
	}

	/// <summary>
	/// Has no body; the pointer is left as it is.
	/// </summary>
	internal static void NoOpDestroyPointer(std.ListElement** value)
	{
	}

	internal static std.ListElement** IdentityListNodePointerValue(std.ListElement** value)
	{
		return value;
	}

	internal static std.ListElement** IdentityListNodePointerArg(std.ListElement** value)
	{
		return value;
	}

	internal static std.AllocatorTag* IdentityNodeAllocator(std.AllocatorTag* value)
	{
		return value;
	}

	/// <summary>
	/// Zeroes both words of the wrapper; the tag and allocator arguments are ignored.
	/// </summary>
	internal static std.NodeAllocatorWrapper* InitAxmEmpty(std.NodeAllocatorWrapper* wrapper, std._One_then_variadic_args_t tag, std.AllocatorTag* allocator)
	{
		*(int*)wrapper = 0;
		*(int*)((nint)wrapper + 4) = 0;
		return wrapper;
	}

	internal static std.NoOpAllocator* IdentityNodeAllocatorHolderB(std.NoOpAllocator* value)
	{
		return value;
	}

	/// <summary>
	/// Zeroes all three words of the holder; the tag and allocator arguments are ignored.
	/// </summary>
	internal static std.VectorAllocHolder* InitAxkEmpty(std.VectorAllocHolder* holder, std._One_then_variadic_args_t tag, std.NoOpAllocator* allocator)
	{
		*(int*)holder = 0;
		*(int*)((nint)holder + 4) = 0;
		*(int*)((nint)holder + 8) = 0;
		return holder;
	}

	internal static std.NodeAllocatorTag* IdentityNodeAllocatorTag(std.NodeAllocatorTag* value)
	{
		return value;
	}

	/// <summary>
	/// Zeroes all three words, exactly as InitAxkEmpty does.
	/// </summary>
	internal static std.VectorAllocHolder* InitAxkEmptyB(std.VectorAllocHolder* holder, std._One_then_variadic_args_t tag, std.NodeAllocatorTag* allocator)
	{
		*(int*)holder = 0;
		*(int*)((nint)holder + 4) = 0;
		*(int*)((nint)holder + 8) = 0;
		return holder;
	}

	/// <summary>
	/// Exchanges the two pointer values through a temporary.
	/// </summary>
	internal static void SwapStatManagerPointers(zensalio_djinni.IStatManager** left, zensalio_djinni.IStatManager** right)
	{
		int manager = *(int*)left;
		*(int*)left = *(int*)right;
		*(int*)right = manager;
	}

	internal static void SwapLoggerPointers(zensalio_djinni.LoggerProvider** left, zensalio_djinni.LoggerProvider** right)
	{
		int logger = *(int*)left;
		*(int*)left = *(int*)right;
		*(int*)right = logger;
	}

	internal static void SwapNodeHeadPointers(std.NodeHead** left, std.NodeHead** right)
	{
		int head = *(int*)left;
		*(int*)left = *(int*)right;
		*(int*)right = head;
	}

	/// <summary>
	/// Returns the node head pointer stored at the iterator's address.
	/// </summary>
	internal static std.NodeHead* DereferenceNodeHead(std.NodeHead** iterator)
	{
		return (std.NodeHead*)*(int*)iterator;
	}

	internal static void SwapListNodePointers(std.ListElement** left, std.ListElement** right)
	{
		int node = *(int*)left;
		*(int*)left = *(int*)right;
		*(int*)right = node;
	}

	/// <summary>
	/// Zeroes both words of the wrapper; the tag and allocator arguments are ignored.
	/// </summary>
	internal static std.NodeAllocatorWrapper* InitAxmEmptyB(std.NodeAllocatorWrapper* wrapper, std._One_then_variadic_args_t tag, std.NodeAllocatorTag* allocator)
	{
		*(int*)wrapper = 0;
		*(int*)((nint)wrapper + 4) = 0;
		return wrapper;
	}

	internal static void SwapControllerPointers(nerv.NervController** left, nerv.NervController** right)
	{
		int controller = *(int*)left;
		*(int*)left = *(int*)right;
		*(int*)right = controller;
	}

	/// <summary>
	/// Reinterprets both holders as StringBuffer2 and swaps their two words through
	/// SwapNervTaskRefs.
	/// </summary>
	internal static void ForwardTaskRefSwap(std.TaskRefHolder* holder, std.TaskRefHolder* other)
	{
		SwapNervTaskRefs((std.StringBuffer2*)holder, (std.StringBuffer2*)other);
	}

	/// <summary>
	/// Reinterprets the holder as StringBuffer2 and passes it to ReleaseNervTaskRef.
	/// </summary>
	internal static void ResetTaskRefHandle(std.TaskRefHolder* holder)
	{
		ReleaseNervTaskRef((std.StringBuffer2*)holder);
	}

	internal static void FinalizeValueHolder(std.AzbSource* holder)
	{
		DestroyValueHolderA(holder);
	}

	/// <summary>
	/// Zeroes both words before InitAykSentinel runs, so the holder is in a defined empty state
	/// when that call starts.
	/// </summary>
	internal static std.AzbSource* InitValueHolderEmpty(std.AzbSource* holder)
	{
		*(int*)holder = 0;
		*(int*)((nint)holder + 4) = 0;
		InitAykSentinel(holder);
		return holder;
	}

	internal static void ReleaseValueHolderB(std.ValueHolderB* holder)
	{
		DestroyValueHolderB(holder);
	}

	internal static void ReleaseValueHolderC(std.AymSource* holder)
	{
		DestroyValueHolderC(holder);
	}

	internal static void ReleaseValueHolderD(std.ValueHolderD* holder)
	{
		DestroyValueHolderD(holder);
	}

	internal static void ReleaseValueHolderE(std.ValueHolderE* holder)
	{
		DestroyValueHolderE(holder);
	}

	/// <summary>
	/// 1073741823 is (2^32 - 1) / 4 rounded down, the largest element count whose 4-byte size fits
	/// in 32 bits. It matches the limit in AllocateNodes.
	/// </summary>
	internal static uint MaxVectorSize(std.VectorHeader* vector)
	{
		return 1073741823u;
	}

	/// <summary>
	/// Returns the element count as (end - begin) &gt;&gt; 2. Example: 20 bytes between begin and
	/// end gives 5 elements.
	/// </summary>
	internal static uint VectorSizeOf(std.VectorHeader* vector)
	{
		return (uint)(*(int*)((nint)vector + 4) - *(int*)vector >> 2);
	}

	/// <summary>
	/// Clears the table the guard points at. A guard holding zero clears nothing.
	/// </summary>
	internal static void ClearGuardRelease(std.HashTable2._Clear_guard* guard)
	{
		int target = *(int*)guard;
		if (target != 0)
		{
			ClearHashTable((std.HashTable2*)target);
		}
	}

	/// <summary>
	/// Records the table that ClearGuardRelease will clear.
	/// </summary>
	internal static std.HashTable2._Clear_guard* InitClearGuard(std.HashTable2._Clear_guard* guard, std.HashTable2* target)
	{
		*(int*)guard = (int)target;
		return guard;
	}

	/// <summary>
	/// Allocates room for count 4-byte entries. Counts above 1073741823 go to ThrowLengthError,
	/// because count * 4 would exceed 32 bits. A size of zero bytes returns null without
	/// allocating. Sizes of 4096 bytes or more go through AllocateAligned, and smaller ones go
	/// through AllocateBlock. Example: 1024 entries is 4096 bytes and takes the aligned path, while
	/// 1023 entries is 4092 bytes and takes the plain path.
	/// </summary>
	internal static std.NodeHead* AllocateNodes(std.NoOpAllocator* allocator, uint count)
	{
		if (count > 1073741823u)
		{
			ThrowLengthError();
		}
		uint bytes = count << 2;
		void* block;
		if (bytes == 0u)
		{
			block = null;
		}
		else if (bytes >= 4096u)
		{
			block = AllocateAligned(bytes);
		}
		else
		{
			block = AllocateBlock(bytes);
		}
		return (std.NodeHead*)block;
	}

	/// <summary>
	/// Compares the two stored node addresses, not the values inside the nodes.
	/// </summary>
	internal static bool NotEqualNodes(std.NodeRefHolder* left, std.NodeRefHolder* right)
	{
		return *(int*)left != *(int*)right;
	}

	internal static bool PointerEqual(std.NodeRefHolder* left, std.NodeRefHolder* right)
	{
		return *(int*)left == *(int*)right;
	}

	/// <summary>
	/// A node's value begins 8 bytes in, after the next and previous links. Example: a node at
	/// 0x2000 has its value at 0x2008.
	/// </summary>
	internal static std.NodeValuePointer* NodeValueOffset(std.NodeRefHolder* holder)
	{
		return (std.NodeValuePointer*)(*(int*)holder + 8);
	}

	/// <summary>
	/// Applies the same 8-byte offset to the node stored in the head.
	/// </summary>
	internal static std.NodeValuePointer* NodeValueOffsetB(std.NodeHead* head)
	{
		return (std.NodeValuePointer*)(*(int*)head + 8);
	}

	/// <summary>
	/// Moves the nodes from first up to, but not including, last so they sit just before `before`.
	/// Neighbours are found only through previous links. Returns last, whose previous link now
	/// points at the node that used to precede first.
	/// </summary>
	internal static std.ListElement* SpliceRange(std.ListElement* before, std.ListElement* first, std.ListElement* last)
	{
		// firstPrevious is the node before the range. Pointing its next link at last closes the
		// gap the range leaves behind.
		int firstPrevious = *(int*)((nint)first + 4);
		*(int*)firstPrevious = (int)last;
		// lastPrevious is the final node of the moved range, and its next link becomes before.
		int lastPrevious = *(int*)((nint)last + 4);
		*(int*)lastPrevious = (int)before;
		// beforePrevious now links forward to first. The three stores that follow fix the previous
		// links. Each of them overwrites a slot whose old value was read above, so these reads
		// must stay ahead of those writes.
		int beforePrevious = *(int*)((nint)before + 4);
		*(int*)beforePrevious = (int)first;
		*(int*)((nint)before + 4) = lastPrevious;
		*(int*)((nint)last + 4) = firstPrevious;
		*(int*)((nint)first + 4) = beforePrevious;
		return last;
	}

	/// <summary>
	/// Returns the same 32-byte-per-node limit as MaxNodeCount.
	/// </summary>
	internal static uint MaxNodeCountB(std.AllocatorTag* allocator)
	{
		return 134217727u;
	}

	/// <summary>
	/// Allocates count 32-byte nodes, and the 134217727 limit keeps count * 32 within 32 bits. It
	/// uses the same split as AllocateNodes: zero bytes gives null, and 4096 bytes or more goes to
	/// AllocateAligned. Example: 128 nodes is 4096 bytes and takes the aligned path.
	/// </summary>
	internal static std.ListElement* AllocateNodeBlock(std.AllocatorTag* allocator, uint count)
	{
		if (count > 134217727u)
		{
			ThrowLengthError();
		}
		uint bytes = count * 32u;
		void* block;
		if (bytes == 0u)
		{
			block = null;
		}
		else if (bytes >= 4096u)
		{
			block = AllocateAligned(bytes);
		}
		else
		{
			block = AllocateBlock(bytes);
		}
		return (std.ListElement*)block;
	}

	internal static std.AllocatorTag* CastToNodeListB(std.ListEraser* list)
	{
		return (std.AllocatorTag*)list;
	}

	/// <summary>
	/// Allocates one node and sets its next and previous links to itself, so an empty list is a
	/// sentinel that is its own neighbour. The list's first word then records the sentinel.
	/// </summary>
	internal static void InitListWithSentinel(std.ListEraser* list)
	{
		std.ListElement* sentinel = AllocateNodeBlock((std.AllocatorTag*)list, 1u);
		*(int*)sentinel = (int)sentinel;
		*(int*)((nint)sentinel + 4) = (int)sentinel;
		*(int*)list = (int)sentinel;
	}

	internal static std.ChanTypeHolder* CastToNodeValueHolder(std.FloatValue* value)
	{
		return (std.ChanTypeHolder*)value;
	}

	internal static float* FloatBucketPointerB(std.HashTable2* table)
	{
		return (float*)table;
	}

	/// <summary>
	/// Returns ceil(forSize / max load). Example: 10 elements with max load 0.75 gives 13.33, which
	/// rounds up to 14 buckets. The quotient is computed in double, narrowed to float, then rounded
	/// up.
	/// </summary>
	internal static uint ComputeBucketCount(std.HashTable2* table, uint forSize)
	{
		float maxLoad = *(float*)table;
		float requested = forSize;
		return (uint)(float)System.Math.Ceiling((float)(requested / (double)maxLoad));
	}

	internal static float* FloatBucketPointerC(std.FloatBucket* bucket)
	{
		return (float*)bucket;
	}

	/// <summary>
	/// Zeroes both words of the slot.
	/// </summary>
	internal static std.ControllerRefSlot* InitBufferEmpty(std.ControllerRefSlot* slot)
	{
		*(int*)slot = 0;
		*(int*)((nint)slot + 4) = 0;
		return slot;
	}

	/// <summary>
	/// Swaps both words of the nodes by treating them as ControllerHandle.
	/// </summary>
	internal static void SwapControllerRefsC(std.MovableNode* node, std.MovableNode* other)
	{
		SwapControllerRefsB((std.ControllerHandle*)node, (std.ControllerHandle*)other);
	}

	/// <summary>
	/// Releases the node's controller reference through ReleaseControllerHandle.
	/// </summary>
	internal static void ResetControllerRef(std.MovableNode* node)
	{
		ReleaseControllerHandle((std.ControllerHandle*)node);
	}

	/// <summary>
	/// Tests the first 32-bit words of the two ChanTypes for equality; the holder argument is
	/// ignored.
	/// </summary>
	internal static bool EqualChanType(std.ChanTypeHolder* holder, zensalio_djinni.ChanType* left, zensalio_djinni.ChanType* right)
	{
		return *(int*)left == *(int*)right;
	}

	/// <summary>
	/// Starts the target as an empty begin/end/capacity triple, then lets ConstructIntRange copy
	/// the source's elements into it. The count is (end - begin) &gt;&gt; 2; for example, 20 bytes
	/// gives 5 ints.
	/// </summary>
	internal static std.IntVector* CopyConstructVector(std.IntVector* target, std.IntVector* source)
	{
		*(int*)target = 0;
		*(int*)((nint)target + 4) = 0;
		*(int*)((nint)target + 8) = 0;
		std.IntVector* sourceEnd = (std.IntVector*)((nint)source + 4);
		ConstructIntRange(target, (uint)(*(int*)sourceEnd - *(int*)source >> 2), (int**)source, (int**)sourceEnd);
		return target;
	}

	/// <summary>
	/// Frees the block at offset 4 only when that word is non-zero.
	/// </summary>
	internal static void ReleaseBufferA(std.BufferA* buffer)
	{
		uint block = (uint)(*(int*)((nint)buffer + 4));
		if (block != 0u)
		{
			FreeBlock(block);
		}
	}

	/// <summary>
	/// Frees the block at offset 4 only when that word is non-zero.
	/// </summary>
	internal static void ReleaseBufferE(std.BufferE* buffer)
	{
		uint block = (uint)(*(int*)((nint)buffer + 4));
		if (block != 0u)
		{
			FreeBlock(block);
		}
	}

	/// <summary>
	/// Frees the block at offset 4 only when that word is non-zero.
	/// </summary>
	internal static void ReleaseBufferC(std.BufferC* buffer)
	{
		uint block = (uint)(*(int*)((nint)buffer + 4));
		if (block != 0u)
		{
			FreeBlock(block);
		}
	}

	/// <summary>
	/// Works like CopyConstructVector, except each element is 24 bytes. Example: 72 bytes between
	/// begin and end gives 3 strings.
	/// </summary>
	internal static std.NativeStringList* CopyConstructValueVector(std.NativeStringList* target, std.NativeStringList* source)
	{
		*(int*)target = 0;
		*(int*)((nint)target + 4) = 0;
		*(int*)((nint)target + 8) = 0;
		std.NativeStringList* sourceEnd = (std.NativeStringList*)((nint)source + 4);
		ConstructStringRange(target, (uint)((*(int*)sourceEnd - *(int*)source) / 24), (std.NativeString**)source, (std.NativeString**)sourceEnd);
		return target;
	}

	/// <summary>
	/// Returns target unchanged; source is not read.
	/// </summary>
	internal static std.AllocatorTag* IdentityTaskRef(std.AllocatorTag* target, std.AllocatorTag* source)
	{
		return target;
	}

	internal static std.NoOpAllocator* IdentityNodeAllocatorC(std.NoOpAllocator* target, std.NoOpAllocator* source)
	{
		return target;
	}

	internal static std.NodeAllocatorA* IdentityNodeAllocatorD(std.NodeAllocatorA* target, std.NodeAllocatorA* source)
	{
		return target;
	}

	internal static std.NodeAllocatorB* IdentityNodeAllocatorE(std.NodeAllocatorB* target, std.NodeAllocatorB* source)
	{
		return target;
	}

	internal static std.NoOpAllocator* IdentityNodeAllocatorF(std.NoOpAllocator* target, std.NodeAllocatorTag* source)
	{
		return target;
	}

	internal static std.AllocatorTag* IdentityNodeListB(std.AllocatorTag* target, std.NodeAllocatorTag* source)
	{
		return target;
	}

	internal static std.AllocatorTag* IdentityNodeListC(std.AllocatorTag* value)
	{
		return value;
	}

	internal static zensalio_djinni.IStatManager** IdentityStatManagerPointer(zensalio_djinni.IStatManager** value)
	{
		return value;
	}

	internal static zensalio_djinni.LoggerProvider** IdentityLoggerPointer(zensalio_djinni.LoggerProvider** value)
	{
		return value;
	}

	internal static std.NodeHead** IdentityNodeHeadPointer(std.NodeHead** value)
	{
		return value;
	}

	internal static void NoOpRangeB(std.NodeHead** first, std.NodeHead** last)
	{
	}

	internal static std.ListElement** IdentityListNodePointer(std.ListElement** value)
	{
		return value;
	}

	internal static nerv.NervController** IdentityControllerPointer(nerv.NervController** value)
	{
		return value;
	}

	/// <summary>
	/// Zeroes both words; the tag argument is not read.
	/// </summary>
	internal static std.ValueHolderF* InitValueHolderEmptyB(std.ValueHolderF* holder, std._Zero_then_variadic_args_t tag)
	{
		*(int*)holder = 0;
		*(int*)((nint)holder + 4) = 0;
		return holder;
	}

	/// <summary>
	/// Applies the same limit as AllocateNodeBlock but only returns the byte size without
	/// allocating. Example: 3 nodes gives 96 bytes.
	/// </summary>
	internal static uint NodeBytesFor(uint count)
	{
		if (count > 134217727u)
		{
			ThrowLengthError();
		}
		return count * 32u;
	}

	internal static void CopyNodePointerB(std.ListElement** target, std.ListElement** source)
	{
		*(int*)target = *(int*)source;
	}

	/// <summary>
	/// Zeroes all three words of the vector; the tag and allocator arguments are ignored.
	/// </summary>
	internal static std.IntVectorRaw* InitNodeValueEmpty(std.IntVectorRaw* vector, std._One_then_variadic_args_t tag, std.IntAllocator* allocator)
	{
		*(int*)vector = 0;
		*(int*)((nint)vector + 4) = 0;
		*(int*)((nint)vector + 8) = 0;
		return vector;
	}

	/// <summary>
	/// Zeroes all three words, as InitNodeValueEmpty does.
	/// </summary>
	internal static std.StringVectorRaw* InitValueListEmpty(std.StringVectorRaw* vector, std._One_then_variadic_args_t tag, std.ListAllocator* allocator)
	{
		*(int*)vector = 0;
		*(int*)((nint)vector + 4) = 0;
		*(int*)((nint)vector + 8) = 0;
		return vector;
	}

	/// <summary>
	/// Copies the second word into the first and returns it, so both words of the range now name
	/// the same node.
	/// </summary>
	internal static std.NodeHead* AssignIteratorFromNode(std.NodeIteratorRange* range)
	{
		int node = *(int*)((nint)range + 4);
		*(int*)range = node;
		return (std.NodeHead*)node;
	}

	internal static void NoOpValueRelease(std.NodeIteratorRange* range)
	{
	}

	/// <summary>
	/// Sets both words to destination, so the range starts out empty.
	/// </summary>
	internal static std.NodeIteratorRange* InitRangeIterator(std.NodeIteratorRange* range, std.NodeHead* destination)
	{
		*(int*)range = (int)destination;
		*(int*)((nint)range + 4) = (int)destination;
		return range;
	}

	/// <summary>
	/// Swaps the task words, then the second words, keeping each pair together on its new side.
	/// </summary>
	internal static void SwapNervTaskRefs(std.StringBuffer2* first, std.StringBuffer2* second)
	{
		int task = *(int*)first;
		*(int*)first = *(int*)second;
		*(int*)second = task;
		int counter = *(int*)((nint)first + 4);
		*(int*)((nint)first + 4) = *(int*)((nint)second + 4);
		*(int*)((nint)second + 4) = counter;
	}
}
