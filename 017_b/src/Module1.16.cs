internal unsafe partial class Module1
{
	internal unsafe static nerv.ea.__l10.BhcBlock* AsBhcPointer(nerv.ea.__l10.BhcBlock* _Arg)
	{
		return _Arg;
	}

	internal unsafe static nerv.ea.__l2.BhbBlock* AsBhbPointer(nerv.ea.__l2.BhbBlock* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void ResetRange(std.NodePointer** _First, std.NodePointer** _Last)
	{
	}

	internal unsafe static std.NodeLink** AsBjpHandle(std.NodeLink** _Val)
	{
		return _Val;
	}

	internal unsafe static std.NodeLink** AsBjpArg(std.NodeLink** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.AzcPointer** AsAzcHandle(std.AzcPointer** _Arg)
	{
		return _Arg;
	}

	internal unsafe static zensalio_djinni.TaskListener** AsTaskListenerHandle(zensalio_djinni.TaskListener** _Arg)
	{
		return _Arg;
	}

	internal unsafe static zensalio_djinni.Nerv** AsNervHandle(zensalio_djinni.Nerv** _Arg)
	{
		return _Arg;
	}

	internal unsafe static zensalio_djinni.LbsHandle** AsLbsHandle(zensalio_djinni.LbsHandle** _Arg)
	{
		return _Arg;
	}

	internal unsafe static zensalio_djinni.LbsConfig** AsLbsConfigHandle(zensalio_djinni.LbsConfig** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Copies only the first 4 bytes of *_Val into *_Obj, since handles in this class are stored as
	/// 32-bit words.
	/// </summary>
	internal unsafe static void AssignIntSlot(std.ListElement** _Obj, std.ListElement** _Val)
	{
		*(int*)_Obj = *(int*)_Val;
	}

	/// <summary>
	/// Reads the old 32-bit value, stores the new one, and returns the old value as a pointer.
	/// Example: a slot holding 0x100, given a new value of 0x200, ends up holding 0x200 and the
	/// call returns 0x100.
	/// </summary>
	internal unsafe static std.ListElement* ExchangeIntSlot(std.ListElement** _Val, std.ListElement** _New_val)
	{
		int result = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (std.ListElement*)result;
	}

	internal unsafe static void AssignBjpSlot(std.NodeLink** _Obj, std.NodeLink** _Val)
	{
		*(int*)_Obj = *(int*)_Val;
	}

	internal unsafe static std.MovableNode* AsAxbPointer(std.MovableNode* _Arg)
	{
		return _Arg;
	}

	internal unsafe static char* AsCharPointer(char* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Delegates to HashNervTaskKeyFnv, so this method and HashNervTaskKeyAlt give the same hash
	/// for the same key.
	/// </summary>
	internal unsafe static uint HashNervTaskKey(nerv.NervTask** _Keyval)
	{
		return HashNervTaskKeyFnv(_Keyval);
	}

	/// <summary>
	/// The head holds two words. The second word is copied over the first and returned, so after
	/// the call both words agree, which is the state InitLinkHead also sets up.
	/// </summary>
	internal unsafe static std.NodePointer* TakeFirstLink(std.bkn* self)
	{
		int next = *(int*)((nint)self + 4);
		*(int*)self = next;
		return (std.NodePointer*)next;
	}

	internal unsafe static void DestroyLinkHead(std.bkn* self)
	{
	}

	/// <summary>
	/// Sets both words of the head to _Dest, so a TakeFirstLink straight after this returns _Dest.
	/// </summary>
	internal unsafe static std.bkn* InitLinkHead(std.bkn* self, std.NodePointer* _Dest)
	{
		*(int*)self = (int)_Dest;
		*(int*)((nint)self + 4) = (int)_Dest;
		return self;
	}

	/// <summary>
	/// Fixed upper bound on the node count. 1073741823 × 4 = 4294967292, which still fits in a
	/// uint; AllocateBalBuffer uses the same limit with 4-byte elements.
	/// </summary>
	internal unsafe static uint MaxNodeCount(std.baj* self)
	{
		return 1073741823u;
	}

	/// <summary>
	/// Calls ldu only when BindClearGuard stored a non-zero target, so a guard left at zero makes
	/// this a no-op.
	/// </summary>
	internal unsafe static void ReleaseClearGuard3(std.FloatSource._Clear_guard* self)
	{
		uint target = (uint)(*(int*)self);
		if (target != 0u)
		{
			ldu(target);
		}
	}

	/// <summary>
	/// Stores the target address in the guard's first word, where the matching release reads it
	/// back.
	/// </summary>
	internal unsafe static std.FloatSource._Clear_guard* BindClearGuard(std.FloatSource._Clear_guard* self, std.FloatSource* _Target_)
	{
		*(int*)self = (int)_Target_;
		return self;
	}

	internal unsafe static std.bkq* AsBkqPointer(std.bkp* self)
	{
		return (std.bkq*)self;
	}

	internal unsafe static float* AsFloatPointer(std.FloatSource* self)
	{
		return (float*)self;
	}

	/// <summary>
	/// The result is the size divided by the maximum load factor held in the first float, rounded
	/// up. Example: _For_size 10 with a load of 0.75 gives 13.33, so 14; with a load of 1.0 it
	/// gives 10. The value passes through float, so sizes above 2^24 can lose precision before
	/// rounding.
	/// </summary>
	internal unsafe static uint ComputeBucketCount(std.FloatSource* self, uint _For_size)
	{
		float maxLoad = *(float*)self;
		return (uint)(double)(float)global::System.Math.Ceiling((double)(float)((double)(float)(double)_For_size / (double)maxLoad));
	}

	internal unsafe static std.bkr* ResetTripleLink(std.bkr* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		*(int*)((nint)self + 8) = 0;
		return self;
	}

	internal unsafe static uint MaxElementCount(std.ElementRange* self)
	{
		return 1073741823u;
	}

	internal unsafe static void ReleaseHashGuard(std.BhlSource._Clear_guard* self)
	{
		uint target = (uint)(*(int*)self);
		if (target != 0u)
		{
			ldy(target);
		}
	}

	internal unsafe static std.BhlSource._Clear_guard* BindHashGuard(std.BhlSource._Clear_guard* self, std.BhlSource* _Target_)
	{
		*(int*)self = (int)_Target_;
		return self;
	}

	/// <summary>
	/// Two iterators differ when their first words, the node addresses they hold, differ;
	/// IsEqualIter is the exact opposite test.
	/// </summary>
	internal unsafe static bool IsNotEqualIter(std.bkm* self, std.bkm* _Right)
	{
		return (*(int*)self != *(int*)_Right) ? true : false;
	}

	internal unsafe static bool IsEqualIter(std.bkm* self, std.bkm* _Right)
	{
		return ((*(int*)self == *(int*)_Right) ? true : false) != false;
	}

	/// <summary>
	/// Returns the address 8 bytes past the iterator's node, just after the node's two link words
	/// at offsets 0 and 4. It does not read the node.
	/// </summary>
	internal unsafe static std.BjuHolder* IterNodeNext(std.bkm* self)
	{
		return (std.BjuHolder*)(*(int*)self + 8);
	}

	internal unsafe static std.BjuHolder* NodeNextAddress(std.NodePointer* self)
	{
		return (std.BjuHolder*)(*(int*)self + 8);
	}

	/// <summary>
	/// Moves the nodes from _First up to but not including _Last so they sit just before _Before,
	/// in a circular doubly linked list with next at offset 0 and prev at offset 4. Example:
	/// S→A→B→C→S with _Before=A, _First=B, _Last=C becomes S→B→A→C→S.
	/// </summary>
	internal unsafe static std.NodeLink* SpliceRange(std.NodeLink* _Before, std.NodeLink* _First, std.NodeLink* _Last)
	{
		// All three predecessors are read before their next links are rewritten, because the prev
		// fields they come from are overwritten a few lines below.
		std.NodeLink* firstPrev = (std.NodeLink*)(*(int*)((nint)_First + 4));
		*(int*)firstPrev = (int)_Last;
		std.NodeLink* lastPrev = (std.NodeLink*)(*(int*)((nint)_Last + 4));
		*(int*)lastPrev = (int)_Before;
		std.NodeLink* beforePrev = (std.NodeLink*)(*(int*)((nint)_Before + 4));
		*(int*)beforePrev = (int)_First;
		*(int*)((nint)_Before + 4) = (int)lastPrev;
		*(int*)((nint)_Last + 4) = (int)firstPrev;
		*(int*)((nint)_First + 4) = (int)beforePrev;
		// Returns _Last, which now follows the node that used to precede _First.
		return _Last;
	}

	internal unsafe static std.NodeAllocator* ResetPairLink(std.NodeAllocator* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	internal unsafe static uint MaxVectorCountBjs(std.BjsAllocator* allocator)
	{
		return 119304647u;
	}

	/// <summary>
	/// Counts above 119304647 call dye() before any size is computed. 119304647 × 36 = 4294967292
	/// is the largest such product that fits in a uint.
	/// </summary>
	internal unsafe static std.NodeLink* AllocateBjpBuffer(std.BjsAllocator* self, uint _Count)
	{
		if (_Count > 119304647u)
		{
			dye();
		}
		uint size = _Count * 36u;
		void* result;
		// A zero count yields null without allocating. Sizes of 4096 bytes or more use
		// AllocateAligned, and smaller ones use @new. Example: 100 elements is 3600 bytes and goes
		// to @new; 114 elements is 4104 bytes and goes to AllocateAligned.
		if (size == 0u)
		{
			result = null;
		}
		else if (size >= 4096u)
		{
			result = AllocateAligned(size);
		}
		else
		{
			result = @new(size);
		}
		return (std.NodeLink*)result;
	}

	internal unsafe static std.BjsAllocator* AsBjsVector(std.SentinelHolder* self)
	{
		return (std.BjsAllocator*)self;
	}

	internal unsafe static std.bks* AsBksPointer(std.FloatHolder* self)
	{
		return (std.bks*)self;
	}

	internal unsafe static float* AsHashFloatPointer(std.BhlSource* self)
	{
		return (float*)self;
	}

	/// <summary>
	/// Same rounding as ComputeBucketCount, reading the load factor from this table's first float.
	/// </summary>
	internal unsafe static uint ComputeHashBucketCount(std.BhlSource* self, uint _For_size)
	{
		float maxLoad = *(float*)self;
		return (uint)(double)(float)global::System.Math.Ceiling((double)(float)((double)(float)(double)_For_size / (double)maxLoad));
	}

	/// <summary>
	/// Copies the word at offset 4 of the table into the caller's result slot and returns that
	/// slot.
	/// </summary>
	internal unsafe static std.NodePointer* ReadHashNextLink(std.BhlSource* self, std.NodePointer* result)
	{
		*(int*)result = *(int*)((nint)self + 4);
		return result;
	}

	internal unsafe static std.StringSizeInfo* AsAzbPointer(std.ayv* self)
	{
		return (std.StringSizeInfo*)self;
	}

	/// <summary>
	/// Same relinking as SpliceRange, applied to AzaPointer nodes with the same layout of next at
	/// offset 0 and prev at offset 4.
	/// </summary>
	internal unsafe static std.AzaPointer* SpliceAzaRange(std.AzaPointer* _Before, std.AzaPointer* _First, std.AzaPointer* _Last)
	{
		std.AzaPointer* firstPrev = (std.AzaPointer*)(*(int*)((nint)_First + 4));
		*(int*)firstPrev = (int)_Last;
		std.AzaPointer* lastPrev = (std.AzaPointer*)(*(int*)((nint)_Last + 4));
		*(int*)lastPrev = (int)_Before;
		std.AzaPointer* beforePrev = (std.AzaPointer*)(*(int*)((nint)_Before + 4));
		*(int*)beforePrev = (int)_First;
		*(int*)((nint)_Before + 4) = (int)lastPrev;
		*(int*)((nint)_Last + 4) = (int)firstPrev;
		*(int*)((nint)_First + 4) = (int)beforePrev;
		return _Last;
	}

	internal unsafe static uint MaxAylCount(std.ayl* self)
	{
		return 1073741823u;
	}

	internal unsafe static void ReleaseAyeGuard(std.AyeSource._Clear_guard* self)
	{
		uint target = (uint)(*(int*)self);
		if (target != 0u)
		{
			led(target);
		}
	}

	internal unsafe static std.AyeSource._Clear_guard* BindAyeGuard(std.AyeSource._Clear_guard* self, std.AyeSource* _Target_)
	{
		*(int*)self = (int)_Target_;
		return self;
	}

	internal unsafe static bool IsNotEqualAzw(std.azw* self, std.azw* _Right)
	{
		return (*(int*)self != *(int*)_Right) ? true : false;
	}

	internal unsafe static bool IsEqualAzw(std.azw* self, std.azw* _Right)
	{
		return ((*(int*)self == *(int*)_Right) ? true : false) != false;
	}

	internal unsafe static std.bab* AzwNodeNext(std.azw* self)
	{
		return (std.bab*)(*(int*)self + 8);
	}

	internal unsafe static std.bab* AvcNodeNext(std.avc* self)
	{
		return (std.bab*)(*(int*)self + 8);
	}

	/// <summary>
	/// Same relinking as SpliceRange, for AzcPointer nodes.
	/// </summary>
	internal unsafe static std.AzcPointer* SpliceAzcRange(std.AzcPointer* _Before, std.AzcPointer* _First, std.AzcPointer* _Last)
	{
		std.AzcPointer* firstPrev = (std.AzcPointer*)(*(int*)((nint)_First + 4));
		*(int*)firstPrev = (int)_Last;
		std.AzcPointer* lastPrev = (std.AzcPointer*)(*(int*)((nint)_Last + 4));
		*(int*)lastPrev = (int)_Before;
		std.AzcPointer* beforePrev = (std.AzcPointer*)(*(int*)((nint)_Before + 4));
		*(int*)beforePrev = (int)_First;
		*(int*)((nint)_Before + 4) = (int)lastPrev;
		*(int*)((nint)_Last + 4) = (int)firstPrev;
		*(int*)((nint)_First + 4) = (int)beforePrev;
		return _Last;
	}

	internal unsafe static uint MaxAzdCount(std.BjyAllocator* allocator)
	{
		return 97612893u;
	}

	internal unsafe static std.BjyAllocator* AsAzdPointer(std.AymSource* self)
	{
		return (std.BjyAllocator*)self;
	}

	internal unsafe static float* AsAyeFloatPointer(std.AyeSource* self)
	{
		return (float*)self;
	}

	internal unsafe static uint ComputeAyeBucketCount(std.AyeSource* self, uint _For_size)
	{
		float maxLoad = *(float*)self;
		return (uint)(double)(float)global::System.Math.Ceiling((double)(float)((double)(float)(double)_For_size / (double)maxLoad));
	}

	/// <summary>
	/// Hashes the key with FnvHashKey, then ANDs the hash with the word at offset 24, which acts as
	/// a bit mask. Example: a mask of 7 with hash 0x2D keeps the low three bits, giving 5.
	/// </summary>
	internal unsafe static uint HashBucketIndex(std.AyeSource* self, int* _Keyval)
	{
		uint hash = FnvHashKey(_Keyval);
		return (uint)(*(int*)((nint)self + 24)) & hash;
	}

	internal unsafe static std.avc* ReadAyeNextLink(std.AyeSource* self, std.avc* result)
	{
		*(int*)result = *(int*)((nint)self + 4);
		return result;
	}

	/// <summary>
	/// Only the first 32-bit word of each slot is compared, and self is never read.
	/// </summary>
	internal unsafe static bool IsEqualBaaKey(std.bkq* self, std.KeyValueSlot* _Left, std.KeyValueSlot* _Right)
	{
		return ((*(int*)_Left == *(int*)_Right) ? true : false) != false;
	}

	internal unsafe static bool IsEqualTaskArgType(std.bks* self, zensalio_djinni.TaskArgType* _Left, zensalio_djinni.TaskArgType* _Right)
	{
		return ((*(int*)_Left == *(int*)_Right) ? true : false) != false;
	}

	/// <summary>
	/// Stores the argument's address, not its value, so the pointee must outlive this handle.
	/// </summary>
	internal unsafe static std.bkt* InitTaskArgHandle(std.bkt* self, zensalio_djinni.TaskArgType* _Arg)
	{
		*(int*)self = (int)_Arg;
		return self;
	}

	internal unsafe static zensalio_djinni.TaskArgType* TupleFirstTaskArg(std.TaskArgWrapper* _Tuple)
	{
		return (zensalio_djinni.TaskArgType*)(*(int*)_Tuple);
	}

	internal unsafe static std.bku* InitIntHandle(std.bku* self, int* _Arg)
	{
		*(int*)self = (int)_Arg;
		return self;
	}

	internal unsafe static int* TupleFirstIntPointer(std.IntWrapper* _Tuple)
	{
		return (int*)(*(int*)_Tuple);
	}

	internal unsafe static std.awo* AsAwoPointer(std.awo* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.NodePointer* AsBgwPointer(std.NodePointer* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.ListElement** AsAwqHandle(std.ListElement** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.IteratorPair* DerefBalIterator(std.IteratorPair** _It)
	{
		return (std.IteratorPair*)(*(int*)_It);
	}

	internal unsafe static uint HashNervTaskKeyAlt(nerv.NervTask** _Keyval)
	{
		return HashNervTaskKeyFnv(_Keyval);
	}

	internal unsafe static std.ban* AsBanPointer(std.bam* self)
	{
		return (std.ban*)self;
	}

	internal unsafe static uint MaxBanCount(std.ban* allocator)
	{
		return 1073741823u;
	}

	/// <summary>
	/// The count is the byte distance from the start pointer at offset 0 to the end pointer at
	/// offset 4, shifted right by 2 (divided by 4). Example: start 0x1000 and end 0x1010 gives 4.
	/// </summary>
	internal unsafe static uint CountBajElements(std.baj* self)
	{
		return (uint)(*(int*)((nint)self + 4) - *(int*)self >> 2);
	}

	/// <summary>
	/// Same size policy as AllocateBjpBuffer, with 4-byte elements. Counts above 1073741823 go to
	/// dye(), zero yields null, and 1024 or more elements (4096 bytes or more) use AllocateAligned.
	/// </summary>
	internal unsafe static std.IteratorPair* AllocateBalBuffer(std.ban* self, uint _Count)
	{
		if (_Count > 1073741823u)
		{
			dye();
		}
		uint size = _Count << 2;
		void* result;
		if (size == 0u)
		{
			result = null;
		}
		else if (size >= 4096u)
		{
			result = AllocateAligned(size);
		}
		else
		{
			result = @new(size);
		}
		return (std.IteratorPair*)result;
	}

	internal unsafe static float* AsBixFloatPointer(std.KeyValueComparer* self)
	{
		return (float*)self;
	}

	internal unsafe static std.NodeBlockAllocator* AsBkdPointer(std.EmptyContainer* self)
	{
		return (std.NodeBlockAllocator*)self;
	}

	internal unsafe static uint MaxBkdCount(std.NodeBlockAllocator* allocator)
	{
		return 1073741823u;
	}

	internal unsafe static std.BjsAllocator* AsBjsPointer(std.NodeBlockHandle* self)
	{
		return (std.BjsAllocator*)self;
	}

	internal unsafe static float* AsBivFloatPointer(std.TaskArgComparer* self)
	{
		return (float*)self;
	}

	internal unsafe static std.bgv* ReadAykFirst(std.AzbSource* self, std.bgv* result)
	{
		*(int*)result = *(int*)self;
		return result;
	}

	internal unsafe static std.azj* AsAzjPointer(std.azi* self)
	{
		return (std.azj*)self;
	}

	internal unsafe static uint MaxAzjCount(std.azj* allocator)
	{
		return 1073741823u;
	}

	internal unsafe static std.BjyAllocator* AsAzdFromAzt(std.azt* self)
	{
		return (std.BjyAllocator*)self;
	}

	internal unsafe static std.TaskArgWrapper* AsBjqPointer(std.TaskArgWrapper* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.IntWrapper* AsBjvPointer(std.IntWrapper* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.NodePointer* AsBgwValue(std.NodePointer* _Val)
	{
		return _Val;
	}

	internal unsafe static void ResetBalRange(std.IteratorPair** _First, std.IteratorPair** _Last)
	{
	}

	/// <summary>
	/// This is 32-bit FNV-1a over the four bytes of the key slot, lowest address first. It starts
	/// from 2166136261 and, for each byte, XORs the byte in and then multiplies by 16777619 with
	/// uint wraparound. The bytes hashed are the stored NervTask pointer itself, so equal hashes
	/// track object addresses, not task contents.
	/// </summary>
	internal unsafe static uint HashNervTaskKeyFnv(nerv.NervTask** _Keyval)
	{
		return ((((*(byte*)_Keyval ^ 2166136261u) * 16777619u ^ *(byte*)((nint)_Keyval + 1)) * 16777619u ^ *(byte*)((nint)_Keyval + 2)) * 16777619u ^ *(byte*)((nint)_Keyval + 3)) * 16777619u;
	}

	/// <summary>
	/// Same head logic as TakeFirstLink: the second word is copied into the first and returned.
	/// </summary>
	internal unsafe static std.IteratorPair* TakeBkzFirstLink(std.bkz* self)
	{
		int next = *(int*)((nint)self + 4);
		*(int*)self = next;
		return (std.IteratorPair*)next;
	}

	internal unsafe static void DestroyBkzLinkHead(std.bkz* self)
	{
	}

	internal unsafe static std.bkz* InitBkzLinkHead(std.bkz* self, std.IteratorPair* _Dest)
	{
		*(int*)self = (int)_Dest;
		*(int*)((nint)self + 4) = (int)_Dest;
		return self;
	}

	internal unsafe static std.IteratorPair* AsBalPointer(std.IteratorPair* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Same steps as HashNervTaskKeyFnv, but it starts from _Val instead of the fixed basis.
	/// Passing 2166136261 reproduces that method's result exactly.
	/// </summary>
	internal unsafe static uint HashNervTaskKeySeeded(uint _Val, nerv.NervTask** _Keyval)
	{
		return ((((*(byte*)_Keyval ^ _Val) * 16777619u ^ *(byte*)((nint)_Keyval + 1)) * 16777619u ^ *(byte*)((nint)_Keyval + 2)) * 16777619u ^ *(byte*)((nint)_Keyval + 3)) * 16777619u;
	}

	/// <summary>
	/// Stores three words in order: the list, the node before _First (read from _First's prev link
	/// at offset 4), and _First itself.
	/// </summary>
	internal unsafe static std.FloatSource._Range_eraser* BindRangeEraser(std.FloatSource._Range_eraser* self, std.AzbSource* _List_, std.AzaPointer* _First_)
	{
		*(int*)self = (int)_List_;
		*(int*)((nint)self + 4) = *(int*)((nint)_First_ + 4);
		*(int*)((nint)self + 8) = (int)_First_;
		return self;
	}

	internal unsafe static std.KeyValueComparer* ZeroFloatValue(std.KeyValueComparer* self)
	{
		*(float*)self = 0f;
		return self;
	}

	internal unsafe static void DestroyPairLink(std.NodeAllocator* self)
	{
	}

	internal unsafe static void DestroyAzhNode(std.azh* self)
	{
	}

	internal unsafe static std.AyeSource._Range_eraser* BindAyeRangeEraser(std.AyeSource._Range_eraser* self, std.AymSource* _List_, std.AzcPointer* _First_)
	{
		*(int*)self = (int)_List_;
		*(int*)((nint)self + 4) = *(int*)((nint)_First_ + 4);
		*(int*)((nint)self + 8) = (int)_First_;
		return self;
	}

	internal unsafe static void DestroyAzqNode(std.azq* self)
	{
	}

	internal unsafe static std.bla* AsBlaPointer(std.bla* self)
	{
		return self;
	}

	internal unsafe static std.IteratorPair* AsBalValue(std.IteratorPair* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Zeroes three words; the allocator argument is not read.
	/// </summary>
	internal unsafe static std.baj* InitBajEmpty(std.baj* self, std.bla* _Al)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		*(int*)((nint)self + 8) = 0;
		return self;
	}

	internal unsafe static std.BklCast* InitBkkFromFloat(std.BklCast* self, std._Zero_then_variadic_args_t tag, std._Zero_then_variadic_args_t* innerTag, float* value)
	{
		*(float*)self = *value;
		return self;
	}

	internal unsafe static float* AsBaiFloatPointer(std.FloatSource* self)
	{
		return (float*)self;
	}

	/// <summary>
	/// Both words are zeroed first and then ihz(self) runs, so the object is only fully set up once
	/// that call returns.
	/// </summary>
	internal unsafe static std.AzbSource* InitAykEmpty(std.AzbSource* self, std.bla* _Al)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		ihz(self);
		return self;
	}

	internal unsafe static std.bkp* InitBkpFromFloat(std.bkp* self, std._Zero_then_variadic_args_t tag, float* value)
	{
		*(float*)self = *value;
		return self;
	}

	internal unsafe static std.bla* AsBlaValue(std.bla* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// The allocator argument and tag are not read; the three words are simply zeroed.
	/// </summary>
	internal unsafe static std.bam* InitBamOne(std.bam* self, std._One_then_variadic_args_t tag, std.bla* _Val1)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		*(int*)((nint)self + 8) = 0;
		return self;
	}

	internal unsafe static std.ayv* InitAyvOne(std.ayv* self, std._One_then_variadic_args_t tag, std.bla* _Val1)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	internal unsafe static float* AsBixFloatAlt(std.KeyValueComparer* self)
	{
		return (float*)self;
	}

	internal unsafe static std.ban* BindBanAllocator(std.ban* self, std.bla* allocator)
	{
		return self;
	}

	internal unsafe static std.StringSizeInfo* BindAzbAllocator(std.StringSizeInfo* self, std.bla* allocator)
	{
		return self;
	}

	internal unsafe static std.blb* InitBlbEmpty(std.blb* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		*(int*)((nint)self + 8) = 0;
		return self;
	}

	/// <summary>
	/// Returns _Where unchanged. Neither size nor tag is read, so no space is checked or reserved
	/// here.
	/// </summary>
	internal unsafe static void* PlacementNew(uint size, void* _Where, bs.__clr_placement_new_t tag)
	{
		return _Where;
	}

	/// <summary>
	/// Reads the task type from offset 4. Only types 0, 1, 9, 10 and 14 report true; every other
	/// value falls through to false.
	/// </summary>
	internal unsafe static bool IsSupportedTaskType(nerv.NervTask* self)
	{
		int taskType = *(int*)((nint)self + 4);
		switch (taskType)
		{
		case 0:
		case 1:
		case 9:
		case 10:
		case 14:
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns true for any input, and self is never read.
	/// </summary>
	internal unsafe static bool AlwaysTrueUploadCheck(nerv.NervUploadBatchTask* self)
	{
		return true;
	}

	internal unsafe static std.bee* InitBeeEmpty(std.bee* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	/// <summary>
	/// The subobject starts 80 bytes into self. lgq runs on it first, and then the same address is
	/// passed to mtf.
	/// </summary>
	internal unsafe static void DestroyBltTree(std.blt* self)
	{
		std.blt* tree = (std.blt*)((nint)self + 80);
		lgq(tree);
		mtf((std.anh*)tree);
	}

	/// <summary>
	/// The length comes from the word at offset 16 of the string and the characters from ebo, so no
	/// terminating zero is relied on. lha's return value is passed straight back.
	/// </summary>
	internal unsafe static std.ald* WriteStringToStream(std.ald* _Ostr, std.NativeString* _Str)
	{
		uint length = (uint)(*(int*)((nint)_Str + 16));
		sbyte* data = ebo((std.ih*)_Str);
		return lha(_Ostr, data, length);
	}

	/// <summary>
	/// The container counts as empty when the word at offset 8 is zero; BbmSize reads the same
	/// offset on its own type.
	/// </summary>
	internal unsafe static bool IsBebEmpty(std.beb* self)
	{
		return ((*(int*)((nint)self + 8) == 0) ? true : false) != false;
	}

	internal unsafe static uint BbmSize(std.bbm* self)
	{
		return (uint)(*(int*)((nint)self + 8));
	}

	internal unsafe static std.beq* InitBeqEmpty(std.beq* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	/// <summary>
	/// Put-back is attempted only when the pointer from mto is non-null and lies past the pointer
	/// from mtp, so that a previous byte exists.
	/// </summary>
	internal unsafe static int SputbackCharacter(std.anc* self, int _Meta)
	{
		sbyte* ptr = mto((std.ang*)self);
		if (ptr != null && (nuint)(nint)ptr > (nuint)(nint)mtp((std.ang*)self))
		{
			// The put-back goes ahead when _Meta is -1, when _Meta's low byte equals the byte just
			// before the pointer, or when bit 2 of the word at offset 60 is clear. Only in that
			// last case can a different byte overwrite the buffer.
			if ((byte)((_Meta == -1) ? 1 : 0) != 0 || (byte)((((sbyte)_Meta == *(sbyte*)((nint)ptr - 1)) ? 1 : 0)) != 0 || (*(int*)((nint)self + 60) & 2) == 0)
			{
				// Steps back one position, then writes the character there unless _Meta is -1.
				mtl((std.ang*)self, -1);
				if ((byte)((_Meta != -1) ? 1 : 0) != 0)
				{
					*mto((std.ang*)self) = (sbyte)_Meta;
				}
				// -1 is mapped to 0 so a successful put-back is never read as failure, while every
				// rejected path returns -1. Example: putting back 97 when the previous byte is
				// also 97 returns 97.
				int result;
				if (_Meta == -1)
				{
					result = 0;
				}
				else
				{
					result = _Meta;
				}
				return result;
			}
		}
		return -1;
	}

	internal unsafe static std.anc* AsAncPointer(std.anc* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Compares the two addresses as unsigned 32-bit values; on a tie the left one is returned.
	/// </summary>
	internal unsafe static sbyte** PickLargerSbytePointer(sbyte** _Left, sbyte** _Right)
	{
		return (((uint)(*(int*)_Left) >= (uint)(*(int*)_Right)) ? _Left : _Right);
	}

	internal unsafe static std.bfe* AsBfeSelf(std.bfe* self, std.bfe* _Al)
	{
		return self;
	}

	internal unsafe static bool IsBehEmpty(std.beh* self)
	{
		return ((*(int*)((nint)self + 4) == 0) ? true : false) != false;
	}

	/// <summary>
	/// Returns the address 4 bytes into the container without reading it; ReadBebFirst reads the
	/// word at that same offset.
	/// </summary>
	internal unsafe static std.bfe* BebFirstElement(std.beb* self)
	{
		return (std.bfe*)((nint)self + 4);
	}

	internal unsafe static std.bbw* AsBbwSelf(std.bbw* self, std.bbw* _Al)
	{
		return self;
	}

	internal unsafe static uint BceSize(std.bce* self)
	{
		return (uint)(*(int*)((nint)self + 4));
	}

	internal unsafe static std.bbw* BbmFirstElement(std.bbm* self)
	{
		return (std.bbw*)((nint)self + 4);
	}

	internal unsafe static sbyte* AsSbytePointer(sbyte* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// The sentry counts as ready when the byte at offset 4 is non-zero.
	/// </summary>
	internal unsafe static bool SentryOk(std.ald.sentry* self)
	{
		return ((*(byte*)((nint)self + 4) != 0) ? true : false) != false;
	}

	/// <summary>
	/// -1 is the end value that SputbackCharacter and MetaToIntOrZero test for.
	/// </summary>
	internal static int EofValue()
	{
		return -1;
	}

	internal static int MetaToIntOrZero(int _Meta)
	{
		int result;
		if (_Meta == -1)
		{
			result = 0;
		}
		else
		{
			result = _Meta;
		}
		return result;
	}

	internal unsafe static bool IsEqualInt(int _Left, int _Right)
	{
		return ((_Left == _Right) ? true : false) != false;
	}

	internal static int SbyteToInt(sbyte _Ch)
	{
		// Going through byte keeps the result between 0 and 255. For example, (sbyte)-1 becomes
		// 255, so no character can collide with the -1 end value.
		return (byte)_Ch;
	}

	internal static sbyte IntToSbyte(int _Meta)
	{
		// Keeps only the low 8 bits, so 0x141 becomes 0x41.
		return (sbyte)_Meta;
	}

	internal unsafe static bool IsEqualSbyte(sbyte _Left, sbyte _Right)
	{
		return ((_Left == _Right) ? true : false) != false;
	}

	internal unsafe static long SumLongPair(std.ane* self)
	{
		// Adds the 64-bit values at offsets 8 and 0; overflow wraps silently.
		return *(long*)((nint)self + 8) + *(long*)self;
	}

	internal unsafe static std.bfe* CopyAssignBfe(std.bfe* self, std.bfe* other)
	{
		return self;
	}

	internal unsafe static std.bbw* CopyAssignBbw(std.bbw* self, std.bbw* other)
	{
		return self;
	}

	internal unsafe static std.bey* AssignBeyFromBfe(std.bey* self, std.bfe* other)
	{
		return self;
	}

	internal unsafe static std.beg* InitBegEmpty(std.beg* self, std.bfe* _Al)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		*(int*)((nint)self + 8) = 0;
		return self;
	}

	internal unsafe static std.bdi* AssignBdiFromBbw(std.bdi* self, std.bbw* other)
	{
		return self;
	}

	internal unsafe static std.bct* InitBctEmpty(std.bct* self, std.bbw* _Al)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		*(int*)((nint)self + 8) = 0;
		return self;
	}

	internal unsafe static sbyte* AsSbytePointerAlt(sbyte* _Val)
	{
		return _Val;
	}

	internal unsafe static std.ald* AsAldPointer(std.ald* _Val)
	{
		return _Val;
	}

	internal unsafe static std.bfq* ReadBebFirst(std.beb* self, std.bfq* result)
	{
		*(int*)result = *(int*)((nint)self + 4);
		return result;
	}

	internal unsafe static std.bcn* ReadBbmFirst(std.bbm* self, std.bcn* result)
	{
		*(int*)result = *(int*)((nint)self + 4);
		return result;
	}

	/// <summary>
	/// Remaps the mode bits as follows: bit 1 clear sets 4, bit 2 clear sets 2, bit 8 carries over
	/// as 8, and bit 4 becomes 16. Examples: mode 0 gives 6, mode 3 gives 0, and mode 5 gives 2|16
	/// = 18.
	/// </summary>
	internal static int NormalizeOpenMode(int _Mode)
	{
		int num = 0;
		int num2 = (((_Mode & 1) == 0) ? 4 : num);
		num = num2;
		if ((_Mode & 2) == 0)
		{
			num = num | 2;
		}
		if ((_Mode & 8) != 0)
		{
			num = num | 8;
		}
		if ((_Mode & 4) != 0)
		{
			num = num | 16;
		}
		return num;
	}

	internal unsafe static std.bfe* AsBfePointer(std.bfe* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.bfk* InitBfkOne(std.bfk* self, std._One_then_variadic_args_t tag, std.bfe* _Val1)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		*(int*)((nint)self + 8) = 0;
		return self;
	}

	internal unsafe static std.bbw* AsBbwPointer(std.bbw* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.bcz* InitBczOne(std.bcz* self, std._One_then_variadic_args_t tag, std.bbw* _Val1)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		*(int*)((nint)self + 8) = 0;
		return self;
	}

	internal unsafe static std.bfq* ReadBehFirst(std.beh* self, std.bfq* result)
	{
		*(int*)result = *(int*)self;
		return result;
	}

	internal unsafe static std.bcn* ReadBceFirst(std.bce* self, std.bcn* result)
	{
		*(int*)result = *(int*)self;
		return result;
	}

	internal unsafe static std.bfl* AssignBflFromBfe(std.bfl* self, std.bfe* other)
	{
		return self;
	}

	internal unsafe static std.bda* AssignBdaFromBbw(std.bda* self, std.bbw* other)
	{
		return self;
	}

	internal unsafe static std.bfg* AsBfgPointer(std.bfg* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.bby* AsBbyPointer(std.bby* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.NativeString* AsGmFromBby(std.bby* _Val)
	{
		return (std.NativeString*)_Val;
	}

	internal unsafe static zensalio_djinni.BatchUploadTaskExtInfoKey* AsBatchUploadExtInfoKey(std.bfg* _Val)
	{
		return (zensalio_djinni.BatchUploadTaskExtInfoKey*)_Val;
	}

	internal unsafe static std.blw* InitBlwFromWhere(std.beh* self, std.blw* result, std.bfb* _Where)
	{
		*(int*)result = (int)_Where;
		return result;
	}

	internal unsafe static std.blw* InitBlwWithArgs(std.blw* self, std.bfb* node, std.bfm* args)
	{
		*(int*)self = (int)node;
		return self;
	}

	internal unsafe static std.blz* InitBlzWithArgs(std.blz* self, std.bfb* node, std.bfm* args)
	{
		*(int*)self = (int)node;
		return self;
	}

	internal unsafe static std.blw* AsBlwPointer(std.blw* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void CopyConstructBfg(std.bfe* allocator, std.bfg* _Ptr, std.bfg* source)
	{
		*(int*)_Ptr = *(int*)source;
		eaj((std.NativeString*)((nint)_Ptr + 4), (std.NativeString*)((nint)source + 4));
	}

	internal unsafe static std.bfm* AsBfmPointer(std.bfm* _Val)
	{
		return _Val;
	}

	internal unsafe static std.bfg* CopyAssignBfg(std.bfg* self, std.bfg* other)
	{
		*(int*)self = *(int*)other;
		eaj((std.NativeString*)((nint)self + 4), (std.NativeString*)((nint)other + 4));
		return self;
	}

	internal unsafe static void* PlacementNew(uint size, void* _Where, af.__clr_placement_new_t tag)
	{
		return _Where;
	}

	/// <summary>
	/// Stores the argument addresses, not their values, in consecutive 4-byte slots. The pointees
	/// must therefore stay alive for as long as this object is used; the later Init methods follow
	/// the same pattern.
	/// </summary>
	internal unsafe static nerv.dm.__l2.bmm* InitBmmPair(nerv.dm.__l2.bmm* self, int* first, bool* second)
	{
		*(int*)self = (int)first;
		*(int*)((nint)self + 4) = (int)second;
		return self;
	}

	internal unsafe static nerv.dl.__l2.bmn* InitBmnQuad(nerv.dl.__l2.bmn* self, int* first, sbyte* second, long* third, long* fourth)
	{
		*(int*)self = (int)first;
		*(int*)((nint)self + 4) = (int)second;
		*(int*)((nint)self + 8) = (int)third;
		*(int*)((nint)self + 12) = (int)fourth;
		return self;
	}

	internal unsafe static nerv.dj.__l2.bmo* InitBmoTriple(nerv.dj.__l2.bmo* self, int* first, std.ControllerSource* second, std.NativeString* third)
	{
		*(int*)self = (int)first;
		*(int*)((nint)self + 4) = (int)second;
		*(int*)((nint)self + 8) = (int)third;
		return self;
	}

	internal unsafe static nerv.dk.__l2.bmp* InitBmpTriple(nerv.dk.__l2.bmp* self, int* first, int* second, std.NativeString* third)
	{
		*(int*)self = (int)first;
		*(int*)((nint)self + 4) = (int)second;
		*(int*)((nint)self + 8) = (int)third;
		return self;
	}

	internal unsafe static nerv.dn.__l2.bmq* InitBmqPair(nerv.dn.__l2.bmq* self, int* first, std.uy* second)
	{
		*(int*)self = (int)first;
		*(int*)((nint)self + 4) = (int)second;
		return self;
	}

	internal unsafe static uint HashAyeKey(std.AyeSource* self, int* _Keyval)
	{
		// Delegates entirely to lkj; HashBucketIndex uses FnvHashKey plus a mask instead.
		return lkj(self, _Keyval);
	}

	internal unsafe static void DestroyAzqNodeAt(std.azq* self, std.AzcPointer* _Ptr)
	{
	}

	internal unsafe static void* PlacementNew(uint size, void* _Where, be.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal unsafe static zensalio_protox_djinni.YYProtoX* AsYYProtoX(zensalio_protox_djinni.YYProtoX* self, zensalio_protox_djinni.YYProtoX* other)
	{
		return self;
	}

	internal unsafe static bp_titancpp.MediaAddressProvider* DerefMediaAddressProvider(std.MediaAddressHandleSlot* self)
	{
		// Reads the slot's first word as the provider pointer, so a zeroed slot yields null. The
		// other Deref methods below work the same way.
		return (bp_titancpp.MediaAddressProvider*)(*(int*)self);
	}

	internal unsafe static bp_titancpp.MediaAuthInfoProvider* DerefMediaAuthInfoProvider(std.AuthBuffer* self)
	{
		return (bp_titancpp.MediaAuthInfoProvider*)(*(int*)self);
	}

	internal unsafe static bp_titancpp.MediaEnvironmentInfoProvider* DerefMediaEnvironmentInfoProvider(std.EnvBuffer* self)
	{
		return (bp_titancpp.MediaEnvironmentInfoProvider*)(*(int*)self);
	}

	internal unsafe static bp_titancpp.MediaSeqParseDelegate* DerefMediaSeqParseDelegate(std.NativeMediaSeqParseDelegate* self)
	{
		return (bp_titancpp.MediaSeqParseDelegate*)(*(int*)self);
	}

	internal unsafe static bp_titancpp.JSONDelegate* DerefJsonDelegate(std.JsonHandleSlot* self)
	{
		return (bp_titancpp.JSONDelegate*)(*(int*)self);
	}

	internal unsafe static bp_titancpp.ReportDelegate* DerefReportDelegate(std.AfqCell* self)
	{
		return (bp_titancpp.ReportDelegate*)(*(int*)self);
	}

	/// <summary>
	/// Copies both words from _Right and then zeroes them, so ownership moves to self and _Right is
	/// left empty.
	/// </summary>
	internal unsafe static std.bne* MoveAssignPair(std.bne* self, std.bnd* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
		return self;
	}

	internal unsafe static bool IsNullAqa(std.aqa* _Left, void* _Right)
	{
		// Tests only whether the held pointer is zero; _Right is ignored.
		return ((*(int*)_Left == 0) ? true : false) != false;
	}

	internal unsafe static zensalio_protox_djinni.MediaProtoX* DerefMediaProtoX(std.aqa* self)
	{
		return (zensalio_protox_djinni.MediaProtoX*)(*(int*)self);
	}
}
