/*
 * Provides low-level helpers over raw native memory: UTF-16 buffer routines, deleters and
 * releasers for buffered blocks, move, swap and exchange helpers over 32-bit pointer slots, a
 * doubly linked list's erase and splice steps, and initializers for small allocator-backed blocks.
 * Addresses are held as 32-bit integers at fixed byte offsets, so the helpers that touch the same
 * type must agree on those offsets. Each Delete* method runs the same release step as its Release*
 * twin, then frees the object only when bit 0 of its flag is set. The Bj*Block types are used in
 * order: Init stores the allocator and clears the slot at +4, Allocate fills that slot, and
 * Release frees it with a fixed size. List nodes keep the next link at offset 0 and the previous
 * link at offset 4, and the list's element count sits at +4 of the list object.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// Sets the length field at +16 to 1, then writes the character into the buffer returned by
	/// naf, followed by a zero terminator in the next 16-bit slot. For example, 'A' leaves the
	/// buffer holding 'A', 0 and a length of 1.
	/// </summary>
	internal static unsafe NativeString2* AssignSingleChar(NativeString2* e, [MarshalAs(UnmanagedType.U2)] char _Ch)
	{
		*(int*)((long)e + 16L) = 1;
		char* ptr = naf((IgTag*)e);
		*ptr = _Ch;
		*(short*)((long)ptr + 2L) = 0;
		return e;
	}

	/// <summary>
	/// _Count is a number of characters, so it is doubled to get bytes: 5 characters become 10
	/// bytes. memmove copies correctly even when the two ranges overlap. The destination pointer is
	/// returned.
	/// </summary>
	internal static unsafe char* MoveChars(char* _First1, char* _First2, uint _Count)
	{
		memmove(_First1, _First2, _Count << 1);
		return _First1;
	}

	internal static unsafe char* FillChars(char* _First, uint _Count, [MarshalAs(UnmanagedType.U2)] char _Ch)
	{
		char* ptr = _First;
		// The end pointer lies _Count * 2 bytes past _First. With a count of zero it equals
		// _First, and nothing is written.
		char* ptr2 = (char*)((ulong)_Count * 2uL + (ulong)_First);
		if (ptr != ptr2)
		{
			do
			{
				*ptr = _Ch;
				// 2L / 2 evaluates to 1, so the pointer moves forward by one char, which is 2
				// bytes.
				ptr += 2L / 2;
			}
			while (ptr != ptr2);
		}
		return _First;
	}

	/// <summary>
	/// Scans linearly, comparing 16-bit values. It returns a pointer to the first match, or null
	/// when there is no match or the count is zero. Searching "abca" with a count of 4 for 'c'
	/// returns _First + 2.
	/// </summary>
	internal static unsafe char* FindChar(char* _First, uint _Count, char* _Ch)
	{
		uint index = 0u;
		if (_Count != 0)
		{
			ushort ch = *(ushort*)_Ch;
			do
			{
				if (*(ushort*)(_First + index) == ch)
				{
					return _First + index;
				}
				index++;
			}
			while (index < _Count);
		}
		return null;
	}

	/// <summary>
	/// The count is the first 8 bytes of the time point.
	/// </summary>
	internal static unsafe long GetTimeCount(TimePoint* e)
	{
		return *(long*)e;
	}

	/// <summary>
	/// Runs jxc on the object first, and frees its 192 bytes only when bit 0 of A_0 is set. The
	/// pointer is returned in either case. With the bit clear, the memory stays allocated and
	/// remains the caller's. With the bit set, the returned pointer must not be dereferenced.
	/// </summary>
	internal static unsafe void* DeleteTaskInfo(zensalio_djinni.TaskInfo* e, uint A_0)
	{
		jxc(e);
		if ((A_0 & 1) != 0)
		{
			delete(e, 192u);
		}
		return e;
	}

	/// <summary>
	/// Follows the same flag rule as DeleteTaskInfo: ktl runs first, then the 20 bytes are freed
	/// only when bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteBlockRecord(BlockRecord20* e, uint A_0)
	{
		ktl(e);
		if ((A_0 & 1) != 0)
		{
			delete(e, 20u);
		}
		return e;
	}

	internal static unsafe void* DeleteBufferedPair(BufferedPair12* e, uint A_0)
	{
		// The inner block starts at +4, and its handle is read from +4 inside it, which is e + 8.
		// A zero handle means there is nothing to pass to dzc. After that, the 12-byte object is
		// freed if bit 0 of A_0 is set.
		BiaBlock* ptr = (BiaBlock*)((long)e + 4L);
		uint num = (uint)(*(int*)((long)ptr + 4L));
		if (num != 0)
		{
			dzc(num);
		}
		if ((A_0 & 1) != 0)
		{
			delete(e, 12u);
		}
		return e;
	}

	internal static unsafe void* DeleteBufferedPairB(BufferedPairB12* e, uint A_0)
	{
		// Has the same layout and flag handling as DeleteBufferedPair, with a BhxBlock as the
		// inner block.
		BhxBlock* ptr = (BhxBlock*)((long)e + 4L);
		uint num = (uint)(*(int*)((long)ptr + 4L));
		if (num != 0)
		{
			dzc(num);
		}
		if ((A_0 & 1) != 0)
		{
			delete(e, 12u);
		}
		return e;
	}

	internal static unsafe void* DeleteBufferedNode16(BufferedNode16* e, uint A_0)
	{
		// The node variants read the handle 8 bytes into the inner block, which is e + 12, instead
		// of 4 bytes in as the pair variants do. The object is freed as 16 bytes.
		BhjBlock* ptr = (BhjBlock*)((long)e + 4L);
		uint num = (uint)(*(int*)((long)ptr + 8L));
		if (num != 0)
		{
			dzc(num);
		}
		if ((A_0 & 1) != 0)
		{
			delete(e, 16u);
		}
		return e;
	}

	internal static unsafe void* DeleteBufferedNode20(BufferedNode20* e, uint A_0)
	{
		// Follows the same pattern as DeleteBufferedNode16, but the free size is 20 bytes.
		BhiBlock* ptr = (BhiBlock*)((long)e + 4L);
		uint num = (uint)(*(int*)((long)ptr + 8L));
		if (num != 0)
		{
			dzc(num);
		}
		if ((A_0 & 1) != 0)
		{
			delete(e, 20u);
		}
		return e;
	}

	internal static unsafe void* DeleteBufferedNodeB20(BufferedNodeB20* e, uint A_0)
	{
		// Follows the same pattern as DeleteBufferedNode20, with a BhhBlock as the inner block and
		// a 20-byte free.
		BhhBlock* ptr = (BhhBlock*)((long)e + 4L);
		uint num = (uint)(*(int*)((long)ptr + 8L));
		if (num != 0)
		{
			dzc(num);
		}
		if ((A_0 & 1) != 0)
		{
			delete(e, 20u);
		}
		return e;
	}

	internal static unsafe void* DeleteBufferedNodeC16(BufferedNodeC16* e, uint A_0)
	{
		// This and the following DeleteBufferedNode*16 methods match DeleteBufferedNode16 and
		// differ only in the inner block type.
		BhgBlock* ptr = (BhgBlock*)((long)e + 4L);
		uint num = (uint)(*(int*)((long)ptr + 8L));
		if (num != 0)
		{
			dzc(num);
		}
		if ((A_0 & 1) != 0)
		{
			delete(e, 16u);
		}
		return e;
	}

	internal static unsafe void* DeleteBufferedNodeD16(BufferedNodeD16* e, uint A_0)
	{
		BhfBlock* ptr = (BhfBlock*)((long)e + 4L);
		uint num = (uint)(*(int*)((long)ptr + 8L));
		if (num != 0)
		{
			dzc(num);
		}
		if ((A_0 & 1) != 0)
		{
			delete(e, 16u);
		}
		return e;
	}

	internal static unsafe void* DeleteBufferedNodeE16(BufferedNodeE16* e, uint A_0)
	{
		BheBlock* ptr = (BheBlock*)((long)e + 4L);
		uint num = (uint)(*(int*)((long)ptr + 8L));
		if (num != 0)
		{
			dzc(num);
		}
		if ((A_0 & 1) != 0)
		{
			delete(e, 16u);
		}
		return e;
	}

	internal static unsafe void* DeleteBufferedNodeF16(BufferedNodeF16* e, uint A_0)
	{
		BhdBlock* ptr = (BhdBlock*)((long)e + 4L);
		uint num = (uint)(*(int*)((long)ptr + 8L));
		if (num != 0)
		{
			dzc(num);
		}
		if ((A_0 & 1) != 0)
		{
			delete(e, 16u);
		}
		return e;
	}

	internal static unsafe void* DeleteBufferedNodeG16(BufferedNodeG16* e, uint A_0)
	{
		BhcBlock* ptr = (BhcBlock*)((long)e + 4L);
		uint num = (uint)(*(int*)((long)ptr + 8L));
		if (num != 0)
		{
			dzc(num);
		}
		if ((A_0 & 1) != 0)
		{
			delete(e, 16u);
		}
		return e;
	}

	internal static unsafe void* DeleteBufferedNodeH16(BufferedNodeH16* e, uint A_0)
	{
		BhbBlock* ptr = (BhbBlock*)((long)e + 4L);
		uint num = (uint)(*(int*)((long)ptr + 8L));
		if (num != 0)
		{
			dzc(num);
		}
		if ((A_0 & 1) != 0)
		{
			delete(e, 16u);
		}
		return e;
	}

	internal static unsafe NodePointer* InitNodePointer(NodePointer* e, NodeLink* A_0, NodeAllocator* A_1)
	{
		*(int*)e = (int)A_0;
		return e;
	}

	/// <summary>
	/// Performs the release half of DeleteBufferedPair without freeing the object, so the caller
	/// still owns e. Skipping a zero handle means a block with no handle can be released safely.
	/// </summary>
	internal static unsafe void ReleaseBufferedPair(BufferedPair12* e)
	{
		BiaBlock* ptr = (BiaBlock*)((long)e + 4L);
		uint num = (uint)(*(int*)((long)ptr + 4L));
		if (num != 0)
		{
			dzc(num);
		}
	}

	internal static unsafe void ReleaseBufferedPairB(BufferedPairB12* e)
	{
		BhxBlock* ptr = (BhxBlock*)((long)e + 4L);
		uint num = (uint)(*(int*)((long)ptr + 4L));
		if (num != 0)
		{
			dzc(num);
		}
	}

	internal static unsafe void ReleaseBufferedNode16(BufferedNode16* e)
	{
		// Reads the handle at e + 12, the same offset DeleteBufferedNode16 uses.
		BhjBlock* ptr = (BhjBlock*)((long)e + 4L);
		uint num = (uint)(*(int*)((long)ptr + 8L));
		if (num != 0)
		{
			dzc(num);
		}
	}

	internal static unsafe void ReleaseBufferedNode20(BufferedNode20* e)
	{
		// This and the following Release* methods use the same offsets as their Delete* twins and
		// never free e.
		BhiBlock* ptr = (BhiBlock*)((long)e + 4L);
		uint num = (uint)(*(int*)((long)ptr + 8L));
		if (num != 0)
		{
			dzc(num);
		}
	}

	internal static unsafe void ReleaseBufferedNodeB20(BufferedNodeB20* e)
	{
		BhhBlock* ptr = (BhhBlock*)((long)e + 4L);
		uint num = (uint)(*(int*)((long)ptr + 8L));
		if (num != 0)
		{
			dzc(num);
		}
	}

	internal static unsafe void ReleaseBufferedNodeC16(BufferedNodeC16* e)
	{
		BhgBlock* ptr = (BhgBlock*)((long)e + 4L);
		uint num = (uint)(*(int*)((long)ptr + 8L));
		if (num != 0)
		{
			dzc(num);
		}
	}

	internal static unsafe void ReleaseBufferedNodeD16(BufferedNodeD16* e)
	{
		BhfBlock* ptr = (BhfBlock*)((long)e + 4L);
		uint num = (uint)(*(int*)((long)ptr + 8L));
		if (num != 0)
		{
			dzc(num);
		}
	}

	internal static unsafe void ReleaseBufferedNodeE16(BufferedNodeE16* e)
	{
		BheBlock* ptr = (BheBlock*)((long)e + 4L);
		uint num = (uint)(*(int*)((long)ptr + 8L));
		if (num != 0)
		{
			dzc(num);
		}
	}

	internal static unsafe void ReleaseBufferedNodeF16(BufferedNodeF16* e)
	{
		BhdBlock* ptr = (BhdBlock*)((long)e + 4L);
		uint num = (uint)(*(int*)((long)ptr + 8L));
		if (num != 0)
		{
			dzc(num);
		}
	}

	internal static unsafe void ReleaseBufferedNodeG16(BufferedNodeG16* e)
	{
		BhcBlock* ptr = (BhcBlock*)((long)e + 4L);
		uint num = (uint)(*(int*)((long)ptr + 8L));
		if (num != 0)
		{
			dzc(num);
		}
	}

	internal static unsafe void ReleaseBufferedNodeH16(BufferedNodeH16* e)
	{
		BhbBlock* ptr = (BhbBlock*)((long)e + 4L);
		uint num = (uint)(*(int*)((long)ptr + 8L));
		if (num != 0)
		{
			dzc(num);
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool KeysDiffer(KeyValueComparer* e, KeyValueSlot* _Keyval1, KeyValueSlot* _Keyval2)
	{
		// Compares only the first 32-bit word of each slot. Two slots with equal first words but
		// different later fields are therefore reported as not differing.
		return *(int*)_Keyval1 != *(int*)_Keyval2;
	}

	internal static unsafe FloatHolder* InitFloatHolder(FloatHolder* e, std._Zero_then_variadic_args_t _0_0, float* h)
	{
		*(float*)e = *h;
		return e;
	}

	internal static unsafe IjTag* ForwardIjTag(IjTag* _Arg)
	{
		// Returns its argument unchanged. The Forward*, Move* and AddressOf* pointer helpers below
		// work the same way.
		return _Arg;
	}

	internal static unsafe PairIntString* InitPairIntString(PairIntString* e, int* _Val1, StringValue* _Val2)
	{
		*(int*)e = *_Val1;
		eaj((NativeString*)((long)e + 4L), (sbyte*)_Val2);
		return e;
	}

	/// <summary>
	/// Stores _Px as the new pointer and takes _Other's second word. Both words of _Other are then
	/// zeroed, so afterwards only e refers to them.
	/// </summary>
	internal static unsafe void MoveController(ControllerHandle* e, ControllerSource* _Other, nerv.NervController* _Px)
	{
		*(int*)e = (int)_Px;
		*(int*)((long)e + 4L) = *(int*)((long)_Other + 4L);
		*(int*)_Other = 0;
		*(int*)((long)_Other + 4L) = 0;
	}

	internal static unsafe ArgPointer* ForwardArgPointer(ArgPointer* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Copies both words of e into _Ptr, then clears e, which leaves the source empty. The earlier
	/// zeroing of _Ptr is overwritten straight away.
	/// </summary>
	internal static unsafe void MoveKeyValueSlot(StringSizeInfo* _0_0, KeyValueSlot* _Ptr, KeyValueSlot* e)
	{
		*(int*)_Ptr = 0;
		*(int*)((long)_Ptr + 4L) = 0;
		*(int*)_Ptr = *(int*)e;
		*(int*)((long)_Ptr + 4L) = *(int*)((long)e + 4L);
		*(int*)e = 0;
		*(int*)((long)e + 4L) = 0;
	}

	internal static unsafe AzcPointer** ForwardAzcPointer(AzcPointer** _Arg)
	{
		return _Arg;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool TaskArgKeysDiffer(TaskArgComparer* e, zensalio_djinni.TaskArgType* _Keyval1, zensalio_djinni.TaskArgType* _Keyval2)
	{
		// Compares only the first 32-bit word of each argument, like KeysDiffer.
		return *(int*)_Keyval1 != *(int*)_Keyval2;
	}

	internal static unsafe NodeLink** ForwardNodeLink(NodeLink** _Arg)
	{
		return _Arg;
	}

	internal static unsafe TaskArgWrapper* InitTaskArgWrapper(TaskArgWrapper* e, zensalio_djinni.TaskArgType* _This_arg)
	{
		*(int*)e = (int)_This_arg;
		return e;
	}

	internal static unsafe BjuHolder* ForwardBjuHolder(BjuHolder* _Val)
	{
		return _Val;
	}

	internal static unsafe TaskArgWrapper* ForwardTaskArgWrapper(TaskArgWrapper* _Arg)
	{
		return _Arg;
	}

	internal static unsafe NodeLink** MoveNodeLink(NodeLink** _Arg)
	{
		return _Arg;
	}

	internal static unsafe IntWrapper* InitIntWrapper(IntWrapper* e, int* _This_arg)
	{
		*(int*)e = (int)_This_arg;
		return e;
	}

	internal static unsafe IntWrapper* ForwardIntWrapper(IntWrapper* _Arg)
	{
		return _Arg;
	}

	internal static unsafe int** ForwardIntPointer(int** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// The byte count is the address difference between _Last and _First, covering the range
	/// [_First, _Last). The return value points one past the last int written. Copying 3 ints moves
	/// 12 bytes and returns _Dest + 3.
	/// </summary>
	internal static unsafe int* CopyInts(int* _First, int* _Last, int* _Dest)
	{
		uint num = (uint)((long)_Last - (long)_First);
		memmove(_Dest, _First, num);
		return (int*)((long)_Dest + (long)num);
	}

	internal static unsafe void ConstructNativeString(ListAllocator* _0_0, NativeString* _Ptr, NativeString* e)
	{
		// Builds the string in place at _Ptr from e through eaj.
		eaj(_Ptr, e);
	}

	internal static unsafe NativeString** ForwardNativeString(NativeString** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Builds the new string at the end pointer stored at +4, then advances that pointer by 24
	/// bytes, which is the size of one element. There must already be room for one more element,
	/// because this helper only writes and advances.
	/// </summary>
	internal static unsafe void AppendNativeString(ListHandle* e, NativeString* h)
	{
		eaj(*(NativeString**)((long)e + 4L), h);
		*(int*)((long)e + 4L) = *(int*)((long)e + 4L) + 24;
	}

	internal static unsafe void DestroyNodeLink(NodeLink** _Obj)
	{
	}

	internal static unsafe AllocatorBase* ForwardAllocatorBase(AllocatorBase* _Arg)
	{
		return _Arg;
	}

	internal static unsafe EmptyContainer* InitEmptyContainer(EmptyContainer* e, std._One_then_variadic_args_t _0_0, AllocatorBase* _Val1)
	{
		*(int*)e = 0;
		*(int*)((long)e + 4L) = 0;
		*(int*)((long)e + 8L) = 0;
		return e;
	}

	internal static unsafe void SpliceAll(ListHead* e, ListData* _List_data)
	{
		// Splices before the element whose address is stored in the first word of _List_data.
		SpliceNodes(e, _List_data, *(ListElement**)_List_data);
	}

	internal static unsafe NodeLink* ExchangeNodeLink(NodeLink** _Val, void** _New_val)
	{
		// Saves the old address, stores the new one, and returns the old one, so the caller takes
		// over what was there before.
		NodeLink* result = (NodeLink*)(*(int*)_Val);
		*(int*)_Val = *(int*)_New_val;
		return result;
	}

	internal static unsafe AzcPointer* ExchangeAzcPointer(AzcPointer** _Val, void** _New_val)
	{
		AzcPointer* result = (AzcPointer*)(*(int*)_Val);
		*(int*)_Val = *(int*)_New_val;
		return result;
	}

	internal static unsafe AzaPointer* ExchangeAzaPointer(AzaPointer** _Val, void** _New_val)
	{
		AzaPointer* result = (AzaPointer*)(*(int*)_Val);
		*(int*)_Val = *(int*)_New_val;
		return result;
	}

	/// <summary>
	/// Copies the pointer value only. Neither object is released or retained.
	/// </summary>
	internal static unsafe void AssignAzaPointer(AzaPointer** _Obj, AzaPointer** e)
	{
		*(int*)_Obj = *(int*)e;
	}

	internal static unsafe BidBlock* MoveBidBlock(BidBlock* _Val)
	{
		return _Val;
	}

	internal static unsafe void InvokeBidBlock(BidBlock* _Obj)
	{
		// Passes the whole block to jze. The other Invoke* helpers instead split their block into
		// fields before calling.
		jze(_Obj);
	}

	internal static unsafe BidBlock* ForwardBidBlock(BidBlock* _Arg)
	{
		return _Arg;
	}

	internal static unsafe BiaBlock* MoveBiaBlock(BiaBlock* _Val)
	{
		return _Val;
	}

	internal static unsafe void InvokeBiaBlock(BiaBlock* _Obj)
	{
		jyu(_Obj);
	}

	internal static unsafe BiaBlock* ForwardBiaBlock(BiaBlock* _Arg)
	{
		return _Arg;
	}

	internal static unsafe BhxBlock* MoveBhxBlock(BhxBlock* _Val)
	{
		return _Val;
	}

	internal static unsafe void InvokeBhxBlock(BhxBlock* _Obj)
	{
		jym(_Obj);
	}

	internal static unsafe BhxBlock* ForwardBhxBlock(BhxBlock* _Arg)
	{
		return _Arg;
	}

	internal static unsafe BhjBlock* MoveBhjBlock(BhjBlock* _Val)
	{
		return _Val;
	}

	internal static unsafe void InvokeBhjBlock(BhjBlock* _Obj)
	{
		// Sends the block's first word as an integer and the slot that starts 4 bytes in.
		jys(*(int*)_Obj, (KeyValueSlot*)((long)_Obj + 4L));
	}

	internal static unsafe BhjBlock* ForwardBhjBlock(BhjBlock* _Arg)
	{
		return _Arg;
	}

	internal static unsafe BhiBlock* MoveBhiBlock(BhiBlock* _Val)
	{
		return _Val;
	}

	internal static unsafe void InvokeBhiBlock(BhiBlock* _Obj)
	{
		// Turns the byte at +12 into a bool. The third argument is fixed at false here, whereas
		// InvokeBhgBlock and InvokeBhcBlock pass true, false.
		jyk(*(int*)_Obj, (KeyValueSlot*)((long)_Obj + 4L), false, *(byte*)((long)_Obj + 12L) != 0);
	}

	internal static unsafe BhiBlock* ForwardBhiBlock(BhiBlock* _Arg)
	{
		return _Arg;
	}

	internal static unsafe BhhBlock* MoveBhhBlock(BhhBlock* _Val)
	{
		return _Val;
	}

	internal static unsafe void InvokeBhhBlock(BhhBlock* _Obj)
	{
		// Works like InvokeBhiBlock, but jyf takes only the single flag read from +12.
		jyf(*(int*)_Obj, (KeyValueSlot*)((long)_Obj + 4L), *(byte*)((long)_Obj + 12L) != 0);
	}

	internal static unsafe BhhBlock* ForwardBhhBlock(BhhBlock* _Arg)
	{
		return _Arg;
	}

	internal static unsafe BhgBlock* MoveBhgBlock(BhgBlock* _Val)
	{
		return _Val;
	}

	internal static unsafe void InvokeBhgBlock(BhgBlock* _Obj)
	{
		jyk(*(int*)_Obj, (KeyValueSlot*)((long)_Obj + 4L), true, false);
	}

	internal static unsafe BhgBlock* ForwardBhgBlock(BhgBlock* _Arg)
	{
		return _Arg;
	}

	internal static unsafe BhfBlock* MoveBhfBlock(BhfBlock* _Val)
	{
		return _Val;
	}

	internal static unsafe void InvokeBhfBlock(BhfBlock* _Obj)
	{
		jya(*(int*)_Obj, (KeyValueSlot*)((long)_Obj + 4L));
	}

	internal static unsafe BhfBlock* ForwardBhfBlock(BhfBlock* _Arg)
	{
		return _Arg;
	}

	internal static unsafe BheBlock* MoveBheBlock(BheBlock* _Val)
	{
		return _Val;
	}

	internal static unsafe void InvokeBheBlock(BheBlock* _Obj)
	{
		jwa(_Obj);
	}

	internal static unsafe BheBlock* ForwardBheBlock(BheBlock* _Arg)
	{
		return _Arg;
	}

	internal static unsafe BhdBlock* MoveBhdBlock(BhdBlock* _Val)
	{
		return _Val;
	}

	internal static unsafe void InvokeBhdBlock(BhdBlock* _Obj)
	{
		// Here the field at +4 is passed as std.bec rather than as a slot.
		jxt(*(int*)_Obj, (std.bec*)((long)_Obj + 4L));
	}

	internal static unsafe BhdBlock* ForwardBhdBlock(BhdBlock* _Arg)
	{
		return _Arg;
	}

	internal static unsafe BhcBlock* MoveBhcBlock(BhcBlock* _Val)
	{
		return _Val;
	}

	internal static unsafe void InvokeBhcBlock(BhcBlock* _Obj)
	{
		jyk(*(int*)_Obj, (KeyValueSlot*)((long)_Obj + 4L), true, false);
	}

	internal static unsafe BhcBlock* ForwardBhcBlock(BhcBlock* _Arg)
	{
		return _Arg;
	}

	internal static unsafe BhbBlock* MoveBhbBlock(BhbBlock* _Val)
	{
		return _Val;
	}

	internal static unsafe void InvokeBhbBlock(BhbBlock* _Obj)
	{
		jxm(*(int*)_Obj, (KeyValueSlot*)((long)_Obj + 4L));
	}

	internal static unsafe BhbBlock* ForwardBhbBlock(BhbBlock* _Arg)
	{
		return _Arg;
	}

	internal static unsafe NodePointer* DereferenceNodePointer(NodePointer** _It)
	{
		// Returns the address stored in the iterator slot.
		return (NodePointer*)(*(int*)_It);
	}

	internal static unsafe NodeBlockHandle* InitNodeBlockHandle(NodeBlockHandle* e, std._One_then_variadic_args_t _0_0, AllocatorBase* _Val1)
	{
		*(int*)e = 0;
		*(int*)((long)e + 4L) = 0;
		return e;
	}

	internal static unsafe void AssignNodeLink(NodeLink** _Obj, NodeLink** e)
	{
		*(int*)_Obj = *(int*)e;
	}

	internal static unsafe void AssignAzcPointer(AzcPointer** _Obj, AzcPointer** e)
	{
		*(int*)_Obj = *(int*)e;
	}

	internal static unsafe void SwapTaskListener(zensalio_djinni.TaskListener** _Left, zensalio_djinni.TaskListener** _Right)
	{
		// Exchanges the two stored addresses through a temporary.
		zensalio_djinni.TaskListener* result = (zensalio_djinni.TaskListener*)(*(int*)_Left);
		*(int*)_Left = *(int*)_Right;
		*(int*)_Right = (int)result;
	}

	internal static unsafe void SwapNerv(zensalio_djinni.Nerv** _Left, zensalio_djinni.Nerv** _Right)
	{
		zensalio_djinni.Nerv* result = (zensalio_djinni.Nerv*)(*(int*)_Left);
		*(int*)_Left = *(int*)_Right;
		*(int*)_Right = (int)result;
	}

	internal static unsafe void SwapLbs(LbsHandle** _Left, LbsHandle** _Right)
	{
		LbsHandle* result = (LbsHandle*)(*(int*)_Left);
		*(int*)_Left = *(int*)_Right;
		*(int*)_Right = (int)result;
	}

	internal static unsafe void SwapLbsConfig(zensalio_djinni.LbsConfig** _Left, zensalio_djinni.LbsConfig** _Right)
	{
		zensalio_djinni.LbsConfig* result = (zensalio_djinni.LbsConfig*)(*(int*)_Left);
		*(int*)_Left = *(int*)_Right;
		*(int*)_Right = (int)result;
	}

	/// <summary>
	/// These allocator types carry no state, so there is nothing to swap.
	/// </summary>
	internal static unsafe void SwapAllocatorTag(AllocatorTag* _Left, AllocatorTag* _Right)
	{
	}

	internal static unsafe void SwapNoOpAllocator(NoOpAllocator* _Left, NoOpAllocator* _Right)
	{
	}

	/// <summary>
	/// Stores the allocator address at offset 0 and zeroes the count at +4. The words at +8 and +12
	/// are the last and first nodes that SpliceNodes links in.
	/// </summary>
	internal static unsafe ListHead* InitListHead(ListHead* e, AllocatorTag* _Al_)
	{
		*(int*)e = (int)_Al_;
		*(int*)((long)e + 4L) = 0;
		*(int*)((long)e + 8L) = 0;
		*(int*)((long)e + 12L) = 0;
		return e;
	}

	/// <summary>
	/// Frees the 36-byte buffer in the slot at +4 when the slot is not zero.
	/// </summary>
	internal static unsafe void ReleaseBjxBlock(BjxBlock* e)
	{
		uint num = (uint)(*(int*)((long)e + 4L));
		if (num != 0)
		{
			delete((void*)num, 36u);
		}
	}

	internal static unsafe void AllocateBjxBlock(BjxBlock* e)
	{
		*(int*)((long)e + 4L) = 0;
		void* param = AllocateBjpBuffer(*(BjsAllocator**)e, 1u);
		*(void**)((long)e + 4L) = param;
	}

	internal static unsafe BjxBlock* InitBjxBlock(BjxBlock* e, BjsAllocator* _Al_)
	{
		*(int*)e = (int)_Al_;
		*(void**)((long)e + 4L) = null;
		return e;
	}

	internal static unsafe void ReleaseBjyBlock(BjyBlock* e)
	{
		uint num = (uint)(*(int*)((long)e + 4L));
		if (num != 0)
		{
			delete((void*)num, 44u);
		}
	}

	internal static unsafe void AllocateBjyBlock(BjyBlock* e)
	{
		*(int*)((long)e + 4L) = 0;
		void* param = inq(*(BjyAllocator**)e, 1u);
		*(void**)((long)e + 4L) = param;
	}

	internal static unsafe BjyBlock* InitBjyBlock(BjyBlock* e, BjyAllocator* _Al_)
	{
		*(int*)e = (int)_Al_;
		*(void**)((long)e + 4L) = null;
		return e;
	}

	internal static unsafe void ReleaseBjzBlock(BjzBlock* e)
	{
		uint num = (uint)(*(int*)((long)e + 4L));
		if (num != 0)
		{
			delete((void*)num, 16u);
		}
	}

	internal static unsafe void AllocateBjzBlock(BjzBlock* e)
	{
		*(int*)((long)e + 4L) = 0;
		void* param = iju(*(StringSizeInfo**)e, 1u);
		*(void**)((long)e + 4L) = param;
	}

	internal static unsafe BjzBlock* InitBjzBlock(BjzBlock* e, StringSizeInfo* _Al_)
	{
		*(int*)e = (int)_Al_;
		*(void**)((long)e + 4L) = null;
		return e;
	}

	internal static unsafe BklHandle* CastToBklHandle(BklCast* e)
	{
		return (BklHandle*)e;
	}

	internal static unsafe float ReadFloatSourceValue(FloatSource* e)
	{
		return *(float*)e;
	}

	internal static unsafe uint ReadFloatSourceCount(FloatSource* e)
	{
		return (uint)(*(int*)((long)e + 28L));
	}

	internal static unsafe uint GetElementCount(ElementRange* e)
	{
		// The byte distance from begin to end is divided by 4, the element size. With begin at 100
		// and end at 112, the result is 3.
		return (uint)((*(int*)((long)e + 4L) - *(int*)e) >> 2);
	}

	internal static unsafe NodePointer* AllocateNodes(NodeBlockAllocator* e, uint _Count)
	{
		if (_Count > 1073741823)
		{
			dye();
		}
		uint num = _Count << 2;
		void* result;
		if (num == 0)
		{
			result = null;
		}
		else if (num >= 4096)
		{
			result = AllocateAligned(num);
		}
		else
		{
			result = @new(num);
		}
		return (NodePointer*)result;
	}

	internal static unsafe BjsAllocator* CastToBjsAllocator(NodeBlockHandle* e)
	{
		return (BjsAllocator*)e;
	}

	internal static unsafe NodeHandle* InitNodeHandle(NodeHandle* e, NodeLink* _Pnode, NodeAllocator* _Plist)
	{
		*(int*)e = (int)_Pnode;
		return e;
	}

	/// <summary>
	/// Allocates one node and points both its next link (offset 0) and its previous link (offset 4)
	/// at itself. This forms an empty circular list, whose address is stored in e's first word.
	/// </summary>
	internal static unsafe void CreateSentinel(SentinelHolder* e)
	{
		void* param = AllocateBjpBuffer((BjsAllocator*)e, 1u);
		*(void**)param = param;
		*(void**)((long)param + 4L) = param;
		*(void**)e = param;
	}

	internal static unsafe uint GetSentinelMaxSize(SentinelHolder* e)
	{
		// Returns a fixed bound that does not depend on e.
		return 119304647u;
	}

	internal static unsafe BgxPointer* CastToBgxPointer(BgxHandle* e)
	{
		return (BgxPointer*)e;
	}

	internal static unsafe float ReadBhlSourceValue(BhlSource* e)
	{
		return *(float*)e;
	}

	internal static unsafe uint ReadBhlSourceCount(BhlSource* e)
	{
		return (uint)(*(int*)((long)e + 28L));
	}

	internal static unsafe float* GetComparerFloat(TaskArgComparer* e)
	{
		return (float*)e;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IteratorsEqual(IteratorPair* e, IteratorPair* _Right)
	{
		// Two iterators are equal only when they refer to the same node address.
		return *(int*)e == *(int*)_Right;
	}

	internal static unsafe KeyValueSlot* GetIteratorSlot(IteratorPair* e)
	{
		// The slot starts 8 bytes into the node, after the next and previous links.
		return (KeyValueSlot*)(*(int*)e + 8);
	}

	internal static unsafe uint GetStringMaxSize(StringSizeInfo* _0_0)
	{
		return 268435455u;
	}

	internal static unsafe StringSizeInfo* CastToStringSizeInfo(AzbSource* e)
	{
		return (StringSizeInfo*)e;
	}

	internal static unsafe uint GetAymMaxSize(AymSource* e)
	{
		return 97612893u;
	}

	internal static unsafe float ReadAyeSourceValue(AyeSource* e)
	{
		return *(float*)e;
	}

	internal static unsafe uint ReadAyeSourceCount(AyeSource* e)
	{
		return (uint)(*(int*)((long)e + 28L));
	}

	/// <summary>
	/// An empty range returns _Last with no change. Otherwise _First's previous node is linked
	/// straight to _Last. Each 32-byte node up to _Last is then freed, and the list count at +4
	/// drops by the number freed. Erasing 3 nodes lowers the count by 3.
	/// </summary>
	internal static unsafe ListElement* EraseRange(ListEraser* e, ListElement* _First, ListElement* _Last)
	{
		if (_First == _Last)
		{
			return _Last;
		}
		ListElement* param = (ListElement*)(*(int*)((long)_First + 4L));
		*(void**)param = _Last;
		*(void**)((long)_Last + 4L) = param;
		uint num = 0u;
		ListElement* ptr;
		while (true)
		{
			// The next link is read before the node is freed, because freed memory cannot be read.
			ptr = (ListElement*)(*(void**)_First);
			void* free = (void*)_First;
			delete(free, 32u);
			_First = ptr;
			num++;
			if (ptr == _Last)
			{
				break;
			}
		}
		*(int*)((long)e + 4L) = *(int*)((long)e + 4L) - (int)num;
		return _Last;
	}

	internal static unsafe uint GetEraserCount(ListEraser* e)
	{
		// Returns the element count kept at +4, which EraseRange keeps up to date.
		return (uint)(*(int*)((long)e + 4L));
	}

	/// <summary>
	/// Takes both words from _Other and zeroes them there, so only e holds them afterwards.
	/// </summary>
	internal static unsafe MovableNode* MoveMovableNode(MovableNode* e, MovableNode* _Other)
	{
		*(int*)e = *(int*)_Other;
		*(int*)((long)e + 4L) = *(int*)((long)_Other + 4L);
		*(int*)_Other = 0;
		*(int*)((long)_Other + 4L) = 0;
		return e;
	}

	internal static unsafe void SetIterator(IteratorWrapper* e, char* _It)
	{
		*(int*)e = (int)_It;
	}

	/// <summary>
	/// There is no state to set up, so e is returned as it is.
	/// </summary>
	internal static unsafe NodeBlockAllocator* InitNodeBlockAllocator(NodeBlockAllocator* e, AllocatorBase* _0_0)
	{
		return e;
	}

	internal static unsafe BjsAllocator* InitBjsAllocator(BjsAllocator* e, AllocatorBase* _0_0)
	{
		return e;
	}

	internal static unsafe TaskArgWrapper* InitTaskArgWrapperExact(TaskArgWrapper* e, std._Exact_args_t _0_0, zensalio_djinni.TaskArgType* _This_arg)
	{
		*(int*)e = (int)_This_arg;
		return e;
	}

	internal static unsafe IntWrapper* InitIntWrapperExact(IntWrapper* e, std._Exact_args_t _0_0, int* _This_arg)
	{
		*(int*)e = (int)_This_arg;
		return e;
	}

	internal static unsafe void ConstructInt(IntAllocator* _0_0, int* _Ptr, int* e)
	{
		*_Ptr = *e;
	}

	internal static unsafe ListElement* ExchangeListElement(ListElement** _Val, ListElement** _New_val)
	{
		ListElement* result = (ListElement*)(*(int*)_Val);
		*(int*)_Val = *(int*)_New_val;
		return result;
	}

	/// <summary>
	/// A source with a count of zero returns _Insert_before and leaves everything unchanged.
	/// Otherwise the source's first node (+12) is linked after _Insert_before's previous node, and
	/// its last node (+8) is linked before _Insert_before. The count moves to _List_data, and the
	/// source count is then set to zero. Splicing a two-node source adds 2 to the target count. The
	/// first spliced node is returned.
	/// </summary>
	internal static unsafe ListElement* SpliceNodes(ListHead* e, ListData* _List_data, ListElement* _Insert_before)
	{
		uint num = (uint)(*(int*)((long)e + 4L));
		if (num == 0)
		{
			return _Insert_before;
		}
		ListElement* ptr = (ListElement*)(*(int*)((long)e + 12L));
		void* param = (ListElement*)(*(int*)((long)e + 8L));
		ListElement* ptr2 = (ListElement*)((long)_Insert_before + 4L);
		ListElement* param2 = (ListElement*)(*(int*)ptr2);
		*(void**)((long)ptr + 4L) = param2;
		*(void**)param2 = ptr;
		*(void**)param = _Insert_before;
		*(void**)ptr2 = param;
		*(int*)((long)_List_data + 4L) = *(int*)((long)_List_data + 4L) + (int)num;
		*(int*)((long)e + 4L) = 0;
		return ptr;
	}

	internal static unsafe AzaPointer** ForwardAzaPointer(AzaPointer** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Returns the block's own address unchanged.
	/// </summary>
	internal static unsafe BidBlock* AddressOfBidBlock(BidBlock* _Arg)
	{
		return _Arg;
	}

	internal static unsafe BiaBlock* AddressOfBiaBlock(BiaBlock* _Arg)
	{
		return _Arg;
	}

	internal static unsafe BhxBlock* AddressOfBhxBlock(BhxBlock* _Arg)
	{
		return _Arg;
	}

	internal static unsafe BhjBlock* AddressOfBhjBlock(BhjBlock* _Arg)
	{
		return _Arg;
	}

	internal static unsafe BhiBlock* AddressOfBhiBlock(BhiBlock* _Arg)
	{
		return _Arg;
	}

	internal static unsafe BhhBlock* AddressOfBhhBlock(BhhBlock* _Arg)
	{
		return _Arg;
	}

	internal static unsafe BhgBlock* AddressOfBhgBlock(BhgBlock* _Arg)
	{
		return _Arg;
	}

	internal static unsafe BhfBlock* AddressOfBhfBlock(BhfBlock* _Arg)
	{
		return _Arg;
	}

	internal static unsafe BheBlock* AddressOfBheBlock(BheBlock* _Arg)
	{
		return _Arg;
	}

	internal static unsafe BhdBlock* AddressOfBhdBlock(BhdBlock* _Arg)
	{
		return _Arg;
	}
}
