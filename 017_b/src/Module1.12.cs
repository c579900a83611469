/*
 * Helpers that work on native structures through raw pointers and fixed byte offsets, using 4-byte
 * words that assume 32-bit pointers. One group keeps doubly linked node rings: it splices ranges,
 * builds a self-linked head node, and allocates and frees nodes at 36 bytes each. A larger group
 * handles two-word handles, with an object pointer at offset 0 and a _Ref_count_base pointer at
 * offset 4. These handles are initialized, zeroed, moved (clearing the source), swapped, tested,
 * and released only when the second word is nonzero. The remaining methods are identity casts that
 * let one block be read through another type's view.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// Moves the nodes from _First up to, but not including, _Last so they sit just before _Before,
	/// and returns _Last. Word 0 of a node is its forward link and word 4 its back link. Example:
	/// ring H→A→B→C→H with _Before=A, _First=B, _Last=C gives H→B→A→C→H.
	/// </summary>
	internal unsafe static std.axg* SpliceNodes(std.axg* _Before, std.axg* _First, std.axg* _Last)
	{
		std.axg* _Lasta; std.axg* _Firsta; std.axg* _Nextnode; 
		// The three forward links are rewritten first, while every back link still holds its old
		// value. Each one is read from a back link just before it is used.
		_Lasta = *(std.axg**)((byte*)_First + 4U);
		        *(std.axg**)(_Lasta) = _Last;
		// Here _Nextnode is the last node of the moved range, which is _Last's old back link. Its
		// forward link now points to _Before.
		_Nextnode = *(std.axg**)((byte*)_Last + 4U);
		        *(std.axg**)(_Nextnode) = _Before;
		// The node that used to precede _Before now points forward to _First, which joins the
		// range into its new place.
		_Firsta = *(std.axg**)((byte*)_Before + 4U);
		        *(std.axg**)(_Firsta) = _First;
		*(std.axg**)((byte*)_Before + 4U) = _Nextnode;
		*(std.axg**)((byte*)_Last + 4U) = _Lasta;
		*(std.axg**)((byte*)_First + 4U) = _Firsta;
		return (_Last);
	}
	/// <summary>
	/// Clears both 32-bit words of the head so it starts empty, and returns the same pointer so
	/// calls can be chained.
	/// </summary>
	internal unsafe static std.axz* InitHead(std.axz* _Tempref)
	{
		*(int*)_Tempref = 0;
		*(int*)((byte*)_Tempref + 4U) = 0;
		return (_Tempref);
	}
	/// <summary>
	/// The allocator argument is ignored, so the result is the same fixed cap for every allocator.
	/// </summary>
	internal unsafe static uint MaxElementCount(std.NodeAllocatorA* _Alloc)
	{
		// 119304647 × 36 = 4294967292, the largest multiple of the 36-byte node size that still
		// fits in an unsigned 32-bit value.
		return (119304647U);
	}
	// allocate
	internal unsafe static std.axg* AllocateNodes(std.NodeAllocatorA* _Alnod, uint _Count)
	{
		uint _Count1;
		// Counts above the cap would wrap around when multiplied by 36 below, so they are sent to
		// dye before the byte size is computed.
		if (_Count > 119304647U)
		{
			dye();
		}
		// Each node takes 36 bytes, so a count of 3 asks for 108 bytes.
		_Count1 = _Count * 36U;
		// A byte size of zero yields null without calling either allocator. Sizes of 4096 bytes or
		// more go to AllocateAligned and smaller ones to AllocateBlock. Example: 113 nodes is 4068
		// bytes and uses AllocateBlock, while 114 nodes is 4104 bytes and uses AllocateAligned.
		return ((std.axg*)((_Count1 == 0U) ? null : ((_Count1 >= 4096U) ? (void*)AllocateAligned(_Count1) : (void*)(AllocateBlock(_Count1)))));
	}
	/// <summary>
	/// Stores _Where in the first word of _Result and returns _Result. The allocator argument is
	/// not used.
	/// </summary>
	internal unsafe static std.bcw* SetPointerTo(std.avr* _Alnod, std.bcw* _Result, std.axg* _Where)
	{
		*(std.axg**)(_Result) = _Where;
		return _Result;
	}
	internal unsafe static std.bdc* ToBaseView(std.ayg* _Arg)
	{
		return ((std.bdc*)_Arg);
	}
	internal unsafe static float* AsFloatPointer(std.avf* _Tmp)
	{
		return ((float*)_Tmp);
	}
	/// <summary>
	/// Returns how many buckets keep _For_size elements at or under the load factor, rounding up.
	/// Example: 10 elements with a load factor of 0.75 gives 13.33, which rounds up to 14.
	/// </summary>
	internal unsafe static uint CeilingBucketCount(std.avf* _Load, uint _For_size)
	{
		// The load factor is the float stored at the start of _Load.
		float _Tmparj = *AsFloatPointer(_Load);
		// The quotient is narrowed to float before it is rounded up, so the rounding works at
		// float precision.
		return ((uint)(float)System.Math.Ceiling((double)(float)((double)(float)_For_size / (double)_Tmparj)));
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool KeysEqual(std.bdc* _Pred, zensalio_djinni.BatchUploadSubtaskBusinessInfoKey* _Left, zensalio_djinni.BatchUploadSubtaskBusinessInfoKey* _Right)
	{
		// Two keys count as equal when their first 32-bit words match. No later bytes are
		// compared, and the predicate argument is not used.
		return((byte)((*(int*)(_Left) == *(int*)(_Right)) ? 1 : 0) != 0);
	}
	[SpecialName]
	internal unsafe static std.HashKeyValue* AssignCopy(std.HashKeyValue* _Left, std.HashKeyValue* _Right)
	{
		*(int*)(_Left) = *(int*)(_Right);
		eaj((std.NativeString*)((byte*)_Left + 4U), (std.NativeString*)((byte*)_Right + 4U));
		return (_Left);
	}
	[SpecialName]
	internal unsafe static std.PairIntString* AssignCopy(std.PairIntString* _Left, std.PairIntString* _Right)
	{
		*(std.vr**)(_Left) = *(std.vr**)(_Right);
		eaj((std.NativeString*)((byte*)_Left + 4U), (std.NativeString*)((byte*)_Right + 4U));
		return (_Left);
	}
	/// <summary>
	/// Writes _Node into the first word. The tag argument only selects this overload.
	/// </summary>
	internal unsafe static std.bcw* InitNode(std.bcw* _Arg, std.axg* _Node, std.axz* _Tag)
	{ 
		*(std.axg**)(_Arg) = _Node;
		return (_Arg);
	}
	internal unsafe static std.bdd* InitLink(std.bdd* _Arg, std.axg* _Node, std.axz* _Tag)
	{ 
		*(std.axg**)(_Arg) = _Node;
		return (_Arg);
	}
	/// <summary>
	/// Writes nothing. The tag only picks this overload, and _Arg is returned as it came in.
	/// </summary>
	internal unsafe static std.go* InitExact(std.go* _Arg, std._Exact_args_t _Tag)
	{
		return (_Arg);
	}
	internal unsafe static std.bde* InitWithPointer(std.bde* _This, zensalio_djinni.BatchUploadSubtaskBusinessInfoKey* _Arg)
	{
		*(zensalio_djinni.BatchUploadSubtaskBusinessInfoKey**)(_This) = _Arg;
		return (_This);
	}
	/// <summary>
	/// Reads the first word of the tuple as the key pointer.
	/// </summary>
	internal unsafe static zensalio_djinni.BatchUploadSubtaskBusinessInfoKey* GetTupleValue(std.bcj* _Tuple)
	{
		return *(zensalio_djinni.BatchUploadSubtaskBusinessInfoKey**)(_Tuple);
	}
	internal unsafe static std.bcw* PassThrough(std.bcw* _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Assigns the same way AssignCopy does for this layout, an int at offset 0 plus string members
	/// at offset 4 passed to eaj, but returns nothing. The allocator is not used.
	/// </summary>
	internal unsafe static void AssignPair(std.NodeAllocatorA* _Al, std.ays* _Ptr, std.ays* _Val)
	{
		*(int*)(_Ptr) = *(int*)(_Val);
		eaj((std.NativeString*)((byte*)_Ptr + 4U), (std.NativeString*)((byte*)_Val + 4U));
	}
	internal unsafe static std.HashKeyValue* PassThrough(std.HashKeyValue* _Arg)
	{
		return _Arg;
	}
	internal unsafe static void NoOpRelease(std.bcc** _Obj)
	{
	}
	internal unsafe static std.avb* PassThrough(std.avb* _Arg)
	{
		return _Arg;
	}
	internal unsafe static std.vr** PassThrough(std.vr** _Arg)
	{
		return _Arg;
	}
	internal unsafe static std.HashNode** PassThrough(std.HashNode** _Arg)
	{
		return _Arg;
	}
	internal unsafe static std.TaskArgument* PassThrough(std.TaskArgument* _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Takes both words from _Right and then zeroes _Right. Afterwards only _This refers to the
	/// buffer.
	/// </summary>
	internal unsafe static void MoveFrom(std.VectorBuffer* _This, std.VectorBuffer* _Right)
	{ 
		*(int*)(_This) = *(int*)(_Right);
		*(int*)(((byte*)_This + 4U)) = *(int*)(((byte*)_Right + 4U));
		*(int*)(_Right) = 0;
		*(int*)(((byte*)_Right + 4U)) = 0;
	}
	/// <summary>
	/// Swaps the two pointers through a temporary, so neither value is lost.
	/// </summary>
	internal unsafe static void SwapPointers(titancpp.NervRequestBuilderImpl** _Left, titancpp.NervRequestBuilderImpl** _Right)
	{
		titancpp.NervRequestBuilderImpl* _Tmp;
		_Tmp = *(titancpp.NervRequestBuilderImpl**)(_Left);
		*(titancpp.NervRequestBuilderImpl**)(_Left) = *(titancpp.NervRequestBuilderImpl**)(_Right);
		*(titancpp.NervRequestBuilderImpl**)(_Right) = _Tmp;
	}
	internal unsafe static std.axz* PassThrough(std.axz* _Val)
	{
		return (_Val);
	}
	/// <summary>
	/// Copies the pointer held in the second word into the first word and returns that pointer.
	/// </summary>
	internal unsafe static std.bbi* CopySecondToFirst(std.bdf* _This)
	{
		std.bbi* _Acopy = *(std.bbi**)(((byte*)_This + 4U));
		*(std.bbi**)(_This) = _Acopy;
		return (_Acopy);
	}
	internal unsafe static void NoOpDestroy(std.bdf* _This)
	{
	}
	/// <summary>
	/// Sets both words to _Dest, so the two positions start out equal.
	/// </summary>
	internal unsafe static std.bdf* SetBothTo(std.bdf* _This, std.bbi* _Dest)
	{
		*(std.bbi**)(_This) = _Dest;
		*(std.bbi**)(((byte*)_This + 4U)) = _Dest;
		return _This;
	}
	internal unsafe static std.NodeAllocatorB* AsAxiView(std.axo* _Tmp)
	{
		return ((std.NodeAllocatorB*)_Tmp);
	}
	/// <summary>
	/// Returns the same fixed cap, 1073741823, whatever allocator is passed.
	/// </summary>
	internal unsafe static uint MaxVectorSize(std.NodeAllocatorB* _Alloc)
	{
		return (1073741823U);
	}
	internal unsafe static float* AsFloatView(std.awu* _Ptr)
	{
		return ((float*)_Ptr);
	}
	/// <summary>
	/// Zeroes the object pointer and the control word.
	/// </summary>
	internal unsafe static std.NativeNervCallback* ResetPair(std.NativeNervCallback* _Tempref)
	{
		*(int*)(_Tempref) = 0;
		*(int*)(((byte*)_Tempref + 4U)) = 0;
		return (_Tempref);
	}
	[SpecialName]
	internal unsafe static std.ays* AssignCopy(std.ays* _Left, std.ays* _Right)
	{
		*(int*)(_Left) = *(int*)(_Right);
		eaj((std.NativeString*)((byte*)_Left + 4U), (std.NativeString*)((byte*)_Right + 4U));
		return (_Left);
	}
	internal unsafe static std.bcj* PassThrough(std.bcj* _Tuple)
	{
		return (_Tuple);
	}
	internal unsafe static std.avb* PassThrough2(std.avb* _Val)
	{
		return (_Val);
	}
	internal unsafe static std.bbi* PassThrough(std.bbi* _Tmp)
	{
		return (_Tmp);
	}
	internal unsafe static titancpp.NervRequestBuilderImpl** PassThrough(titancpp.NervRequestBuilderImpl** _Arg)
	{
		return (_Arg);
	}
	internal unsafe static void DestroyContainer(std.bct* _Next)
	{
		jfd(_Next);
	}
	internal unsafe static void DestroyHead(std.bce* _Next)
	{
		jfe(_Next);
	}
	internal unsafe static std.bbi* PassThrough2(std.bbi* _Obj)
	{
		return (_Obj);
	}
	internal unsafe static std.bdi* PassThrough(std.bdi* _Arg)
	{
		return _Arg;
	}
	internal unsafe static void NoOpRelease(std.axz* _Obj)
	{
	}
	/// <summary>
	/// Clears all three words of the container.
	/// </summary>
	internal unsafe static std.bct* InitEmptyContainer(std.bct* _This, std.bdi* _Al)
	{
		*(int*)(_This) = 0;
		*(int*)(((byte*)_This + 4U)) = 0;
		*(int*)(((byte*)_This + 8U)) = 0;
		return _This;
	}
	/// <summary>
	/// Zeroes both words before AllocateSentinel writes the new head into word 0. The second word
	/// therefore starts at zero.
	/// </summary>
	internal unsafe static std.bce* InitWithHead(std.bce* _This, std.bdi* _Al)
	{
		*(int*)(_This) = 0;
		*(int*)(((byte*)_This + 4U)) = 0;
		// The head node has to exist before the container is used, because an empty ring is a head
		// that links to itself.
		AllocateSentinel(_This);
		return _This;
	}
	internal unsafe static float* AsFloatCell(std.bbm* _Tmp)
	{
		return ((float*)_Tmp);
	}
	internal unsafe static std.bdi* PassThrough2(std.bdi* _Arg)
	{
		return _Arg;
	}
	internal unsafe static std.bcz* InitOneThenVariadic(std.bcz* _This, std._One_then_variadic_args_t _Tag, std.bdi* _Val1)
	{
		{
			*(int*)(_This) = 0;
			*(int*)(((byte*)_This + 4U)) = 0;
			*(int*)(((byte*)_This + 8U)) = 0;
		}
		return _This;
	}
	internal unsafe static std.bcm* InitOneThenVariadic(std.bcm* _This, std._One_then_variadic_args_t _Tag, std.bdi* _Val1)
	{
		{
			*(int*)(_This) = 0;
			*(int*)(((byte*)_This + 4U)) = 0;
		}
		return _This;
	}
	/// <summary>
	/// Gets one element from izl and uses it as the head. Both of the head's links point back to
	/// it, which makes an empty ring for SpliceNodes-style link updates. The head is then stored in
	/// word 0 of _Tree.
	/// </summary>
	internal unsafe static void AllocateSentinel(std.bce* _Tree)
	{
		std.bcc* _Head  = (std.bcc*)izl((std.bbw*)_Tree, 1U);
		*(std.bcc**)(_Head) = _Head;
		*(std.bcc**)((byte*)_Head + 4U) = _Head;
		*(std.bcc**)(_Tree) = _Head;
	}
	internal unsafe static std.bda* PassThrough(std.bda* _This, std.bdi* _Al)
	{
		{
		}
		return _This;
	}
	internal unsafe static std.bbw* PassThrough(std.bbw* _This, std.bdi* _Al)
	{
		{
		}
		return _This;
	}
	internal unsafe static void AssignPointer(std.bcc** _Obj, std.bcc** _Val)
	{
		*(std.bcc**)(_Obj) = *(std.bcc**)(_Val);
	}
	internal unsafe static std.bdj* ResetThreeFields(std.bdj* _Tempref)
	{
		*(int*)(_Tempref) = 0;
		*(int*)(((byte*)_Tempref + 4U)) = 0;
		*(int*)(((byte*)_Tempref + 8U)) = 0;
		return (_Tempref);
	}
	internal unsafe static std.bcf* ResetTwoFields(std.bcf* _Tempref)
	{
		*(int*)(_Tempref) = 0;
		*(int*)(((byte*)_Tempref + 4U)) = 0;
		return (_Tempref);
	}
	internal unsafe static std.bcc** PassThrough(std.bcc** _Arg)
	{
		return (_Arg);
	}
	/// <summary>
	/// Returns _Where unchanged. The size and the tag are not used.
	/// </summary>
	internal unsafe static void* PlacementNew(uint _Size, void* _Where, bu.__clr_placement_new_t _Tag)
	{
		return (_Where);
	}
	/// <summary>
	/// Hands _This, viewed as a StringBuffer2, to ihw.
	/// </summary>
	internal unsafe static void ReleaseBase(std.bdx* _This)
	{
		ihw((std.StringBuffer2*)_This);
	}
	internal unsafe static std.NativeNervResponse* ResetPair(std.NativeNervResponse* _This)
	{
		*(int*)(_This) = 0;
		*(int*)(((byte*)_This + 4U)) = 0;
		return (_This);
	}
	/// <summary>
	/// After this call, HasValue on the same pair returns false and ReleaseIfAllocated skips dzc,
	/// because both words are zero.
	/// </summary>
	internal unsafe static std.bdy* ResetPair(std.bdy* _This)
	{
		*(int*)(_This) = 0;
		*(int*)(((byte*)_This + 4U)) = 0;
		return (_This);
	}
	internal unsafe static std.bdz* ResetPair(std.bdz* _This)
	{
		*(int*)(_This) = 0;
		*(int*)(((byte*)_This + 4U)) = 0;
		return (_This);
	}
	internal unsafe static std.KeyValueSlot* ResetPair(std.KeyValueSlot* _This)
	{
		*(int*)(_This) = 0;
		*(int*)(((byte*)_This + 4U)) = 0;
		return (_This);
	}
	internal unsafe static std.bak* ResetPair(std.bak* _This)
	{
		*(int*)(_This) = 0;
		*(int*)(((byte*)_This + 4U)) = 0;
		return (_This);
	}
	/// <summary>
	/// The task state is the int stored at byte offset 28 of the task object, cast to
	/// NervTaskState.
	/// </summary>
	internal unsafe static bp_titancpp.NervTaskState GetTaskState(titancpp.NervTaskImpl* _Task)
	{
		return ((bp_titancpp.NervTaskState)(*(int*)(((byte*)_Task + 28U))));
	}
	internal unsafe static nerv.NervTask* GetNervTask(std.KeyValueSlot* _Ptr)
	{
		return *(nerv.NervTask**)(_Ptr);
	}
	internal unsafe static titancpp.NervTaskImpl* GetTaskImpl(std.OwnedBlock* _Ptr)
	{
		return *(titancpp.NervTaskImpl**)(_Ptr);
	}
	internal unsafe static bp_titancpp.NervCallback* GetCallback(std.NativeNervCallback* _Tempref)
	{
		return *(bp_titancpp.NervCallback**)(_Tempref);
	}
	internal unsafe static zensalio_djinni.TaskInfo* GetTaskInfo(std.bdy* _Ptr)
	{
		return *(zensalio_djinni.TaskInfo**)(_Ptr);
	}
	/// <summary>
	/// Calls dzc only when the second word, the control-block slot, is nonzero. A zeroed or
	/// moved-from pair is skipped.
	/// </summary>
	internal unsafe static void ReleaseIfAllocated(std.bef* _Ptr)
	{
		uint _Md = (uint)*(int*)((byte*)_Ptr + 4U);
		if (_Md != 0U)
		{
			dzc(_Md);
		}
	}
	internal unsafe static void ReleaseIfAllocated(std.bed* _Ptr)
	{
		uint _Rep = (uint)*(int*)((byte*)_Ptr + 4U);
		if (_Rep != 0U)
		{
			dzc(_Rep);
		}
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasValue(std.OwnedBlock* _Ptr)
	{
		byte _Result;
		if (*(int*)(_Ptr) == 0)
		{
			_Result = 0;
			return (_Result != 0);
		}
		else
		{
			_Result = 1;
			return (_Result != 0);
		}
	}
	internal unsafe static std.bdx* ResetToEmpty(std.bdx* _This)
	{
		{
			*(int*)(_This) = 0;
			*(int*)(((byte*)_This + 4U)) = 0;
		}
		return _This;
	}
	internal unsafe static void ReleaseIfAllocated(std.bec* _Ptr)
	{
		uint _Md = (uint)*(int*)((byte*)_Ptr + 4U);
		if (_Md != 0U)
		{
			dzc(_Md);
		}
	}
	internal unsafe static void DestroyBeg(std.beg* _Ptr)
	{
		jlf(_Ptr);
	}
	internal unsafe static void DestroyBeh(std.beh* _Ptr)
	{
		jlg(_Ptr);
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasValue(std.bdy* _Ptr)
	{
		byte _Result;
		if (*(int*)(_Ptr) == 0)
		{
			_Result = 0;
			return (_Result != 0);
		}
		else
		{
			_Result = 1;
			return (_Result != 0);
		}
	}
	internal unsafe static void ReleaseIfAllocated(std.bdy* _Ptr)
	{
		uint _Md = (uint)*(int*)((byte*)_Ptr + 4U);
		if (_Md != 0U)
		{
			dzc(_Md);
		}
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasValue(std.KeyValueSlot* _Ptr)
	{
		byte _Result;
		if (*(int*)(_Ptr) == 0)
		{
			_Result = 0;
			return (_Result != 0);
		}
		else
		{
			_Result = 1;
			return (_Result != 0);
		}
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsEmpty(std.NativeString* _Str)
	{
		byte _Result;
		if (*(int*)(((byte*)_Str + 16U)) == 0)
		{
			_Result = 1;
			return (_Result != 0);
		}
		else
		{
			_Result = 0;
			return (_Result != 0);
		}
	}
	internal unsafe static std.bec* ResetPair(std.bec* _This)
	{
		*(int*)(_This) = 0;
		*(int*)(((byte*)_This + 4U)) = 0;
		return (_This);
	}
	internal unsafe static std.bei* ResetPair(std.bei* _This)
	{
		*(int*)(_This) = 0;
		*(int*)(((byte*)_This + 4U)) = 0;
		return (_This);
	}
	internal unsafe static std.bed* ResetPair(std.bed* _This)
	{
		*(int*)(_This) = 0;
		*(int*)(((byte*)_This + 4U)) = 0;
		return (_This);
	}
	internal unsafe static std.bej* ResetPair(std.bej* _This)
	{
		*(int*)(_This) = 0;
		*(int*)(((byte*)_This + 4U)) = 0;
		return (_This);
	}
	internal unsafe static std.bef* ResetPair(std.bef* _This)
	{
		*(int*)(_This) = 0;
		*(int*)(((byte*)_This + 4U)) = 0;
		return (_This);
	}
	internal unsafe static std.bek* ResetPair(std.bek* _This)
	{
		*(int*)(_This) = 0;
		*(int*)(((byte*)_This + 4U)) = 0;
		return (_This);
	}
	/// <summary>
	/// Takes both words from _Right into _Val and zeroes _Right. A later ReleaseIfAllocated on
	/// _Right then finds a zero second word and does nothing.
	/// </summary>
	internal unsafe static std.KeyValueSlot* MoveAssign(std.KeyValueSlot* _Val, std.bec* _Right)
	{
		{
			*(int*)(_Val) = *(int*)(_Right);
			*(int*)(((byte*)_Val + 4U)) = *(int*)(((byte*)_Right + 4U));
			*(int*)(_Right) = 0;
			*(int*)(((byte*)_Right + 4U)) = 0;
		}
		return (_Val);
	}
	internal unsafe static std.bee* MoveAssign(std.bee* _Val, std.bed* _Right)
	{
		{
			*(int*)(_Val) = *(int*)(_Right);
			*(int*)(((byte*)_Val + 4U)) = *(int*)(((byte*)_Right + 4U));
			*(int*)(_Right) = 0;
			*(int*)(((byte*)_Right + 4U)) = 0;
		}
		return (_Val);
	}
	internal unsafe static std.NativeNervResponse* MoveAssign(std.NativeNervResponse* _Val, std.bef* _Right)
	{
		{
			*(int*)(_Val) = *(int*)(_Right);
			*(int*)(((byte*)_Val + 4U)) = *(int*)(((byte*)_Right + 4U));
			*(int*)(_Right) = 0;
			*(int*)(((byte*)_Right + 4U)) = 0;
		}
		return (_Val);
	}
	internal unsafe static std.ControllerSource* PassThrough(std.ControllerSource* _Arg)
	{
		return _Arg;
	}
	internal unsafe static std.bdh* PassThrough(std.bdh* _Arg)
	{
		return _Arg;
	}
	internal unsafe static std.bea* PassThrough(std.bea* _Arg)
	{
		return _Arg;
	}
	internal unsafe static nerv.NervUploadBatchTask* PassThrough(nerv.NervUploadBatchTask* _Val)
	{
		return (_Val);
	}
	/// <summary>
	/// Stores the object pointer at offset 0 and the control block at offset 4 as given. No
	/// reference count is changed here.
	/// </summary>
	internal unsafe static void InitSharedPointer(std.bec* _This, nerv.NervUploadBatchTask* _Px, std._Ref_count_base* _Rx)
	{
		{
			*(nerv.NervUploadBatchTask**)(_This) = _Px;
			*(std._Ref_count_base**)(((byte*)_This + 4U)) = _Rx;
		}
	}
	internal unsafe static std.bec* PassThrough(std.bec* _Arg)
	{
		return _Arg;
	}
	internal unsafe static nerv.NervTask* PassThrough(nerv.NervTask* _Val)
	{
		return (_Val);
	}
	internal unsafe static void InitSharedPointer(std.KeyValueSlot* _This, nerv.NervTask* _Px, std._Ref_count_base* _Rx)
	{
		*(nerv.NervTask**)(_This) = _Px;
		*(std._Ref_count_base**)(((byte*)_This + 4U)) = _Rx;
	}
	internal unsafe static titancpp.TitanNervTaskCallback* PassThrough(titancpp.TitanNervTaskCallback* _Val)
	{
		return (_Val);
	}
	internal unsafe static void InitSharedPointer(std.bed* _This, titancpp.TitanNervTaskCallback* _Px, std._Ref_count_base* _Rx)
	{
		*(titancpp.TitanNervTaskCallback**)(_This) = _Px;
		*(std._Ref_count_base**)(((byte*)_This + 4U)) = _Rx;
	}
	internal unsafe static std.bed* PassThrough(std.bed* _Arg)
	{
		return _Arg;
	}
	internal unsafe static std.OwnedBlock* PassThrough(std.OwnedBlock* _Arg)
	{
		return _Arg;
	}
	internal unsafe static titancpp.NervResponseImpl* PassThrough(titancpp.NervResponseImpl* _Val)
	{
		return (_Val);
	}
	internal unsafe static void InitSharedPointer(std.bef* _This, titancpp.NervResponseImpl* _Px, std._Ref_count_base* _Rx)
	{
		*(titancpp.NervResponseImpl**)(_This) = _Px;
		*(std._Ref_count_base**)(((byte*)_This + 4U)) = _Rx;
	}
	internal unsafe static std.bef* PassThrough(std.bef* _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Reads the control block from word 4 of _Other. Both words are copied only when that block is
	/// non-null and ReleaseLastReference returns true. Otherwise _This is left untouched and the
	/// result is false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TryAssignShared(std.StringBuffer2* _This, std.TaskRefHolder* _Other)
	{
		std._Ref_count_base* _Rep = *(std._Ref_count_base**)(((byte*)_Other + 4U));
		if (_Rep != null && ReleaseLastReference(_Rep))
		{
			*(int*)(_This) = *(int*)(_Other);
			*(int*)(((byte*)_This + 4U)) = *(int*)(((byte*)_Other + 4U));
			return true;
		}
		return false;
	}
	/// <summary>
	/// Clears _This first, so it is already empty if the copy fails. Both words are copied only
	/// when _Other has a non-null control block and ReleaseLastReference accepts it; otherwise gub
	/// is called.
	/// </summary>
	internal unsafe static std.OwnedBlock* CopySharedOrThrow(std.OwnedBlock* _This, std.TaskRefHolder* _Other)
	{
		*(int*)(_This) = 0;
		*(int*)(((byte*)_This + 4U)) = 0;
		std._Ref_count_base* _Rep = *(std._Ref_count_base**)(((byte*)_Other + 4U));
		if (_Rep != null && ReleaseLastReference(_Rep))
		{
			*(int*)(_This) = *(int*)(_Other);
			*(int*)(((byte*)_This + 4U)) = *(int*)(((byte*)_Other + 4U));
		}
		else
		{
			gub();
		}
		return _This;
	}
	/// <summary>
	/// Same conditional copy as the other TryAssignShared overloads, applied to these types.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TryAssignShared(std.ControllerHandle* _This, std.MovableNode* _Other)
	{
		std._Ref_count_base* _Rep = *(std._Ref_count_base**)(((byte*)_Other + 4U));
		if (_Rep != null && ReleaseLastReference(_Rep))
		{
			*(int*)(_This) = *(int*)(_Other);
			*(int*)(((byte*)_This + 4U)) = *(int*)(((byte*)_Other + 4U));
			return true;
		}
		return false;
	}
	internal unsafe static std.bdy* PassThrough(std.bdy* _Arg)
	{
		return _Arg;
	}
	internal unsafe static std.KeyValueSlot* PassThrough(std.KeyValueSlot* _Arg)
	{
		return _Arg;
	}
	internal unsafe static zensalio_djinni.BatchUploadTaskExtInfoKey* PassThrough(zensalio_djinni.BatchUploadTaskExtInfoKey* _Unwrapped)
	{
		return (zensalio_djinni.BatchUploadTaskExtInfoKey*)_Unwrapped;
	}
	internal unsafe static void NoOpRelease(std.ber* _Obj)
	{
	}
	/// <summary>
	/// Calls dzc with the second word only when that word is nonzero.
	/// </summary>
	internal unsafe static void ReleaseIfAllocated(std.bek* _Ptr)
	{
		uint _Md = (uint)*(int*)((byte*)_Ptr + 4U);
		if (_Md != 0U)
		{
			dzc(_Md);
		}
	}
	/// <summary>
	/// Moves both words and zeroes the source. What _This held before is overwritten without any
	/// call to dzc.
	/// </summary>
	internal unsafe static std.bef* MoveAssign(std.bef* _This, std.bef* _Right)
	{
		{
			*(int*)_This = *(int*)_Right;
			*(int*)((byte*)_This + 4U) = *(int*)((byte*)_Right + 4U);
			*(int*)_Right = 0;
			*(int*)((byte*)_Right + 4U) = 0;
		}
		return _This;
	}
	internal unsafe static void ReleaseIfAllocated(std.bej* _Ptr)
	{
		uint _Md = (uint)*(int*)((byte*)_Ptr + 4U);
		if (_Md != 0U)
		{
			dzc(_Md);
		}
	}
	internal unsafe static std.bed* MoveAssign(std.bed* _This, std.bed* _Right)
	{
		{
			*(int*)_This = *(int*)_Right;
			*(int*)((byte*)_This + 4U) = *(int*)((byte*)_Right + 4U);
			*(int*)_Right = 0;
			*(int*)((byte*)_Right + 4U) = 0;
		}
		return _This;
	}
	internal unsafe static void ReleaseIfAllocated(std.bei* _Ptr)
	{
		uint _Md = (uint)*(int*)((byte*)_Ptr + 4U);
		if (_Md != 0U)
		{
			dzc(_Md);
		}
	}
	internal unsafe static nerv.NervTask* GetNervTask(std.bak* _Ptr)
	{
		return *(nerv.NervTask**)(_Ptr);
	}
	internal unsafe static void ReleaseIfAllocated(std.bdz* _Ptr)
	{
		uint _Md = (uint)*(int*)((byte*)_Ptr + 4U);
		if (_Md != 0U)
		{
			dzc(_Md);
		}
	}
	internal unsafe static zensalio_djinni.TaskInfo* GetTaskInfo(std.bdz* _Ptr)
	{
		return *(zensalio_djinni.TaskInfo**)(_Ptr);
	}
	internal unsafe static titancpp.NervTaskImpl* GetTaskImpl(std.StringBuffer2* _Ptr)
	{
		return *(titancpp.NervTaskImpl**)(_Ptr);
	}
	/// <summary>
	/// Clears both words, giving the same empty state as the other ResetPair overloads.
	/// </summary>
	internal unsafe static std.TaskRefHolder* ResetPair(std.TaskRefHolder* _Tempref)
	{
		*(int*)(_Tempref) = 0;
		*(int*)(((byte*)_Tempref + 4U)) = 0;
		return (_Tempref);
	}
	/// <summary>
	/// The _Null argument only selects this overload and is never read.
	/// </summary>
	internal unsafe static std.OwnedBlock* ResetPair(std.OwnedBlock* _Tempref, void* _Null)
	{
		*(int*)(_Tempref) = 0;
		*(int*)(((byte*)_Tempref + 4U)) = 0;
		return (_Tempref);
	}
	/// <summary>
	/// Moves both words of _Other into _This and zeroes _Other.
	/// </summary>
	internal unsafe static std.bec* MoveAssign(std.bec* _This, std.bec* _Other)
	{
		{
			*(int*)(_This) = *(int*)(_Other);
			*(int*)(((byte*)_This + 4U)) = *(int*)(((byte*)_Other + 4U));
			*(int*)(_Other) = 0;
			*(int*)(((byte*)_Other + 4U)) = 0;
		}
		return (_This);
	}
	/// <summary>
	/// Stores 0.0 as the float in the first field.
	/// </summary>
	internal unsafe static std.bex* ResetFloat(std.bex* _This)
	{
		*(float*)(_This) = 0F;
		return _This;
	}
	/// <summary>
	/// True when the first word is nonzero.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasValue(std.MovablePairSource* _Ptr)
	{
		byte _Result;
		if (*(int*)(_Ptr) == 0)
		{
			_Result = 0;
			return (_Result != 0);
		}
		else
		{
			_Result = 1;
			return (_Result != 0);
		}
	}
	/// <summary>
	/// Assigns by swapping through the bez view. _Other ends up holding what _This held before,
	/// instead of being cleared.
	/// </summary>
	internal unsafe static void AssignFromOther(std.bee* _This, std.bee* _Other)
	{
		SwapBucketPairs((std.bez*)_This, (std.bez*)_Other);
	}
	internal unsafe static void ReleaseIfAllocated(std.bee* _Ptr)
	{
		uint _Md = (uint)*(int*)((byte*)_Ptr + 4U);
		if (_Md != 0U)
		{
			dzc(_Md);
		}
	}
	/// <summary>
	/// Swaps pointer and control word with _Other through the bdz view.
	/// </summary>
	internal unsafe static void AssignFromOther(std.bdy* _This, std.bdy* _Other)
	{
		SwapPairs((std.bdz*)_This, (std.bdz*)_Other);
	}
	/// <summary>
	/// Moves both words of _Right into _Left and zeroes _Right.
	/// </summary>
	internal unsafe static std.bdy* MoveAssign(std.bdy* _Left, std.bdy* _Right)
	{
		{
			*(int*)(_Left) = *(int*)(_Right);
			*(int*)(((byte*)_Left + 4U)) = *(int*)(((byte*)_Right + 4U));
			*(int*)(_Right) = 0;
			*(int*)(((byte*)_Right + 4U)) = 0;
		}
		return (_Left);
	}
	/// <summary>
	/// Swaps the pair through the bak view, which keeps each object paired with its control block.
	/// </summary>
	internal unsafe static void AssignFromOther(std.KeyValueSlot* _This, std.KeyValueSlot* _Other)
	{
		SwapPairs((std.bak*)_This, (std.bak*)_Other);
	}
	internal unsafe static std.KeyValueSlot* MoveAssign(std.KeyValueSlot* _Left, std.KeyValueSlot* _Right)
	{
		{
			*(int*)(_Left) = *(int*)(_Right);
			*(int*)(((byte*)_Left + 4U)) = *(int*)(((byte*)_Right + 4U));
			*(int*)(_Right) = 0;
			*(int*)(((byte*)_Right + 4U)) = 0;
		}
		return (_Left);
	}
	internal unsafe static std.bey* PassThrough(std.bey* _Al)
	{
		return _Al;
	}
	/// <summary>
	/// Swaps through the aet view. The old contents of _This end up in _Other.
	/// </summary>
	internal unsafe static void AssignFromOther(std.NativeNervResponse* _This, std.NativeNervResponse* _Other)
	{
		SwapPairs((std.aet*)_This, (std.aet*)_Other);
	}
	internal unsafe static std.bez* ResetPair(std.bez* _This)
	{
		*(int*)(_This) = 0;
		*(int*)(((byte*)_This + 4U)) = 0;
		return (_This);
	}
	internal unsafe static std.MovablePairSource* ResetPair(std.MovablePairSource* _Tempref)
	{
		*(int*)(_Tempref) = 0;
		*(int*)(((byte*)_Tempref + 4U)) = 0;
		return (_Tempref);
	}
	/// <summary>
	/// Moves a bei pair into a bak pair word for word. Both have the same two-word layout, and the
	/// source is zeroed.
	/// </summary>
	internal unsafe static void MoveAssign(std.bak* _This, std.bei* _Right)
	{
		{
			*(int*)(_This) = *(int*)(_Right);
			*(int*)(((byte*)_This + 4U)) = *(int*)(((byte*)_Right + 4U));
			*(int*)(_Right) = 0;
			*(int*)(((byte*)_Right + 4U)) = 0;
		}
	}
	internal unsafe static void MoveAssign(std.bez* _This, std.bej* _Right)
	{
		{
			*(int*)(_This) = *(int*)(_Right);
			*(int*)(((byte*)_This + 4U)) = *(int*)(((byte*)_Right + 4U));
			*(int*)(_Right) = 0;
			*(int*)(((byte*)_Right + 4U)) = 0;
		}
	}
	internal unsafe static void MoveAssign(std.aet* _This, std.bek* _Right)
	{
		{
			*(int*)(_This) = *(int*)(_Right);
			*(int*)(((byte*)_This + 4U)) = *(int*)(((byte*)_Right + 4U));
			*(int*)(_Right) = 0;
			*(int*)(((byte*)_Right + 4U)) = 0;
		}
	}
	/// <summary>
	/// Passes the controller, batch and task arguments on to lgg without changing them.
	/// </summary>
	internal unsafe static void ForwardInit(nerv.NervUploadBatchTask* _Obj, std.ControllerSource* _Controller, std.bdh* _Batch, std.bea* _Tasks)
	{
		lgg(_Obj, _Controller, _Batch, _Tasks);
	}
	internal unsafe static void ForwardInit(nerv.NervTask* _Obj, std.ControllerSource* _Controller)
	{
		lfy(_Obj, _Controller);
	}
	internal unsafe static void ForwardInit(titancpp.NervResponseImpl* _Obj, std.OwnedBlock* _Task)
	{
		jgg(_Obj, _Task);
	}
	/// <summary>
	/// Copies the pointer into word 0 and the bool as a single byte at offset 4. The bytes after
	/// offset 4 are not touched.
	/// </summary>
	internal unsafe static std.bev* InitFromPointerAndFlag(std.bev* _This, std.bfb** _Val1, bool* _Val2)
	{
		{
			*(std.bfb**)_This = *_Val1;
			*(byte*)((byte*)_This + 4U) = *(byte*)_Val2;
		}
		return _This;
	}
	internal unsafe static zensalio_djinni.BatchUploadTaskExtInfoKey* PassThrough2(zensalio_djinni.BatchUploadTaskExtInfoKey* _Arg)
	{
		return (zensalio_djinni.BatchUploadTaskExtInfoKey*)_Arg;
	}
	/// <summary>
	/// Stores the pointer's value as a 32-bit int in the first word.
	/// </summary>
	internal unsafe static std.bfc* InitPointer(std.bfc* _This, zensalio_djinni.BatchUploadTaskExtInfoKey* _Al_options)
	{
		*(int*)_This = (int)_Al_options;
		return _This;
	}
	internal unsafe static zensalio_djinni.BatchUploadTaskExtInfoKey* AsTaskExtInfoKey(std.bfg* _Val)
	{
		return (zensalio_djinni.BatchUploadTaskExtInfoKey*)_Val;
	}
	/// <summary>
	/// Same layout as InitFromPointerAndFlag: pointer at offset 0, flag byte at offset 4.
	/// </summary>
	internal unsafe static std.bev* InitFromPointerAndFlag2(std.bev* _This, std.bfb** _Val1, bool* _Val2)
	{
		{
			*(std.bfb**)_This = *_Val1;
			*(byte*)((byte*)_This + 4U) = *(byte*)_Val2;
		}
		return _This;
	}
	/// <summary>
	/// Pointer at offset 0 and a flag byte at offset 4, the same layout as the bev overloads.
	/// </summary>
	internal unsafe static std.bew* InitFromPointerAndFlag(std.bew* _This, std.vr** _Val1, bool* _Val2)
	{
		{
			*(std.vr**)_This = *_Val1;
			*(byte*)((byte*)_This + 4U) = *(byte*)_Val2;
		}
		return _This;
	}
	internal unsafe static int* PassThrough(int* _Arg)
	{
		return (int*)_Arg;
	}
	/// <summary>
	/// Writes the address of _Al_options, as an int, into the first word.
	/// </summary>
	internal unsafe static std.bfh* InitPointer(std.bfh* _This, int* _Al_options)
	{
		*(int*)_This = (int)_Al_options;
		return _This;
	}
	internal unsafe static std.bew* InitFromPointerAndFlag2(std.bew* _This, std.vr** _Val1, bool* _Val2)
	{
		{
			*(std.vr**)_This = *_Val1;
			*(byte*)((byte*)_This + 4U) = *(byte*)_Val2;
		}
		return _This;
	}
	internal unsafe static void NoOpRelease(titancpp.TitanNervTaskCallback* _Obj)
	{
	}
	/// <summary>
	/// Moves both words of _Other into _This, then zeroes _Other.
	/// </summary>
	internal unsafe static void MoveAssign(std.bek* _This, std.bek* _Other)
	{
		{
			*(int*)_This = *(int*)_Other;
			*(int*)((byte*)_This + 4U) = *(int*)((byte*)_Other + 4U);
			*(int*)_Other = 0;
			*(int*)((byte*)_Other + 4U) = 0;
		}
	}
	internal unsafe static void MoveAssign(std.bej* _This, std.bej* _Other)
	{
		{
			*(int*)_This = *(int*)_Other;
			*(int*)((byte*)_This + 4U) = *(int*)((byte*)_Other + 4U);
			*(int*)_Other = 0;
			*(int*)((byte*)_Other + 4U) = 0;
		}
	}
	internal unsafe static void MoveAssign(std.bei* _This, std.bei* _Other)
	{
		{
			*(int*)_This = *(int*)_Other;
			*(int*)((byte*)_This + 4U) = *(int*)((byte*)_Other + 4U);
			*(int*)_Other = 0;
			*(int*)((byte*)_Other + 4U) = 0;
		}
	}
	internal unsafe static void NoOpRange(std.bdw* _First, std.bdw* _Last)
	{
	}
	/// <summary>
	/// Frees one 36-byte node, the same size per node that AllocateNodes multiplies by. The
	/// allocator argument is not used.
	/// </summary>
	internal unsafe static void DeallocateBlock(std.bfe* _Al, std.bfb* _Ptr)
	{
		delete((void*)_Ptr, 36U);
	}
	/// <summary>
	/// Clears all three words. The allocator argument is ignored.
	/// </summary>
	internal unsafe static std.beg* InitEmptyWithAllocator(std.beg* _This, std.bey* _Al_opt)
	{
		{
			*(int*)_This = 0;
			*(int*)((byte*)_This + 4U) = 0;
			*(int*)((byte*)_This + 8U) = 0;
		}
		return _This;
	}
	/// <summary>
	/// Copies the float from _Val3. The tag arguments only select this overload.
	/// </summary>
	internal unsafe static std.bfi* SetFloatFrom(std.bfi* _This, std._Zero_then_variadic_args_t _Tag, std._Zero_then_variadic_args_t* _ZeroVal2, float* _Val3)
	{
		*(float*)_This = *_Val3;
		return _This;
	}
	/// <summary>
	/// Copies both words only when _Other's control block at offset 4 is non-null and
	/// ReleaseLastReference returns true. Otherwise it returns false and leaves _This as it was.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TryAssignShared(std.CountRef* _This, std.beq* _Other)
	{
		std._Ref_count_base* _Rep = *(std._Ref_count_base**)((byte*)_Other + 4U);
		if (_Rep != null && ReleaseLastReference(_Rep))
		{
			*(int*)_This = *(int*)_Other;
			*(int*)((byte*)_This + 4U) = *(int*)((byte*)_Other + 4U);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Moves both words and zeroes the source pair.
	/// </summary>
	internal unsafe static void MoveAssign(std.bdz* _This, std.bdz* _Right)
	{
		{
			*(int*)_This = *(int*)_Right;
			*(int*)((byte*)_This + 4U) = *(int*)((byte*)_Right + 4U);
			*(int*)_Right = 0;
			*(int*)((byte*)_Right + 4U) = 0;
		}
	}
	internal unsafe static void MoveAssign(std.bak* _This, std.bak* _Right)
	{
		{
			*(int*)_This = *(int*)_Right;
			*(int*)((byte*)_This + 4U) = *(int*)((byte*)_Right + 4U);
			*(int*)_Right = 0;
			*(int*)((byte*)_Right + 4U) = 0;
		}
	}
	/// <summary>
	/// Returns the pointer held in the second word and sets that word to null. The caller now holds
	/// the only copy of it.
	/// </summary>
	internal unsafe static std.bfb* TakeSecondField(std.bfj* _This)
	{
		std.bfb* _Ans = *(std.bfb**)((byte*)_This + 4U);
		*(std.bfb**)((byte*)_This + 4U) = null;
		return _Ans;
	}
	/// <summary>
	/// Swaps the object pointers first and the control blocks second. Each object therefore stays
	/// with its own control block, just in the other pair.
	/// </summary>
	internal unsafe static void SwapPairs(std.bak* _This, std.bak* _Right)
	{
		std._Ref_count_base* _Rhs_ref;
		nerv.NervTask* _Rhs_ptr;
		{
			_Rhs_ptr = *(nerv.NervTask**)_This;
			*(nerv.NervTask**)_This = *(nerv.NervTask**)_Right;
			*(nerv.NervTask**)_Right = _Rhs_ptr;
			_Rhs_ref = *(std._Ref_count_base**)((byte*)_This + 4U);
			*(std._Ref_count_base**)((byte*)_This + 4U) = *(std._Ref_count_base**)((byte*)_Right + 4U);
			*(std._Ref_count_base**)((byte*)_Right + 4U) = _Rhs_ref;
		}
	}
	/// <summary>
	/// Swaps the TaskInfo pointer and the control block together, so each pair stays consistent.
	/// </summary>
	internal unsafe static void SwapPairs(std.bdz* _This, std.bdz* _Right)
	{
		std._Ref_count_base* _Rhs_ref;
		zensalio_djinni.TaskInfo* _Rhs_ptr;
		{
			_Rhs_ptr = *(zensalio_djinni.TaskInfo**)_This;
			*(zensalio_djinni.TaskInfo**)_This = *(zensalio_djinni.TaskInfo**)_Right;
			*(zensalio_djinni.TaskInfo**)_Right = _Rhs_ptr;
			_Rhs_ref = *(std._Ref_count_base**)((byte*)_This + 4U);
			*(std._Ref_count_base**)((byte*)_This + 4U) = *(std._Ref_count_base**)((byte*)_Right + 4U);
			*(std._Ref_count_base**)((byte*)_Right + 4U) = _Rhs_ref;
		}
	}
	/// <summary>
	/// Swaps the NervResponse pointers and the control blocks in the same two steps.
	/// </summary>
	internal unsafe static void SwapPairs(std.aet* _This, std.aet* _Right)
	{
		std._Ref_count_base* _Rhs_ref;
		bp_titancpp.NervResponse* _Rhs_ptr;
		{
			_Rhs_ptr = *(bp_titancpp.NervResponse**)_This;
			*(bp_titancpp.NervResponse**)_This = *(bp_titancpp.NervResponse**)_Right;
			*(bp_titancpp.NervResponse**)_Right = _Rhs_ptr;
			_Rhs_ref = *(std._Ref_count_base**)((byte*)_This + 4U);
			*(std._Ref_count_base**)((byte*)_This + 4U) = *(std._Ref_count_base**)((byte*)_Right + 4U);
			*(std._Ref_count_base**)((byte*)_Right + 4U) = _Rhs_ref;
		}
	}
	internal unsafe static std.bfl* AsNodeView(std.bfk* _Ptr)
	{
		return ((std.bfl*)_Ptr);
	}
	/// <summary>
	/// Takes the difference in bytes between word 8 and word 0 and shifts right by 2. Example:
	/// 0x1000 and 0x1010 are 16 bytes apart, giving 4.
	/// </summary>
	internal unsafe static uint ElementCount(std.beg* _This)
	{
		return ((uint)((*(int*)((byte*)_This + 8U) - *(int*)(_This)) >> 2));
	}
	internal unsafe static std.bfe* AsBfeView(std.beh* _Ptr)
	{
		return ((std.bfe*)_Ptr);
	}
	/// <summary>
	/// Copies the first word of _This into _Result and returns _Result.
	/// </summary>
	internal unsafe static std.bdw* CopyFirstTo(std.beh* _This, std.bdw* _Result)
	{
		*(int*)(_Result) = *(int*)(_This);
		return _Result;
	}
	/// <summary>
	/// Zeroes both words before InitializeSentinelNode runs.
	/// </summary>
	internal unsafe static std.beh* InitTreeWithAllocator(std.beh* _This, std.bey* _Al)
	{
		*(int*)(_This) = 0;
		*(int*)(((byte*)_This + 4U)) = 0;
		InitializeSentinelNode(_This);
		return _This;
	}
	internal unsafe static float* AsFloatView(std.beb* _Ptr)
	{
		return ((float*)_Ptr);
	}
	/// <summary>
	/// Reads the int at offset 8 and adds one, turning 7 into 8. It asks jqc for a value for that
	/// size and passes the result to jqb.
	/// </summary>
	internal unsafe static void GrowOneElement(std.beb* _This)
	{
		// The sum is computed as an int and then cast to uint.
		uint _Newsize = (uint)(*(int*)((byte*)_This + 8U) + 1);
		jqb(_This, jqc(_This, _Newsize));
	}
}
