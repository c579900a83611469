internal partial class Module1
{
	/// <summary>
	/// Moves a two-word handle: the object word at offset 0 and the control-block word at offset 4
	/// are copied from _Right into e, then both words of _Right are zeroed. Only e holds them
	/// afterwards, and no reference count changes. Pointers are read and written as 32-bit ints, so
	/// each slot is 4 bytes.
	/// </summary>
	internal static unsafe std.TitancppImplPtr* MoveFromPair(std.TitancppImplPtr* e, std.TitancppImplPtr* _Right)
	{
		*(int*)(void*)e = *(int*)(void*)_Right;
		*(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
		*(int*)(void*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
		return e;
	}

	/// <summary>
	/// Reinterprets both cells as AntibanCell and defers to SwapPointers, which exchanges the
	/// object and control-block words in place.
	/// </summary>
	internal static unsafe void SwapControlBlocks(std.FmCell* e, std.FmCell* _Other)
	{
		SwapPointers((std.AntibanCell*)e, (std.AntibanCell*)_Other);
	}

	/// <summary>
	/// Reads the control-block word at offset 4 and calls DecrementReference only when it is
	/// non-zero, so an empty handle is released as a no-op. The object word at offset 0 is left as
	/// it is.
	/// </summary>
	internal static unsafe void ReleaseBuffer(std.MsgHandlerPtr* e)
	{
		uint num;
		if ((uint)(num = (uint)(*(int*)((nint)e + 4))) != 0)
		{
			DecrementReference(num);
		}
	}

	/// <summary>
	/// Performs the same two-word move as MoveFromPair: e takes both words, _Right is zeroed, and e
	/// is returned for chaining.
	/// </summary>
	internal static unsafe std.MsgHandlerCell* MovePairAle(std.MsgHandlerCell* e, std.MsgHandlerCell* _Right)
	{
		*(int*)(void*)e = *(int*)(void*)_Right;
		*(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
		*(int*)(void*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
		return e;
	}

	/// <summary>
	/// The link pointer is stored at byte offset 36 of the cell. GetLinkTarget, IsLinkNull,
	/// ClearLink, SetLink and IsLinkSelf all read or write that one slot.
	/// </summary>
	internal static unsafe std.FunctionImplBase* GetLinkTarget(std.AlmCell* e)
	{
		return (std.FunctionImplBase*)*(int*)((nint)e + 36);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool IsLinkNull(std.AlmCell* e)
	{
		return *(int*)((nint)e + 36) == 0;
	}

	internal static unsafe std.AlmCell* ClearLink(std.AlmCell* e)
	{
		*(int*)((nint)e + 36) = 0;
		return e;
	}

	internal static unsafe void ReleaseStorage(std.AnoCell* e)
	{
		uint num;
		if ((uint)(num = (uint)(*(int*)((nint)e + 4))) != 0)
		{
			DecrementReference(num);
		}
	}

	/// <summary>
	/// Copying the allocator carries no state: _Al is not read and e is returned unchanged.
	/// </summary>
	internal static unsafe std.AotArg* CopyAllocatorRef(std.AotArg* e, std.AotArg* _Al)
	{
		return e;
	}

	/// <summary>
	/// Returns the cell's own address typed as AotArg, so the allocator is taken to sit at offset 0
	/// of the cell.
	/// </summary>
	internal static unsafe std.AotArg* CastToAllocator(std.AkvCell* e)
	{
		return (std.AotArg*)(void*)e;
	}

	internal static unsafe std.AotArg* CastToAllocatorAlt(std.AkvCell* e)
	{
		return (std.AotArg*)(void*)e;
	}

	/// <summary>
	/// Copies the first word of the cell into h. An iterator here is a single 32-bit node pointer,
	/// and IteratorEquals compares only that word.
	/// </summary>
	internal static unsafe std.ListIterator* CopyHeadValue(std.AkvCell* e, std.ListIterator* h)
	{
		*(int*)(void*)h = *(int*)(void*)e;
		return h;
	}

	internal static unsafe void ReleaseCounted(std.CountedCell* e)
	{
		uint num;
		if ((uint)(num = (uint)(*(int*)((nint)e + 4))) != 0)
		{
			DecrementReference(num);
		}
	}

	internal static unsafe void DisposeBxtyEmpty(std.IgTag._Bxty* e)
	{
	}

	/// <summary>
	/// Copying the allocator carries no state: _Al is not read and e is returned.
	/// </summary>
	internal static unsafe std.IjTag* IdentityCharAllocator(std.IjTag* e, std.IjTag* _Al)
	{
		return e;
	}

	internal static unsafe std.ByteAllocator* IdentityAllocator(std.ByteAllocator* e, std.ByteAllocator* _Al)
	{
		return e;
	}

	internal static unsafe std.IjTag* CastToCharAllocator(std.NativeString2* e)
	{
		return (std.IjTag*)(void*)e;
	}

	internal static unsafe std.IjTag* CastToCharAllocatorAlt(std.NativeString2* e)
	{
		return (std.IjTag*)(void*)e;
	}

	/// <summary>
	/// Returns the fixed bound 2147483646 whatever e holds, one less than the 2147483647 that
	/// MaxCharCount returns.
	/// </summary>
	internal static unsafe uint GetMaxCount(std.NativeString2* e)
	{
		return 2147483646u;
	}

	internal static unsafe std.AotArg* AllocatorAssign(std.AotArg* e, std.AotArg* A_0)
	{
		return e;
	}

	/// <summary>
	/// Zeroes both words, which is the empty state that the Release helpers skip as having nothing
	/// to release.
	/// </summary>
	internal static unsafe std.CountedCell* ResetCounted(std.CountedCell* e)
	{
		*(int*)(void*)e = 0;
		*(int*)((nint)e + 4) = 0;
		return e;
	}

	internal static unsafe std.EmptyAllocator* ForwardAssign(std.EmptyAllocator* e, std.EmptyAllocator* A_0)
	{
		return e;
	}

	/// <summary>
	/// Unlike MoveFromPair, the object word comes from _Px and only the control-block word is taken
	/// from _Right. _Right is still zeroed, so e takes over _Right's count while pointing at
	/// whatever _Px names.
	/// </summary>
	internal static unsafe std.TitancppImplPtr* MoveWithImpl(std.TitancppImplPtr* e, std.TitancppImplPtr* _Right, titancpp.TitancppImpl* _Px)
	{
		*(int*)(void*)e = (int)_Px;
		*(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
		*(int*)(void*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
		return e;
	}

	/// <summary>
	/// Returns true for any argument, and _Arg is not read.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool IsValidHandle(titancpp.ep.__l2.EpAkqCell* _Arg)
	{
		return true;
	}

	internal static unsafe void FinalizeAntiban(antiban.AntibanImpl* _Obj)
	{
		DestroyAntibanImpl(_Obj);
	}

	internal static unsafe void LogForward(titancpp.LoggerImpl* _Obj, std.LoggerHandleSlot* e)
	{
		ConstructLoggerImpl(_Obj, e);
	}

	internal static unsafe void ReportForward(titancpp.ReportDelegateImpl* _Obj, std.AfqCell* e)
	{
		ConstructReportDelegateImpl(_Obj, e);
	}

	/// <summary>
	/// Passes all four arguments unchanged to ConstructTitancppImpl, which builds the object at
	/// _Obj.
	/// </summary>
	internal static unsafe void ProcessInvoke(titancpp.TitancppImpl* _Obj, std.NativeHandleSlot* e, std.ReportDelegatePtr* h, std.LoggerImplPtr* k)
	{
		ConstructTitancppImpl(_Obj, e, h, k);
	}

	internal static unsafe std.AotArg* IdentityAllocatorArg(std.AotArg* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.ListIterator* IdentityIteratorArg(std.ListIterator* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Reads the 32-bit pointer stored at _It and returns it as a byte pointer.
	/// </summary>
	internal static unsafe sbyte* DerefCharPtr(sbyte** _It)
	{
		return (sbyte*)*(int*)(void*)_It;
	}

	internal static unsafe sbyte* DerefCharPtrAlt(sbyte** _Val)
	{
		return (sbyte*)*(int*)(void*)_Val;
	}

	internal static unsafe std.IjTag* IdentityCharAllocatorArg(std.IjTag* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Reserves one extra slot and restores the caller's count afterwards, so *_Capacity still
	/// excludes that slot on return. Example: a *_Capacity of 15 is raised to 16, AllocateChars2
	/// gets 16 chars (32 bytes), and *_Capacity goes back to 15.
	/// </summary>
	internal static unsafe char* AllocateChars(std.IjTag* _Al, uint* _Capacity)
	{
		*(int*)(void*)_Capacity = *(int*)(void*)_Capacity + 1;
		uint count = (uint)(*(int*)(void*)_Capacity);
		char* result = AllocateChars2(_Al, count);
		*(int*)(void*)_Capacity = *(int*)(void*)_Capacity - 1;
		return result;
	}

	/// <summary>
	/// Copies one 32-bit pointer word from e into _Obj.
	/// </summary>
	internal static unsafe void CopyCharPtr(char** _Obj, char** e)
	{
		*(int*)(void*)_Obj = *(int*)(void*)e;
	}

	internal static unsafe char* IdentityChar(char* _Ptr)
	{
		return _Ptr;
	}

	internal static unsafe sbyte* IdentitySbyte(sbyte* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Resizes a vector-like buffer with first at offset 0, last at 4 and end of capacity at 8.
	/// Shrinking only moves last. Growing within capacity fills the new tail with *_Val. Growing
	/// past capacity goes to ResizeReallocate, and an equal size does nothing.
	/// </summary>
	internal static unsafe void ResizeFill(std.AozBuffer* e, uint _Newsize, sbyte* _Val)
	{
		uint num2 = (uint)(*(int*)((nint)e + 4));
		uint num = (uint)(*(int*)(void*)e);
		uint num3 = num2 - num;
		// Example with first 1000, last 1010 and end 1016 (size 10, capacity 16): a _Newsize of 5
		// sets last to 1005, 14 fills 4 bytes from 1010, and 20 exceeds the capacity and
		// reallocates.
		if (_Newsize < num3)
		{
			*(int*)((nint)e + 4) = (int)(num + _Newsize);
		}
		else if (_Newsize > num3)
		{
			// Capacity is end minus first, and it is compared with the requested total size, not
			// with the number of added elements.
			if (_Newsize > (uint)(*(int*)((nint)e + 8) - (int)num))
			{
				ResizeReallocate(e, _Newsize, _Val);
			}
			else
			{
				// New elements start at the old last pointer, and the value FillUninitialized
				// returns becomes the new last.
				sbyte* _First = (sbyte*)num2;
				*(int*)((nint)e + 4) = (int)FillUninitialized(_First, _Newsize - num3, _Val, (std.ByteAllocator*)e);
			}
		}
	}

	/// <summary>
	/// Zeroes first, last and end, giving an empty buffer with nothing allocated. The tag argument
	/// only selects this overload.
	/// </summary>
	internal static unsafe std.ByteVectorData* InitZeroed(std.ByteVectorData* e, std._Zero_then_variadic_args_t A_0)
	{
		*(int*)(void*)e = 0;
		*(int*)((nint)e + 4) = 0;
		*(int*)((nint)e + 8) = 0;
		return e;
	}

	internal static unsafe void ClearMsgHandler(basex.MsgHandler* _Obj)
	{
		ClearMessages(_Obj);
	}

	internal static unsafe std.AntibanImplPtr* IdentityAli(std.AntibanImplPtr* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void MoveAssignAnm(std.AnmCell* e, std.AnmCell* _Right)
	{
		*(int*)(void*)e = *(int*)(void*)_Right;
		*(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
		*(int*)(void*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
	}

	internal static unsafe std.MediaProtoXImplPtr* IdentityAko(std.MediaProtoXImplPtr* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void MoveAssignAkp(std.MediaProtoXImplCell* e, std.MediaProtoXImplCell* _Right)
	{
		*(int*)(void*)e = *(int*)(void*)_Right;
		*(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
		*(int*)(void*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
	}

	internal static unsafe std.NervImplPtr* IdentityAkm(std.NervImplPtr* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void MoveAssignAkn(std.NervImplCell* e, std.NervImplCell* _Right)
	{
		*(int*)(void*)e = *(int*)(void*)_Right;
		*(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
		*(int*)(void*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
	}

	internal static unsafe std.LoggerImplPtr* IdentityAkk(std.LoggerImplPtr* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void MoveAssignAnn(std.AnnCell* e, std.AnnCell* _Right)
	{
		*(int*)(void*)e = *(int*)(void*)_Right;
		*(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
		*(int*)(void*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
	}

	internal static unsafe std.ReportDelegatePtr* IdentityAkj(std.ReportDelegatePtr* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void MoveAssignAnp(std.AnpCell* e, std.AnpCell* _Right)
	{
		*(int*)(void*)e = *(int*)(void*)_Right;
		*(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
		*(int*)(void*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
	}

	/// <summary>
	/// Starts e empty, then copies both words from _Other only when _Other's control-block word is
	/// non-zero and ReleaseLastReference on it returns true. Otherwise ThrowBadWeakPtr is called
	/// and e stays zeroed. _Other itself is not modified.
	/// </summary>
	internal static unsafe std.TitancppImplPtr* CopyIfAlive(std.TitancppImplPtr* e, std.AkrCell* _Other)
	{
		*(int*)(void*)e = 0;
		*(int*)((nint)e + 4) = 0;
		uint num;
		if ((uint)(num = (uint)(*(int*)((nint)_Other + 4))) != 0 && ReleaseLastReference((std._Ref_count_base*)num))
		{
			*(int*)(void*)e = *(int*)(void*)_Other;
			*(int*)((nint)e + 4) = *(int*)((nint)_Other + 4);
		}
		else
		{
			ThrowBadWeakPtr();
		}
		return e;
	}

	internal static unsafe std.MsgHandlerCell* IdentityAle(std.MsgHandlerCell* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void MoveAssignAlk(std.MsgHandlerPtr* e, std.MsgHandlerPtr* _Right)
	{
		*(int*)(void*)e = *(int*)(void*)_Right;
		*(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
		*(int*)(void*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
	}

	internal static unsafe void AssignPointer(std.ListNode** _Obj, std.ListNode** e)
	{
		*(int*)(void*)_Obj = *(int*)(void*)e;
	}

	/// <summary>
	/// Frees exactly one 104-byte node. _Al is not read, and the node's value is not destroyed
	/// here, so that must happen first.
	/// </summary>
	internal static unsafe void FreeNodes(std.AotArg* _Al, std.ListNode* _Ptr)
	{
		delete((void*)_Ptr, 104u);
	}

	internal static unsafe void AssignCharPtr(char** _Obj, char** e)
	{
		*(int*)(void*)_Obj = *(int*)(void*)e;
	}

	/// <summary>
	/// Stores the allocator address in the first word and zeroes the next three words, giving an
	/// empty list structure.
	/// </summary>
	internal static unsafe std.ListData* InitFromAllocator(std.ListData* e, std.AotArg* _Al_)
	{
		*(int*)(void*)e = (int)_Al_;
		*(int*)((nint)e + 4) = 0;
		*(int*)((nint)e + 8) = 0;
		*(int*)((nint)e + 12) = 0;
		return e;
	}

	/// <summary>
	/// The stored value sits at offset 4 of the 12-byte object and is released first. The object's
	/// own memory is freed only when _Dealloc is true, so in-place and heap destruction share one
	/// path.
	/// </summary>
	internal static unsafe void DestroyNode(std.FunctionImpl* e, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool _Dealloc)
	{
		titancpp.ep.__l2.EpAkqCell* ptr = (titancpp.ep.__l2.EpAkqCell*)((nint)e + 4);
		ReleaseTitancppCell((std.TitancppImplCell*)(void*)ptr);
		if (_Dealloc)
		{
			delete((void*)e, 12u);
		}
	}

	internal static unsafe void* GetValueAddress(std.FunctionImpl* e)
	{
		return (void*)((nint)e + 4);
	}

	/// <summary>
	/// Unlike DestroyNode, this goes through DestroyEpHandle and frees no memory.
	/// </summary>
	internal static unsafe void ResetNode(std.FunctionImpl* e)
	{
		DestroyEpHandle((titancpp.ep.__l2.EpAkqCell*)((nint)e + 4));
	}

	/// <summary>
	/// Copy-constructs the value at offset 4 of e into the storage at _Where via CloneNodeAt and
	/// returns that new object typed as the base. e itself is left unchanged.
	/// </summary>
	internal static unsafe std.FunctionImplBase* FindNode(std.FunctionImpl* e, void* _Where)
	{
		return (std.FunctionImplBase*)CloneNodeAt((std.FunctionImpl*)_Where, (titancpp.ep.__l2.EpAkqCell*)((nint)e + 4));
	}

	/// <summary>
	/// Exchanges both words between the two cells, object word first and control-block word second.
	/// Ownership only trades places, so no reference count is touched. SwapMediaProtoPtrs,
	/// SwapNervPtrs, SwapLoggerPtr, SwapAnqPtrs and SwapAlkPtrs repeat this pattern.
	/// </summary>
	internal static unsafe void SwapPointers(std.AntibanCell* e, std.AntibanCell* _Right)
	{
		bp_titancpp.Antiban* num = (bp_titancpp.Antiban*)*(int*)(void*)e;
		*(int*)(void*)e = *(int*)(void*)_Right;
		*(int*)(void*)_Right = (int)num;
		std._Ref_count_base* num2 = (std._Ref_count_base*)*(int*)((nint)e + 4);
		*(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
		*(int*)((nint)_Right + 4) = (int)num2;
	}

	internal static unsafe void SwapMediaProtoPtrs(std.MediaProtoXImplCell* e, std.MediaProtoXImplCell* _Right)
	{
		titancpp.MediaProtoXImpl* num = (titancpp.MediaProtoXImpl*)*(int*)(void*)e;
		*(int*)(void*)e = *(int*)(void*)_Right;
		*(int*)(void*)_Right = (int)num;
		std._Ref_count_base* num2 = (std._Ref_count_base*)*(int*)((nint)e + 4);
		*(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
		*(int*)((nint)_Right + 4) = (int)num2;
	}

	internal static unsafe void SwapNervPtrs(std.NervImplCell* e, std.NervImplCell* _Right)
	{
		titancpp.NervImpl* num = (titancpp.NervImpl*)*(int*)(void*)e;
		*(int*)(void*)e = *(int*)(void*)_Right;
		*(int*)(void*)_Right = (int)num;
		std._Ref_count_base* num2 = (std._Ref_count_base*)*(int*)((nint)e + 4);
		*(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
		*(int*)((nint)_Right + 4) = (int)num2;
	}

	internal static unsafe void SwapLoggerFields(std.LoggerHandleSlot* e, std.LoggerHandleSlot* _Other)
	{
		SwapLoggerPtr((std.LoggerSlot*)e, (std.LoggerSlot*)_Other);
	}

	/// <summary>
	/// Stores _Ptr at offset 36 without releasing the previous target.
	/// </summary>
	internal static unsafe void SetLink(std.AlmCell* e, std.FunctionImplBase* _Ptr)
	{
		*(int*)((nint)e + 36) = (int)_Ptr;
	}

	/// <summary>
	/// True when the offset-36 slot holds the cell's own start address, for example a cell at 5000
	/// whose slot contains 5000.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool IsLinkSelf(std.AlmCell* e)
	{
		return *(int*)((nint)e + 36) == (nint)e;
	}

	internal static unsafe std.AotArg* CastToAllocatorAlt2(std.AouCell* e)
	{
		return (std.AotArg*)(void*)e;
	}

	internal static unsafe std.AotArg* CastToAllocatorAlt3(std.AouCell* e)
	{
		return (std.AotArg*)(void*)e;
	}

	/// <summary>
	/// Only _Pnode is stored. _Plist is not kept.
	/// </summary>
	internal static unsafe std.ListIterator* InitIterator(std.ListIterator* e, std.ListNode* _Pnode, std.ListIteratorPair* _Plist)
	{
		*(int*)(void*)e = (int)_Pnode;
		return e;
	}

	internal static unsafe std.ListIteratorPair* ResetPair(std.ListIteratorPair* e)
	{
		*(int*)(void*)e = 0;
		*(int*)((nint)e + 4) = 0;
		return e;
	}

	/// <summary>
	/// Each node is 104 bytes, so the count is capped at 41297762 to keep count × 104 within 32
	/// bits: 41297762 × 104 = 4294967248 fits, but 41297763 would wrap. Requests of 4096 bytes or
	/// more go to AllocateAligned, smaller ones to AllocateBlock, and zero bytes gives null.
	/// Example: one node is 104 bytes and goes to AllocateBlock, while 40 nodes are 4160 bytes and
	/// go to AllocateAligned.
	/// </summary>
	internal static unsafe std.ListNode* AllocateNodes(std.AotArg* e, uint _Count)
	{
		if (_Count > 41297762)
		{
			ThrowLengthError();
		}
		uint num = ByteCountFor(_Count);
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
			result = AllocateBlock(num);
		}
		return (std.ListNode*)result;
	}

	internal static unsafe std.IjTag* CastToCharAllocator2(std.IaTag* e)
	{
		return (std.IjTag*)(void*)e;
	}

	internal static unsafe std.IjTag* CastToCharAllocatorAlt2(std.IaTag* e)
	{
		return (std.IjTag*)(void*)e;
	}

	internal static unsafe void DisposeBxtyEmpty2(std.IgTag._Bxty* e)
	{
	}

	internal static unsafe void DisposeIg(std.IgTag* e)
	{
	}

	/// <summary>
	/// True when the unsigned word at offset 20 is 8 or more, and false for 0 through 7.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool IsIgLarge(std.IgTag* e)
	{
		return (uint)(*(int*)((nint)e + 20)) > 7;
	}

	internal static unsafe uint MaxCharCount(std.IjTag* A_0)
	{
		return 2147483647u;
	}

	/// <summary>
	/// The size at offset 16 bounds the offset. An _Off equal to the size passes, so the end
	/// position is valid, and anything larger calls ThrowOutOfRange.
	/// </summary>
	internal static unsafe void CheckOffset(std.StringData* e, uint _Off)
	{
		if ((uint)(*(int*)((nint)e + 16)) < _Off)
		{
			ThrowOutOfRange();
		}
	}

	internal static unsafe void NoOpGn(std.NativeString2* e, std.NativeString2* _Right)
	{
	}

	/// <summary>
	/// Measures _Ptr up to its first zero byte, then calls the InsertCString overload that takes a
	/// length. Example: "ab" followed by a zero byte moves ptr forward twice, giving length 2. An
	/// empty string skips the loop and inserts 0 characters.
	/// </summary>
	internal static unsafe std.NativeString* InsertCString(std.NativeString* e, uint _Off, sbyte* _Ptr)
	{
		sbyte* ptr = _Ptr;
		if (*_Ptr != 0)
		{
			do
			{
				ptr = (sbyte*)((nint)ptr + 1);
			}
			while (*ptr != 0);
		}
		return InsertCString(e, _Off, _Ptr, (uint)(ptr - _Ptr));
	}

	/// <summary>
	/// memmove copies overlapping ranges correctly. The return value is the destination start, not
	/// its end.
	/// </summary>
	internal static unsafe sbyte* CopyBytes(sbyte* _First1, sbyte* _First2, uint _Count)
	{
		memmove(_First1, _First2, _Count);
		return _First1;
	}

	internal static unsafe void CopyChar(char* _Left, char* _Right)
	{
		*(ushort*)_Left = (ushort)(*(ushort*)_Right);
	}

	internal static unsafe std.FunctionImplBase* IdentityApb(std.FunctionImplBase* e)
	{
		return e;
	}

	/// <summary>
	/// Clears e, then takes both words from A_0 and zeroes A_0, so A_0 ends empty and e holds what
	/// A_0 held.
	/// </summary>
	internal static unsafe titancpp.ep.__l2.EpAkqCell* MoveHandle(titancpp.ep.__l2.EpAkqCell* e, titancpp.ep.__l2.EpAkqCell* A_0)
	{
		*(int*)e = 0;
		titancpp.ep.__l2.EpAkqCell* num = (titancpp.ep.__l2.EpAkqCell*)((nint)e + 4);
		*(int*)num = 0;
		*(int*)e = *(int*)A_0;
		*(int*)num = *(int*)((nint)A_0 + 4);
		*(int*)A_0 = 0;
		*(int*)((nint)A_0 + 4) = 0;
		return e;
	}

	internal static unsafe std.ControllerSource* ResetApy(std.ControllerSource* e)
	{
		*(int*)(void*)e = 0;
		*(int*)((nint)e + 4) = 0;
		return e;
	}

	internal static unsafe std.ControllerHandle* ResetApz(std.ControllerHandle* e)
	{
		*(int*)(void*)e = 0;
		*(int*)((nint)e + 4) = 0;
		return e;
	}

	internal static unsafe std.LocaleCollection* ResetAqa(std.LocaleCollection* e)
	{
		*(int*)(void*)e = 0;
		*(int*)((nint)e + 4) = 0;
		return e;
	}

	internal static unsafe std.SharedPointerPair* ResetAqb(std.SharedPointerPair* e)
	{
		*(int*)(void*)e = 0;
		*(int*)((nint)e + 4) = 0;
		return e;
	}

	/// <summary>
	/// Clears the messages, then frees the 16-byte object only when bit 0 of A_0 is set. With bit 0
	/// clear the object is cleaned up but its memory is kept. The same address is returned in both
	/// cases.
	/// </summary>
	internal static unsafe void* DeleteMsgHandler(basex.MsgHandler* e, uint A_0)
	{
		ClearMessages(e);
		if ((A_0 & 1) != 0)
		{
			delete((void*)e, 16u);
		}
		return e;
	}

	/// <summary>
	/// Follows the same flag rule as DeleteMsgHandler for the 12-byte node: the value at offset 4
	/// is released, and the memory is freed when bit 0 is set.
	/// </summary>
	internal static unsafe void* DeleteNode(std.FunctionImpl* e, uint A_0)
	{
		titancpp.ep.__l2.EpAkqCell* ptr = (titancpp.ep.__l2.EpAkqCell*)((nint)e + 4);
		ReleaseTitancppCell((std.TitancppImplCell*)(void*)ptr);
		if ((A_0 & 1) != 0)
		{
			delete((void*)e, 12u);
		}
		return e;
	}

	internal static unsafe void DestroyNodeValue(std.FunctionImpl* e)
	{
		titancpp.ep.__l2.EpAkqCell* ptr = (titancpp.ep.__l2.EpAkqCell*)((nint)e + 4);
		ReleaseTitancppCell((std.TitancppImplCell*)(void*)ptr);
	}

	internal static unsafe char** IdentityCharPtr(char** _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.ListValue* IdentityAkc(std.ListValue* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Constructing counterpart of MoveWithImpl: the object word comes from _Px, the control block
	/// is taken from _Other, and _Other is zeroed.
	/// </summary>
	internal static unsafe void InitWithImpl(std.TitancppImplCell* e, std.TitancppImplPtr* _Other, titancpp.TitancppImpl* _Px)
	{
		*(int*)(void*)e = (int)_Px;
		*(int*)((nint)e + 4) = *(int*)((nint)_Other + 4);
		*(int*)(void*)_Other = 0;
		*(int*)((nint)_Other + 4) = 0;
	}

	/// <summary>
	/// Stores *_New_val into *_Val and returns the old value of *_Val. *_New_val is not changed.
	/// </summary>
	internal static unsafe std.ListNode* ExchangePointer(std.ListNode** _Val, std.ListNode** _New_val)
	{
		std.ListNode* result = (std.ListNode*)*(int*)(void*)_Val;
		*(int*)(void*)_Val = *(int*)(void*)_New_val;
		return result;
	}

	internal static unsafe void AssignNodePtr(std.ListNode** _Obj, std.ListNode** e)
	{
		*(int*)(void*)_Obj = *(int*)(void*)e;
	}

	/// <summary>
	/// Unlike AllocateChars, passes the count unchanged, with no extra slot.
	/// </summary>
	internal static unsafe char* AllocateFromCount(std.IjTag* _Al, uint* _Count)
	{
		return AllocateChars2(_Al, (uint)(*(int*)(void*)_Count));
	}

	internal static unsafe char** IdentityCharPtrAlt(char** _Val)
	{
		return _Val;
	}

	internal static unsafe char** IdentityCharPtrAlt2(char** _Arg)
	{
		return _Arg;
	}

	internal static unsafe void NoOpConstruct(sbyte* _First, sbyte* _Last, std.ByteAllocator* _Al)
	{
	}

	internal static unsafe std.ListNode** IdentityNodePtr(std.ListNode** _Val)
	{
		return _Val;
	}

	internal static unsafe std.ListNode** IdentityNodePtrAlt(std.ListNode** _Arg)
	{
		return _Arg;
	}

	internal static unsafe void NoOpNodePtr(std.ListNode** _Obj)
	{
	}

	internal static unsafe void AssignNodePtrAlt(std.ListNode** _Obj, std.ListNode** e)
	{
		*(int*)(void*)_Obj = *(int*)(void*)e;
	}

	internal static unsafe std.ListNode* ExchangeNode(std.ListNode** _Val, std.ListNode** _New_val)
	{
		std.ListNode* result = (std.ListNode*)*(int*)(void*)_Val;
		*(int*)(void*)_Val = *(int*)(void*)_New_val;
		return result;
	}

	internal static unsafe titancpp.ep.__l2.EpAkqCell* IdentityHandle(titancpp.ep.__l2.EpAkqCell* _Val)
	{
		return _Val;
	}

	internal static unsafe void ResetHandle(titancpp.ep.__l2.EpAkqCell* _Obj)
	{
		DestroyEpHandle(_Obj);
	}

	internal static unsafe titancpp.ep.__l2.EpAkqCell* IdentityHandleAlt(titancpp.ep.__l2.EpAkqCell* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void SwapAntibanPtrs(bp_titancpp.Antiban** _Left, bp_titancpp.Antiban** _Right)
	{
		bp_titancpp.Antiban* num = (bp_titancpp.Antiban*)*(int*)(void*)_Left;
		*(int*)(void*)_Left = *(int*)(void*)_Right;
		*(int*)(void*)_Right = (int)num;
	}

	internal static unsafe void SwapRefCountPtrs(std._Ref_count_base** _Left, std._Ref_count_base** _Right)
	{
		std._Ref_count_base* num = (std._Ref_count_base*)*(int*)(void*)_Left;
		*(int*)(void*)_Left = *(int*)(void*)_Right;
		*(int*)(void*)_Right = (int)num;
	}

	internal static unsafe void SwapMediaProtoPtr(titancpp.MediaProtoXImpl** _Left, titancpp.MediaProtoXImpl** _Right)
	{
		titancpp.MediaProtoXImpl* num = (titancpp.MediaProtoXImpl*)*(int*)(void*)_Left;
		*(int*)(void*)_Left = *(int*)(void*)_Right;
		*(int*)(void*)_Right = (int)num;
	}

	internal static unsafe void SwapNervPtr(titancpp.NervImpl** _Left, titancpp.NervImpl** _Right)
	{
		titancpp.NervImpl* num = (titancpp.NervImpl*)*(int*)(void*)_Left;
		*(int*)(void*)_Left = *(int*)(void*)_Right;
		*(int*)(void*)_Right = (int)num;
	}

	/// <summary>
	/// Uses the same 41297762 cap as AllocateNodes so that _Count × 104 stays within 32 bits.
	/// Example: 3 nodes give 312 bytes.
	/// </summary>
	internal static uint ByteCountFor(uint _Count)
	{
		if (_Count > 41297762)
		{
			ThrowLengthError();
		}
		return _Count * 104;
	}

	internal static unsafe void NoOpCharPtr(char** _Obj)
	{
	}

	/// <summary>
	/// If the node pointer at offset 4 is non-zero, it is freed as one 104-byte block. A holder
	/// emptied by ReleaseHead frees nothing.
	/// </summary>
	internal static unsafe void ReleaseNodes(std.NodeHolder* e)
	{
		uint num;
		if ((uint)(num = (uint)(*(int*)((nint)e + 4))) != 0)
		{
			uint _Size = 104u;
			delete((void*)num, _Size);
		}
	}

	/// <summary>
	/// Takes one node using the allocator that InitAqg stored at offset 0. The slot is zeroed
	/// first, so it already reads empty if AllocateNodes throws.
	/// </summary>
	internal static unsafe void AllocateHead(std.NodeHolder* e)
	{
		*(int*)((nint)e + 4) = 0;
		*(int*)((nint)e + 4) = (int)AllocateNodes((std.AotArg*)*(int*)(void*)e, 1u);
	}

	/// <summary>
	/// Hands the node to the caller and zeroes the slot, so a later ReleaseNodes does not free it.
	/// </summary>
	internal static unsafe std.ListNode* ReleaseHead(std.NodeHolder* e)
	{
		int num = *(int*)((nint)e + 4);
		*(int*)((nint)e + 4) = 0;
		return (std.ListNode*)num;
	}

	internal static unsafe std.NodeHolder* InitAqg(std.NodeHolder* e, std.AotArg* _Al_)
	{
		*(int*)(void*)e = (int)_Al_;
		*(int*)((nint)e + 4) = 0;
		return e;
	}

	internal static unsafe std.VectorData* ResetAqh(std.VectorData* e)
	{
		*(int*)(void*)e = 0;
		*(int*)((nint)e + 4) = 0;
		*(int*)((nint)e + 8) = 0;
		return e;
	}

	internal static unsafe std.ByteAllocator* CastToIi(std.AozBuffer* e)
	{
		return (std.ByteAllocator*)(void*)e;
	}

	internal static unsafe void NoOpAoz(std.AozBuffer* e, sbyte* A_0, sbyte* A_1)
	{
	}

	/// <summary>
	/// Release pattern shared by ReleaseAqa, ReleaseApy, ReleaseAqb and ReleaseApz: it does nothing
	/// when the word at offset 4 is zero, and otherwise passes that word to DecrementReference.
	/// </summary>
	internal static unsafe void ReleaseAqa(std.LocaleCollection* e)
	{
		uint num;
		if ((uint)(num = (uint)(*(int*)((nint)e + 4))) != 0)
		{
			DecrementReference(num);
		}
	}

	internal static unsafe void ReleaseApy(std.ControllerSource* e)
	{
		uint num;
		if ((uint)(num = (uint)(*(int*)((nint)e + 4))) != 0)
		{
			DecrementReference(num);
		}
	}

	internal static unsafe void SwapLoggerPtr(std.LoggerSlot* e, std.LoggerSlot* _Right)
	{
		bp_titancpp.Logger* num = (bp_titancpp.Logger*)*(int*)(void*)e;
		*(int*)(void*)e = *(int*)(void*)_Right;
		*(int*)(void*)_Right = (int)num;
		std._Ref_count_base* num2 = (std._Ref_count_base*)*(int*)((nint)e + 4);
		*(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
		*(int*)((nint)_Right + 4) = (int)num2;
	}

	internal static unsafe void SwapAnq(std.AkrCell* e, std.AkrCell* _Other)
	{
		SwapAnqPtrs((std.TitancppImplCell*)(void*)e, (std.TitancppImplCell*)_Other);
	}

	internal static unsafe void SwapAlk(std.MsgHandlerShared* e, std.MsgHandlerShared* _Other)
	{
		// Reinterprets both handles and defers to SwapAlkPtrs, which swaps both words.
		SwapAlkPtrs((std.MsgHandlerPtr*)(void*)e, (std.MsgHandlerPtr*)_Other);
	}

	internal static unsafe void ReleaseAlk(std.MsgHandlerShared* e)
	{
		ReleaseMsgHandler((std.MsgHandlerPtr*)(void*)e);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool IteratorNotEquals(std.ListIterator* e, std.ListIterator* _Right)
	{
		// Compares the two node pointers and inverts the result, so it is true when they differ.
		return (int)(byte)((byte)(((int)(*(int*)(void*)e) == (int)(*(int*)(void*)_Right)) ? 1u : 0u)) == 0;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool IteratorEquals(std.ListIterator* e, std.ListIterator* _Right)
	{
		return *(int*)(void*)e == *(int*)(void*)_Right;
	}

	/// <summary>
	/// Returns the address 8 bytes into the node the iterator holds, where the stored value is
	/// taken to begin.
	/// </summary>
	internal static unsafe std.ListValue* GetEndAddress(std.ListIterator* e)
	{
		return (std.ListValue*)(*(int*)(void*)e + 8);
	}

	internal static unsafe std.ListValue* IdentityAkcAlt(std.ListValue* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.ListNode** IdentityNodePtrAlt2(std.ListNode** _Arg)
	{
		return _Arg;
	}

	internal static unsafe sbyte* IdentitySbyteAlt(sbyte* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// CopyRange does the copy, and the result is _Dest advanced by the byte length. Example: a
	/// 6-byte range copied to 2000 returns 2006.
	/// </summary>
	internal static unsafe sbyte* CopyBytesTo(sbyte* _First, sbyte* _Last, sbyte* _Dest, std.ByteAllocator* _Al)
	{
		CopyRange(_First, _Last, _Dest);
		return (sbyte*)((nint)_Last - (nint)_First + (nint)_Dest);
	}

	internal static unsafe std.ListNode** IdentityNodePtrAlt3(std.ListNode** _Arg)
	{
		return _Arg;
	}

	internal static unsafe titancpp.ep.__l2.EpAkqCell* IdentityHandleAlt2(titancpp.ep.__l2.EpAkqCell* _Arg)
	{
		return _Arg;
	}

	internal static unsafe bp_titancpp.Antiban** IdentityAntibanPtr(bp_titancpp.Antiban** _Arg)
	{
		return _Arg;
	}

	internal static unsafe std._Ref_count_base** IdentityRefCountPtr(std._Ref_count_base** _Arg)
	{
		return _Arg;
	}

	internal static unsafe titancpp.MediaProtoXImpl** IdentityMediaPtr(titancpp.MediaProtoXImpl** _Arg)
	{
		return _Arg;
	}

	internal static unsafe titancpp.NervImpl** IdentityNervPtr(titancpp.NervImpl** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Works like ExchangePointer, except the new value is read through a void**.
	/// </summary>
	internal static unsafe std.ListNode* ExchangeVoidPtr(std.ListNode** _Val, void** _New_val)
	{
		std.ListNode* result = (std.ListNode*)*(int*)(void*)_Val;
		*(int*)(void*)_Val = (int)(*(int*)(void*)_New_val);
		return result;
	}

	internal static unsafe void SwapLoggerRef(bp_titancpp.Logger** _Left, bp_titancpp.Logger** _Right)
	{
		bp_titancpp.Logger* num = (bp_titancpp.Logger*)*(int*)(void*)_Left;
		*(int*)(void*)_Left = *(int*)(void*)_Right;
		*(int*)(void*)_Right = (int)num;
	}

	/// <summary>
	/// Copies the word at offset 4 into offset 0 and returns it, so both words are equal
	/// afterwards.
	/// </summary>
	internal static unsafe sbyte* SetHeadToNext(std.ByteBackout* e)
	{
		return (sbyte*)(*(int*)(void*)e = *(int*)((nint)e + 4));
	}

	internal static unsafe void NoOpAqj(std.ByteBackout* e)
	{
	}

	/// <summary>
	/// The words at offsets 0 and 4 both start at _Dest, and the allocator goes in the word at
	/// offset 8. SetHeadToNext later moves the first word up to match the second.
	/// </summary>
	internal static unsafe std.ByteBackout* InitAqj(std.ByteBackout* e, sbyte* _Dest, std.ByteAllocator* _Al_)
	{
		*(int*)(void*)e = (int)_Dest;
		*(int*)((nint)e + 4) = (int)_Dest;
		*(int*)((nint)e + 8) = (int)_Al_;
		return e;
	}

	internal static unsafe std.ByteAllocator* CastToIi2(std.ByteVectorData* e)
	{
		return (std.ByteAllocator*)(void*)e;
	}

	/// <summary>
	/// Grows capacity by half, bounded by MaxSize. Capacity 10 with _Newsize 12 gives 15, and with
	/// _Newsize 40 gives 40. When capacity plus half would pass 2147483647, the guard returns that
	/// maximum, which also keeps the sum from overflowing.
	/// </summary>
	internal static unsafe uint CalcGrowth(std.AozBuffer* e, uint _Newsize)
	{
		uint num = (uint)(*(int*)((nint)e + 8) - *(int*)(void*)e);
		uint num3 = MaxSize(e);
		uint num4 = num >> 1;
		if (num > num3 - num4)
		{
			return num3;
		}
		uint num2 = num + num4;
		return (num2 >= _Newsize) ? num2 : _Newsize;
	}

	internal static unsafe uint MaxSize(std.AozBuffer* e)
	{
		return 2147483647u;
	}

	internal static unsafe void ReleaseAqb(std.SharedPointerPair* e)
	{
		uint num;
		if ((uint)(num = (uint)(*(int*)((nint)e + 4))) != 0)
		{
			DecrementReference(num);
		}
	}

	internal static unsafe void ReleaseApz(std.ControllerHandle* e)
	{
		uint num;
		if ((uint)(num = (uint)(*(int*)((nint)e + 4))) != 0)
		{
			DecrementReference(num);
		}
	}

	internal static unsafe void SwapAnqPtrs(std.TitancppImplCell* e, std.TitancppImplCell* _Right)
	{
		titancpp.TitancppImpl* num = (titancpp.TitancppImpl*)*(int*)(void*)e;
		*(int*)(void*)e = *(int*)(void*)_Right;
		*(int*)(void*)_Right = (int)num;
		std._Ref_count_base* num2 = (std._Ref_count_base*)*(int*)((nint)e + 4);
		*(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
		*(int*)((nint)_Right + 4) = (int)num2;
	}

	internal static unsafe void SwapAlkPtrs(std.MsgHandlerPtr* e, std.MsgHandlerPtr* _Right)
	{
		basex.MsgHandler* num = (basex.MsgHandler*)*(int*)(void*)e;
		*(int*)(void*)e = *(int*)(void*)_Right;
		*(int*)(void*)_Right = (int)num;
		std._Ref_count_base* num2 = (std._Ref_count_base*)*(int*)((nint)e + 4);
		*(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
		*(int*)((nint)_Right + 4) = (int)num2;
	}

	/// <summary>
	/// Refuses counts above 2147483647, then doubles the count because each char is 2 bytes, so the
	/// byte size stays within 32 bits. Sizes of 4096 bytes or more use AllocateAligned, smaller
	/// ones AllocateBlock, and zero gives null. Example: 3 chars are 6 bytes and go to
	/// AllocateBlock, while 2048 chars are 4096 bytes and go to AllocateAligned.
	/// </summary>
	internal static unsafe char* AllocateChars2(std.IjTag* e, uint _Count)
	{
		if (_Count > 2147483647u)
		{
			ThrowLengthError();
		}
		uint num = _Count << 1;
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
			result = AllocateBlock(num);
		}
		return (char*)result;
	}

	/// <summary>
	/// The byte length is last minus first, and memmove tolerates overlap. Returns one past the
	/// last byte written.
	/// </summary>
	internal static unsafe sbyte* CopyRange(sbyte* _First, sbyte* _Last, sbyte* _Dest)
	{
		uint num = (uint)(int)((nint)_Last - (nint)_First);
		memmove(_Dest, _First, num);
		return (sbyte*)((nint)(int)num + (nint)_Dest);
	}

	internal static unsafe sbyte* IdentitySbyteAlt2(sbyte* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Copies one byte from e to _Ptr. The allocator argument is not read.
	/// </summary>
	internal static unsafe void AssignByte(std.ByteAllocator* __unnamed000, sbyte* _Ptr, sbyte* e)
	{
		*_Ptr = *e;
	}

	internal static unsafe bp_titancpp.Logger** IdentityLoggerPtr(bp_titancpp.Logger** _Arg)
	{
		return _Arg;
	}

	internal static unsafe void SwapTitancppPtrs(titancpp.TitancppImpl** _Left, titancpp.TitancppImpl** _Right)
	{
		titancpp.TitancppImpl* num = (titancpp.TitancppImpl*)*(int*)(void*)_Left;
		*(int*)(void*)_Left = *(int*)(void*)_Right;
		*(int*)(void*)_Right = (int)num;
	}

	internal static unsafe void SwapMsgHandlerPtrs(basex.MsgHandler** _Left, basex.MsgHandler** _Right)
	{
		basex.MsgHandler* num = (basex.MsgHandler*)*(int*)(void*)_Left;
		*(int*)(void*)_Left = *(int*)(void*)_Right;
		*(int*)(void*)_Right = (int)num;
	}

	/// <summary>
	/// Uses the same bound as AllocateChars2: counts above 2147483647 throw, so doubling stays
	/// within 32 bits.
	/// </summary>
	internal static uint DoubleCount(uint _Count)
	{
		if (_Count > 2147483647u)
		{
			ThrowLengthError();
		}
		return _Count << 1;
	}

	internal static unsafe std.ByteAllocator* CastToIi3(std.AozBuffer* e)
	{
		return (std.ByteAllocator*)(void*)e;
	}

	/// <summary>
	/// Returns the capacity in bytes as end minus first, the same difference CalcGrowth computes.
	/// </summary>
	internal static unsafe uint GetCapacityBytes(std.AozBuffer* e)
	{
		return (uint)(*(int*)((nint)e + 8) - *(int*)(void*)e);
	}

	internal static unsafe sbyte** IdentitySbytePtr(sbyte** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// The result is _Dest plus _Byte_count, one past the copied bytes.
	/// </summary>
	internal static unsafe sbyte* CopyObjects(sbyte* _First_ch, sbyte* _Dest, uint _Byte_count, uint _Object_count)
	{
		memmove(_Dest, _First_ch, _Byte_count);
		return (sbyte*)((nint)_Dest + (int)_Byte_count);
	}

	internal static unsafe sbyte* IdentitySbyteAlt3(sbyte* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void AssignByteAlt(std.ByteAllocator* __unnamed000, sbyte* _Ptr, sbyte* e)
	{
		*_Ptr = *e;
	}

	internal static unsafe titancpp.TitancppImpl** IdentityTitancppPtr(titancpp.TitancppImpl** _Arg)
	{
		return _Arg;
	}

	internal static unsafe basex.MsgHandler** IdentityMsgHandlerPtr(basex.MsgHandler** _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.ByteAllocator* CastToIi4(std.ByteVectorData* e)
	{
		return (std.ByteAllocator*)(void*)e;
	}

	/// <summary>
	/// Placement form: no memory is obtained, _Where is returned as is, and the matching delete
	/// below does nothing.
	/// </summary>
	internal static unsafe void* PlacementNew(uint __unnamed000, void* _Where, ah.__clr_placement_new_t __unnamed002)
	{
		return _Where;
	}

	internal static unsafe void delete(void* A_0, void* A_1, ah.__clr_placement_new_t A_2)
	{
	}

	internal static unsafe void* GetBufferData(zensalio.Buffer* e)
	{
		return GetBufferData2(e);
	}

	/// <summary>
	/// True when the word at offset 4 is non-zero.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool HasClient(bp_titancpp.AntibanHttpClientImpl* e)
	{
		byte b;
		if (*(int*)((nint)e + 4) == 0)
		{
			b = 0;
		}
		else
		{
			b = 1;
		}
		return b != 0;
	}

	/// <summary>
	/// Returns true when the first word is non-zero and false when it is zero. The second argument
	/// is not read.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool IsFkNull(std.CallbackFunction* _Left, void* __unnamed001)
	{
		byte b;
		if (*(int*)(void*)_Left == 0)
		{
			b = 0;
		}
		else
		{
			b = 1;
		}
		return b != 0;
	}

	/// <summary>
	/// Returns the first word, the same one IsFkNull tests, as a callback pointer.
	/// </summary>
	internal static unsafe bp_titancpp.AntibanHttpCallback* GetCallback(std.CallbackFunction* e)
	{
		return (bp_titancpp.AntibanHttpCallback*)*(int*)(void*)e;
	}
}
