/*
 * Native memory and handle helpers for a C++/CLI bridge between managed callback objects and
 * native code, using 32-bit pointers stored as int words. Allocations go through one size rule:
 * zero bytes gives null, 4096 bytes or more goes through AllocateAligned, and anything smaller
 * calls @new directly. String keys are hashed with 32-bit FNV-1a and matched byte by byte.
 * Shared-pointer pairs hold an object pointer at offset 0 and a count block at offset 4; the move
 * helpers copy both words and zero the source, so only one holder later passes the count block to
 * dzc. Proxies keep a GCHandle word at offset 12, which is resolved to the managed callback or
 * provider before each call is forwarded.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using std;
static unsafe partial class Module1
{
	/// <summary>
	/// Sized native deallocation, implemented in unmanaged code; DestroyClientProxy calls it with
	/// 16 bytes.
	/// </summary>
	[MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void delete(void* p0, uint p1);
	[MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void delete(void* p0);
	internal static std.jh* AllocateNodes(std.jc* self, uint _Count)
	{
		uint byteCount;
		void* block;
		if (_Count > 76695844u)
		{
			dye();
		}
		byteCount = _Count * 56u;
		if (byteCount == 0u)
		{
			block = null;
		}
		else if (byteCount >= 4096u)
		{
			block = AllocateAligned(byteCount);
		}
		else
		{
			block = @new(byteCount);
		}
		return (std.jh*)block;
	}
	internal static std.jc* AsJcPointer(std.hv* self)
	{
		return (std.jc*)self;
	}
	internal static std.kl* AsKlPointer(std.jz* self)
	{
		return (std.kl*)self;
	}
	internal static float* AsFloatPointer(std.gq* self)
	{
		return (float*)self;
	}
	/// <summary>
	/// Gets the hash through HashKey and ANDs it with the word at offset 24 of the table, so the
	/// result never exceeds that word. For example, a word of 7 keeps only the low three bits of
	/// the hash.
	/// </summary>
	internal static uint HashBucketIndex(std.gq* self, std.NativeString* _Keyval)
	{
		uint hash;
		hash = HashKey(_Keyval);
		return (uint)(*(int*)((int)self + 24)) & hash;
	}
	/// <summary>
	/// Although it goes through IsLessBytes, this is an equality test: it is true only when both
	/// keys have the same length and the same bytes.
	/// </summary>
	[return: MarshalAsAttribute(UnmanagedType.U1)]
	internal static bool KeysEqual(std.kl* self, std.NativeString* _Left, std.NativeString* _Right)
	{
		return CompareKeyStrings(_Left, _Right);
	}
	/// <summary>
	/// 32-bit FNV-1a over the key's bytes. The length is the word at offset 16, and the data
	/// pointer comes from ebo. Each byte is XORed into the hash, which is then multiplied by the
	/// FNV prime. An empty key returns the offset basis unchanged. The result matches HashBytes for
	/// the same bytes.
	/// </summary>
	internal static uint HashKey(std.NativeString* _Keyval)
	{
		uint index, hash;
		uint length;
		sbyte* data;
		length = (uint)(*(int*)((int)_Keyval + 16));
		data = ebo((std.ih*)_Keyval);
		hash = 2166136261u;
		index = 0u;
		if (0u < length)
		{
			do
			{
				hash = (*(byte*)(data + index) ^ hash) * 16777619u;
				index = index + 1u;
			}
			while (index < length);
		}
		return hash;
	}
	internal static std.ii* AsIiPointer(std.ib* self)
	{
		return (std.ii*)self;
	}
	internal static sbyte* AllocateChars(std.ii* self, uint _Count)
	{
		void* block;
		if (_Count == 0u)
		{
			block = null;
		}
		else if (_Count >= 4096u)
		{
			block = AllocateAligned(_Count);
		}
		else
		{
			block = @new(_Count);
		}
		return (sbyte*)block;
	}
	/// <summary>
	/// Reads both lengths from offset 16 and passes data and lengths to IsLessBytes, so the result
	/// means the two keys are equal.
	/// </summary>
	[return: MarshalAsAttribute(UnmanagedType.U1)]
	internal static bool CompareKeyStrings(std.NativeString* _Left, std.NativeString* _Right)
	{
		uint leftSize, rightSize;
		rightSize = (uint)(*(int*)((int)_Right + 16));
		leftSize = (uint)(*(int*)((int)_Left + 16));
		return IsLessBytes(ebo((std.ih*)_Left), leftSize, ebo((std.ih*)_Right), rightSize);
	}
	internal static std.fr* ForwardIdentity(std.fr* _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Over-allocates by 35 bytes: up to 31 to round up to a 32-byte boundary, plus 4 for a word
	/// that stores the raw pointer. Adding 35 and clearing the low five bits (mask 4294967264)
	/// always lands at least 4 bytes past raw. For example, raw 0x1004 + 35 = 0x1027, which rounds
	/// down to 0x1020, and raw is saved at 0x101C. The block must later be freed through that saved
	/// pointer, not through the aligned address.
	/// </summary>
	internal static void* AllocateAligned(uint _Bytes)
	{
		uint paddedSize;
		void* raw;
		void* aligned;
		paddedSize = _Bytes + 35u;
		// If the addition wrapped past 2^32, the padded size is no larger than the request, so dye
		// is called.
		if (paddedSize <= _Bytes)
		{
			dye();
		}
		raw = @new(paddedSize);
		if (raw == null)
		{
			// A null result from @new is not returned to callers; it goes to _invoke_watson.
			_invoke_watson(null, null, null, 0u, 0u);
		}
		aligned = (void*)(((uint)raw + 35u) & 4294967264u);
		*(int*)((int)aligned - 4) = (int)raw;
		return aligned;
	}
	internal static std.jh** ForwardIdentityPointer(std.jh** _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Applies the same 56-byte node size and overflow guard as AllocateNodes, but only computes
	/// the size and allocates nothing.
	/// </summary>
	internal static uint ComputeNodeByteSize(uint _Count)
	{
		if (_Count > 76695844u)
		{
			dye();
		}
		return _Count * 56u;
	}
	/// <summary>
	/// Uses the same FNV-1a loop as HashKey, applied to a raw range of _Count bytes; a count of
	/// zero returns 2166136261.
	/// </summary>
	internal static uint HashBytes(sbyte* _First, uint _Count)
	{
		uint index;
		uint hash;
		hash = 2166136261u;
		index = 0u;
		if (0u < _Count)
		{
			do
			{
				hash = (*(byte*)(_First + index) ^ hash) * 16777619u;
				index = index + 1u;
			}
			while (index < _Count);
		}
		return hash;
	}
	internal static std.ji* AsJiPointer(std.jp* self)
	{
		return (std.ji*)self;
	}
	/// <summary>
	/// Returns a fixed limit and ignores the allocator argument.
	/// </summary>
	internal static uint MaxNodeCount(std.ji* allocator)
	{
		return 1073741823u;
	}
	internal static std.jc* AsJcFromKc(std.kc* self)
	{
		return (std.jc*)self;
	}
	internal static float* AsFloatFromIv(std.iv* self)
	{
		return (float*)self;
	}
	internal static std.fr* ForwardValue(std.fr* _Val)
	{
		return _Val;
	}
	/// <summary>
	/// Same equality check as CompareKeyStrings, with the first key passed as self.
	/// </summary>
	[return: MarshalAsAttribute(UnmanagedType.U1)]
	internal static bool KeysEqualWithSize(std.NativeString* self, std.NativeString* _Right)
	{
		uint leftSize, rightSize;
		rightSize = (uint)(*(int*)((int)_Right + 16));
		leftSize = (uint)(*(int*)((int)self + 16));
		return IsLessBytes(ebo((std.ih*)self), leftSize, ebo((std.ih*)_Right), rightSize);
	}
	/// <summary>
	/// Returns true only when the sizes match and every byte matches, so it tests equality, not
	/// order; two empty ranges count as equal. It walks the right range with one pointer and reads
	/// the left byte at a fixed distance from it. For example, "ab" against "ac": the sizes match,
	/// 'a' equals 'a', remaining drops from 2 to 1, then 'b' differs from 'c', so the result is
	/// false.
	/// </summary>
	[return: MarshalAsAttribute(UnmanagedType.U1)]
	internal static bool IsLessBytes(sbyte* _Left, uint _Left_size, sbyte* _Right, uint _Right_size)
	{
		byte leftByte, rightByte;
		sbyte* current;
		uint remaining;
		int distance;
		if (_Left_size != _Right_size)
		{
			return false;
		}
		if (_Left_size == 0u)
		{
			return true;
		}
		remaining = _Left_size;
		current = _Right;
		leftByte = *(byte*)_Left;
		rightByte = *(byte*)_Right;
		distance = (int)_Left - (int)_Right;
		while (true)
		{
			if (leftByte != rightByte)
			{
				return false;
			}
			if (remaining == 1u)
			{
				return true;
			}
			remaining = remaining - 1u;
			current = current + 1;
			leftByte = *(byte*)((int)current + distance);
			rightByte = *(byte*)current;
		}
	}
	/// <summary>
	/// Fills three words: the list pointer, the word at offset 4 of the first node, and the first
	/// node itself.
	/// </summary>
	internal static std.gq._Range_eraser* InitRangeEraser(std.gq._Range_eraser* self, std.hv* _List_, std.jh* _First_)
	{
		*(int*)self = (int)_List_;
		*(int*)((int)self + 4) = *(int*)((int)_First_ + 4);
		*(int*)((int)self + 8) = (int)_First_;
		return self;
	}
	internal static void ReleaseNothing(std.jx* self)
	{
	}
	/// <summary>
	/// Compares bytes as unsigned values, like memcmp, and returns -1 or 1 at the first byte that
	/// differs. It returns 0 when all _Count bytes are equal or when _Count is 0. For example,
	/// {1,5} against {1,3} returns 1 at the second byte.
	/// </summary>
	internal static int CompareBytes(sbyte* _First1, sbyte* _First2, uint _Count)
	{
		byte leftByte, rightByte;
		sbyte* current;
		int result;
		uint remaining;
		int distance;
		result = 0;
		if (_Count != 0u)
		{
			remaining = _Count;
			current = _First2;
			leftByte = *(byte*)_First1;
			rightByte = *(byte*)_First2;
			distance = (int)_First1 - (int)_First2;
			while (true)
			{
				if (leftByte < rightByte)
				{
					result = -1;
					break;
				}
				if (leftByte > rightByte)
				{
					result = 1;
					break;
				}
				if (remaining == 1u)
				{
					break;
				}
				remaining = remaining - 1u;
				current = current + 1;
				leftByte = *(byte*)((int)current + distance);
				rightByte = *(byte*)current;
			}
		}
		return result;
	}
	/// <summary>
	/// Only returns _Where; it allocates nothing, and the caller constructs the object at that
	/// address.
	/// </summary>
	internal static void* PlacementNew(uint size, void* _Where, bv.__clr_placement_new_t tag)
	{
		return _Where;
	}
	internal static void delete(void* block, void* place, bv.__clr_placement_new_t tag)
	{
	}
	internal static void ReleaseNothingRefCount(std._Ref_count_base* self)
	{
	}
	internal static void* GetDeleterNone(std._Ref_count_base* self, type_info* type)
	{
		return null;
	}
	/// <summary>
	/// Sets both counters at offsets 4 and 8 to 1 for a newly created count block; the word at
	/// offset 0 is left untouched.
	/// </summary>
	internal static std._Ref_count_base* InitRefCount(std._Ref_count_base* self)
	{
		*(int*)((int)self + 4) = 1;
		*(int*)((int)self + 8) = 1;
		return self;
	}
	/// <summary>
	/// Takes the begin pointer from offset 0 and the end pointer from offset 4, then copies end −
	/// begin bytes into a new managed array. Because the bytes are copied, the native vector can be
	/// freed or changed without affecting the array.
	/// </summary>
	internal static byte[] CopyToByteArray(std.NativeByteArray* bytes)
	{
		byte[] result;
		uint length;
		int start;
		start = *(int*)bytes;
		length = (uint)(*(int*)((int)bytes + 4) - start);
		result = new byte[(int)length];
		IntPtr source = new IntPtr(start);
		Marshal.Copy(source, result, 0, (int)length);
		return result;
	}
	/// <summary>
	/// Frees the handle held in this slot and zeros the slot.
	/// </summary>
	internal static void ReleaseCsHandle(djinni.gt* self)
	{
		FreeCsHandle((hn*)self);
	}
	/// <summary>
	/// Reads the GCHandle word at offset 12 of the proxy, resolves it to the managed callback, and
	/// passes it the info converted by FromCpp.
	/// </summary>
	internal static void ForwardRspStarted(cppcli_titancpp.AntibanHttpCallbackCsProxy* self, bp_titancpp.AntibanHttpRspInfo* info)
	{
		GetCallbackTarget((lx*)((int)self + 12)).OnRspStarted(cppcli_titancpp.AntibanHttpRspInfo.FromCpp(info));
	}
	[return: MarshalAsAttribute(UnmanagedType.U1)]
	internal static bool ForwardRspData(cppcli_titancpp.AntibanHttpCallbackCsProxy* self, std.NativeByteArray* data)
	{
		// Copies the native bytes into a managed array before the callback runs, and returns the
		// callback's bool to the native caller.
		return GetCallbackTarget((lx*)((int)self + 12)).OnRspData(CopyToByteArray(data));
	}
	internal static void ForwardRspEnd(cppcli_titancpp.AntibanHttpCallbackCsProxy* self, int code)
	{
		GetCallbackTarget((lx*)((int)self + 12)).OnRspEnd(code);
	}
	internal static cppcli_titancpp.AntibanHttpCallback GetProxyCallback(cppcli_titancpp.AntibanHttpCallbackCsProxy* self)
	{
		return GetCallbackTarget((lx*)((int)self + 12));
	}
	internal static void FreeGcHandleSlot(djinni.lq* self)
	{
		FreeGcHandle((lx*)self);
	}
	/// <summary>
	/// Allocates a new handle to the same target instead of sharing the source handle word, so each
	/// slot can free its own handle.
	/// </summary>
	internal static djinni.lq* CopyGcHandleSlot(djinni.lq* self, djinni.lq* source)
	{
		CopyGcHandle((lx*)self, (lx*)source);
		return self;
	}
	internal static djinni.lq* ForwardGcHandleSlot(djinni.lq* _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Moves the pair: copies the object pointer and count block, then zeros the source so it will
	/// not pass the same count block to dzc again.
	/// </summary>
	internal static std.fk* MoveAssignPair(std.fk* self, std.lt* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((int)self + 4) = *(int*)((int)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((int)_Right + 4) = 0;
		return self;
	}
	/// <summary>
	/// The count block sits at offset 4; an empty pair has a zero there and releases nothing.
	/// </summary>
	internal static void ReleaseSharedPair(std.lt* self)
	{
		uint counter;
		counter = (uint)(*(int*)((int)self + 4));
		if (counter != 0u)
		{
			dzc(counter);
		}
	}
	internal static bp_titancpp.AntibanHttpCallback* GetPairPointer(std.lw* self)
	{
		return (bp_titancpp.AntibanHttpCallback*)(*(int*)self);
	}
	/// <summary>
	/// Turns the stored int back into a GCHandle, frees it, then zeros the slot so the slot reads
	/// as empty.
	/// </summary>
	[System.Diagnostics.DebuggerStepThroughAttribute]
	[System.Security.SecurityCritical]
	internal static void FreeGcHandle(lx* self)
	{
		IntPtr pointer = new IntPtr(*(int*)self);
		GCHandle handle = (GCHandle)pointer;
		handle.Free();
		*(int*)self = 0;
	}
	/// <summary>
	/// Creates a new normal handle to the source's target and writes it into self; any handle
	/// already in self is overwritten, not freed.
	/// </summary>
	internal static lx* CopyGcHandle(lx* self, lx* source)
	{
		IntPtr pointer = new IntPtr(*(int*)source);
		GCHandle sourceHandle = (GCHandle)pointer;
		IntPtr copy = (IntPtr)GCHandle.Alloc(sourceHandle.Target);
		*(int*)self = (int)copy.ToPointer();
		return self;
	}
	/// <summary>
	/// The handle slot starts at offset 8 of the layout.
	/// </summary>
	internal static djinni.lq* GetHandleSlot(djinni.DjinniLayout.ls* self)
	{
		return (djinni.lq*)((int)self + 8);
	}
	internal static cppcli_titancpp.AntibanHttpCallback GetCallbackFromSlot(djinni.lq* self)
	{
		return GetCallbackTarget((lx*)self);
	}
	/// <summary>
	/// GCHandle.Alloc(object) makes a normal, strong handle, which keeps the callback from being
	/// collected until FreeGcHandle runs on this slot.
	/// </summary>
	internal static djinni.lq* AllocGcHandleSlot(djinni.lq* self, cppcli_titancpp.AntibanHttpCallback @ref)
	{
		IntPtr handle = (IntPtr)GCHandle.Alloc((object)@ref);
		*(int*)self = (int)handle.ToPointer();
		return self;
	}
	[System.Diagnostics.DebuggerStepThroughAttribute]
	[System.Security.SecurityCritical]
	internal static void FreeCsHandle(hn* self)
	{
		IntPtr pointer = new IntPtr(*(int*)self);
		GCHandle handle = (GCHandle)pointer;
		handle.Free();
		*(int*)self = 0;
	}
	/// <summary>
	/// The handle itself is strong, but its target is a WeakReference, so the WeakReference object
	/// stays alive while the object it refers to can still be collected.
	/// </summary>
	internal static djinni.gt* AllocWeakHandle(djinni.gt* self, WeakReference @ref)
	{
		IntPtr handle = (IntPtr)GCHandle.Alloc((object)@ref);
		*(int*)self = (int)handle.ToPointer();
		return self;
	}
	internal static object GetHandleTarget(djinni.HandleValue* self)
	{
		return ebf((hm*)self);
	}
	internal static int ForwardInt(int x)
	{
		return x;
	}
	[return: MarshalAsAttribute(UnmanagedType.U1)]
	internal static bool ForwardBool([MarshalAsAttribute(UnmanagedType.U1)] bool x)
	{
		return x;
	}
	/// <summary>
	/// A pair counts as set when its object pointer word is nonzero.
	/// </summary>
	[return: MarshalAsAttribute(UnmanagedType.U1)]
	internal static bool HasPairValue(std.fk* self)
	{
		return *(int*)self != 0;
	}
	internal static void ReleaseFkShared(std.fk* self)
	{
		uint counter;
		counter = (uint)(*(int*)((int)self + 4));
		if (counter != 0u)
		{
			dzc(counter);
		}
	}
	/// <summary>
	/// The empty argument is ignored; both words are simply set to zero.
	/// </summary>
	internal static std.fk* ResetFkPair(std.fk* self, void* empty)
	{
		*(int*)self = 0;
		*(int*)((int)self + 4) = 0;
		return self;
	}
	internal static std.lw* ResetLwPair(std.lw* self)
	{
		*(int*)self = 0;
		*(int*)((int)self + 4) = 0;
		return self;
	}
	/// <summary>
	/// Adds _Pos to the begin pointer with no range check, so callers must keep _Pos within the
	/// data.
	/// </summary>
	internal static byte* GetBytePointerAt(std.NativeByteArray* self, uint _Pos)
	{
		return (byte*)(*(int*)self + (int)_Pos);
	}
	/// <summary>
	/// Returns last − begin (offset 4 minus offset 0), which is the used size.
	/// </summary>
	internal static uint GetByteSize(std.NativeByteArray* self)
	{
		return (uint)(*(int*)((int)self + 4) - *(int*)self);
	}
	internal static void FreeWeakCsRef(djinni.WeakCsRef* self)
	{
		FreeCsHandle((hn*)self);
	}
	internal static djinni.gt* AssignCsHandle(djinni.gt* self, djinni.gt* source)
	{
		CopyCsHandle((hn*)self, (hn*)source);
		return self;
	}
	internal static djinni.lq* ForwardSlot(djinni.lq* _Arg)
	{
		return _Arg;
	}
	internal static std.MovablePairSource* MoveAssignImPair(std.MovablePairSource* self, std.lt* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((int)self + 4) = *(int*)((int)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((int)_Right + 4) = 0;
		return self;
	}
	internal static std.lt* ForwardPair(std.lt* _Arg)
	{
		return _Arg;
	}
	internal static void MoveAssignLwPair(std.lw* self, std.lz* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((int)self + 4) = *(int*)((int)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((int)_Right + 4) = 0;
	}
	/// <summary>
	/// Resolves the handle word in the slot to the managed callback.
	/// </summary>
	internal static cppcli_titancpp.AntibanHttpCallback GetCallbackFromPointer(djinni.lq* ptr)
	{
		return GetCallbackTarget((lx*)ptr);
	}
	internal static void ReleaseLzShared(std.lz* self)
	{
		uint counter;
		counter = (uint)(*(int*)((int)self + 4));
		if (counter != 0u)
		{
			dzc(counter);
		}
	}
	internal static void ReleaseLwShared(std.lw* self)
	{
		uint counter;
		counter = (uint)(*(int*)((int)self + 4));
		if (counter != 0u)
		{
			dzc(counter);
		}
	}
	/// <summary>
	/// The cast throws if the handle's target is not an AntibanHttpCallback; a null target gives
	/// null.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal static cppcli_titancpp.AntibanHttpCallback GetCallbackTarget(lx* self)
	{
		IntPtr pointer = new IntPtr(*(int*)self);
		GCHandle handle = (GCHandle)pointer;
		return (cppcli_titancpp.AntibanHttpCallback)handle.Target;
	}
	internal static lx* AllocGcHandle(lx* self, cppcli_titancpp.AntibanHttpCallback t)
	{
		IntPtr handle = (IntPtr)GCHandle.Alloc((object)t);
		*(int*)self = (int)handle.ToPointer();
		return self;
	}
	[return: MarshalAsAttribute(UnmanagedType.U1)]
	internal static bool HasCallback(djinni.lq* self)
	{
		// True when the slot's handle has a non-null target; the handle word itself must be valid.
		return GetCallbackTarget((lx*)self) != null;
	}
	internal static void ReleaseMaShared(std.ma* self)
	{
		uint counter;
		counter = (uint)(*(int*)((int)self + 4));
		if (counter != 0u)
		{
			dzc(counter);
		}
	}
	internal static std.MovablePairSource* MoveAssignIm(std.MovablePairSource* self, std.MovablePairSource* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((int)self + 4) = *(int*)((int)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((int)_Right + 4) = 0;
		return self;
	}
	internal static hn* CopyCsHandle(hn* self, hn* source)
	{
		IntPtr pointer = new IntPtr(*(int*)source);
		GCHandle sourceHandle = (GCHandle)pointer;
		IntPtr copy = (IntPtr)GCHandle.Alloc(sourceHandle.Target);
		*(int*)self = (int)copy.ToPointer();
		return self;
	}
	internal static hn* AllocWeakCsHandle(hn* self, WeakReference t)
	{
		IntPtr handle = (IntPtr)GCHandle.Alloc((object)t);
		*(int*)self = (int)handle.ToPointer();
		return self;
	}
	internal static std.lt* ResetPair(std.lt* self)
	{
		*(int*)self = 0;
		*(int*)((int)self + 4) = 0;
		return self;
	}
	internal static std.lz* ResetLzPair(std.lz* self)
	{
		*(int*)self = 0;
		*(int*)((int)self + 4) = 0;
		return self;
	}
	internal static std.mb* ResetMbPair(std.mb* self)
	{
		*(int*)self = 0;
		*(int*)((int)self + 4) = 0;
		return self;
	}
	internal static djinni.HandleValue* ForwardHandle(djinni.HandleValue* _Arg)
	{
		return _Arg;
	}
	internal static cppcli_titancpp.AntibanHttpCallbackCsProxy* ForwardProxy(cppcli_titancpp.AntibanHttpCallbackCsProxy* _Val)
	{
		return _Val;
	}
	/// <summary>
	/// Stores the object pointer and count block as given; the counts are not changed here.
	/// </summary>
	internal static void InitProxyPair(std.lt* self, cppcli_titancpp.AntibanHttpCallbackCsProxy* _Px, std._Ref_count_base* _Rx)
	{
		*(int*)self = (int)_Px;
		*(int*)((int)self + 4) = (int)_Rx;
	}
	internal static std.MovablePairSource* ForwardIm(std.MovablePairSource* _Arg)
	{
		return _Arg;
	}
	internal static djinni.WeakCsRef* ForwardWeakCsRef(djinni.WeakCsRef* _Arg)
	{
		return _Arg;
	}
	internal static void MoveAssignJmLz(std.CountRef* self, std.lz* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((int)self + 4) = *(int*)((int)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((int)_Right + 4) = 0;
	}
	internal static std.MovablePairSource* ForwardImValue(std.MovablePairSource* _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Takes the object pointer from _Px rather than from the source, takes the count block from
	/// the source, and then clears the source.
	/// </summary>
	internal static std.lt* MovePairFromIm(std.lt* self, std.MovablePairSource* _Right, cppcli_titancpp.AntibanHttpCallbackCsProxy* _Px)
	{
		*(int*)self = (int)_Px;
		*(int*)((int)self + 4) = *(int*)((int)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((int)_Right + 4) = 0;
		return self;
	}
	internal static void MoveAssignJm(std.CountRef* self, std.CountRef* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((int)self + 4) = *(int*)((int)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((int)_Right + 4) = 0;
	}
	/// <summary>
	/// Despite its name, this moves: the source pair is zeroed after its words are copied.
	/// </summary>
	internal static std.lt* CopyAssignPair(std.lt* self, std.lt* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((int)self + 4) = *(int*)((int)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((int)_Right + 4) = 0;
		return self;
	}
	internal static void ReleaseMbShared(std.mb* self)
	{
		uint counter;
		counter = (uint)(*(int*)((int)self + 4));
		if (counter != 0u)
		{
			dzc(counter);
		}
	}
	/// <summary>
	/// Passes the proxy and handle straight through to ekb.
	/// </summary>
	internal static void ForwardSetCallback(cppcli_titancpp.AntibanHttpCallbackCsProxy* _Obj, djinni.HandleValue* handle)
	{
		ekb(_Obj, handle);
	}
	internal static void InitLzFromIm(std.lz* self, std.MovablePairSource* _Other, cppcli_titancpp.AntibanHttpCallbackCsProxy* _Px)
	{
		*(int*)self = (int)_Px;
		*(int*)((int)self + 4) = *(int*)((int)_Other + 4);
		*(int*)_Other = 0;
		*(int*)((int)_Other + 4) = 0;
	}
	internal static void MoveAssignLz(std.lz* self, std.lz* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((int)self + 4) = *(int*)((int)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((int)_Right + 4) = 0;
	}
	internal static void* PlacementNew(uint size, void* _Where, q.__clr_placement_new_t tag)
	{
		return _Where;
	}
	/// <summary>
	/// Discards the pointer returned by FindAppendPosition.
	/// </summary>
	internal static void AppendPosition(std.NativeByteArray* self, byte* position)
	{
		FindAppendPosition(self, position);
	}
	internal static bp_titancpp.AntibanHttpClient* GetClientPointer(std.fl* self)
	{
		return (bp_titancpp.AntibanHttpClient*)(*(int*)self);
	}
	internal static cppcli_titancpp.AntibanHttpClientCppProxy GetClientProxy(std.fl* cppRef)
	{
		return ent(cppRef);
	}
	internal static std.fl* GetClientSlot(djinni.fp.mp* self)
	{
		return (std.fl*)((int)self + 8);
	}
	[return: MarshalAsAttribute(UnmanagedType.U1)]
	internal static bool HasClient(std.fl* self)
	{
		return *(int*)self != 0;
	}
	internal static std.fl* ResetClientPair(std.fl* self, void* empty)
	{
		*(int*)self = 0;
		*(int*)((int)self + 4) = 0;
		return self;
	}
	internal static std.it* ResetItPair(std.it* self)
	{
		*(int*)self = 0;
		*(int*)((int)self + 4) = 0;
		return self;
	}
	internal static void DestroyBytes(std.NativeByteArray* self)
	{
		eoh(self);
	}
	/// <summary>
	/// Reads and clears the source's end, last and begin words, then stores them in self, leaving
	/// the source as an empty vector. Whatever buffer self held before is overwritten.
	/// </summary>
	internal static std.NativeByteArray* MoveAssignBytes(std.NativeByteArray* self, std.NativeByteArray* _Right)
	{
		byte* first;
		byte* last;
		byte* end;
		end = (byte*)(*(int*)((int)_Right + 8));
		*(int*)((int)_Right + 8) = 0;
		last = (byte*)(*(int*)((int)_Right + 4));
		*(int*)((int)_Right + 4) = 0;
		first = (byte*)(*(int*)_Right);
		*(int*)_Right = 0;
		*(int*)self = (int)first;
		*(int*)((int)self + 4) = (int)last;
		*(int*)((int)self + 8) = (int)end;
		return self;
	}
	internal static std.NativeByteArray* ResetBytes(std.NativeByteArray* self)
	{
		*(int*)self = 0;
		*(int*)((int)self + 4) = 0;
		*(int*)((int)self + 8) = 0;
		return self;
	}
	internal static sbyte* GetKeyDataAt(std.NativeString* self, uint _Off)
	{
		return (sbyte*)((int)ebo((std.ih*)self) + (int)_Off);
	}
	/// <summary>
	/// Runs eoe, then frees the 16-byte object only when bit 0 of flags is set. The pointer is
	/// returned either way, so the same routine serves both destroy-only and destroy-and-free
	/// calls.
	/// </summary>
	internal static void* DestroyClientProxy(djinni.fp.mp* self, uint flags)
	{
		eoe(self);
		if ((flags & 1u) != 0u)
		{
			delete((void*)self, 16u);
		}
		return (void*)self;
	}
	internal static byte* ForwardBytePointer(byte* _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Compares last (offset 4) with end (offset 8). If they differ there is spare capacity and eok
	/// is used; otherwise eol receives last and the position, presumably to grow the buffer.
	/// </summary>
	internal static byte* FindAppendPosition(std.NativeByteArray* self, byte* position)
	{
		uint last;
		last = (uint)(*(int*)((int)self + 4));
		if ((int)last != *(int*)((int)self + 8))
		{
			return eok(self, position);
		}
		return eol(self, last, position);
	}
	internal static std.fl* ForwardClient(std.fl* _Arg)
	{
		return _Arg;
	}
	internal static std.iq* ForwardAllocator(std.iq* _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Writes the new value into *_Val and returns the previous one, like an exchange but not
	/// atomic.
	/// </summary>
	internal static byte* SwapPointer(byte** _Val, void** _New_val)
	{
		int previous;
		previous = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (byte*)previous;
	}
	/// <summary>
	/// The allocator argument and the tag are unused; only the three pointer words are copied.
	/// </summary>
	internal static std.ir* InitIrFromPointers(std.ir* self, std._One_then_variadic_args_t tag, std.iq* _Val1, byte** first, byte** last, byte** end)
	{
		*(int*)self = *(int*)first;
		*(int*)((int)self + 4) = *(int*)last;
		*(int*)((int)self + 8) = *(int*)end;
		return self;
	}
	internal static std.ir* ZeroInitIr(std.ir* self, std._Zero_then_variadic_args_t tag)
	{
		*(int*)self = 0;
		*(int*)((int)self + 4) = 0;
		*(int*)((int)self + 8) = 0;
		return self;
	}
	internal static bp_titancpp.AntibanHttpClient* GetItClientPointer(std.it* self)
	{
		return (bp_titancpp.AntibanHttpClient*)(*(int*)self);
	}
	internal static std.iq* AsAllocator(std.NativeByteArray* self)
	{
		return (std.iq*)self;
	}
	/// <summary>
	/// Returns end − begin (offset 8 minus offset 0), which is the capacity rather than the used
	/// size.
	/// </summary>
	internal static uint GetBytesCount(std.NativeByteArray* self)
	{
		return (uint)(*(int*)((int)self + 8) - *(int*)self);
	}
	internal static uint GetMaxBytes(std.NativeByteArray* self)
	{
		return 2147483647u;
	}
	internal static byte* AllocateFromCount(std.iq* _Al, uint* _Count)
	{
		return AllocateBytes(_Al, (uint)(*(int*)_Count));
	}
	/// <summary>
	/// Returns _Dest advanced by the length of the copied range; the allocator is not used.
	/// </summary>
	internal static byte* CopyRangeToDest(byte* _First, byte* _Last, byte* _Dest, std.iq* _Al)
	{
		CopyBytes(_First, _Last, _Dest);
		return (byte*)((int)_Last - (int)_First + (int)_Dest);
	}
	internal static byte* GetBytePointer(byte** _It)
	{
		return (byte*)(*(int*)_It);
	}
	internal static std.iq* ForwardAllocatorArg(std.iq* _Arg)
	{
		return _Arg;
	}
	internal static byte** ForwardBytePointerPointer(byte** _Arg)
	{
		return _Arg;
	}
	internal static bp_titancpp.AntibanHttpClient* GetClientPointerFromPtr(std.fl* ptr)
	{
		return (bp_titancpp.AntibanHttpClient*)(*(int*)ptr);
	}
	internal static void DestroyRange(byte* _First, byte* _Last, std.iq* _Al)
	{
	}
	internal static std.iq* AsAllocatorFromIr(std.ir* self)
	{
		return (std.iq*)self;
	}
	internal static std.jn* InitJnRange(std.jn* self, byte* _First, byte* _Last, byte* _End)
	{
		*(int*)self = (int)_First;
		*(int*)((int)self + 4) = (int)_Last;
		*(int*)((int)self + 8) = (int)_End;
		return self;
	}
	internal static std.jn* ResetJn(std.jn* self)
	{
		*(int*)self = 0;
		*(int*)((int)self + 4) = 0;
		*(int*)((int)self + 8) = 0;
		return self;
	}
	internal static uint GetMaxAllocatorSize(std.iq* allocator)
	{
		return uint.MaxValue;
	}
	internal static std.iq* AsAllocatorFromBytes(std.NativeByteArray* self)
	{
		return (std.iq*)self;
	}
	internal static std.iq* ForwardAllocatorValue(std.iq* self)
	{
		return self;
	}
	internal static void AssignByte(byte* _Obj, byte* value)
	{
		*_Obj = *value;
	}
	internal static byte* ForwardBytePtr(byte* _Ptr)
	{
		return _Ptr;
	}
	internal static void ConstructByte(std.iq* allocator, byte* _Ptr, byte* value)
	{
		*_Ptr = *value;
	}
	internal static byte* ForwardByteArg(byte* _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// memmove allows overlapping ranges. The returned pointer is one past the last byte written.
	/// </summary>
	internal static byte* CopyBytes(byte* _First, byte* _Last, byte* _Dest)
	{
		uint length;
		length = (uint)((int)_Last - (int)_First);
		memmove((void*)_Dest, (void*)_First, length);
		return (byte*)((int)length + (int)_Dest);
	}
	internal static byte* GetBytePointerValue(byte** _Val)
	{
		return (byte*)(*(int*)_Val);
	}
	/// <summary>
	/// Copies the word at offset 4 into offset 0 and returns it.
	/// </summary>
	internal static byte* GetKbEndPointer(std.kb* self)
	{
		int end;
		end = *(int*)((int)self + 4);
		*(int*)self = end;
		return (byte*)end;
	}
	internal static void ReleaseKbNothing(std.kb* self)
	{
	}
	/// <summary>
	/// Both cursor words start at _Dest; the third word keeps the allocator pointer.
	/// </summary>
	internal static std.kb* InitKbRange(std.kb* self, byte* _Dest, std.iq* _Al_)
	{
		*(int*)self = (int)_Dest;
		*(int*)((int)self + 4) = (int)_Dest;
		*(int*)((int)self + 8) = (int)_Al_;
		return self;
	}
	internal static std.iq* AsAllocatorFromIrPtr(std.ir* self)
	{
		return (std.iq*)self;
	}
	internal static void ReserveNothing(std.NativeByteArray* self, byte* first, byte* last)
	{
	}
	/// <summary>
	/// Grows the capacity (end − begin) by half, caps it at GetMaxBytes, and never returns less
	/// than _Newsize. The check capacity &gt; max − half catches the case where capacity + half
	/// would exceed the maximum. For example, capacity 10 gives half 5 and grown 15, so a request
	/// for 12 yields 15 and a request for 20 yields 20.
	/// </summary>
	internal static uint CalculateGrowCapacity(std.NativeByteArray* self, uint _Newsize)
	{
		uint capacity, half, maxSize;
		uint grown;
		capacity = (uint)(*(int*)((int)self + 8) - *(int*)self);
		maxSize = GetMaxBytes(self);
		half = capacity >> 1;
		if (capacity > maxSize - half)
		{
			return maxSize;
		}
		grown = half + capacity;
		if (grown >= _Newsize)
		{
			return grown;
		}
		else
		{
			return _Newsize;
		}
	}
	internal static byte* AllocateBytes(std.iq* allocator, uint _Count)
	{
		void* block;
		if (_Count == 0u)
		{
			block = null;
		}
		else if (_Count >= 4096u)
		{
			block = AllocateAligned(_Count);
		}
		else
		{
			block = @new(_Count);
		}
		return (byte*)block;
	}
	internal static byte* ForwardBytePtrValue(byte* _Val)
	{
		return _Val;
	}
	internal static byte** ForwardBytePointerArg(byte** _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Copies _Byte_count bytes and ignores _Object_count; the result points just past the copied
	/// bytes.
	/// </summary>
	internal static byte* CopyCharsToDest(sbyte* _First_ch, byte* _Dest, uint _Byte_count, uint _Object_count)
	{
		memmove((void*)_Dest, (void*)_First_ch, _Byte_count);
		return (byte*)((int)_Dest + (int)_Byte_count);
	}
	internal static byte* ForwardByteReference(byte* _Arg)
	{
		return _Arg;
	}
	internal static void ConstructByteAt(std.iq* allocator, byte* _Ptr, byte* value)
	{
		*_Ptr = *value;
	}
	internal static void* PlacementNew(uint size, void* _Where, ap.__clr_placement_new_t tag)
	{
		return _Where;
	}
	internal static void delete(void* block, void* place, ap.__clr_placement_new_t tag)
	{
	}
	internal static std.NativeString* ForwardKeyArg(std.NativeString* _Arg)
	{
		return _Arg;
	}
	internal static int* ForwardIntPointer(int* _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Returns the word at offset 8 of the table.
	/// </summary>
	internal static uint GetCapacity(std.gq* self)
	{
		return (uint)(*(int*)((int)self + 8));
	}
	/// <summary>
	/// Copies the word at offset 4 of the table into result.
	/// </summary>
	internal static std.kd* ReadValueFromGq(std.gq* self, std.kd* result)
	{
		*(int*)result = *(int*)((int)self + 4);
		return result;
	}
	internal static std.kd* ReadValueFromHv(std.hv* self, std.kd* result)
	{
		*(int*)result = *(int*)self;
		return result;
	}
	internal static void* PlacementNew(uint size, void* _Where, z.__clr_placement_new_t tag)
	{
		return _Where;
	}
	internal static void delete(void* block, void* place, z.__clr_placement_new_t tag)
	{
	}
	/// <summary>
	/// Reads the provider handle at offset 12 of the proxy, resolves it to the managed provider and
	/// forwards the call; the value is returned unchanged.
	/// </summary>
	internal static int GetUid32(cppcli_titancpp.EnvironmentInfoProviderCsProxy* self)
	{
		return ResolveEnvironmentInfoProvider((NativeHandle3*)((int)self + 12)).Uid32();
	}
	internal static long GetUid64(cppcli_titancpp.EnvironmentInfoProviderCsProxy* self)
	{
		return ResolveEnvironmentInfoProvider((NativeHandle3*)((int)self + 12)).Uid64();
	}
	internal static int GetAppId(cppcli_titancpp.EnvironmentInfoProviderCsProxy* self)
	{
		return ResolveEnvironmentInfoProvider((NativeHandle3*)((int)self + 12)).Appid();
	}
	internal static cppcli_titancpp.EnvironmentInfoProvider GetProviderFromProxy(cppcli_titancpp.EnvironmentInfoProviderCsProxy* self)
	{
		return ResolveEnvironmentInfoProvider((NativeHandle3*)((int)self + 12));
	}
	/// <summary>
	/// Frees the provider handle held in this slot and clears the slot.
	/// </summary>
	internal static void ReleaseNkProvider(djinni.NativeProviderRef* self)
	{
		FreeGcHandle((NativeHandle3*)self);
	}
	/// <summary>
	/// Gives self its own new handle to the source's provider.
	/// </summary>
	internal static djinni.NativeProviderRef* CopyNkProvider(djinni.NativeProviderRef* self, djinni.NativeProviderRef* source)
	{
		CopyGcHandle((NativeHandle3*)self, (NativeHandle3*)source);
		return self;
	}
	internal static djinni.NativeProviderRef* ForwardNkProvider(djinni.NativeProviderRef* _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Moves the pair and zeros the source, so only self later releases the count block.
	/// </summary>
	internal static std.NativeHandleSlot* MoveAssignNj(std.NativeHandleSlot* self, std.NativeSharedSlot* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((int)self + 4) = *(int*)((int)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((int)_Right + 4) = 0;
		return self;
	}
	/// <summary>
	/// Passes a nonzero count block at offset 4 to dzc; an empty slot is left alone.
	/// </summary>
	internal static void ReleaseNmShared(std.NativeSharedSlot* self)
	{
		uint counter;
		counter = (uint)(*(int*)((int)self + 4));
		if (counter != 0u)
		{
			dzc(counter);
		}
	}
	internal static bp_titancpp.EnvironmentInfoProvider* GetProviderPointer(std.NativeHandleSlotNo* self)
	{
		return (bp_titancpp.EnvironmentInfoProvider*)(*(int*)self);
	}
}
