/*
 * Lets managed delegate, listener and callback objects travel through native handle structures and
 * back. Most native handles here have a pointer word at offset 0 and a reference-count word at
 * offset 4. The Reset helpers zero both words. The Move helpers copy both words into the
 * destination and zero the source. The Release helpers pass a nonzero count word to
 * ReleaseRefCount, so a moved-from or reset handle releases nothing. Managed objects are held as
 * GCHandle values in a single word, which Store/Alloc helpers create, Resolve helpers read back,
 * Copy helpers duplicate and Free helpers free and zero.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal unsafe partial class Module1
{
    /// <summary>
    /// Unmanaged sized deallocation; DestroyListenerBlock and DestroyNervBlock call it with a size
    /// of 16 when bit 0 of their flags is set.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void delete(void* block, uint size);

    /// <summary>
    /// Unsized overload of the same unmanaged deallocation.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void delete(void* block);

    /// <summary>
    /// Releases the handle through its count word at offset 4; the pointer word at offset 0 is
    /// neither read nor cleared.
    /// </summary>
    internal static void ReleaseHandle(std.NativeMediaSeqParseDelegate* e)
    {
        uint _Check_size = (uint)*(int*)((byte*)e + 4);
        // A zero count word marks an empty handle, so a handle emptied by a Move helper or a Reset
        // helper makes no ReleaseRefCount call. Every Release helper in this class uses this same
        // test.
        if (_Check_size != 0u)
        {
            ReleaseRefCount(_Check_size);
        }
    }

    /// <summary>
    /// Empties the handle by zeroing both words. The allocator argument is never read, so any
    /// value, including null, gives the same result.
    /// </summary>
    internal static std.NativeMediaSeqParseDelegate* ResetHandle(std.NativeMediaSeqParseDelegate* e, void* allocator)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }

    /// <summary>
    /// The same two-word zeroing as ResetHandle, for the owned-handle layout and without an
    /// allocator argument.
    /// </summary>
    internal static std.OwnedParseDelegateHandle* ResetOwnedHandle(std.OwnedParseDelegateHandle* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }

    internal static djinni.MediaSeqParseDelegateOps* IdentityPointer(djinni.MediaSeqParseDelegateOps* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Transfers both words from _Right to e and then empties _Right. Example: _Right = {P, C}
    /// gives e = {P, C} and _Right = {0, 0}. The count is neither raised nor lowered, and releasing
    /// _Right afterwards makes no ReleaseRefCount call.
    /// </summary>
    internal static std.MovablePairSource* MoveFromSharedPtr(std.MovablePairSource* e, std.ParseProxySharedPtr* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        return e;
    }

    internal static std.ParseProxySharedPtr* IdentitySharedPtr(std.ParseProxySharedPtr* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// The same transfer as MoveFromSharedPtr, returning nothing. Whatever e held before is
    /// overwritten without a release.
    /// </summary>
    internal static void MoveIntoOwnedHandle(std.OwnedParseDelegateHandle* e, std.ParseDelegateSharedHandle* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
    }

    /// <summary>
    /// Treats the ops pointer as an object whose first word is a GCHandle and resolves that handle
    /// to the managed delegate.
    /// </summary>
    internal static cppcli_titancpp.MediaSeqParseDelegate GetParseDelegate(djinni.MediaSeqParseDelegateOps* ptr)
    {
        return ResolveParseDelegate((NativeMediaSeqParseDelegateObject*)ptr);
    }

    /// <summary>
    /// The same nonzero count-word test as ReleaseHandle, applied to the shared-handle layout.
    /// </summary>
    internal static void ReleaseSharedHandle(std.ParseDelegateSharedHandle* e)
    {
        uint _Check_size = (uint)*(int*)((byte*)e + 4);
        if (_Check_size != 0u)
        {
            ReleaseRefCount(_Check_size);
        }
    }

    internal static void ReleaseOwnedHandleValue(std.OwnedParseDelegateHandle* e)
    {
        uint _Check_size = (uint)*(int*)((byte*)e + 4);
        if (_Check_size != 0u)
        {
            ReleaseRefCount(_Check_size);
        }
    }

    /// <summary>
    /// Reads the word at offset 0 as a GCHandle and returns its target cast to
    /// MediaSeqParseDelegate. The word must hold a handle that is still allocated.
    /// GCHandle.FromIntPtr throws InvalidOperationException for a zero word, and the cast throws
    /// InvalidCastException if the target has another type.
    /// </summary>
    [SecuritySafeCritical]
    internal static cppcli_titancpp.MediaSeqParseDelegate ResolveParseDelegate(NativeMediaSeqParseDelegateObject* e)
    {
        IntPtr handlePtr = new IntPtr(*(int*)e);
        GCHandle handle = GCHandle.FromIntPtr(handlePtr);
        return (cppcli_titancpp.MediaSeqParseDelegate)handle.Target;
    }

    /// <summary>
    /// Allocates a normal GCHandle, which keeps t reachable until the handle is freed, and writes
    /// it into the first word of e. The word previously in e is overwritten without being read.
    /// </summary>
    internal static NativeMediaSeqParseDelegateObject* StoreParseDelegate(NativeMediaSeqParseDelegateObject* e, cppcli_titancpp.MediaSeqParseDelegate t)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(t);
        *(int*)e = (int)handlePtr.ToPointer();
        return e;
    }

    /// <summary>
    /// Returns false only when the stored handle's target is null. An empty slot does not yield
    /// false, because resolving a zero word throws.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasParseDelegate(djinni.MediaSeqParseDelegateOps* e)
    {
        return ResolveParseDelegate((NativeMediaSeqParseDelegateObject*)e) != null;
    }

    /// <summary>
    /// Zeroes both the proxy pointer word and the count word.
    /// </summary>
    internal static std.ParseProxySharedPtr* ResetSharedPtr(std.ParseProxySharedPtr* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }

    internal static std.ParseDelegateSharedHandle* ResetSharedHandle(std.ParseDelegateSharedHandle* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }

    internal static cppcli_titancpp.MediaSeqParseDelegateCsProxy* IdentityParseProxy(cppcli_titancpp.MediaSeqParseDelegateCsProxy* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Builds a shared handle directly from a proxy pointer and a count-block pointer by writing
    /// both words. No reference count is changed here.
    /// </summary>
    internal static void InitSharedParseProxy(std.ParseProxySharedPtr* e, cppcli_titancpp.MediaSeqParseDelegateCsProxy* _Px, std._Ref_count_base* _Rx)
    {
        *(int*)e = (int)_Px;
        *(int*)((byte*)e + 4) = (int)_Rx;
    }

    /// <summary>
    /// Moves both words into a CountRef and zeroes the source, so only the destination still refers
    /// to the count block.
    /// </summary>
    internal static void MoveSharedHandleInto(std.CountRef* e, std.ParseDelegateSharedHandle* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
    }

    /// <summary>
    /// Converting move: e's pointer word becomes _Px, while its count word comes from _Right.
    /// Example: _Right = {S, C} and _Px = P give e = {P, C} and _Right = {0, 0}. The count block C
    /// is now paired with P, and no count changes.
    /// </summary>
    internal static std.ParseProxySharedPtr* MoveSharedWithProxy(std.ParseProxySharedPtr* e, std.MovablePairSource* _Right, cppcli_titancpp.MediaSeqParseDelegateCsProxy* _Px)
    {
        *(int*)e = (int)_Px;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        return e;
    }

    /// <summary>
    /// Move-assignment returning e. e's previous words are overwritten without release, and _Right
    /// is left empty.
    /// </summary>
    internal static std.ParseProxySharedPtr* MoveAssignSharedPtr(std.ParseProxySharedPtr* e, std.ParseProxySharedPtr* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        return e;
    }

    /// <summary>
    /// Forwards to ConstructParseProxy, which builds the proxy at _Obj from the handle value e.
    /// </summary>
    internal static void CopyParseDelegateInto(cppcli_titancpp.MediaSeqParseDelegateCsProxy* _Obj, djinni.HandleValue* e)
    {
        ConstructParseProxy(_Obj, e);
    }

    /// <summary>
    /// The same converting move as MoveSharedWithProxy, writing into a shared-handle layout and
    /// returning nothing.
    /// </summary>
    internal static void MoveSharedWithParseProxy(std.ParseDelegateSharedHandle* e, std.MovablePairSource* _Other, cppcli_titancpp.MediaSeqParseDelegateCsProxy* _Px)
    {
        *(int*)e = (int)_Px;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Other + 4);
        *(int*)_Other = 0;
        *(int*)((byte*)_Other + 4) = 0;
    }

    /// <summary>
    /// The same two-word move as MoveAssignSharedPtr, returning nothing.
    /// </summary>
    internal static void MoveAssignSharedHandle(std.ParseDelegateSharedHandle* e, std.ParseDelegateSharedHandle* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
    }

    /// <summary>
    /// Placement form: nothing is allocated and size is ignored. The caller's storage is returned
    /// unchanged, so construction happens in place.
    /// </summary>
    internal static void* PlacementNew(uint size, void* _Where, ParseDelegatePlacement.__clr_placement_new_t tag)
    {
        return _Where;
    }

    /// <summary>
    /// Matching placement delete. The storage came from the caller, so this overload frees nothing.
    /// </summary>
    internal static void delete(void* block, void* where, ParseDelegatePlacement.__clr_placement_new_t tag)
    {
    }

    /// <summary>
    /// The listener's GCHandle word sits 12 bytes into the proxy. It is resolved to the managed
    /// listener, and OnStateChange receives both arguments unchanged. Anything the listener throws
    /// reaches the caller.
    /// </summary>
    internal static void NotifyStateChange(cppcli_titancpp.MediaStateListenerCsProxy* e, [MarshalAs(UnmanagedType.U1)] bool isLongLink, int newState)
    {
        ResolveListenerGCHandle((NativeMediaStateListenerObject*)((byte*)e + 12)).OnStateChange(isLongLink, newState);
    }

    /// <summary>
    /// Resolves the same handle word, 12 bytes into the proxy, without invoking the listener.
    /// </summary>
    internal static cppcli_titancpp.MediaStateListener GetStateListener(cppcli_titancpp.MediaStateListenerCsProxy* e)
    {
        return ResolveListenerGCHandle((NativeMediaStateListenerObject*)((byte*)e + 12));
    }

    /// <summary>
    /// Frees the GCHandle held in the ops word and zeroes that word via FreeListenerGCHandle.
    /// </summary>
    internal static void ReleaseListenerHandle(djinni.MediaStateListenerOps* e)
    {
        FreeListenerGCHandle((NativeMediaStateListenerObject*)e);
    }

    /// <summary>
    /// Copies rather than moves. e receives a new GCHandle to _Val's target, and _Val keeps its own
    /// handle, so the two handles are freed separately.
    /// </summary>
    internal static djinni.MediaStateListenerOps* MoveAssignListenerHandle(djinni.MediaStateListenerOps* e, djinni.MediaStateListenerOps* _Val)
    {
        CopyListenerGCHandle((NativeMediaStateListenerObject*)e, (NativeMediaStateListenerObject*)_Val);
        return e;
    }

    /// <summary>
    /// Returns the raw pointer word at offset 0; the count word is not touched.
    /// </summary>
    internal static bp_titancpp.MediaStateListener* GetListenerPointer(std.NativeMediaStateListener* e)
    {
        return (bp_titancpp.MediaStateListener*)*(int*)e;
    }

    internal static djinni.MediaStateListenerOps* IdentityListenerHandle(djinni.MediaStateListenerOps* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Two-word move from the shared listener handle into e; the source ends as {0, 0}.
    /// </summary>
    internal static std.NativeMediaStateListener* MoveAssignListenerPtr(std.NativeMediaStateListener* e, std.ListenerProxySharedPtr* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        return e;
    }

    /// <summary>
    /// Wraps the native reference in a managed MediaStateListenerCppProxy through
    /// NewListenerCppProxy.
    /// </summary>
    internal static cppcli_titancpp.MediaStateListenerCppProxy CreateCppListenerProxy(std.NativeMediaStateListener* cppRef)
    {
        return NewListenerCppProxy(cppRef);
    }

    /// <summary>
    /// The same nonzero count-word test, applied to the listener proxy handle.
    /// </summary>
    internal static void ReleaseListenerSharedHandle(std.ListenerProxySharedPtr* e)
    {
        uint _Check_size = (uint)*(int*)((byte*)e + 4);
        if (_Check_size != 0u)
        {
            ReleaseRefCount(_Check_size);
        }
    }

    /// <summary>
    /// Frees the handle, then zeroes the word, so a later resolve on this slot throws from
    /// GCHandle.FromIntPtr instead of reaching a freed handle. Calling this on an already zeroed
    /// slot also throws.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void FreeListenerGCHandle(NativeMediaStateListenerObject* e)
    {
        IntPtr handlePtr = new IntPtr(*(int*)e);
        GCHandle handle = GCHandle.FromIntPtr(handlePtr);
        handle.Free();
        *(int*)e = 0;
    }

    /// <summary>
    /// Gives e its own GCHandle to the same target as r. Example: r holds handle H1 for listener L;
    /// afterwards e holds a new handle H2 for L, and L stays reachable until both H1 and H2 are
    /// freed. The word previously in e is not read.
    /// </summary>
    [SpecialName]
    internal static NativeMediaStateListenerObject* CopyListenerGCHandle(NativeMediaStateListenerObject* e, NativeMediaStateListenerObject* r)
    {
        IntPtr sourcePtr = new IntPtr(*(int*)r);
        IntPtr copyPtr;
        GCHandle source = GCHandle.FromIntPtr(sourcePtr);
        copyPtr = (IntPtr)GCHandle.Alloc(source.Target);
        *(int*)e = (int)copyPtr.ToPointer();
        return e;
    }

    /// <summary>
    /// The ops word lies 8 bytes into the handle block; only an address is computed, nothing is
    /// read.
    /// </summary>
    internal static djinni.MediaStateListenerOps* GetListenerHandleField(djinni.DjinniLayout.ListenerHandleBlock* e)
    {
        return (djinni.MediaStateListenerOps*)((byte*)e + 8);
    }

    /// <summary>
    /// Same resolution as ResolveListenerGCHandle, taking the ops layout.
    /// </summary>
    internal static cppcli_titancpp.MediaStateListener GetListenerFromHandle(djinni.MediaStateListenerOps* e)
    {
        return ResolveListenerGCHandle((NativeMediaStateListenerObject*)e);
    }

    /// <summary>
    /// The same handle allocation as AllocListenerGCHandle, typed for the ops layout.
    /// </summary>
    internal static djinni.MediaStateListenerOps* StoreListenerHandle(djinni.MediaStateListenerOps* e, cppcli_titancpp.MediaStateListener @ref)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(@ref);
        *(int*)e = (int)handlePtr.ToPointer();
        return e;
    }

    /// <summary>
    /// Reads the pointer word at offset 0 of a listener slot.
    /// </summary>
    internal static bp_titancpp.MediaStateListener* GetListenerPointerFromVi(std.ListenerSlot* e)
    {
        return (bp_titancpp.MediaStateListener*)*(int*)e;
    }

    /// <summary>
    /// The shared listener field starts 8 bytes into the reference block.
    /// </summary>
    internal static std.NativeMediaStateListener* GetListenerSharedField(djinni.fp.NativeMediaStateListenerRef* e)
    {
        return (std.NativeMediaStateListener*)((byte*)e + 8);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IdentityBool([MarshalAs(UnmanagedType.U1)] bool x)
    {
        return x;
    }

    /// <summary>
    /// Tests only the pointer word; a handle with a pointer but a zero count word still yields
    /// true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasListenerPointer(std.NativeMediaStateListener* e)
    {
        return *(int*)e != 0;
    }

    /// <summary>
    /// Zeroes both words; the allocator argument is never read.
    /// </summary>
    internal static std.NativeMediaStateListener* ResetListenerPointer(std.NativeMediaStateListener* e, void* allocator)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }

    internal static std.ListenerSlot* ResetListenerSlot(std.ListenerSlot* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }

    /// <summary>
    /// Runs DestructListenerRef first, then frees the 16-byte block only if bit 0 of flags is set.
    /// Example: flags 1 destroys and frees; flags 0 only destroys. t is returned in both cases, and
    /// after a free it no longer refers to usable memory.
    /// </summary>
    internal static void* DestroyListenerBlock(djinni.fp.NativeMediaStateListenerRef* t, uint flags)
    {
        DestructListenerRef(t);
        if ((flags & 1u) != 0u)
        {
            delete((void*)t, 16u);
        }
        return (void*)t;
    }

    internal static std.NativeMediaStateListener* IdentityListenerPtr(std.NativeMediaStateListener* _Arg)
    {
        return _Arg;
    }

    internal static djinni.MediaStateListenerOps* IdentityListenerHandleValue(djinni.MediaStateListenerOps* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Two-word move from a listener shared handle into a MovablePairSource, which the converting
    /// moves below then consume.
    /// </summary>
    internal static std.MovablePairSource* MoveSharedListener(std.MovablePairSource* e, std.ListenerProxySharedPtr* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        return e;
    }

    internal static std.ListenerProxySharedPtr* IdentitySharedListener(std.ListenerProxySharedPtr* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Two-word move from the counter layout into a slot; the counter ends as {0, 0}.
    /// </summary>
    internal static void MoveListenerSlot(std.ListenerSlot* e, std.ListenerSharedCounter* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
    }

    internal static cppcli_titancpp.MediaStateListener ResolveListenerHandle(djinni.MediaStateListenerOps* ptr)
    {
        return ResolveListenerGCHandle((NativeMediaStateListenerObject*)ptr);
    }

    /// <summary>
    /// The same nonzero count-word test, applied to the listener counter.
    /// </summary>
    internal static void ReleaseListenerCounter(std.ListenerSharedCounter* e)
    {
        uint _Check_size = (uint)*(int*)((byte*)e + 4);
        if (_Check_size != 0u)
        {
            ReleaseRefCount(_Check_size);
        }
    }

    /// <summary>
    /// Reads the first word as a GCHandle and casts its target to MediaStateListener. A zero word
    /// throws, and so does a target of another type.
    /// </summary>
    [SecuritySafeCritical]
    internal static cppcli_titancpp.MediaStateListener ResolveListenerGCHandle(NativeMediaStateListenerObject* e)
    {
        IntPtr handlePtr = new IntPtr(*(int*)e);
        GCHandle handle = GCHandle.FromIntPtr(handlePtr);
        return (cppcli_titancpp.MediaStateListener)handle.Target;
    }

    /// <summary>
    /// Allocates a normal GCHandle for t and stores it in e's first word, overwriting the old word
    /// unread.
    /// </summary>
    internal static NativeMediaStateListenerObject* AllocListenerGCHandle(NativeMediaStateListenerObject* e, cppcli_titancpp.MediaStateListener t)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(t);
        *(int*)e = (int)handlePtr.ToPointer();
        return e;
    }

    /// <summary>
    /// False only when the handle's target is null; a zero word throws instead.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasListenerTarget(djinni.MediaStateListenerOps* e)
    {
        return ResolveListenerGCHandle((NativeMediaStateListenerObject*)e) != null;
    }

    internal static std.ListenerProxySharedPtr* ResetListenerSharedPtr(std.ListenerProxySharedPtr* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }

    internal static std.ListenerSharedCounter* ResetListenerCounter(std.ListenerSharedCounter* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }

    internal static cppcli_titancpp.MediaStateListenerCsProxy* IdentityListenerProxy(cppcli_titancpp.MediaStateListenerCsProxy* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Writes the proxy pointer and the count-block pointer as given, with no count change.
    /// </summary>
    internal static void InitSharedListenerProxy(std.ListenerProxySharedPtr* e, cppcli_titancpp.MediaStateListenerCsProxy* _Px, std._Ref_count_base* _Rx)
    {
        *(int*)e = (int)_Px;
        *(int*)((byte*)e + 4) = (int)_Rx;
    }

    internal static void MoveListenerCounter(std.CountRef* e, std.ListenerSharedCounter* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
    }

    /// <summary>
    /// Converting move: e = {_Px, count word of _Right}, then _Right is zeroed.
    /// </summary>
    internal static std.ListenerProxySharedPtr* MoveSharedListenerWithProxy(std.ListenerProxySharedPtr* e, std.MovablePairSource* _Right, cppcli_titancpp.MediaStateListenerCsProxy* _Px)
    {
        *(int*)e = (int)_Px;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        return e;
    }

    /// <summary>
    /// Returns the pointer word at offset 0 as a native listener pointer.
    /// </summary>
    internal static bp_titancpp.MediaStateListener* GetListenerPointerValue(std.NativeMediaStateListener* ptr)
    {
        return (bp_titancpp.MediaStateListener*)*(int*)ptr;
    }

    internal static std.ListenerProxySharedPtr* MoveAssignSharedListener(std.ListenerProxySharedPtr* e, std.ListenerProxySharedPtr* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        return e;
    }

    /// <summary>
    /// Forwards to ConstructListenerProxy to build the proxy at _Obj from e.
    /// </summary>
    internal static void CopyListenerInto(cppcli_titancpp.MediaStateListenerCsProxy* _Obj, djinni.HandleValue* e)
    {
        ConstructListenerProxy(_Obj, e);
    }

    /// <summary>
    /// The same converting move, writing into the counter layout.
    /// </summary>
    internal static void MoveListenerCounterWithProxy(std.ListenerSharedCounter* e, std.MovablePairSource* _Other, cppcli_titancpp.MediaStateListenerCsProxy* _Px)
    {
        *(int*)e = (int)_Px;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Other + 4);
        *(int*)_Other = 0;
        *(int*)((byte*)_Other + 4) = 0;
    }

    internal static void MoveAssignListenerCounter(std.ListenerSharedCounter* e, std.ListenerSharedCounter* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
    }

    /// <summary>
    /// Placement form for listener storage: returns _Where and allocates nothing.
    /// </summary>
    internal static void* PlacementNew(uint size, void* _Where, ListenerPlacement.__clr_placement_new_t tag)
    {
        return _Where;
    }

    /// <summary>
    /// The Nerv helpers repeat the same layout: pointer word at offset 0, count word at offset 4.
    /// </summary>
    internal static bp_titancpp.Nerv* GetNervPointer(std.NativeNerv* e)
    {
        return (bp_titancpp.Nerv*)*(int*)e;
    }

    /// <summary>
    /// Wraps the native reference in a managed NervCppProxy through NewNervCppProxy.
    /// </summary>
    internal static cppcli_titancpp.NervCppProxy CreateCppNervProxy(std.NativeNerv* cppRef)
    {
        return NewNervCppProxy(cppRef);
    }

    /// <summary>
    /// The shared Nerv field starts 8 bytes into the reference block.
    /// </summary>
    internal static std.NativeNerv* GetNervSharedField(djinni.fp.NativeNervRef* e)
    {
        return (std.NativeNerv*)((byte*)e + 8);
    }

    /// <summary>
    /// Nonzero pointer word means present; the count word is not checked.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasNervPointer(std.NativeNerv* e)
    {
        return *(int*)e != 0;
    }

    internal static void ReleaseNervCounter(std.NativeNerv* e)
    {
        uint _Check_size = (uint)*(int*)((byte*)e + 4);
        if (_Check_size != 0u)
        {
            ReleaseRefCount(_Check_size);
        }
    }

    /// <summary>
    /// Zeroes both words; the allocator argument is never read.
    /// </summary>
    internal static std.NativeNerv* ResetNervPointer(std.NativeNerv* e, void* allocator)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }

    internal static std.NervSlot* ResetNervSlot(std.NervSlot* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }

    /// <summary>
    /// Each of the following Release helpers applies the same nonzero count-word test to a
    /// different handle type.
    /// </summary>
    internal static void ReleaseNervTaskHandle(std.NativeNervTask* e)
    {
        uint _Check_size = (uint)*(int*)((byte*)e + 4);
        if (_Check_size != 0u)
        {
            ReleaseRefCount(_Check_size);
        }
    }

    internal static void ReleaseNervCallbackHandle(std.NativeNervRequestHandle* e)
    {
        uint _Check_size = (uint)*(int*)((byte*)e + 4);
        if (_Check_size != 0u)
        {
            ReleaseRefCount(_Check_size);
        }
    }

    internal static void ReleaseNervBlock(std.NativeNervM3u8UrlFetchCallback* e)
    {
        uint _Check_size = (uint)*(int*)((byte*)e + 4);
        if (_Check_size != 0u)
        {
            ReleaseRefCount(_Check_size);
        }
    }

    /// <summary>
    /// Same order as DestroyListenerBlock: destruct, then free 16 bytes only when bit 0 of flags is
    /// set.
    /// </summary>
    internal static void* DestroyNervBlock(djinni.fp.NativeNervRef* t, uint flags)
    {
        DestructNervRef(t);
        if ((flags & 1u) != 0u)
        {
            delete((void*)t, 16u);
        }
        return (void*)t;
    }

    internal static std.NativeNerv* IdentityNervPtr(std.NativeNerv* _Arg)
    {
        return _Arg;
    }

    internal static void ReleaseNervHandle(std.HandleSlot* e)
    {
        uint _Check_size = (uint)*(int*)((byte*)e + 4);
        if (_Check_size != 0u)
        {
            ReleaseRefCount(_Check_size);
        }
    }

    internal static void ReleaseNervStatus(std.NervStatus* e)
    {
        uint _Check_size = (uint)*(int*)((byte*)e + 4);
        if (_Check_size != 0u)
        {
            ReleaseRefCount(_Check_size);
        }
    }

    internal static void ReleaseNervOption(std.HandleSlotRaw* e)
    {
        uint _Check_size = (uint)*(int*)((byte*)e + 4);
        if (_Check_size != 0u)
        {
            ReleaseRefCount(_Check_size);
        }
    }

    internal static void ReleaseNervSlot(std.NervSlot* e)
    {
        uint _Check_size = (uint)*(int*)((byte*)e + 4);
        if (_Check_size != 0u)
        {
            ReleaseRefCount(_Check_size);
        }
    }

    /// <summary>
    /// Reads the pointer word at offset 0 of a Nerv slot.
    /// </summary>
    internal static bp_titancpp.Nerv* GetNervFromSlot(std.NervSlot* e)
    {
        return (bp_titancpp.Nerv*)*(int*)e;
    }

    internal static bp_titancpp.Nerv* GetNervFromPointer(std.NativeNerv* ptr)
    {
        return (bp_titancpp.Nerv*)*(int*)ptr;
    }

    /// <summary>
    /// Placement form: returns the caller's storage; size and tag are unused.
    /// </summary>
    internal static void* PlacementNew(uint size, void* _Where, NervPlacement.__clr_placement_new_t tag)
    {
        return _Where;
    }

    internal static void* PlacementNew(uint size, void* _Where, NervCallbackPlacement.__clr_placement_new_t tag)
    {
        return _Where;
    }

    /// <summary>
    /// Matching placement delete, which frees nothing.
    /// </summary>
    internal static void delete(void* block, void* where, NervCallbackPlacement.__clr_placement_new_t tag)
    {
    }

    /// <summary>
    /// Wraps the native task through NervTask.FromCppOpt, then resolves the callback handle 12
    /// bytes into the proxy and calls OnStart. The wrap happens first, so a throw from it means the
    /// callback is never reached.
    /// </summary>
    internal static void NotifyNervStart(cppcli_titancpp.NervCallbackCsProxy* e, std.NativeNervTask* t, [MarshalAs(UnmanagedType.U1)] bool isRetry)
    {
        cppcli_titancpp.NervTask task = cppcli_titancpp.NervTask.FromCppOpt(t);
        ResolveNervCallbackGCHandle((NativeNervCallbackObject*)((byte*)e + 12)).OnStart(task, isRetry);
    }

    /// <summary>
    /// percent, fileSize and transferSize reach OnProgress unchanged, and no range check on percent
    /// is made here.
    /// </summary>
    internal static void NotifyNervProgress(cppcli_titancpp.NervCallbackCsProxy* e, std.NativeNervTask* t, sbyte percent, long fileSize, long transferSize)
    {
        cppcli_titancpp.NervTask task = cppcli_titancpp.NervTask.FromCppOpt(t);
        ResolveNervCallbackGCHandle((NativeNervCallbackObject*)((byte*)e + 12)).OnProgress(task, percent, fileSize, transferSize);
    }

    internal static void NotifyNervCompleted(cppcli_titancpp.NervCallbackCsProxy* e, std.NativeNervTask* t)
    {
        cppcli_titancpp.NervTask task = cppcli_titancpp.NervTask.FromCppOpt(t);
        ResolveNervCallbackGCHandle((NativeNervCallbackObject*)((byte*)e + 12)).OnCompleted(task);
    }

    /// <summary>
    /// The native error code is passed through to OnError as is.
    /// </summary>
    internal static void NotifyNervError(cppcli_titancpp.NervCallbackCsProxy* e, std.NativeNervTask* t, int code)
    {
        cppcli_titancpp.NervTask task = cppcli_titancpp.NervTask.FromCppOpt(t);
        ResolveNervCallbackGCHandle((NativeNervCallbackObject*)((byte*)e + 12)).OnError(task, code);
    }

    /// <summary>
    /// The native statistics are converted by ConvertNervStatistics before OnStatistics runs.
    /// </summary>
    internal static void NotifyNervStatistics(cppcli_titancpp.NervCallbackCsProxy* e, std.NativeNervTask* t, std.NervStatistics* stat)
    {
        cppcli_titancpp.NervTask task = cppcli_titancpp.NervTask.FromCppOpt(t);
        ResolveNervCallbackGCHandle((NativeNervCallbackObject*)((byte*)e + 12)).OnStatistics(task, ConvertNervStatistics(stat));
    }

    internal static cppcli_titancpp.NervCallback GetNervCallback(cppcli_titancpp.NervCallbackCsProxy* e)
    {
        return ResolveNervCallbackGCHandle((NativeNervCallbackObject*)((byte*)e + 12));
    }

    /// <summary>
    /// Frees the callback's GCHandle and zeroes the ops word.
    /// </summary>
    internal static void ReleaseNervCallbackHandleValue(djinni.NervCallbackOps* e)
    {
        FreeNervCallbackGCHandle((NativeNervCallbackObject*)e);
    }

    /// <summary>
    /// Copies: e gets a fresh GCHandle to _Val's target, and _Val keeps its own handle.
    /// </summary>
    internal static djinni.NervCallbackOps* MoveAssignNervCallbackHandle(djinni.NervCallbackOps* e, djinni.NervCallbackOps* _Val)
    {
        CopyNervCallbackGCHandle((NativeNervCallbackObject*)e, (NativeNervCallbackObject*)_Val);
        return e;
    }

    internal static djinni.NervCallbackOps* IdentityNervCallbackHandle(djinni.NervCallbackOps* _Arg)
    {
        return _Arg;
    }

    internal static std.NativeNervCallback* MoveNervCallbackPtr(std.NativeNervCallback* e, std.NervCallbackProxySharedPtr* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        return e;
    }

    internal static void ReleaseNervCallbackCounter(std.NervCallbackProxySharedPtr* e)
    {
        uint _Check_size = (uint)*(int*)((byte*)e + 4);
        if (_Check_size != 0u)
        {
            ReleaseRefCount(_Check_size);
        }
    }

    internal static bp_titancpp.NervCallback* GetNervCallbackPointer(std.NervCallbackPtr* e)
    {
        return (bp_titancpp.NervCallback*)*(int*)e;
    }

    /// <summary>
    /// Frees the handle and zeroes the word. A second call on the same slot throws from
    /// GCHandle.FromIntPtr.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void FreeNervCallbackGCHandle(NativeNervCallbackObject* e)
    {
        IntPtr handlePtr = new IntPtr(*(int*)e);
        GCHandle handle = GCHandle.FromIntPtr(handlePtr);
        handle.Free();
        *(int*)e = 0;
    }

    /// <summary>
    /// Allocates a second handle to r's target into e. Example: r holds H1 for callback K; e then
    /// holds H2 for K, and K stays reachable until both are freed.
    /// </summary>
    [SpecialName]
    internal static NativeNervCallbackObject* CopyNervCallbackGCHandle(NativeNervCallbackObject* e, NativeNervCallbackObject* r)
    {
        IntPtr sourcePtr = new IntPtr(*(int*)r);
        IntPtr copyPtr;
        GCHandle source = GCHandle.FromIntPtr(sourcePtr);
        copyPtr = (IntPtr)GCHandle.Alloc(source.Target);
        *(int*)e = (int)copyPtr.ToPointer();
        return e;
    }

    /// <summary>
    /// The callback ops word lies 8 bytes into its handle block.
    /// </summary>
    internal static djinni.NervCallbackOps* GetNervCallbackHandleField(djinni.DjinniLayout.NervCallbackHandleBlock* e)
    {
        return (djinni.NervCallbackOps*)((byte*)e + 8);
    }

    internal static cppcli_titancpp.NervCallback GetNervCallbackFromHandle(djinni.NervCallbackOps* e)
    {
        return ResolveNervCallbackGCHandle((NativeNervCallbackObject*)e);
    }

    internal static djinni.NervCallbackOps* StoreNervCallbackHandle(djinni.NervCallbackOps* e, cppcli_titancpp.NervCallback @ref)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(@ref);
        *(int*)e = (int)handlePtr.ToPointer();
        return e;
    }

    internal static long IdentityLong(long x)
    {
        return x;
    }

    internal static sbyte IdentitySByte(sbyte x)
    {
        return x;
    }

    /// <summary>
    /// Tests only the pointer word at offset 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasNervCallbackPointer(std.NativeNervCallback* e)
    {
        return *(int*)e != 0;
    }

    internal static void ReleaseNervCallbackSlot(std.NativeNervCallback* e)
    {
        uint _Check_size = (uint)*(int*)((byte*)e + 4);
        if (_Check_size != 0u)
        {
            ReleaseRefCount(_Check_size);
        }
    }

    /// <summary>
    /// Zeroes both words; the allocator argument is unused.
    /// </summary>
    internal static std.NativeNervCallback* ResetNervCallbackSlot(std.NativeNervCallback* e, void* allocator)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }

    internal static std.NervCallbackPtr* ResetNervCallbackPointer(std.NervCallbackPtr* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }

    internal static djinni.NervCallbackOps* IdentityNervCallbackValue(djinni.NervCallbackOps* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Two-word move into a MovablePairSource for a later converting move.
    /// </summary>
    internal static std.MovablePairSource* MoveSharedNervCallback(std.MovablePairSource* e, std.NervCallbackProxySharedPtr* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        return e;
    }

    internal static std.NervCallbackProxySharedPtr* IdentitySharedNervCallback(std.NervCallbackProxySharedPtr* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Moves both words from the weak layout into the pointer layout and zeroes the source.
    /// </summary>
    internal static void MoveNervCallbackSlot(std.NervCallbackPtr* e, std.NervCallbackWeak* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
    }

    internal static cppcli_titancpp.NervCallback ResolveNervCallbackHandle(djinni.NervCallbackOps* ptr)
    {
        return ResolveNervCallbackGCHandle((NativeNervCallbackObject*)ptr);
    }

    /// <summary>
    /// Returns the word at offset 8 of the list, read as unsigned.
    /// </summary>
    internal static uint GetNervCallbackCount(std.NervCallbackList* e)
    {
        return (uint)*(int*)((byte*)e + 8);
    }

    /// <summary>
    /// Copies the list's word at offset 4 into h and returns h.
    /// </summary>
    internal static std.NervCallbackEntry* GetNervCallbackSize(std.NervCallbackList* e, std.NervCallbackEntry* h)
    {
        *(int*)h = *(int*)((byte*)e + 4);
        return h;
    }

    internal static void ReleaseNervCallbackWeak(std.NervCallbackWeak* e)
    {
        uint _Check_size = (uint)*(int*)((byte*)e + 4);
        if (_Check_size != 0u)
        {
            ReleaseRefCount(_Check_size);
        }
    }

    internal static void ReleaseNervCallbackPtr(std.NervCallbackPtr* e)
    {
        uint _Check_size = (uint)*(int*)((byte*)e + 4);
        if (_Check_size != 0u)
        {
            ReleaseRefCount(_Check_size);
        }
    }

    /// <summary>
    /// Resolves the first word as a GCHandle and casts its target to NervCallback. A zero word or a
    /// foreign target type throws.
    /// </summary>
    [SecuritySafeCritical]
    internal static cppcli_titancpp.NervCallback ResolveNervCallbackGCHandle(NativeNervCallbackObject* e)
    {
        IntPtr handlePtr = new IntPtr(*(int*)e);
        GCHandle handle = GCHandle.FromIntPtr(handlePtr);
        return (cppcli_titancpp.NervCallback)handle.Target;
    }

    /// <summary>
    /// Allocates a handle for t; it keeps t reachable until FreeNervCallbackGCHandle runs on this
    /// slot.
    /// </summary>
    internal static NativeNervCallbackObject* AllocNervCallbackGCHandle(NativeNervCallbackObject* e, cppcli_titancpp.NervCallback t)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(t);
        *(int*)e = (int)handlePtr.ToPointer();
        return e;
    }

    /// <summary>
    /// False only for a null target; an empty slot throws.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasNervCallbackTarget(djinni.NervCallbackOps* e)
    {
        return ResolveNervCallbackGCHandle((NativeNervCallbackObject*)e) != null;
    }

    internal static std.NervCallbackProxySharedPtr* ResetNervCallbackSharedPtr(std.NervCallbackProxySharedPtr* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }

    internal static std.NervCallbackWeak* ResetNervCallbackWeak(std.NervCallbackWeak* e)
    {
        *(int*)e = 0;
        *(int*)((byte*)e + 4) = 0;
        return e;
    }

    internal static cppcli_titancpp.NervCallbackCsProxy* IdentityNervCallbackProxy(cppcli_titancpp.NervCallbackCsProxy* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Writes both words as given, with no count change.
    /// </summary>
    internal static void InitSharedNervCallbackProxy(std.NervCallbackProxySharedPtr* e, cppcli_titancpp.NervCallbackCsProxy* _Px, std._Ref_count_base* _Rx)
    {
        *(int*)e = (int)_Px;
        *(int*)((byte*)e + 4) = (int)_Rx;
    }

    internal static void MoveNervCallbackWeak(std.CountRef* e, std.NervCallbackWeak* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
    }

    /// <summary>
    /// Converting move: e = {_Px, count word of _Right}, then _Right = {0, 0}.
    /// </summary>
    internal static std.NervCallbackProxySharedPtr* MoveSharedNervCallbackWithProxy(std.NervCallbackProxySharedPtr* e, std.MovablePairSource* _Right, cppcli_titancpp.NervCallbackCsProxy* _Px)
    {
        *(int*)e = (int)_Px;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        return e;
    }

    /// <summary>
    /// Copies the cursor's first word into h and returns h.
    /// </summary>
    internal static std.NervCallbackEntry* CopyNervCallbackEntry(std.NervCallbackCursor* e, std.NervCallbackEntry* h)
    {
        *(int*)h = *(int*)e;
        return h;
    }

    internal static std.NervCallbackProxySharedPtr* MoveAssignSharedNervCallback(std.NervCallbackProxySharedPtr* e, std.NervCallbackProxySharedPtr* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
        return e;
    }

    /// <summary>
    /// Forwards to ConstructNervCallbackProxy to build the proxy at _Obj from e.
    /// </summary>
    internal static void CopyNervCallbackInto(cppcli_titancpp.NervCallbackCsProxy* _Obj, djinni.HandleValue* e)
    {
        ConstructNervCallbackProxy(_Obj, e);
    }

    /// <summary>
    /// The same converting move, into the weak layout, returning nothing.
    /// </summary>
    internal static void MoveNervCallbackWeakWithProxy(std.NervCallbackWeak* e, std.MovablePairSource* _Other, cppcli_titancpp.NervCallbackCsProxy* _Px)
    {
        *(int*)e = (int)_Px;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Other + 4);
        *(int*)_Other = 0;
        *(int*)((byte*)_Other + 4) = 0;
    }

    internal static void MoveAssignNervCallbackWeak(std.NervCallbackWeak* e, std.NervCallbackWeak* _Right)
    {
        *(int*)e = *(int*)_Right;
        *(int*)((byte*)e + 4) = *(int*)((byte*)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((byte*)_Right + 4) = 0;
    }

    /// <summary>
    /// Placement form for config storage: returns _Where unchanged.
    /// </summary>
    internal static void* PlacementNew(uint size, void* _Where, NervConfigPlacement.__clr_placement_new_t tag)
    {
        return _Where;
    }

    /// <summary>
    /// Identity helpers: each returns its argument unchanged.
    /// </summary>
    internal static sbyte* IdentitySBytePtr(sbyte* _Arg)
    {
        return _Arg;
    }

    internal static bool* IdentityBoolPtr(bool* _Arg)
    {
        return _Arg;
    }

    internal static long* IdentityLongPtr(long* _Arg)
    {
        return _Arg;
    }

    internal static bp_titancpp.NervLbsConfig* IdentityLbsConfigPtr(bp_titancpp.NervLbsConfig* _Arg)
    {
        return _Arg;
    }

    internal static sbyte IdentitySByteValue(sbyte x)
    {
        return x;
    }

    /// <summary>
    /// Hands release of the vector's storage to TidyIntVector.
    /// </summary>
    internal static void ReleaseVectorStorage(std.IntVector* e)
    {
        TidyIntVector(e);
    }

    /// <summary>
    /// Moves a three-word vector body. Each word of _Right is read and zeroed in turn, from offset
    /// 8 down to 0, and the three values are then written to e at the same offsets. _Right ends
    /// with all three words zero, and e's previous storage is overwritten without being released.
    /// </summary>
    internal static std.IntVector* MoveAssignVector(std.IntVector* e, std.IntVector* _Right)
    {
        int* _Tmp_last = (int*)*(int*)((byte*)_Right + 8);
        *(int*)((byte*)_Right + 8) = 0;
        int* _Tmp_end = (int*)*(int*)((byte*)_Right + 4);
        *(int*)((byte*)_Right + 4) = 0;
        int* _Tmp_first = (int*)*(int*)_Right;
        *(int*)_Right = 0;
        *(int*)e = (int)_Tmp_first;
        *(int*)((byte*)e + 4) = (int)_Tmp_end;
        *(int*)((byte*)e + 8) = (int)_Tmp_last;
        return e;
    }

    /// <summary>
    /// Hands release of the string list's storage to TidyStringList.
    /// </summary>
    internal static void ReleaseVectorBlock(std.NativeStringList* e)
    {
        TidyStringList(e);
    }

    /// <summary>
    /// The same three-word move as MoveAssignVector, for a list of NativeString elements.
    /// </summary>
    internal static std.NativeStringList* MoveAssignVectorBlock(std.NativeStringList* e, std.NativeStringList* _Right)
    {
        std.NativeString* _Tmp_last = (std.NativeString*)*(int*)((byte*)_Right + 8);
        *(int*)((byte*)_Right + 8) = 0;
        std.NativeString* _Tmp_end = (std.NativeString*)*(int*)((byte*)_Right + 4);
        *(int*)((byte*)_Right + 4) = 0;
        std.NativeString* _Tmp_first = (std.NativeString*)*(int*)_Right;
        *(int*)_Right = 0;
        *(int*)e = (int)_Tmp_first;
        *(int*)((byte*)e + 4) = (int)_Tmp_end;
        *(int*)((byte*)e + 8) = (int)_Tmp_last;
        return e;
    }

    internal static std.IntAllocator* IdentityVectorPtr(std.IntAllocator* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Swaps in a new pointer word and returns the old one. Example: if *_Val holds A and *_New_val
    /// holds B, *_Val becomes B and A is returned; *_New_val is left unchanged.
    /// </summary>
    internal static int* ExchangePointer(int** _Val, void** _New_val)
    {
        int _Old = *(int*)_Val;
        *(int*)_Val = *(int*)_New_val;
        return (int*)_Old;
    }

    /// <summary>
    /// Fills the three words of e from _Alloc2, _Alloc3 and _Alloc4 in order. The tag and the
    /// allocator argument are never read.
    /// </summary>
    internal static std.IntVectorRaw* ConstructVectorRange(std.IntVectorRaw* e, std._One_then_variadic_args_t tag, std.IntAllocator* _Val1, int** _Alloc2, int** _Alloc3, int** _Alloc4)
    {
        *(int*)e = *(int*)_Alloc2;
        *(int*)((byte*)e + 4) = *(int*)_Alloc3;
        *(int*)((byte*)e + 8) = *(int*)_Alloc4;
        return e;
    }

    internal static std.ListAllocator* IdentityVectorIterator(std.ListAllocator* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// The same exchange as ExchangePointer, for NativeString pointers.
    /// </summary>
    internal static std.NativeString* ExchangeIteratorPointer(std.NativeString** _Val, void** _New_val)
    {
        int _Old = *(int*)_Val;
        *(int*)_Val = *(int*)_New_val;
        return (std.NativeString*)_Old;
    }

    /// <summary>
    /// The same three-word fill as ConstructVectorRange, for NativeString pointers.
    /// </summary>
    internal static std.StringVectorRaw* ConstructIteratorRange(std.StringVectorRaw* e, std._One_then_variadic_args_t tag, std.ListAllocator* _Val1, std.NativeString** _Alloc2, std.NativeString** _Alloc3, std.NativeString** _Alloc4)
    {
        *(int*)e = *(int*)_Alloc2;
        *(int*)((byte*)e + 4) = *(int*)_Alloc3;
        *(int*)((byte*)e + 8) = *(int*)_Alloc4;
        return e;
    }

    /// <summary>
    /// Reinterprets the vector's address as an allocator pointer; no data moves.
    /// </summary>
    internal static std.IntAllocator* CastToVectorPtr(std.IntVector* e)
    {
        return (std.IntAllocator*)e;
    }

    internal static std.ListAllocator* CastToIteratorPtr(std.NativeStringList* e)
    {
        return (std.ListAllocator*)e;
    }

    /// <summary>
    /// Returns e and ignores other.
    /// </summary>
    [SpecialName]
    internal static std.IntAllocator* NoOpVectorPtr(std.IntAllocator* e, std.IntAllocator* other)
    {
        return e;
    }
}
