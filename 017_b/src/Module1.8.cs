/*
 * Static helpers on Module1 that work on native memory laid out as pairs of 32-bit slots, plus
 * GCHandle bridges that let native storage refer to managed SendParams objects. In these pairs,
 * slot 0 holds an object pointer and slot 1 holds the pointer that release helpers pass to
 * ReleaseRefCount. Move helpers copy both slots and then zero the source, so only one holder keeps
 * the count block. Reset helpers zero the slots, and release helpers call ReleaseRefCount only
 * when slot 1 is nonzero. Block helpers find a pair 8 bytes past a block start, and the destroy
 * helpers run a destructor before an optional 16-byte delete. The move and reset helpers overwrite
 * a target without releasing what it held, so callers release or empty a holder before reusing it.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Security;
using fenrivio;

internal partial class Module1 {
    /// <summary>
    /// Reads the GCHandle value stored in the first 4 bytes of the slot, frees it so the handle no
    /// longer keeps its object alive, and then writes 0 into the slot. Converting 0 back to a
    /// GCHandle throws InvalidOperationException, so each allocated handle must be freed exactly
    /// once.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeGcHandle(NativeHandle* handle) {
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)handle);
        gcHandle.Free();
        *(int*)handle = 0;
    }

    /// <summary>
    /// Creates a second, independent GCHandle for the same managed object instead of copying the
    /// handle value. Target and source can then each be freed with FreeGcHandle without
    /// invalidating the other. Any handle already in target is overwritten, not freed.
    /// </summary>
    internal static unsafe NativeHandle* CopyGcHandle(NativeHandle* target, NativeHandle* source) {
        GCHandle sourceHandle = (GCHandle)new IntPtr(*(int*)source);
        IntPtr copy = (IntPtr)GCHandle.Alloc(sourceHandle.Target);
        *(int*)target = (int)copy.ToPointer();
        return target;
    }

    /// <summary>
    /// The payload of an envelope starts 8 bytes past the envelope's address. The returned pointer
    /// points into the envelope itself, so it is valid only while the envelope is.
    /// </summary>
    internal static unsafe djinni.SendParamsHandle* GetEnvelopePayload(djinni.DjinniLayout.MessageEnvelope* envelope) {
        return (djinni.SendParamsHandle*)((byte*)envelope + 8);
    }

    /// <summary>
    /// Reads through GetSendParamsFromHandle and leaves the handle allocated, so the envelope still
    /// owns it.
    /// </summary>
    internal static unsafe cppcli_titancpp.SendParams ReadSendParams(djinni.SendParamsHandle* handle) {
        return GetSendParamsFromHandle((NativeHandle*)handle);
    }

    /// <summary>
    /// Allocates a new GCHandle that keeps value alive until FreeGcHandle runs on this slot. The
    /// slot's previous handle is overwritten without being freed, so a second write to the same
    /// slot leaves the first handle allocated and unreachable.
    /// </summary>
    internal static unsafe djinni.SendParamsHandle* WriteSendParams(djinni.SendParamsHandle* handle, cppcli_titancpp.SendParams value) {
        IntPtr allocated = (IntPtr)GCHandle.Alloc((object)value);
        *(int*)handle = (int)allocated.ToPointer();
        return handle;
    }

    /// <summary>
    /// Returns slot 0 as the native SendParams pointer and leaves the count block in slot 1
    /// untouched, so the caller only borrows the object.
    /// </summary>
    internal static unsafe fenrivio.SendParams* ReadRawPointer(std.RawHandlePair* pair) {
        return (fenrivio.SendParams*)*(int*)pair;
    }

    /// <summary>
    /// The pointer pair sits 8 bytes into the block, after its header, the same offset that
    /// GetEnvelopePayload uses.
    /// </summary>
    internal static unsafe std.NativePointerPair* GetTrailingBlockPointer(djinni.fp.BlockWithHeader* block) {
        return (std.NativePointerPair*)((byte*)block + 8);
    }

    /// <summary>
    /// Tests only slot 0. A pair that has a count block in slot 1 but a null object pointer still
    /// reports false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsPointerSet(std.NativePointerPair* pair) {
        return *(int*)pair != 0;
    }

    /// <summary>
    /// Puts the pair into the empty state without releasing anything, so use it only on fresh
    /// storage or after the contents were moved out. The second argument is never read.
    /// </summary>
    internal static unsafe std.NativePointerPair* ResetPointerPair(std.NativePointerPair* pair, void* unused) {
        ((int*)pair)[0] = 0;
        ((int*)pair)[1] = 0;
        return pair;
    }

    /// <summary>
    /// Same emptying as ResetPointerPair for the raw pair type. A count block in slot 1 is dropped
    /// without a release call.
    /// </summary>
    internal static unsafe std.RawHandlePair* ResetRawPair(std.RawHandlePair* pair) {
        ((int*)pair)[0] = 0;
        ((int*)pair)[1] = 0;
        return pair;
    }

    /// <summary>
    /// Calls DestructBlock first, then frees the 16-byte block only when bit 0 of flags is set.
    /// Flags 1 or 3 free the memory, while flags 0 or 2 leave it to whoever owns the storage. The
    /// block address is returned either way, and after a freeing call it must not be dereferenced.
    /// </summary>
    internal static unsafe void* DestroyBlock(djinni.fp.BlockWithHeader* block, uint flags) {
        DestructBlock(block);
        if ((flags & 1u) != 0u) {
            delete((void*)block, 16u);
        }
        return (void*)block;
    }

    /// <summary>
    /// Returns its argument unchanged. No ownership is taken or transferred, and the other
    /// PassThrough helpers below behave the same way.
    /// </summary>
    internal static unsafe std.NativePointerPair* PassThroughPointerPair(std.NativePointerPair* value) {
        return value;
    }

    internal static unsafe djinni.SendParamsHandle* PassThroughSendParamsHandle(djinni.SendParamsHandle* value) {
        return value;
    }

    /// <summary>
    /// Transfers ownership by copying both slots and then zeroing the source. A later release of
    /// the source then finds slot 1 at 0 and does nothing, so the count is not dropped twice.
    /// Example: source {A, C} and target {X, Y} become target {A, C} and source {0, 0}, and the old
    /// Y count block is not released.
    /// </summary>
    internal static unsafe std.MovablePairSource* MoveFromPairSource(std.MovablePairSource* target, std.SharedPtrPair* source) {
        int* to = (int*)target;
        int* from = (int*)source;
        to[0] = from[0];
        to[1] = from[1];
        from[0] = 0;
        from[1] = 0;
        return target;
    }

    internal static unsafe std.SharedPtrPair* PassThroughSharedPtrPair(std.SharedPtrPair* value) {
        return value;
    }

    /// <summary>
    /// Same move as MoveFromPairSource with different holder types. Afterwards the source is empty
    /// and the target holds both the object pointer and the count block.
    /// </summary>
    internal static unsafe void MoveCellIntoRawPair(std.RawHandlePair* target, std.SharedPtrCell* source) {
        int* to = (int*)target;
        int* from = (int*)source;
        to[0] = from[0];
        to[1] = from[1];
        from[0] = 0;
        from[1] = 0;
    }

    /// <summary>
    /// Identical to ReadSendParams. The handle is neither freed nor replaced.
    /// </summary>
    internal static unsafe cppcli_titancpp.SendParams ReadSendParamsAt(djinni.SendParamsHandle* handle) {
        return GetSendParamsFromHandle((NativeHandle*)handle);
    }

    /// <summary>
    /// Slot 1 is the count block, and a value of 0 means the cell holds none, so no release
    /// happens. Slot 0 keeps its old value, so the cell should be reset before reuse.
    /// </summary>
    internal static unsafe void ReleaseNativeBlock(std.SharedPtrCell* cell) {
        uint refCount = (uint)((int*)cell)[1];
        if (refCount != 0u) {
            ReleaseRefCount((std._Ref_count_base*)refCount);
        }
    }

    /// <summary>
    /// Reinterprets the stored 32-bit value as a GCHandle and casts its target to SendParams
    /// without freeing the handle. A handle whose object is null returns null, which HasSendParams
    /// depends on. An object of another type makes the cast throw InvalidCastException.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe cppcli_titancpp.SendParams GetSendParamsFromHandle(NativeHandle* handle) {
        GCHandle gcHandle = (GCHandle)new IntPtr(*(int*)handle);
        return (cppcli_titancpp.SendParams)gcHandle.Target;
    }

    /// <summary>
    /// Same allocation as WriteSendParams, but on a NativeHandle slot. The previous slot value is
    /// overwritten, not freed.
    /// </summary>
    internal static unsafe NativeHandle* AllocSendParamsHandle(NativeHandle* handle, cppcli_titancpp.SendParams value) {
        IntPtr allocated = (IntPtr)GCHandle.Alloc((object)value);
        *(int*)handle = (int)allocated.ToPointer();
        return handle;
    }

    /// <summary>
    /// True when the handle's object is non-null. The slot must still hold an allocated handle,
    /// because a zero slot throws during the GCHandle conversion instead of returning false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasSendParams(djinni.SendParamsHandle* handle) {
        return GetSendParamsFromHandle((NativeHandle*)handle) != null;
    }

    /// <summary>
    /// Empties the pair without calling ReleaseRefCount, so any count block in slot 1 is dropped
    /// unreleased.
    /// </summary>
    internal static unsafe std.SharedPtrPair* ResetSharedPtrPair(std.SharedPtrPair* pair) {
        ((int*)pair)[0] = 0;
        ((int*)pair)[1] = 0;
        return pair;
    }

    internal static unsafe std.SharedPtrCell* ResetSharedPtrCell(std.SharedPtrCell* cell) {
        ((int*)cell)[0] = 0;
        ((int*)cell)[1] = 0;
        return cell;
    }

    internal static unsafe cppcli_titancpp.SendParamsCsProxy* PassThroughProxy(cppcli_titancpp.SendParamsCsProxy* value) {
        return value;
    }

    /// <summary>
    /// Installs the proxy and its count block with plain stores and no increment, so the pair
    /// adopts the reference the caller already holds.
    /// </summary>
    internal static unsafe void SetProxyWithRefCount(std.SharedPtrPair* pair, cppcli_titancpp.SendParamsCsProxy* proxy, std._Ref_count_base* refCount) {
        ((int*)pair)[0] = (int)proxy;
        ((int*)pair)[1] = (int)refCount;
    }

    /// <summary>
    /// Same two-slot move as the other Move helpers. Only the source is cleared; the target's
    /// previous slots are lost without release.
    /// </summary>
    internal static unsafe void MoveCellIntoHolder(std.CountRef* target, std.SharedPtrCell* source) {
        int* to = (int*)target;
        int* from = (int*)source;
        to[0] = from[0];
        to[1] = from[1];
        from[0] = 0;
        from[1] = 0;
    }

    /// <summary>
    /// Moves the count block from source but writes proxy into slot 0 and discards source's old
    /// slot 0. The target then points at the proxy while sharing the source's count block. Example:
    /// source {A, C} with proxy P gives target {P, C} and source {0, 0}.
    /// </summary>
    internal static unsafe std.SharedPtrPair* MoveSourceWithProxy(std.SharedPtrPair* target, std.MovablePairSource* source, cppcli_titancpp.SendParamsCsProxy* proxy) {
        int* to = (int*)target;
        int* from = (int*)source;
        to[0] = (int)proxy;
        to[1] = from[1];
        from[0] = 0;
        from[1] = 0;
        return target;
    }

    /// <summary>
    /// Borrowed read of slot 0. The count in slot 1 is not touched.
    /// </summary>
    internal static unsafe fenrivio.SendParams* ReadPointerPair(std.NativePointerPair* pair) {
        return (fenrivio.SendParams*)*(int*)pair;
    }

    /// <summary>
    /// Move between two pairs of the same type. If target and source are the same address, the
    /// final zeroing leaves that pair empty.
    /// </summary>
    internal static unsafe std.SharedPtrPair* MoveSharedPtrPair(std.SharedPtrPair* target, std.SharedPtrPair* source) {
        int* to = (int*)target;
        int* from = (int*)source;
        to[0] = from[0];
        to[1] = from[1];
        from[0] = 0;
        from[1] = 0;
        return target;
    }

    /// <summary>
    /// Forwards both arguments to InitializeProxy unchanged.
    /// </summary>
    internal static unsafe void BindProxy(cppcli_titancpp.SendParamsCsProxy* proxy, djinni.HandleValue* handle) {
        InitializeProxy(proxy, handle);
    }

    /// <summary>
    /// Same payload swap as MoveSourceWithProxy, but the result goes into a cell and nothing is
    /// returned.
    /// </summary>
    internal static unsafe void MoveSourceProxyIntoCell(std.SharedPtrCell* target, std.MovablePairSource* source, cppcli_titancpp.SendParamsCsProxy* proxy) {
        int* to = (int*)target;
        int* from = (int*)source;
        to[0] = (int)proxy;
        to[1] = from[1];
        from[0] = 0;
        from[1] = 0;
    }

    /// <summary>
    /// Cell-to-cell move. Both source slots end at 0.
    /// </summary>
    internal static unsafe void MoveSharedPtrCell(std.SharedPtrCell* target, std.SharedPtrCell* source) {
        int* to = (int*)target;
        int* from = (int*)source;
        to[0] = from[0];
        to[1] = from[1];
        from[0] = 0;
        from[1] = 0;
    }

    /// <summary>
    /// Returns the given address without allocating anything; size and tag are ignored, so
    /// construction happens in storage the caller already owns. The overload taking the other tag
    /// type behaves identically.
    /// </summary>
    internal static unsafe void* PlacementNew(uint size, void* where, bg.__clr_placement_new_t tag) {
        return where;
    }

    /// <summary>
    /// Borrowed read of slot 0 as a Titancpp pointer.
    /// </summary>
    internal static unsafe fenrivio.Titancpp* ReadTitancppPointer(std.TitancppRefPair* pair) {
        return (fenrivio.Titancpp*)*(int*)pair;
    }

    /// <summary>
    /// Delegates to CreateTitancppProxy with the same pair pointer.
    /// </summary>
    internal static unsafe cppcli_titancpp.TitancppCppProxy GetTitancppProxy(std.TitancppRefPair* cppRef) {
        return CreateTitancppProxy(cppRef);
    }

    /// <summary>
    /// Titancpp blocks keep their pair at the same 8-byte offset as the other block type.
    /// </summary>
    internal static unsafe std.TitancppRefPair* GetTitancppBlockPointer(djinni.fp.TitancppBlock* block) {
        return (std.TitancppRefPair*)((byte*)block + 8);
    }

    /// <summary>
    /// Tests slot 0 only, like IsPointerSet.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasTitancppPointer(std.TitancppRefPair* pair) {
        return *(int*)pair != 0;
    }

    /// <summary>
    /// Releases the count block in slot 1 only when it is nonzero. Slot 0 is left as is.
    /// </summary>
    internal static unsafe void ReleaseTitancppBlock(std.TitancppRefPair* pair) {
        uint refCount = (uint)((int*)pair)[1];
        if (refCount != 0u) {
            ReleaseRefCount((std._Ref_count_base*)refCount);
        }
    }

    /// <summary>
    /// Empties the pair without releasing it. The second parameter is not read.
    /// </summary>
    internal static unsafe std.TitancppRefPair* ResetTitancppPair(std.TitancppRefPair* pair, void* unused) {
        ((int*)pair)[0] = 0;
        ((int*)pair)[1] = 0;
        return pair;
    }

    internal static unsafe std.TitancppCell* ResetTitancppCell(std.TitancppCell* cell) {
        ((int*)cell)[0] = 0;
        ((int*)cell)[1] = 0;
        return cell;
    }

    /// <summary>
    /// Mirrors DestroyBlock: destruct first, then delete 16 bytes only when flags bit 0 is set. The
    /// returned address is stale after a freeing call.
    /// </summary>
    internal static unsafe void* DestroyTitancppBlock(djinni.fp.TitancppBlock* block, uint flags) {
        DestructTitancppBlock(block);
        if ((flags & 1u) != 0u) {
            delete((void*)block, 16u);
        }
        return (void*)block;
    }

    internal static unsafe std.TitancppRefPair* PassThroughTitancppPair(std.TitancppRefPair* value) {
        return value;
    }

    /// <summary>
    /// Same conditional release as ReleaseTitancppBlock for the cell type.
    /// </summary>
    internal static unsafe void ReleaseTitancppCellBlock(std.TitancppCell* cell) {
        uint refCount = (uint)((int*)cell)[1];
        if (refCount != 0u) {
            ReleaseRefCount((std._Ref_count_base*)refCount);
        }
    }

    internal static unsafe fenrivio.Titancpp* ReadTitancppCellPointer(std.TitancppCell* cell) {
        return (fenrivio.Titancpp*)*(int*)cell;
    }

    internal static unsafe fenrivio.Titancpp* ReadTitancppPairPointer(std.TitancppRefPair* pair) {
        return (fenrivio.Titancpp*)*(int*)pair;
    }

    internal static unsafe void* PlacementNew(uint size, void* where, bb.__clr_placement_new_t tag) {
        return where;
    }

    /// <summary>
    /// Returns the 32-bit word at byte offset 4 of the count block, read directly without calling
    /// any helper.
    /// </summary>
    internal static unsafe int GetUseCount(std._Ref_count_base* refCount) {
        return ((int*)refCount)[1];
    }

    /// <summary>
    /// The spinLock argument is only returned, and the lock itself is taken by
    /// _Lock_shared_ptr_spin_lock. Each call must be paired with UnlockSharedPtrSpin.
    /// </summary>
    internal static unsafe std._Shared_ptr_spin_lock* LockSharedPtrSpin(std._Shared_ptr_spin_lock* spinLock) {
        _Lock_shared_ptr_spin_lock();
        return spinLock;
    }

    /// <summary>
    /// The argument is not used; the unlock goes through _Unlock_shared_ptr_spin_lock, matching
    /// LockSharedPtrSpin.
    /// </summary>
    internal static unsafe void UnlockSharedPtrSpin(std._Shared_ptr_spin_lock* spinLock) {
        _Unlock_shared_ptr_spin_lock();
    }

    /// <summary>
    /// Copies by treating both paths as NativeString2 and calling AssignNativeString2. This depends
    /// on the path's string sitting at offset 0.
    /// </summary>
    internal static unsafe std.experimental.filesystem.v1.path* AssignFsPath(std.experimental.filesystem.v1.path* target, std.experimental.filesystem.v1.path* source) {
        AssignNativeString2((std.NativeString2*)target, (std.NativeString2*)source);
        return target;
    }

    /// <summary>
    /// Move variant of AssignFsPath, using MoveAssignNativeString2 on the same reinterpreted
    /// addresses.
    /// </summary>
    internal static unsafe std.experimental.filesystem.v1.path* MoveAssignFsPath(std.experimental.filesystem.v1.path* target, std.experimental.filesystem.v1.path* source) {
        MoveAssignNativeString2((std.NativeString2*)target, (std.NativeString2*)source);
        return target;
    }

    /// <summary>
    /// A status is two 32-bit words, and both are copied so the target does not depend on the
    /// source afterwards.
    /// </summary>
    internal static unsafe std.experimental.filesystem.v1.file_status* CopyFileStatus(std.experimental.filesystem.v1.file_status* target, std.experimental.filesystem.v1.file_status* source) {
        ((int*)target)[0] = ((int*)source)[0];
        ((int*)target)[1] = ((int*)source)[1];
        return target;
    }

    /// <summary>
    /// Destruction is delegated to DestroyAlmCell on the same address.
    /// </summary>
    internal static unsafe void ReleaseAkhCell(std.AkhCell* cell) {
        DestroyAlmCell((std.AlmCell*)cell);
    }

    /// <summary>
    /// Same NativeString2 copy as AssignFsPath, applied to BasePath.
    /// </summary>
    internal static unsafe basex.BasePath* AssignBasePath(basex.BasePath* target, basex.BasePath* source) {
        AssignNativeString2((std.NativeString2*)target, (std.NativeString2*)source);
        return target;
    }

    internal static unsafe basex.BasePath* MoveAssignBasePath(basex.BasePath* target, basex.BasePath* source) {
        MoveAssignNativeString2((std.NativeString2*)target, (std.NativeString2*)source);
        return target;
    }

    /// <summary>
    /// Has an empty body; the logger is neither read nor changed.
    /// </summary>
    internal static unsafe void ResetLoggerSink(basex.ILogger* logger) {
    }

    internal static unsafe std.LoggerHandleSlot* ResetLoggerPtr(std.LoggerHandleSlot* slot) {
        ((int*)slot)[0] = 0;
        ((int*)slot)[1] = 0;
        return slot;
    }

    /// <summary>
    /// Destroys the cell through DestroyTitancppImplCell at the same address.
    /// </summary>
    internal static unsafe void ReleaseAklCell(std.AklCell* cell) {
        DestroyTitancppImplCell((std.TitancppImplCell*)cell);
    }

    internal static unsafe std.NervImplPtr* ResetNervImplPtr(std.NervImplPtr* ptr) {
        ((int*)ptr)[0] = 0;
        ((int*)ptr)[1] = 0;
        return ptr;
    }

    internal static unsafe std.NervImplCell* ResetNervImplCell(std.NervImplCell* cell) {
        ((int*)cell)[0] = 0;
        ((int*)cell)[1] = 0;
        return cell;
    }

    internal static unsafe std.MediaProtoXImplPtr* ResetMediaProtoXImplPtr(std.MediaProtoXImplPtr* ptr) {
        ((int*)ptr)[0] = 0;
        ((int*)ptr)[1] = 0;
        return ptr;
    }

    internal static unsafe std.MediaProtoXImplCell* ResetMediaProtoXImplCell(std.MediaProtoXImplCell* cell) {
        ((int*)cell)[0] = 0;
        ((int*)cell)[1] = 0;
        return cell;
    }

    internal static unsafe std.FmCell* ResetFmCell(std.FmCell* cell) {
        ((int*)cell)[0] = 0;
        ((int*)cell)[1] = 0;
        return cell;
    }

    /// <summary>
    /// Passes source through ForwardAkrCell, empties the target, and moves both slots out of the
    /// forwarded cell, leaving that cell zeroed. The first pair of zero stores is immediately
    /// overwritten, so the target's previous contents are discarded without release.
    /// </summary>
    internal static unsafe titancpp.ep.__l2.EpAkqCell* MoveIntoEpAkqCell(titancpp.ep.__l2.EpAkqCell* cell, std.AkrCell* source) {
        std.AkrCell* forwarded = ForwardAkrCell(source);
        int* to = (int*)cell;
        int* from = (int*)forwarded;
        to[0] = 0;
        to[1] = 0;
        to[0] = from[0];
        to[1] = from[1];
        from[0] = 0;
        from[1] = 0;
        return cell;
    }

    internal static unsafe void ReleaseEpAkqCell(titancpp.ep.__l2.EpAkqCell* cell) {
        DestroyTitancppImplCell((std.TitancppImplCell*)cell);
    }

    /// <summary>
    /// The NervImpl pointer lives at byte offset 12 of the TitancppImpl. When it is 0, the flag is
    /// dropped and the caller gets no indication that nothing was set.
    /// </summary>
    internal static unsafe void SetTitancppAvailable(titancpp.TitancppImpl* impl, [MarshalAs(UnmanagedType.U1)] bool available) {
        int nerv = *(int*)((byte*)impl + 12);
        if (nerv != 0) {
            SetNervAvailable((titancpp.NervImpl*)nerv, available);
        }
    }

    /// <summary>
    /// Tears down the parts of a TitancppImpl in a fixed order: NervImpl at offset 12, the word at
    /// 20, the word at 52, then the word at 60. The words at 12, 20 and 60 are skipped when zero,
    /// but FreeTrailingBuffer always receives the word at 52, including 0. The impl's own memory is
    /// not freed, and the fields are not cleared.
    /// </summary>
    internal static unsafe void DisposeTitancppImpl(titancpp.TitancppImpl* impl) {
        int nerv = *(int*)((byte*)impl + 12);
        if (nerv != 0) {
            ResetNervAvailable((titancpp.NervImpl*)nerv);
        }
        uint secondary = (uint)*(int*)((byte*)impl + 20);
        if (secondary != 0u) {
            DisposeSecondaryImpl(secondary);
        }
        FreeTrailingBuffer(*(int*)((byte*)impl + 52));
        uint tertiary = (uint)*(int*)((byte*)impl + 60);
        if (tertiary != 0u) {
            DisposeTertiaryImpl(tertiary);
        }
    }

    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    internal static unsafe std.NativeString2* PassThroughPathBase(std.NativeString2* value) {
        return value;
    }

    /// <summary>
    /// Borrowed read of slot 0 as a MsgHandler pointer.
    /// </summary>
    internal static unsafe basex.MsgHandler* ReadMsgHandlerPointer(std.MsgHandlerCell* cell) {
        return (basex.MsgHandler*)*(int*)cell;
    }

    internal static unsafe titancpp.TitancppImpl* ReadTitancppImplPointer(std.TitancppImplPtr* ptr) {
        return (titancpp.TitancppImpl*)*(int*)ptr;
    }

    internal static unsafe titancpp.NervImpl* ReadNervImplPointer(std.NervImplPtr* ptr) {
        return (titancpp.NervImpl*)*(int*)ptr;
    }

    internal static unsafe titancpp.MediaProtoXImpl* ReadMediaProtoXImplPointer(std.MediaProtoXImplPtr* ptr) {
        return (titancpp.MediaProtoXImpl*)*(int*)ptr;
    }

    internal static unsafe titancpp.LoggerImpl* ReadLoggerImplPointer(std.LoggerImplPtr* ptr) {
        return (titancpp.LoggerImpl*)*(int*)ptr;
    }

    internal static unsafe antiban.AntibanImpl* ReadAntibanImplPointer(std.AntibanImplPtr* ptr) {
        return (antiban.AntibanImpl*)*(int*)ptr;
    }

    internal static unsafe fenrivio.Logger* ReadNativeLoggerPointer(std.LoggerHandleSlot* slot) {
        return (fenrivio.Logger*)*(int*)slot;
    }

    /// <summary>
    /// Moves a TitancppImplPtr into a TitancppRefPair. Both use the two-slot layout, so the object
    /// pointer and count block carry over and the source becomes empty.
    /// </summary>
    internal static unsafe std.TitancppRefPair* MoveIntoTitancppPair(std.TitancppRefPair* target, std.TitancppImplPtr* source) {
        int* to = (int*)target;
        int* from = (int*)source;
        to[0] = from[0];
        to[1] = from[1];
        from[0] = 0;
        from[1] = 0;
        return target;
    }

    /// <summary>
    /// Conditional release of slot 1 for AntibanImplPtr. Slot 0 is not cleared.
    /// </summary>
    internal static unsafe void ReleaseAntibanImplBlock(std.AntibanImplPtr* ptr) {
        uint refCount = (uint)((int*)ptr)[1];
        if (refCount != 0u) {
            ReleaseRefCount((std._Ref_count_base*)refCount);
        }
    }

    internal static unsafe void ReleaseAlhCellBlock(std.AlhCell* cell) {
        uint refCount = (uint)((int*)cell)[1];
        if (refCount != 0u) {
            ReleaseRefCount((std._Ref_count_base*)refCount);
        }
    }

    internal static unsafe void ReleaseAlgCellBlock(std.AlgCell* cell) {
        uint refCount = (uint)((int*)cell)[1];
        if (refCount != 0u) {
            ReleaseRefCount((std._Ref_count_base*)refCount);
        }
    }

    /// <summary>
    /// Checks only slot 0 of the MediaProtoXImpl pointer.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasMediaProtoXImpl(std.MediaProtoXImplPtr* ptr) {
        return *(int*)ptr != 0;
    }

    /// <summary>
    /// Calls ReleaseRefCount only when slot 1 is nonzero. An empty pointer is a no-op.
    /// </summary>
    internal static unsafe void ReleaseMediaProtoXBlock(std.MediaProtoXImplPtr* ptr) {
        uint refCount = (uint)((int*)ptr)[1];
        if (refCount != 0u) {
            ReleaseRefCount((std._Ref_count_base*)refCount);
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasNervImpl(std.NervImplPtr* ptr) {
        return *(int*)ptr != 0;
    }

    /// <summary>
    /// Same conditional release for NervImplPtr.
    /// </summary>
    internal static unsafe void ReleaseNervImplBlock(std.NervImplPtr* ptr) {
        uint refCount = (uint)((int*)ptr)[1];
        if (refCount != 0u) {
            ReleaseRefCount((std._Ref_count_base*)refCount);
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasLoggerImpl(std.LoggerImplPtr* ptr) {
        return *(int*)ptr != 0;
    }

    /// <summary>
    /// Same conditional release for LoggerImplPtr.
    /// </summary>
    internal static unsafe void ReleaseLoggerImplBlock(std.LoggerImplPtr* ptr) {
        uint refCount = (uint)((int*)ptr)[1];
        if (refCount != 0u) {
            ReleaseRefCount((std._Ref_count_base*)refCount);
        }
    }

    internal static unsafe void ReleaseReportDelegateBlock(std.ReportDelegatePtr* ptr) {
        uint refCount = (uint)((int*)ptr)[1];
        if (refCount != 0u) {
            ReleaseRefCount((std._Ref_count_base*)refCount);
        }
    }

    /// <summary>
    /// Destroys the cell through DestroyTitancppImplCell, the same routine ReleaseEpAkqCell uses.
    /// </summary>
    internal static unsafe void ReleaseAkrCell(std.AkrCell* cell) {
        DestroyTitancppImplCell((std.TitancppImplCell*)cell);
    }

    /// <summary>
    /// Move assignment. When target and other are the same address, the zeroing runs after the
    /// copy, so the cell ends up empty.
    /// </summary>
    internal static unsafe std.AkrCell* MoveAssignAkrCell(std.AkrCell* target, std.AkrCell* other) {
        int* to = (int*)target;
        int* from = (int*)other;
        to[0] = from[0];
        to[1] = from[1];
        from[0] = 0;
        from[1] = 0;
        return target;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasTitancppImpl(std.TitancppImplPtr* ptr) {
        return *(int*)ptr != 0;
    }

    /// <summary>
    /// Same conditional release for TitancppImplPtr.
    /// </summary>
    internal static unsafe void ReleaseTitancppImplBlock(std.TitancppImplPtr* ptr) {
        uint refCount = (uint)((int*)ptr)[1];
        if (refCount != 0u) {
            ReleaseRefCount((std._Ref_count_base*)refCount);
        }
    }

    internal static unsafe std.AklCell* ResetAklCell(std.AklCell* cell) {
        ((int*)cell)[0] = 0;
        ((int*)cell)[1] = 0;
        return cell;
    }

    /// <summary>
    /// Transfers the logger handle slot and empties the source. The target's earlier value is
    /// overwritten without release.
    /// </summary>
    internal static unsafe std.LoggerHandleSlot* MoveAssignLoggerPtr(std.LoggerHandleSlot* target, std.LoggerHandleSlot* source) {
        int* to = (int*)target;
        int* from = (int*)source;
        to[0] = from[0];
        to[1] = from[1];
        from[0] = 0;
        from[1] = 0;
        return target;
    }

    internal static unsafe basex.MsgHandler* ReadMsgHandlerFromPtr(std.MsgHandlerPtr* ptr) {
        return (basex.MsgHandler*)*(int*)ptr;
    }

    internal static unsafe void ReleaseMsgHandlerCellBlock(std.MsgHandlerCell* cell) {
        uint refCount = (uint)((int*)cell)[1];
        if (refCount != 0u) {
            ReleaseRefCount((std._Ref_count_base*)refCount);
        }
    }

    /// <summary>
    /// Forwards to DestroyAlmCell; ReleaseAkhCell reaches the same routine.
    /// </summary>
    internal static unsafe void ReleaseAlmCell(std.AlmCell* cell) {
        DestroyAlmCell(cell);
    }

    internal static unsafe void ReleaseAljCellBlock(std.AljCell* cell) {
        uint refCount = (uint)((int*)cell)[1];
        if (refCount != 0u) {
            ReleaseRefCount((std._Ref_count_base*)refCount);
        }
    }

    /// <summary>
    /// Forwards to DestroyAkvCell.
    /// </summary>
    internal static unsafe void ReleaseAkvCell(std.AkvCell* cell) {
        DestroyAkvCell(cell);
    }

    internal static unsafe void ReleaseAlqCellBlock(std.AlqCell* cell) {
        uint refCount = (uint)((int*)cell)[1];
        if (refCount != 0u) {
            ReleaseRefCount((std._Ref_count_base*)refCount);
        }
    }

    /// <summary>
    /// Finds the length by scanning to the first zero byte, then calls the three-argument overload.
    /// Example: the bytes 'a', 'b', 0 give length 2, and a text whose first byte is 0 gives length
    /// 0. text must be non-null and zero-terminated, since the scan stops only at a zero byte.
    /// </summary>
    internal static unsafe std.NativeString* AssignFromCString(std.NativeString* target, sbyte* text) {
        sbyte* end = text;
        while (*end != 0) {
            end++;
        }
        int length = (int)(end - text);
        return AssignFromCString(target, text, (uint)length);
    }

    /// <summary>
    /// Empties the cell without releasing it.
    /// </summary>
    internal static unsafe std.MsgHandlerCell* ResetMsgHandlerCell(std.MsgHandlerCell* cell) {
        ((int*)cell)[0] = 0;
        ((int*)cell)[1] = 0;
        return cell;
    }

    internal static unsafe std.MsgHandlerPtr* ResetMsgHandlerPtr(std.MsgHandlerPtr* ptr) {
        ((int*)ptr)[0] = 0;
        ((int*)ptr)[1] = 0;
        return ptr;
    }

    internal static unsafe std.AnkCell* ResetAnkCell(std.AnkCell* cell) {
        ((int*)cell)[0] = 0;
        ((int*)cell)[1] = 0;
        return cell;
    }

    internal static unsafe std.AnlCell* ResetAnlCell(std.AnlCell* cell) {
        ((int*)cell)[0] = 0;
        ((int*)cell)[1] = 0;
        return cell;
    }

    internal static unsafe std.AntibanImplPtr* ResetAntibanImplPtr(std.AntibanImplPtr* ptr) {
        ((int*)ptr)[0] = 0;
        ((int*)ptr)[1] = 0;
        return ptr;
    }

    internal static unsafe std.AnmCell* ResetAnmCell(std.AnmCell* cell) {
        ((int*)cell)[0] = 0;
        ((int*)cell)[1] = 0;
        return cell;
    }

    internal static unsafe std.LoggerImplPtr* ResetLoggerImplPtr(std.LoggerImplPtr* ptr) {
        ((int*)ptr)[0] = 0;
        ((int*)ptr)[1] = 0;
        return ptr;
    }

    internal static unsafe std.AnnCell* ResetAnnCell(std.AnnCell* cell) {
        ((int*)cell)[0] = 0;
        ((int*)cell)[1] = 0;
        return cell;
    }

    internal static unsafe std.AnoCell* ResetAnoCell(std.AnoCell* cell) {
        ((int*)cell)[0] = 0;
        ((int*)cell)[1] = 0;
        return cell;
    }

    internal static unsafe std.ReportDelegatePtr* ResetReportDelegatePtr(std.ReportDelegatePtr* ptr) {
        ((int*)ptr)[0] = 0;
        ((int*)ptr)[1] = 0;
        return ptr;
    }

    internal static unsafe std.AnpCell* ResetAnpCell(std.AnpCell* cell) {
        ((int*)cell)[0] = 0;
        ((int*)cell)[1] = 0;
        return cell;
    }

    /// <summary>
    /// Empties the pointer and drops any count block without release.
    /// </summary>
    internal static unsafe std.TitancppImplPtr* ResetTitancppImplPtr(std.TitancppImplPtr* ptr) {
        ((int*)ptr)[0] = 0;
        ((int*)ptr)[1] = 0;
        return ptr;
    }

    internal static unsafe std.TitancppImplCell* ResetTitancppImplCell(std.TitancppImplCell* cell) {
        ((int*)cell)[0] = 0;
        ((int*)cell)[1] = 0;
        return cell;
    }

    /// <summary>
    /// Has an empty body; the tag is not read.
    /// </summary>
    internal static unsafe void ReleaseIaTag(std.IaTag* tag) {
    }

    internal static unsafe void ReleaseIgTag(std.IgTag* tag) {
    }

    internal static unsafe std.LoggerHandleSlot* PassThroughLoggerPtr(std.LoggerHandleSlot* value) {
        return value;
    }

    internal static unsafe a.AhxCell* PassThroughAhxCell(a.AhxCell* value) {
        return value;
    }

    internal static unsafe basex.MsgHandler* PassThroughMsgHandler(basex.MsgHandler* value) {
        return value;
    }

    internal static unsafe titancpp.ep.__l2.EpAkqCell* PassThroughEpAkqCell(titancpp.ep.__l2.EpAkqCell* value) {
        return value;
    }

    /// <summary>
    /// Calls StoreEpAkqCell on the same cell address and stores the returned pointer in the word at
    /// byte offset 36 of the cell.
    /// </summary>
    internal static unsafe void SetAlmFromEpAkqCell(std.AlmCell* cell, titancpp.ep.__l2.EpAkqCell* value) {
        *(int*)((byte*)cell + 36) = (int)StoreEpAkqCell((std.ApnCell*)cell, value);
    }

    internal static unsafe titancpp.NervImpl* PassThroughNervImpl(titancpp.NervImpl* value) {
        return value;
    }

    /// <summary>
    /// Adopts the NervImpl and its count block with plain stores and no increment.
    /// </summary>
    internal static unsafe void SetNervImplWithRefCount(std.NervImplPtr* ptr, titancpp.NervImpl* impl, std._Ref_count_base* refCount) {
        ((int*)ptr)[0] = (int)impl;
        ((int*)ptr)[1] = (int)refCount;
    }

    internal static unsafe titancpp.MediaProtoXImpl* PassThroughMediaProtoXImpl(titancpp.MediaProtoXImpl* value) {
        return value;
    }

    /// <summary>
    /// Same adoption pattern for MediaProtoXImpl.
    /// </summary>
    internal static unsafe void SetMediaProtoXImplWithRefCount(std.MediaProtoXImplPtr* ptr, titancpp.MediaProtoXImpl* impl, std._Ref_count_base* refCount) {
        ((int*)ptr)[0] = (int)impl;
        ((int*)ptr)[1] = (int)refCount;
    }

    internal static unsafe antiban.AntibanImpl* PassThroughAntibanImpl(antiban.AntibanImpl* value) {
        return value;
    }

    /// <summary>
    /// Same adoption pattern for AntibanImpl.
    /// </summary>
    internal static unsafe void SetAntibanImplWithRefCount(std.AntibanImplPtr* ptr, antiban.AntibanImpl* impl, std._Ref_count_base* refCount) {
        ((int*)ptr)[0] = (int)impl;
        ((int*)ptr)[1] = (int)refCount;
    }

    internal static unsafe std.LoggerHandleSlot* PassThroughLoggerHandle(std.LoggerHandleSlot* value) {
        return value;
    }

    internal static unsafe titancpp.LoggerImpl* PassThroughLoggerImpl(titancpp.LoggerImpl* value) {
        return value;
    }

    /// <summary>
    /// Same adoption pattern for LoggerImpl.
    /// </summary>
    internal static unsafe void SetLoggerImplWithRefCount(std.LoggerImplPtr* ptr, titancpp.LoggerImpl* impl, std._Ref_count_base* refCount) {
        ((int*)ptr)[0] = (int)impl;
        ((int*)ptr)[1] = (int)refCount;
    }

    internal static unsafe std.AfqCell* PassThroughAfqCell(std.AfqCell* value) {
        return value;
    }

    internal static unsafe titancpp.ReportDelegateImpl* PassThroughReportDelegateImpl(titancpp.ReportDelegateImpl* value) {
        return value;
    }

    /// <summary>
    /// Same adoption pattern for ReportDelegateImpl.
    /// </summary>
    internal static unsafe void SetReportDelegateImplWithRefCount(std.ReportDelegatePtr* ptr, titancpp.ReportDelegateImpl* impl, std._Ref_count_base* refCount) {
        ((int*)ptr)[0] = (int)impl;
        ((int*)ptr)[1] = (int)refCount;
    }

    internal static unsafe std.NativeHandleSlot* PassThroughNjCell(std.NativeHandleSlot* value) {
        return value;
    }

    internal static unsafe std.ReportDelegatePtr* PassThroughReportDelegatePtr(std.ReportDelegatePtr* value) {
        return value;
    }

    internal static unsafe std.LoggerImplPtr* PassThroughLoggerImplPtr(std.LoggerImplPtr* value) {
        return value;
    }

    internal static unsafe titancpp.TitancppImpl* PassThroughTitancppImpl(titancpp.TitancppImpl* value) {
        return value;
    }

    internal static unsafe std.TitancppImplPtr* PassThroughTitancppImplPtr(std.TitancppImplPtr* value) {
        return value;
    }

    /// <summary>
    /// Moves a TitancppImplCell into a TitancppCell and leaves the source empty.
    /// </summary>
    internal static unsafe void MoveIntoTitancppCell(std.TitancppCell* target, std.TitancppImplCell* source) {
        int* to = (int*)target;
        int* from = (int*)source;
        to[0] = from[0];
        to[1] = from[1];
        from[0] = 0;
        from[1] = 0;
    }

    /// <summary>
    /// Copies other into target only when other has a count block and TryIncrementRefCount
    /// succeeds. Other keeps its contents, because the count was raised for the new copy. Example:
    /// other {A, 0} returns false without calling TryIncrementRefCount. On false, target is left
    /// unwritten.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryAcquireAkrCell(std.TitancppImplCell* target, std.AkrCell* other) {
        uint refCount = (uint)((int*)other)[1];
        if (refCount != 0u && TryIncrementRefCount((std._Ref_count_base*)refCount)) {
            ((int*)target)[0] = ((int*)other)[0];
            ((int*)target)[1] = ((int*)other)[1];
            return true;
        }
        return false;
    }

    internal static unsafe std.AkrCell* PassThroughAkrCell(std.AkrCell* value) {
        return value;
    }

    /// <summary>
    /// Move assignment between TitancppImplCells. A self-move leaves the cell empty.
    /// </summary>
    internal static unsafe void MoveAssignTitancppImplCell(std.TitancppImplCell* target, std.TitancppImplCell* source) {
        int* to = (int*)target;
        int* from = (int*)source;
        to[0] = from[0];
        to[1] = from[1];
        from[0] = 0;
        from[1] = 0;
    }

    internal static unsafe void MoveAssignPvCell(std.LoggerSlot* target, std.LoggerSlot* source) {
        int* to = (int*)target;
        int* from = (int*)source;
        to[0] = from[0];
        to[1] = from[1];
        from[0] = 0;
        from[1] = 0;
    }

    /// <summary>
    /// Initializes the cell as empty. Tag and value are not read, so value is not stored.
    /// </summary>
    internal static unsafe std.AouCell* InitAouEmpty(std.AouCell* cell, std._One_then_variadic_args_t tag, std.AotArg* value) {
        ((int*)cell)[0] = 0;
        ((int*)cell)[1] = 0;
        return cell;
    }

    internal static unsafe std.IgTag* PassThroughIgTag(std.IgTag* value) {
        return value;
    }

    internal static unsafe std.IjTag* PassThroughIjTag(std.IjTag* value) {
        return value;
    }

    /// <summary>
    /// Returns word 0 of the buffer as a byte pointer. The buffer is three words wide, as
    /// ResetAozBuffer shows.
    /// </summary>
    internal static unsafe sbyte* ReadAozPointer(std.AozBuffer* buffer) {
        return (sbyte*)*(int*)buffer;
    }

    /// <summary>
    /// Forwards newSize and value unchanged to AssignAozRange.
    /// </summary>
    internal static unsafe void AssignAozBuffer(std.AozBuffer* buffer, uint newSize, sbyte* value) {
        AssignAozRange(buffer, newSize, value);
    }

    /// <summary>
    /// Storage is freed through FreeAozStorage. The buffer words are not cleared here.
    /// </summary>
    internal static unsafe void ReleaseAozBuffer(std.AozBuffer* buffer) {
        FreeAozStorage(buffer);
    }

    /// <summary>
    /// Zeroes all three words, one more than the two-slot holders have.
    /// </summary>
    internal static unsafe std.AozBuffer* ResetAozBuffer(std.AozBuffer* buffer) {
        ((int*)buffer)[0] = 0;
        ((int*)buffer)[1] = 0;
        ((int*)buffer)[2] = 0;
        return buffer;
    }

    /// <summary>
    /// The handler object sits 12 bytes into the holder and is destroyed there. The holder's own
    /// memory is not freed.
    /// </summary>
    internal static unsafe void ReleaseMsgHandlerHolder(std.MsgHandlerHolder* holder) {
        DestroyMsgHandler((basex.MsgHandler*)((byte*)holder + 12));
    }

    /// <summary>
    /// Conditional release of slot 1 for AnmCell.
    /// </summary>
    internal static unsafe void ReleaseAnmBlock(std.AnmCell* cell) {
        uint refCount = (uint)((int*)cell)[1];
        if (refCount != 0u) {
            ReleaseRefCount((std._Ref_count_base*)refCount);
        }
    }

    /// <summary>
    /// Borrowed read of slot 0 as an AntibanImpl pointer.
    /// </summary>
    internal static unsafe antiban.AntibanImpl* ReadAntibanImplFromAnm(std.AnmCell* cell) {
        return (antiban.AntibanImpl*)*(int*)cell;
    }

    internal static unsafe std.AntibanImplPtr* MoveAssignAntibanImplPtr(std.AntibanImplPtr* target, std.AntibanImplPtr* source) {
        int* to = (int*)target;
        int* from = (int*)source;
        to[0] = from[0];
        to[1] = from[1];
        from[0] = 0;
        from[1] = 0;
        return target;
    }

    internal static unsafe void ReleaseAnlCellBlock(std.AnlCell* cell) {
        uint refCount = (uint)((int*)cell)[1];
        if (refCount != 0u) {
            ReleaseRefCount((std._Ref_count_base*)refCount);
        }
    }

    internal static unsafe void ReleaseAnkCellBlock(std.AnkCell* cell) {
        uint refCount = (uint)((int*)cell)[1];
        if (refCount != 0u) {
            ReleaseRefCount((std._Ref_count_base*)refCount);
        }
    }

    internal static unsafe void ReleaseAnnCellBlock(std.AnnCell* cell) {
        uint refCount = (uint)((int*)cell)[1];
        if (refCount != 0u) {
            ReleaseRefCount((std._Ref_count_base*)refCount);
        }
    }

    /// <summary>
    /// Borrowed read of slot 0 as a LoggerImpl pointer.
    /// </summary>
    internal static unsafe titancpp.LoggerImpl* ReadLoggerImplFromAnn(std.AnnCell* cell) {
        return (titancpp.LoggerImpl*)*(int*)cell;
    }

    internal static unsafe void ReleaseAnpCellBlock(std.AnpCell* cell) {
        uint refCount = (uint)((int*)cell)[1];
        if (refCount != 0u) {
            ReleaseRefCount((std._Ref_count_base*)refCount);
        }
    }

    internal static unsafe void ReleaseMediaProtoXCellBlock(std.MediaProtoXImplCell* cell) {
        uint refCount = (uint)((int*)cell)[1];
        if (refCount != 0u) {
            ReleaseRefCount((std._Ref_count_base*)refCount);
        }
    }

    internal static unsafe titancpp.MediaProtoXImpl* ReadMediaProtoXImplFromCell(std.MediaProtoXImplCell* cell) {
        return (titancpp.MediaProtoXImpl*)*(int*)cell;
    }

    /// <summary>
    /// Copying goes through CopyMediaProtoXCell on the same addresses. Unlike the Move helpers,
    /// this function does not clear other.
    /// </summary>
    internal static unsafe void AssignMediaProtoXPtrFromOther(std.MediaProtoXImplPtr* target, std.MediaProtoXImplPtr* other) {
        CopyMediaProtoXCell((std.MediaProtoXImplCell*)target, (std.MediaProtoXImplCell*)other);
    }

    /// <summary>
    /// Move variant: other ends empty, and the target's old slots are overwritten without release.
    /// </summary>
    internal static unsafe std.MediaProtoXImplPtr* MoveAssignMediaProtoXPtr(std.MediaProtoXImplPtr* target, std.MediaProtoXImplPtr* source) {
        int* to = (int*)target;
        int* from = (int*)source;
        to[0] = from[0];
        to[1] = from[1];
        from[0] = 0;
        from[1] = 0;
        return target;
    }

    internal static unsafe void ReleaseNervImplCellBlock(std.NervImplCell* cell) {
        uint refCount = (uint)((int*)cell)[1];
        if (refCount != 0u) {
            ReleaseRefCount((std._Ref_count_base*)refCount);
        }
    }

    internal static unsafe titancpp.NervImpl* ReadNervImplFromCell(std.NervImplCell* cell) {
        return (titancpp.NervImpl*)*(int*)cell;
    }

    /// <summary>
    /// Copying goes through CopyNervImplCell, the NervImpl counterpart of
    /// AssignMediaProtoXPtrFromOther.
    /// </summary>
    internal static unsafe void AssignNervImplPtrFromOther(std.NervImplPtr* target, std.NervImplPtr* other) {
        CopyNervImplCell((std.NervImplCell*)target, (std.NervImplCell*)other);
    }

    internal static unsafe std.NervImplPtr* MoveAssignNervImplPtr(std.NervImplPtr* target, std.NervImplPtr* source) {
        int* to = (int*)target;
        int* from = (int*)source;
        to[0] = from[0];
        to[1] = from[1];
        from[0] = 0;
        from[1] = 0;
        return target;
    }

    internal static unsafe std.LoggerImplPtr* MoveAssignLoggerImplPtr(std.LoggerImplPtr* target, std.LoggerImplPtr* source) {
        int* to = (int*)target;
        int* from = (int*)source;
        to[0] = from[0];
        to[1] = from[1];
        from[0] = 0;
        from[1] = 0;
        return target;
    }

    /// <summary>
    /// Transfers the report delegate pointer and count block and leaves the source empty.
    /// </summary>
    internal static unsafe std.ReportDelegatePtr* MoveAssignReportDelegatePtr(std.ReportDelegatePtr* target, std.ReportDelegatePtr* source) {
        int* to = (int*)target;
        int* from = (int*)source;
        to[0] = from[0];
        to[1] = from[1];
        from[0] = 0;
        from[1] = 0;
        return target;
    }

    /// <summary>
    /// Calls ReleaseRefCount only when slot 1 is nonzero. Slot 0 stays unchanged.
    /// </summary>
    internal static unsafe void ReleaseTitancppImplCellBlock(std.TitancppImplCell* cell) {
        uint refCount = (uint)((int*)cell)[1];
        if (refCount != 0u) {
            ReleaseRefCount((std._Ref_count_base*)refCount);
        }
    }

    /// <summary>
    /// Borrowed read of slot 0 as a TitancppImpl pointer.
    /// </summary>
    internal static unsafe titancpp.TitancppImpl* ReadTitancppImplFromCell(std.TitancppImplCell* cell) {
        return (titancpp.TitancppImpl*)*(int*)cell;
    }

    /// <summary>
    /// Like the other reset helpers, this zeroes both slots without releasing a count block that
    /// slot 1 may still hold.
    /// </summary>
    internal static unsafe std.AkrCell* ResetAkrCell(std.AkrCell* cell) {
        ((int*)cell)[0] = 0;
        ((int*)cell)[1] = 0;
        return cell;
    }
}
