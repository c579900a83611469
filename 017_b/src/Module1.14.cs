/*
 * Small unmanaged helpers read and write raw structures at fixed byte offsets, with pointers held
 * as 32-bit words. Strings are counted buffers whose length sits at offset 16, and begin, end and
 * last-character pointers are derived from the buffer start; zero-terminated strings are measured
 * by scanning. Three hash containers share one layout: a float max load factor at 0, a list-end
 * value at 4, the element count at 8, the bucket array at 12, a mask at 24 and a bucket count at
 * 28. Insertion splices a node into a doubly linked list, then widens that node's bucket bounds.
 * Pair-shaped holders are moved by copying two words and zeroing the source, or swapped word by
 * word, and block records of 12, 16 or 20 bytes keep a payload at offset 4 behind a leading word.
 */
using System.Runtime.InteropServices;

internal partial class Module1 {

  /// <summary>
  /// Compares the offset with the length stored at offset 16, both as unsigned values. An offset
  /// equal to the length passes, so only an offset strictly past the end reaches ksp.
  /// </summary>
  internal static unsafe void ValidateOffset(IgTag* self, uint _Off) {
    if ((uint)*(int*)((nint)self + 16) < _Off) {
      ksp();
    }
  }

  /// <summary>
  /// The length at offset 16 counts 2-byte chars, so the last one sits length*2-2 bytes past the
  /// buffer start returned by naf; for length 5 that is byte 8.
  /// </summary>
  internal static unsafe char* GetLastCharPointer(NativeString2* self) {
    int offset = *(int*)((nint)self + 16) * 2 - 2;
    return (char*)((nint)naf((IgTag*)self) + offset);
  }

  /// <summary>
  /// Stores begin plus length*2 bytes, the address one past the last char, as the first word of
  /// result. With begin 0x1000 and length 3 the stored end is 0x1006.
  /// </summary>
  internal static unsafe IteratorWrapper* GetEndPointer(NativeString2* self, IteratorWrapper* result) {
    char* begin = heb((IgTag*)self);
    *(int*)result = (int)(*(int*)((nint)self + 16) * 2 + (nint)begin);
    return result;
  }

  /// <summary>
  /// Stores the buffer start from heb as the first word of result, pairing with GetEndPointer to
  /// bound the characters.
  /// </summary>
  internal static unsafe IteratorWrapper* GetBeginPointer(NativeString2* self, IteratorWrapper* result) {
    *(int*)result = (int)heb((IgTag*)self);
    return result;
  }

  /// <summary>
  /// Takes the source buffer from heb and its length from offset 16, then lets kjv write them into
  /// self; kjv's return value is passed back.
  /// </summary>
  internal static unsafe NativeString2* AssignFromString(NativeString2* self, NativeString2* _Right) {
    uint length = (uint)*(int*)((nint)_Right + 16);
    return kjv(self, heb((IgTag*)_Right), length);
  }

  /// <summary>
  /// Finds the terminator by walking byte by byte. An empty string skips the loop and gives length
  /// 0, and "ab" stops on the zero after two steps, so the terminator is never counted before hzy
  /// receives the length.
  /// </summary>
  internal static unsafe NativeString* AppendCString(NativeString* self, sbyte* _Ptr) {
    sbyte* end = _Ptr;
    if (*_Ptr != 0) {
      do {
        end = end + 1;
      } while (*end != 0);
    }
    int length = (int)((nint)end - (nint)_Ptr);
    return hzy(self, _Ptr, (uint)length);
  }

  /// <summary>
  /// Delegates to kjx and returns self, so appends can be chained on the same string.
  /// </summary>
  internal static unsafe NativeString* AppendChar(NativeString* self, sbyte _Ch) {
    kjx(self, _Ch);
    return self;
  }

  /// <summary>
  /// Counts 16-bit units before the first zero unit. The byte distance is halved by the shift, so
  /// "abc" spans 6 bytes and yields 3; an empty string yields 0.
  /// </summary>
  internal static unsafe uint GetCStringLength(char* _First) {
    char* end = _First;
    if (*(short*)_First != 0) {
      do {
        end = (char*)((nint)end + 2);
      } while (*(short*)end != 0);
    }
    return (uint)(int)((nint)end - (nint)_First >> 1);
  }

  /// <summary>
  /// The tick count is the first 8 bytes of the value, read as a signed 64-bit integer.
  /// </summary>
  internal static unsafe long GetTicks(std.chrono.gx* self) {
    return *(long*)self;
  }

  /// <summary>
  /// Only the node pointer is kept, as the first word; the allocator argument is not read.
  /// </summary>
  internal static unsafe std.bgv* InitFromParts(std.bgv* self, AzaPointer* node, std.azh* allocator) {
    *(int*)self = (int)node;
    return self;
  }

  /// <summary>
  /// Two slots count as equal when their first words match; nothing beyond offset 0 is compared.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool AreIteratorsEqual(KeyValueSlot* _Left, KeyValueSlot* _Right) {
    return *(int*)_Left == *(int*)_Right;
  }

  /// <summary>
  /// Both words are read before the source is zeroed, so the target takes the object pointer and
  /// its second word while the source is left empty and no longer owns either.
  /// </summary>
  internal static unsafe void MoveFromPair(std.axw* self, std.bij* _Right) {
    *(int*)self = *(int*)_Right;
    *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
    return;
  }

  /// <summary>
  /// Returns without touching either iterator.
  /// </summary>
  internal static unsafe void ClearRange(IteratorWrapper* _First, IteratorWrapper* _Last) {
    return;
  }

  /// <summary>
  /// Copies the pointer held at _UIt into the first word of the iterator.
  /// </summary>
  internal static unsafe void AssignIterator(std.aid* _It, char** _UIt) {
    *(int*)_It = *(int*)_UIt;
    return;
  }

  /// <summary>
  /// Forwards the listener and the source unchanged to jvb.
  /// </summary>
  internal static unsafe void DispatchTask(nerv.NervTaskListener* _Obj, ControllerSource* source) {
    jvb(_Obj, source);
    return;
  }

  /// <summary>
  /// Lays out the pair as an int at offset 0, taken from value, and a string at offset 4 built by
  /// eaj from text; the tag argument is not read.
  /// </summary>
  internal static unsafe void InitStringPair(std.vo* tag, PairIntString* _Ptr, int* value, StringValue* text) {
    *(int*)_Ptr = *value;
    eaj((NativeString*)((nint)_Ptr + 4), (sbyte*)text);
    return;
  }

  /// <summary>
  /// Accepts every block: the argument is never read and the result is always true, as in the other
  /// IsAccepted helpers below.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsAcceptedEaLevel2(BhbBlock* _Arg) {
    return true;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsAcceptedEaLevel10(BhcBlock* _Arg) {
    return true;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsAcceptedEbLevel2(BhdBlock* _Arg) {
    return true;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsAcceptedEbLevel10(BheBlock* _Arg) {
    return true;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsAcceptedDwLevel2(BhfBlock* _Arg) {
    return true;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsAcceptedDwLevel10(BhgBlock* _Arg) {
    return true;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsAcceptedDxLevel2(BhhBlock* _Arg) {
    return true;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsAcceptedDpLevel2(BhiBlock* _Arg) {
    return true;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsAcceptedDyLevel2(BhjBlock* _Arg) {
    return true;
  }

  /// <summary>
  /// Forwards both task infos to ksu, which performs the copy.
  /// </summary>
  internal static unsafe void CopyTaskInfo(zensalio_djinni.TaskInfo* _Obj, zensalio_djinni.TaskInfo* source) {
    ksu(_Obj, source);
    return;
  }

  /// <summary>
  /// Returns the argument unchanged.
  /// </summary>
  internal static unsafe std.bgv* GetIteratorPointer(std.bgv* _Arg) {
    return _Arg;
  }

  /// <summary>
  /// Always true; the argument is not examined.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsAcceptedDiLevel5(BhxBlock* _Arg) {
    return true;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsAcceptedDhLevel5(BiaBlock* _Arg) {
    return true;
  }

  /// <summary>
  /// Unlike the pair moves, the first word is taken from _Px rather than from _Right, while the
  /// second word comes from _Right. _Right is then zeroed in both words so it no longer owns
  /// anything.
  /// </summary>
  internal static unsafe ControllerSource* MoveFromController(ControllerSource* self, ControllerSource* _Right, nerv.NervController* _Px) {
    *(int*)self = (int)_Px;
    *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
    return self;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsAcceptedDzLevel5(BidBlock* _Arg) {
    return true;
  }

  /// <summary>
  /// Returns the slot pointer unchanged.
  /// </summary>
  internal static unsafe KeyValueSlot* GetIteratorValue(KeyValueSlot* _Arg) {
    return _Arg;
  }

  internal static unsafe KeyValueSlot* GetIteratorTarget(KeyValueSlot* _Arg) {
    return _Arg;
  }

  /// <summary>
  /// Packs a 4-byte node pointer at offset 0 and a single flag byte at offset 4, the layout shared
  /// by the three InitFromNode variants below.
  /// </summary>
  internal static unsafe std.bip* InitFromNodeAndFlag(std.bip* self, AzcPointer** _Val1, bool* _Val2) {
    *(int*)self = *(int*)_Val1;
    *(byte*)((nint)self + 4) = *(byte*)_Val2;
    return self;
  }

  /// <summary>
  /// Reinterprets the holder as an int pointer without reading it.
  /// </summary>
  internal static unsafe int* GetIntPointer(std.bab* _Val) {
    return (int*)_Val;
  }

  internal static unsafe std.bip* InitFromNodeAndFlagCopy(std.bip* self, AzcPointer** _Val1, bool* _Val2) {
    *(int*)self = *(int*)_Val1;
    *(byte*)((nint)self + 4) = *(byte*)_Val2;
    return self;
  }

  internal static unsafe std.biq* InitFromNodeAndFlagAlt(std.biq* self, NodeLink** _Val1, bool* _Val2) {
    *(int*)self = *(int*)_Val1;
    *(byte*)((nint)self + 4) = *(byte*)_Val2;
    return self;
  }

  /// <summary>
  /// Returns the argument unchanged.
  /// </summary>
  internal static unsafe zensalio_djinni.TaskArgType* GetTaskArgPointer(zensalio_djinni.TaskArgType* _Arg) {
    return _Arg;
  }

  /// <summary>
  /// Stores the task argument's address as the wrapper's first word.
  /// </summary>
  internal static unsafe TaskArgWrapper* InitFromTaskArg(TaskArgWrapper* self, zensalio_djinni.TaskArgType* value) {
    *(int*)self = (int)value;
    return self;
  }

  /// <summary>
  /// Reinterprets the holder's address as a task argument pointer.
  /// </summary>
  internal static unsafe zensalio_djinni.TaskArgType* CastToTaskArgPointer(BjuHolder* _Val) {
    return (zensalio_djinni.TaskArgType*)_Val;
  }

  internal static unsafe std.biq* InitFromNodeAndFlagSecond(std.biq* self, NodeLink** _Val1, bool* _Val2) {
    *(int*)self = *(int*)_Val1;
    *(byte*)((nint)self + 4) = *(byte*)_Val2;
    return self;
  }

  /// <summary>
  /// Stores the address, not the pointed-to int, as the wrapper's first word.
  /// </summary>
  internal static unsafe IntWrapper* InitFromIntPointer(IntWrapper* self, int* value) {
    *(int*)self = (int)value;
    return self;
  }

  /// <summary>
  /// The allocator is not read. The return value is one past the last int written: copying 3 ints
  /// to 0x100 returns 0x10C.
  /// </summary>
  internal static unsafe int* CopyIntsWithAllocator(int* _First, uint _Count, int* _Dest, IntAllocator* _Al) {
    CopyIntsRaw(_First, _Count, _Dest);
    return (int*)((int)(_Count * 4u) + (nint)_Dest);
  }

  /// <summary>
  /// The byte count is the element count times 4, and memmove is used so overlapping source and
  /// destination ranges still copy correctly; the destination advanced by that byte count is
  /// returned.
  /// </summary>
  internal static unsafe int* CopyIntsRaw(int* _First, uint _Object_count, int* _Dest) {
    uint byteCount = _Object_count * 4u;
    memmove((void*)_Dest, (void*)_First, byteCount);
    return (int*)((int)byteCount + (nint)_Dest);
  }

  /// <summary>
  /// Forwards directly to CopyIntsRaw.
  /// </summary>
  internal static unsafe int* CopyIntsForward(int* _First, uint _Count, int* _Dest) {
    return CopyIntsRaw(_First, _Count, _Dest);
  }

  /// <summary>
  /// Returns the allocator pointer unchanged.
  /// </summary>
  internal static unsafe IntAllocator* GetAllocatorPointer(IntAllocator* _Arg) {
    return _Arg;
  }

  internal static unsafe int** GetIntPointerRef(int** _Arg) {
    return _Arg;
  }

  /// <summary>
  /// kus does the copy. The return value is derived from the range length: first 0x100 and last
  /// 0x10C give 12 bytes, shifted to 3 elements, scaled back to 12, so dest+12 is returned.
  /// </summary>
  internal static unsafe int* CopyIntRangeWithAllocator(int* _First, int* _Last, int* _Dest, IntAllocator* _Al) {
    kus(_First, _Last, _Dest);
    return (int*)(((nint)_Last - (nint)_First >> 2) * 4 + (nint)_Dest);
  }

  /// <summary>
  /// Reads the int pointer stored at the iterator's address.
  /// </summary>
  internal static unsafe int* DereferenceIntIterator(int** _It) {
    return *(int**)_It;
  }

  internal static unsafe int* DereferenceIntPointer2(int** _Val) {
    return *(int**)_Val;
  }

  /// <summary>
  /// Keeps the byte distance between source and destination fixed, so adding it to the advancing
  /// destination always lands on the matching source element. Each 24-byte string is transferred by
  /// AssignGmFrom; with a count of 2 the result is dest+48, and a count of 0 returns dest
  /// untouched.
  /// </summary>
  internal static unsafe NativeString* RelocateStringRange(NativeString* _First, uint _Count, NativeString* _Dest) {
    if (_Count != 0u) {
      int offset = (int)((nint)_First - (nint)_Dest);
      do {
        AssignGmFrom(_Dest, (NativeString*)(offset + (nint)_Dest));
        _Dest = (NativeString*)((nint)_Dest + 24);
        _Count = _Count - 1u;
      } while (_Count != 0u);
    }
    return _Dest;
  }

  /// <summary>
  /// Returns the argument unchanged.
  /// </summary>
  internal static unsafe ListAllocator* GetRefPointer(ListAllocator* _Arg) {
    return _Arg;
  }

  internal static unsafe NativeString** GetStringPointerRef(NativeString** _Arg) {
    return _Arg;
  }

  /// <summary>
  /// Reads the string pointer stored at the iterator's address.
  /// </summary>
  internal static unsafe NativeString* DereferenceStringIterator(NativeString** _It) {
    return *(NativeString**)_It;
  }

  /// <summary>
  /// __std_find_trivial_2 compares 2-byte values, returning the first element equal to _Val or
  /// _Last when none matches.
  /// </summary>
  internal static unsafe char* FindCharInRange(char* _First, char* _Last, [MarshalAs(UnmanagedType.U2)] char _Val) {
    return (char*)__std_find_trivial_2((void*)_First, (void*)_Last, _Val);
  }

  /// <summary>
  /// Forwards the task info to jxc.
  /// </summary>
  internal static unsafe void ReleaseTaskInfo(zensalio_djinni.TaskInfo* _Obj) {
    jxc(_Obj);
    return;
  }

  /// <summary>
  /// Reinterprets the source address as an int pointer.
  /// </summary>
  internal static unsafe int* CastToIntPointer(std.apt* _Source) {
    return (int*)_Source;
  }

  internal static unsafe int* CastToIntPointerAlt(std.apt* _Source) {
    return (int*)_Source;
  }

  /// <summary>
  /// Reads the unsigned word as a signed int, so values above int.MaxValue come back negative.
  /// </summary>
  internal static unsafe int ReadInt(uint* _Source) {
    return *(int*)_Source;
  }

  /// <summary>
  /// Returns without touching either node pointer.
  /// </summary>
  internal static unsafe void ClearNodeRange(NodePointer* _First, NodePointer* _Last) {
    return;
  }

  /// <summary>
  /// Frees the node as a 36-byte block; the allocator argument is not read.
  /// </summary>
  internal static unsafe void FreeNode(BjsAllocator* _Al, NodeLink* _Ptr) {
    delete((void*)_Ptr, 36u);
    return;
  }

  /// <summary>
  /// Zeroes all three words, so GetVectorSize on the result computes 0 - 0 and reports 0.
  /// </summary>
  internal static unsafe ElementRange* InitEmptyVector(ElementRange* self, AllocatorBase* _Al) {
    *(int*)self = 0;
    *(int*)((nint)self + (nint)4) = 0;
    *(int*)((nint)self + (nint)8) = 0;
    return self;
  }

  /// <summary>
  /// Copies the float into the first four bytes; both tag arguments are ignored.
  /// </summary>
  internal static unsafe BgxHandle* InitFloatValue(BgxHandle* self, std._Zero_then_variadic_args_t tag, std._Zero_then_variadic_args_t* tagRef, float* value) {
    *(float*)self = *value;
    return self;
  }

  /// <summary>
  /// Same two-word move as MoveFromPair: read both words, then zero the source.
  /// </summary>
  internal static unsafe void MoveFromPairAlt(std.bij* self, std.bij* _Right) {
    *(int*)self = *(int*)_Right;
    *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
    return;
  }

  /// <summary>
  /// Returns the argument unchanged.
  /// </summary>
  internal static unsafe std.azh* GetAllocatorRef(std.azh* _Val) {
    return _Val;
  }

  internal static unsafe std.avh* GetContainerRef(std.avh* _Val) {
    return _Val;
  }

  /// <summary>
  /// Two-word move: the target takes both words, then the source is cleared so only one holder owns
  /// them.
  /// </summary>
  internal static unsafe void MoveFromHandle(std.axu* self, std.axu* _Right) {
    *(int*)self = *(int*)_Right;
    *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
    return;
  }

  /// <summary>
  /// Same two-word move for this holder type.
  /// </summary>
  internal static unsafe void MoveFromHandleAlt(std.axs* self, std.axs* _Right) {
    *(int*)self = *(int*)_Right;
    *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
    return;
  }

  /// <summary>
  /// Returns the pointer unchanged.
  /// </summary>
  internal static unsafe char* GetCharPointer(char* _Ptr) {
    return _Ptr;
  }

  internal static unsafe char* GetCharPointerAlt(char* _Ptr) {
    return _Ptr;
  }

  /// <summary>
  /// Returns the argument unchanged.
  /// </summary>
  internal static unsafe IgTag* GetContainerPointer(IgTag* _Val) {
    return _Val;
  }

  /// <summary>
  /// Reads the node pointer at offset 4 and clears it in the same call, handing ownership to the
  /// caller; a second call returns null.
  /// </summary>
  internal static unsafe NodeLink* ReleaseIntHandle(BjxBlock* self) {
    int node = *(int*)((nint)self + 4);
    *(int*)((nint)self + 4) = 0;
    return (NodeLink*)node;
  }

  /// <summary>
  /// Same take-and-clear step on offset 4 for this block type.
  /// </summary>
  internal static unsafe AzcPointer* ReleaseNodeHandle(BjyBlock* self) {
    int node = *(int*)((nint)self + 4);
    *(int*)((nint)self + 4) = 0;
    return (AzcPointer*)node;
  }

  /// <summary>
  /// Same take-and-clear step on offset 4, returning the stored pointer.
  /// </summary>
  internal static unsafe AzaPointer* ReleaseAllocHandle(BjzBlock* self) {
    int node = *(int*)((nint)self + 4);
    *(int*)((nint)self + 4) = 0;
    return (AzaPointer*)node;
  }

  internal static unsafe KeyValueSlot* GetIteratorRef(KeyValueSlot* _Val) {
    return _Val;
  }

  /// <summary>
  /// ktl runs first, while the record is still allocated; only then, and only when _Dealloc is set,
  /// is the 20-byte record freed.
  /// </summary>
  internal static unsafe void DisposeBjk(BlockRecord20* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc) {
    ktl(self);
    if (_Dealloc) {
      delete((void*)self, 20u);
    }
    return;
  }

  /// <summary>
  /// The payload starts after the record's leading 4-byte word.
  /// </summary>
  internal static unsafe void* GetBjkPayload(BlockRecord20* self) {
    return (void*)((nint)self + 4);
  }

  /// <summary>
  /// Hands the payload, not the whole record, to jze.
  /// </summary>
  internal static unsafe void ResetBjk(BlockRecord20* self) {
    jze((BidBlock*)((nint)self + 4));
    return;
  }

  /// <summary>
  /// The handle is the second word of the payload, at record offset 8. dzc is skipped when it is
  /// zero, and the 12-byte record is freed only when _Dealloc is set.
  /// </summary>
  internal static unsafe void DisposeBjj(BufferedPair12* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc) {
    BiaBlock* block = (BiaBlock*)((nint)self + 4);
    uint handle = (uint)*(int*)((nint)block + 4);
    if (handle != 0u) {
      dzc(handle);
    }
    if (_Dealloc) {
      delete((void*)self, 12u);
    }
    return;
  }

  /// <summary>
  /// Payload begins at offset 4 of the 12-byte record.
  /// </summary>
  internal static unsafe void* GetBjjPayload(BufferedPair12* self) {
    return (void*)((nint)self + 4);
  }

  /// <summary>
  /// Passes the payload at offset 4 to jyu.
  /// </summary>
  internal static unsafe void ResetBjj(BufferedPair12* self) {
    jyu((BiaBlock*)((nint)self + 4));
    return;
  }

  /// <summary>
  /// Same steps as DisposeBjj: release a nonzero handle at record offset 8 through dzc, then
  /// optionally free 12 bytes.
  /// </summary>
  internal static unsafe void DisposeBji(BufferedPairB12* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc) {
    BhxBlock* block = (BhxBlock*)((nint)self + 4);
    uint handle = (uint)*(int*)((nint)block + 4);
    if (handle != 0u) {
      dzc(handle);
    }
    if (_Dealloc) {
      delete((void*)self, 12u);
    }
    return;
  }

  internal static unsafe void* GetBjiPayload(BufferedPairB12* self) {
    return (void*)((nint)self + 4);
  }

  /// <summary>
  /// Passes the payload at offset 4 to jym.
  /// </summary>
  internal static unsafe void ResetBji(BufferedPairB12* self) {
    jym((BhxBlock*)((nint)self + 4));
    return;
  }

  /// <summary>
  /// ktb runs with a zero argument before the optional free of the 16-byte record.
  /// </summary>
  internal static unsafe void DisposeBjh(BufferedNode16* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc) {
    ktb(self, 0u);
    if (_Dealloc) {
      delete((void*)self, 16u);
    }
    return;
  }

  internal static unsafe void* GetBjhPayload(BufferedNode16* self) {
    return (void*)((nint)self + 4);
  }

  /// <summary>
  /// Splits the payload into its first word and the slot at payload offset 4 and gives both to jys.
  /// </summary>
  internal static unsafe void ResetBjh(BufferedNode16* self) {
    BhjBlock* block = (BhjBlock*)((nint)self + 4);
    jys(*(int*)block, (KeyValueSlot*)((nint)block + 4));
    return;
  }

  /// <summary>
  /// ktc runs first, then the 20-byte record is freed only when _Dealloc is set.
  /// </summary>
  internal static unsafe void DisposeBjg(BufferedNode20* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc) {
    ktc(self, 0u);
    if (_Dealloc) {
      delete((void*)self, 20u);
    }
    return;
  }

  internal static unsafe void* GetBjgPayload(BufferedNode20* self) {
    return (void*)((nint)self + 4);
  }

  /// <summary>
  /// The flag byte sits at payload offset 12, record offset 16; any nonzero byte counts as true,
  /// and jyk receives false as its third argument.
  /// </summary>
  internal static unsafe void ResetBjg(BufferedNode20* self) {
    BhiBlock* block = (BhiBlock*)((nint)self + 4);
    jyk(*(int*)block, (KeyValueSlot*)((nint)block + 4), false, *(byte*)((nint)block + 12) != 0);
    return;
  }

  /// <summary>
  /// ktd runs with a zero argument, then the optional free of 20 bytes.
  /// </summary>
  internal static unsafe void DisposeBjf(BufferedNodeB20* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc) {
    ktd(self, 0u);
    if (_Dealloc) {
      delete((void*)self, 20u);
    }
    return;
  }

  internal static unsafe void* GetBjfPayload(BufferedNodeB20* self) {
    return (void*)((nint)self + 4);
  }

  /// <summary>
  /// Reads the flag byte at payload offset 12 and passes it, with the first word and the slot, to
  /// jyf.
  /// </summary>
  internal static unsafe void ResetBjf(BufferedNodeB20* self) {
    BhhBlock* block = (BhhBlock*)((nint)self + 4);
    jyf(*(int*)block, (KeyValueSlot*)((nint)block + 4), *(byte*)((nint)block + 12) != 0);
    return;
  }

  /// <summary>
  /// kte runs, then the 16-byte record is freed only when _Dealloc is set.
  /// </summary>
  internal static unsafe void DisposeBje(BufferedNodeC16* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc) {
    kte(self, 0u);
    if (_Dealloc) {
      delete((void*)self, 16u);
    }
    return;
  }

  internal static unsafe void* GetBjePayload(BufferedNodeC16* self) {
    return (void*)((nint)self + 4);
  }

  /// <summary>
  /// Calls jyk with the fixed pair true, false instead of reading a flag from the payload.
  /// </summary>
  internal static unsafe void ResetBje(BufferedNodeC16* self) {
    BhgBlock* block = (BhgBlock*)((nint)self + 4);
    jyk(*(int*)block, (KeyValueSlot*)((nint)block + 4), true, false);
    return;
  }

  /// <summary>
  /// ktf runs, then the optional free of 16 bytes.
  /// </summary>
  internal static unsafe void DisposeBjd(BufferedNodeD16* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc) {
    ktf(self, 0u);
    if (_Dealloc) {
      delete((void*)self, 16u);
    }
    return;
  }

  internal static unsafe void* GetBjdPayload(BufferedNodeD16* self) {
    return (void*)((nint)self + 4);
  }

  /// <summary>
  /// Passes the payload's first word and its slot at offset 4 to jya.
  /// </summary>
  internal static unsafe void ResetBjd(BufferedNodeD16* self) {
    BhfBlock* block = (BhfBlock*)((nint)self + 4);
    jya(*(int*)block, (KeyValueSlot*)((nint)block + 4));
    return;
  }

  /// <summary>
  /// ktg runs, then the optional free of 16 bytes.
  /// </summary>
  internal static unsafe void DisposeBjc(BufferedNodeE16* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc) {
    ktg(self, 0u);
    if (_Dealloc) {
      delete((void*)self, 16u);
    }
    return;
  }

  internal static unsafe void* GetBjcPayload(BufferedNodeE16* self) {
    return (void*)((nint)self + 4);
  }

  /// <summary>
  /// Hands the payload at offset 4 to jwa.
  /// </summary>
  internal static unsafe void ResetBjc(BufferedNodeE16* self) {
    jwa((BheBlock*)((nint)self + 4));
    return;
  }

  /// <summary>
  /// kth runs, then the optional free of 16 bytes.
  /// </summary>
  internal static unsafe void DisposeBjb(BufferedNodeF16* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc) {
    kth(self, 0u);
    if (_Dealloc) {
      delete((void*)self, 16u);
    }
    return;
  }

  internal static unsafe void* GetBjbPayload(BufferedNodeF16* self) {
    return (void*)((nint)self + 4);
  }

  /// <summary>
  /// Passes the payload's first word and the value at payload offset 4 to jxt.
  /// </summary>
  internal static unsafe void ResetBjb(BufferedNodeF16* self) {
    BhdBlock* block = (BhdBlock*)((nint)self + 4);
    jxt(*(int*)block, (std.bec*)((nint)block + 4));
    return;
  }

  /// <summary>
  /// kti runs, then the optional free of 16 bytes.
  /// </summary>
  internal static unsafe void DisposeBja(BufferedNodeG16* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc) {
    kti(self, 0u);
    if (_Dealloc) {
      delete((void*)self, 16u);
    }
    return;
  }

  internal static unsafe void* GetBjaPayload(BufferedNodeG16* self) {
    return (void*)((nint)self + 4);
  }

  /// <summary>
  /// Same fixed true, false arguments to jyk as ResetBje.
  /// </summary>
  internal static unsafe void ResetBja(BufferedNodeG16* self) {
    BhcBlock* block = (BhcBlock*)((nint)self + 4);
    jyk(*(int*)block, (KeyValueSlot*)((nint)block + 4), true, false);
    return;
  }

  /// <summary>
  /// ktj runs, then the optional free of 16 bytes.
  /// </summary>
  internal static unsafe void DisposeBiz(BufferedNodeH16* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc) {
    ktj(self, 0u);
    if (_Dealloc) {
      delete((void*)self, 16u);
    }
    return;
  }

  internal static unsafe void* GetBizPayload(BufferedNodeH16* self) {
    return (void*)((nint)self + 4);
  }

  /// <summary>
  /// Passes the payload's first word and its slot at offset 4 to jxm.
  /// </summary>
  internal static unsafe void ResetBiz(BufferedNodeH16* self) {
    BhbBlock* block = (BhbBlock*)((nint)self + 4);
    jxm(*(int*)block, (KeyValueSlot*)((nint)block + 4));
    return;
  }

  /// <summary>
  /// No load check is made here: kyf is asked about a size one above the count at offset 8, and its
  /// result is handed straight to kye.
  /// </summary>
  internal static unsafe void GrowBucketsIfNeeded(FloatSource* self) {
    uint count = (uint)(*(int*)((nint)self + 8) + 1);
    kye(self, kyf(self, count));
    return;
  }

  /// <summary>
  /// True when one more element would push count per bucket above the max at offset 0. With max
  /// 1.0, count 8 and 8 buckets, 9/8 = 1.125 exceeds it; with a bucket count of 0 the division
  /// gives infinity, which exceeds any finite max.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsLoadFactorExceeded(FloatSource* self) {
    float maxLoadFactor = *(float*)self;
    return maxLoadFactor < (double)(float)(double)(uint)(*(int*)((nint)self + 8) + 1) / (double)(float)(double)(uint)*(int*)((nint)self + 28);
  }

  /// <summary>
  /// Nodes hold next at offset 0 and prev at offset 4. The count grows first, then the new node is
  /// linked between _Insert_before and its old predecessor, with both neighbours repointed at it.
  /// </summary>
  internal static unsafe AzaPointer* InsertNodeBeforeBucket(FloatSource* self, uint _Hashval, AzaPointer* _Insert_before, AzaPointer* _Newnode) {
    AzaPointer* prevLink = (AzaPointer*)((nint)_Insert_before + 4);
    AzaPointer* prev = (AzaPointer*)*(int*)prevLink;
    *(int*)((nint)self + 8) = *(int*)((nint)self + 8) + 1;
    *(int*)_Newnode = (int)_Insert_before;
    *(int*)((nint)_Newnode + 4) = (int)prev;
    *(int*)prev = (int)_Newnode;
    *(int*)prevLink = (int)_Newnode;
    IteratorPair* buckets = (IteratorPair*)*(int*)((nint)self + 12);
    // Each bucket is a first/last pair of 8 bytes indexed by hash AND mask; mask 7 and hash 13
    // select bucket 5 at byte 40.
    IteratorPair* bucket = (IteratorPair*)((*(int*)((nint)self + 24) & (int)_Hashval) * 8 + (nint)buckets);
    uint first = (uint)*(int*)bucket;
    // A bucket whose first word equals the value at offset 4 is empty, so the node becomes both
    // bounds. Inserting before the bucket's first node makes it the new first, and inserting right
    // after its last node makes it the new last; otherwise the bucket is left alone.
    if ((int)first == *(int*)((nint)self + 4)) {
      *(int*)bucket = (int)_Newnode;
      *(int*)((nint)bucket + 4) = (int)_Newnode;
    }
    else if ((nint)first == (nint)_Insert_before) {
      *(int*)bucket = (int)_Newnode;
    }
    else if ((nint)(uint)*(int*)((nint)bucket + 4) == (nint)prev) {
      *(int*)((nint)bucket + 4) = (int)_Newnode;
    }
    return _Newnode;
  }

  internal static unsafe KeyValueSlot* GetIteratorCopy(KeyValueSlot* _Val) {
    return _Val;
  }

  internal static unsafe NodeBlockAllocator* CastToBkdPointer(EmptyContainer* self) {
    return (NodeBlockAllocator*)self;
  }

  /// <summary>
  /// Size is the byte distance between the words at offsets 8 and 0 divided by 4; 0x100 and 0x110
  /// give 4.
  /// </summary>
  internal static unsafe uint GetVectorSize(ElementRange* self) {
    return (uint)(*(int*)((nint)self + 8) - *(int*)self >> 2);
  }

  /// <summary>
  /// Reinterprets the holder's address as the allocator type.
  /// </summary>
  internal static unsafe BjsAllocator* CastToBjsPointer(SentinelHolder* self) {
    return (BjsAllocator*)self;
  }

  /// <summary>
  /// Copies the holder's first word into the result.
  /// </summary>
  internal static unsafe NodePointer* CopyBihToNode(SentinelHolder* self, NodePointer* result) {
    *(int*)result = *(int*)self;
    return result;
  }

  /// <summary>
  /// Both words are zeroed before kyn is called on the holder.
  /// </summary>
  internal static unsafe SentinelHolder* InitEmptyBih(SentinelHolder* self, AllocatorBase* _Al) {
    *(int*)self = 0;
    *(int*)((nint)self + (nint)4) = 0;
    kyn(self);
    return self;
  }

  /// <summary>
  /// The max load factor is the first field, so the holder's address doubles as its address.
  /// </summary>
  internal static unsafe float* GetFloatPointer(BhlSource* self) {
    return (float*)self;
  }

  /// <summary>
  /// Same step as GrowBucketsIfNeeded, with kyr and kyq handling a size one above the current
  /// count.
  /// </summary>
  internal static unsafe void GrowFloatBuckets(BhlSource* self) {
    uint count = (uint)(*(int*)((nint)self + 8) + 1);
    kyq(self, kyr(self, count));
    return;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsFloatLoadFactorExceeded(BhlSource* self) {
    float maxLoadFactor = *(float*)self;
    return maxLoadFactor < (double)(float)(double)(uint)(*(int*)((nint)self + 8) + 1) / (double)(float)(double)(uint)*(int*)((nint)self + 28);
  }

  /// <summary>
  /// Same splice and bucket update as InsertNodeBeforeBucket for this container's node type.
  /// </summary>
  internal static unsafe NodeLink* InsertFloatNodeBeforeBucket(BhlSource* self, uint _Hashval, NodeLink* _Insert_before, NodeLink* _Newnode) {
    NodeLink* prevLink = (NodeLink*)((nint)_Insert_before + 4);
    NodeLink* prev = (NodeLink*)*(int*)prevLink;
    *(int*)((nint)self + 8) = *(int*)((nint)self + 8) + 1;
    *(int*)_Newnode = (int)_Insert_before;
    *(int*)((nint)_Newnode + 4) = (int)prev;
    *(int*)prev = (int)_Newnode;
    *(int*)prevLink = (int)_Newnode;
    NodePointer* buckets = (NodePointer*)*(int*)((nint)self + 12);
    NodePointer* bucket = (NodePointer*)((*(int*)((nint)self + 24) & (int)_Hashval) * 8 + (nint)buckets);
    uint first = (uint)*(int*)bucket;
    if ((int)first == *(int*)((nint)self + 4)) {
      *(int*)bucket = (int)_Newnode;
      *(int*)((nint)bucket + 4) = (int)_Newnode;
    }
    else if ((nint)first == (nint)_Insert_before) {
      *(int*)bucket = (int)_Newnode;
    }
    else if ((nint)(uint)*(int*)((nint)bucket + 4) == (nint)prev) {
      *(int*)((nint)bucket + 4) = (int)_Newnode;
    }
    return _Newnode;
  }

  /// <summary>
  /// Compares only the first words of the two bucket pairs.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool AreBucketsDifferent(IteratorPair* self, IteratorPair* _Right) {
    return *(int*)self != *(int*)_Right;
  }

  /// <summary>
  /// The value lives 8 bytes into the node, after its next and prev links.
  /// </summary>
  internal static unsafe KeyValueSlot* GetIteratorValuePointer(std.bgv* self) {
    return (KeyValueSlot*)(*(int*)self + 8);
  }

  /// <summary>
  /// Does not free the node.
  /// </summary>
  internal static unsafe void NoOpDeallocate(std.azh* self, AzaPointer* _Ptr) {
    return;
  }

  /// <summary>
  /// Returns a fixed limit without reading self.
  /// </summary>
  internal static unsafe uint GetMaxSize(AzbSource* self) {
    return 268435455u;
  }

  /// <summary>
  /// Same growth step as GrowBucketsIfNeeded, through kzb and kza.
  /// </summary>
  internal static unsafe void GrowAyeBuckets(AyeSource* self) {
    uint count = (uint)(*(int*)((nint)self + 8) + 1);
    kza(self, kzb(self, count));
    return;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsAyeLoadFactorExceeded(AyeSource* self) {
    float maxLoadFactor = *(float*)self;
    return maxLoadFactor < (double)(float)(double)(uint)(*(int*)((nint)self + 8) + 1) / (double)(float)(double)(uint)*(int*)((nint)self + 28);
  }

  /// <summary>
  /// Same splice and first/last bucket update as the other two insert helpers.
  /// </summary>
  internal static unsafe AzcPointer* InsertAyeNodeBeforeBucket(AyeSource* self, uint _Hashval, AzcPointer* _Insert_before, AzcPointer* _Newnode) {
    AzcPointer* prevLink = (AzcPointer*)((nint)_Insert_before + 4);
    AzcPointer* prev = (AzcPointer*)*(int*)prevLink;
    *(int*)((nint)self + 8) = *(int*)((nint)self + 8) + 1;
    *(int*)_Newnode = (int)_Insert_before;
    *(int*)((nint)_Newnode + 4) = (int)prev;
    *(int*)prev = (int)_Newnode;
    *(int*)prevLink = (int)_Newnode;
    std.avc* buckets = (std.avc*)*(int*)((nint)self + 12);
    std.avc* bucket = (std.avc*)((*(int*)((nint)self + 24) & (int)_Hashval) * 8 + (nint)buckets);
    uint first = (uint)*(int*)bucket;
    if ((int)first == *(int*)((nint)self + 4)) {
      *(int*)bucket = (int)_Newnode;
      *(int*)((nint)bucket + 4) = (int)_Newnode;
    }
    else if ((nint)first == (nint)_Insert_before) {
      *(int*)bucket = (int)_Newnode;
    }
    else if ((nint)(uint)*(int*)((nint)bucket + 4) == (nint)prev) {
      *(int*)((nint)bucket + 4) = (int)_Newnode;
    }
    return _Newnode;
  }

  /// <summary>
  /// Swaps the object pointer and then the count-block pointer between the holders. Reference
  /// counts are not touched, since each object still has exactly one holder.
  /// </summary>
  internal static unsafe void SwapTaskListeners(std.axw* self, std.axw* _Right) {
    zensalio_djinni.TaskListener* listener = (zensalio_djinni.TaskListener*)*(int*)self;
    *(int*)self = *(int*)_Right;
    *(int*)_Right = (int)listener;
    std._Ref_count_base* refCount = (std._Ref_count_base*)*(int*)((nint)self + 4);
    *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
    *(int*)((nint)_Right + 4) = (int)refCount;
    return;
  }

  /// <summary>
  /// Same two-word exchange for this holder type.
  /// </summary>
  internal static unsafe void SwapNervs(std.axu* self, std.axu* _Right) {
    zensalio_djinni.Nerv* nerv = (zensalio_djinni.Nerv*)*(int*)self;
    *(int*)self = *(int*)_Right;
    *(int*)_Right = (int)nerv;
    std._Ref_count_base* refCount = (std._Ref_count_base*)*(int*)((nint)self + 4);
    *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
    *(int*)((nint)_Right + 4) = (int)refCount;
    return;
  }

  /// <summary>
  /// Same two-word exchange; counts are left as they were.
  /// </summary>
  internal static unsafe void SwapLbs(std.axs* self, std.axs* _Right) {
    LbsHandle* lbs = (LbsHandle*)*(int*)self;
    *(int*)self = *(int*)_Right;
    *(int*)_Right = (int)lbs;
    std._Ref_count_base* refCount = (std._Ref_count_base*)*(int*)((nint)self + 4);
    *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
    *(int*)((nint)_Right + 4) = (int)refCount;
    return;
  }

  /// <summary>
  /// Same two-word exchange of object and count-block pointers.
  /// </summary>
  internal static unsafe void SwapLbsConfigs(std.avv* self, std.avv* _Right) {
    zensalio_djinni.LbsConfig* config = (zensalio_djinni.LbsConfig*)*(int*)self;
    *(int*)self = *(int*)_Right;
    *(int*)_Right = (int)config;
    std._Ref_count_base* refCount = (std._Ref_count_base*)*(int*)((nint)self + 4);
    *(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
    *(int*)((nint)_Right + 4) = (int)refCount;
    return;
  }

  /// <summary>
  /// Copies the eraser's first word into the result.
  /// </summary>
  internal static unsafe std.axn* CopyAvpToAxn(ListEraser* self, std.axn* result) {
    *(int*)result = *(int*)self;
    return result;
  }

  /// <summary>
  /// Unlike the grow helpers, it passes the current count at offset 8, not count+1, to icx, and the
  /// result to icw.
  /// </summary>
  internal static unsafe void ShrinkBuckets(std.avh* self) {
    uint count = (uint)*(int*)((nint)self + 8);
    icw(self, icx(self, count));
    return;
  }

  /// <summary>
  /// Leaves both containers unchanged.
  /// </summary>
  internal static unsafe void NoOpAssign(std.avh* self, std.avh* _Right) {
    return;
  }

  /// <summary>
  /// Reads the char pointer held in the iterator's first word.
  /// </summary>
  internal static unsafe char* GetCharPointerFromIt(IteratorWrapper* self) {
    return *(char**)self;
  }

  /// <summary>
  /// Leaves the iterator where it is; the offset is ignored.
  /// </summary>
  internal static unsafe void NoOpAdvance(IteratorWrapper* self, int _Off) {
    return;
  }
}
