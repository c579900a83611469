/*
 * Keeps managed provider objects (EnvironmentInfoProvider, JSONDelegate, Logger,
 * MediaAddressProvider) reachable from native memory by storing a GCHandle to each one as a 32-bit
 * word inside native structures. Allocation helpers write a new handle, resolve helpers turn the
 * word back into the typed object, copy helpers give the destination its own second handle to the
 * same target, and free helpers release the handle and zero the word. Proxy structures hold their
 * handle word at byte offset 12, and payload structures hold their reference at offset 8. Two-word
 * slots hold a pointer at offset 0 and a second word at offset 4. Helpers move these slots by
 * copying and then zeroing the source, reset them by zeroing both words, and release them by
 * passing a nonzero second word to dzc.
 */
using nint = global::System.IntPtr;
using nuint = global::System.UIntPtr;
using cppcli_titancpp;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Diagnostics;

internal partial class Module1
{
  /// <summary>
  /// Declared without a body: MethodImplOptions.Unmanaged marks the implementation as native code,
  /// and PreserveSig keeps the signature exactly as written. This overload takes a uint next to the
  /// pointer.
  /// </summary>
  [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe void delete(void* p0, uint p1);

  /// <summary>
  /// Single-pointer native overload; SuppressUnmanagedCodeSecurity skips the runtime's security
  /// stack walk on each call.
  /// </summary>
  [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
  [SuppressUnmanagedCodeSecurity]
  internal static extern unsafe void delete(void* p0);

  /// <summary>
  /// Releases the GCHandle stored in the first 32-bit word at e, then writes 0 there so the word
  /// reads as empty. The word must hold a live handle, because converting a zero IntPtr to GCHandle
  /// throws InvalidOperationException. A second call on the same word therefore throws instead of
  /// freeing twice.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe void FreeGcHandle(NativeHandle3* e)
  {
    // Rebuilds the IntPtr from the 32-bit word that an Alloc-based helper in this class wrote
    // earlier.
    nint h = new System.IntPtr(*(int*)e);
    System.Runtime.InteropServices.GCHandle k = (System.Runtime.InteropServices.GCHandle)h;
    // Free only removes the handle-table entry; the object stays alive if anything else still
    // references it.
    k.Free();
    *(int*)e = 0;
  }

  /// <summary>
  /// Copy-constructs the handle word at e from r. It resolves r's handle to its target and
  /// allocates a new, independent GCHandle to that object, rather than copying the raw value.
  /// Afterwards e and r must each be freed separately, and freeing one leaves the other usable.
  /// Returns e.
  /// </summary>
  [SpecialName]
  internal static unsafe NativeHandle3* CopyGcHandle(NativeHandle3* e, NativeHandle3* r)
  {
    nint h = new System.IntPtr(*(int*)r);
    System.IntPtr k;
    System.Runtime.InteropServices.GCHandle l = (System.Runtime.InteropServices.GCHandle)h;
    // Alloc without a handle type creates a Normal handle, which keeps the target from being
    // collected until Free is called.
    k = (nint)System.Runtime.InteropServices.GCHandle.Alloc(l.Target);
    *(int*)e = (int)k.ToPointer();
    return e;
  }

  /// <summary>
  /// Returns the address 8 bytes into the payload, where the provider reference word sits. For a
  /// payload at 0x2000 the result is 0x2008. No memory is read.
  /// </summary>
  internal static unsafe djinni.NativeProviderRef* GetProxyPayload(djinni.DjinniLayout.NativeProviderPayload* e)
  {
    return (djinni.NativeProviderRef*)((nint)e + 8);
  }

  /// <summary>
  /// Treats the reference word as a GC handle slot and returns its target through
  /// ResolveEnvironmentInfoProvider.
  /// </summary>
  internal static unsafe cppcli_titancpp.EnvironmentInfoProvider GetEnvironmentInfoProviderAt(djinni.NativeProviderRef* e)
  {
    return ResolveEnvironmentInfoProvider((NativeHandle3*)e);
  }

  internal static unsafe djinni.NativeProviderRef* SetEnvironmentInfoProvider(djinni.NativeProviderRef* e, cppcli_titancpp.EnvironmentInfoProvider @ref)
  {
    System.IntPtr h = (nint)System.Runtime.InteropServices.GCHandle.Alloc((object)@ref);
    *(int*)e = (int)h.ToPointer();
    return e;
  }

  /// <summary>
  /// Identity helper; returns x unchanged.
  /// </summary>
  internal static long PassThroughLong(long x)
  {
    return x;
  }

  /// <summary>
  /// Reports whether the slot's first word is nonzero; the second word is not examined. For
  /// example, {0, 5} gives false. MarshalAs U1 makes native callers receive a one-byte bool.
  /// </summary>
  [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  internal static unsafe bool HasGcHandle(std.NativeHandleSlot* e)
  {
    int h;
    if (*(int*)e == 0)
    {
      h = 0;
    }
    else
    {
      h = 1;
    }
    // h is only ever 0 or 1, so narrowing it to byte and comparing with zero keeps the value as it
    // was.
    return (byte)h != 0;
  }

  /// <summary>
  /// Reads the second word at offset 4 and passes it to dzc only when it is nonzero. A slot that
  /// was reset or moved from ({0, 0}) is therefore released without any call. The first word is
  /// left untouched.
  /// </summary>
  internal static unsafe void ReleaseSecondaryBlock(std.NativeHandleSlot* e)
  {
    uint h = (uint)*(int*)((nint)e + 4);
    if (h != 0u)
    {
      dzc(h);
    }
  }

  /// <summary>
  /// Empties the slot by zeroing both words; A_0 is ignored. Returns e.
  /// </summary>
  internal static unsafe std.NativeHandleSlot* ResetHandlePair(std.NativeHandleSlot* e, void* A_0)
  {
    *(int*)e = 0;
    *(int*)((nint)e + 4) = 0;
    return e;
  }

  /// <summary>
  /// Same two-word zeroing as ResetHandlePair, for the other slot type and without the extra
  /// argument.
  /// </summary>
  internal static unsafe std.NativeHandleSlotNo* ResetHandlePairNo(std.NativeHandleSlotNo* e)
  {
    *(int*)e = 0;
    *(int*)((nint)e + 4) = 0;
    return e;
  }

  /// <summary>
  /// Returns its argument unchanged, without dereferencing it.
  /// </summary>
  internal static unsafe djinni.NativeProviderRef* PassThroughNk(djinni.NativeProviderRef* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Move-constructs e from _Right by copying both words and then zeroing _Right, so only e keeps
  /// the second word. For example, _Right {P, C} becomes e {P, C} with _Right {0, 0}, and a later
  /// release on _Right calls nothing. If e and _Right are the same slot, it ends as {0, 0}.
  /// </summary>
  internal static unsafe std.MovablePairSource* MoveHandlePair(std.MovablePairSource* e, std.NativeSharedSlot* _Right)
  {
    *(int*)e = *(int*)_Right;
    *(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
    return e;
  }

  /// <summary>
  /// Returns its argument unchanged.
  /// </summary>
  internal static unsafe std.NativeSharedSlot* PassThroughNm(std.NativeSharedSlot* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Same copy-then-zero move as MoveHandlePair, with no return value.
  /// </summary>
  internal static unsafe void MoveHandleNoFrom(std.NativeHandleSlotNo* e, std.NativeSharedSlotNr* _Right)
  {
    *(int*)e = *(int*)_Right;
    *(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
  }

  /// <summary>
  /// Same lookup as GetEnvironmentInfoProviderAt: resolves the handle word at ptr to its provider.
  /// </summary>
  internal static unsafe cppcli_titancpp.EnvironmentInfoProvider GetEnvironmentInfoProvider(djinni.NativeProviderRef* ptr)
  {
    return ResolveEnvironmentInfoProvider((NativeHandle3*)ptr);
  }

  /// <summary>
  /// Same conditional dzc call on the offset-4 word as ReleaseSecondaryBlock, for this slot type.
  /// </summary>
  internal static unsafe void ReleaseSecondaryNr(std.NativeSharedSlotNr* e)
  {
    uint h = (uint)*(int*)((nint)e + 4);
    if (h != 0u)
    {
      dzc(h);
    }
  }

  /// <summary>
  /// Same conditional release of the offset-4 word, for the other handle-slot type.
  /// </summary>
  internal static unsafe void ReleaseSecondaryNo(std.NativeHandleSlotNo* e)
  {
    uint h = (uint)*(int*)((nint)e + 4);
    if (h != 0u)
    {
      dzc(h);
    }
  }

  /// <summary>
  /// Converts the 32-bit word at e back into a GCHandle and casts its Target to
  /// EnvironmentInfoProvider. A target of another type throws InvalidCastException, and a zero word
  /// throws during the conversion. Every environment-provider lookup in this class funnels through
  /// here.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe cppcli_titancpp.EnvironmentInfoProvider ResolveEnvironmentInfoProvider(NativeHandle3* e)
  {
    nint h = new System.IntPtr(*(int*)e);
    System.Runtime.InteropServices.GCHandle k = (System.Runtime.InteropServices.GCHandle)h;
    return (cppcli_titancpp.EnvironmentInfoProvider)k.Target;
  }

  /// <summary>
  /// Same allocation as SetEnvironmentInfoProvider, but it writes into the handle-slot type.
  /// </summary>
  internal static unsafe NativeHandle3* CopyEnvironmentInfoProvider(NativeHandle3* e, cppcli_titancpp.EnvironmentInfoProvider t)
  {
    System.IntPtr h = (nint)System.Runtime.InteropServices.GCHandle.Alloc((object)t);
    *(int*)e = (int)h.ToPointer();
    return e;
  }

  /// <summary>
  /// True when the stored handle's target is non-null. Unlike HasGcHandle, it resolves the handle
  /// first, so a zero word throws during conversion instead of returning false.
  /// </summary>
  [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  internal static unsafe bool HasEnvironmentInfoProvider(djinni.NativeProviderRef* e)
  {
    int h;
    if (ResolveEnvironmentInfoProvider((NativeHandle3*)e) == null)
    {
      h = 0;
    }
    else
    {
      h = 1;
    }
    return (byte)h != 0;
  }

  /// <summary>
  /// Zeroes both words of the shared slot and returns it.
  /// </summary>
  internal static unsafe std.NativeSharedSlot* ResetNmHandle(std.NativeSharedSlot* e)
  {
    *(int*)e = 0;
    *(int*)((nint)e + 4) = 0;
    return e;
  }

  /// <summary>
  /// Zeroes both words of this slot type and returns it.
  /// </summary>
  internal static unsafe std.NativeSharedSlotNr* ResetNrHandle(std.NativeSharedSlotNr* e)
  {
    *(int*)e = 0;
    *(int*)((nint)e + 4) = 0;
    return e;
  }

  /// <summary>
  /// Returns the proxy pointer unchanged.
  /// </summary>
  internal static unsafe cppcli_titancpp.EnvironmentInfoProviderCsProxy* PassThroughEnvironmentProxy(cppcli_titancpp.EnvironmentInfoProviderCsProxy* _Val)
  {
    return _Val;
  }

  /// <summary>
  /// Fills a shared slot from separate parts: the proxy pointer goes into the first word and the
  /// _Rx pointer into the second. The second word is the one that the release helpers later pass to
  /// dzc. Whatever e held before is overwritten without being released.
  /// </summary>
  internal static unsafe void SetSharedEnvironmentProxy(std.NativeSharedSlot* e, cppcli_titancpp.EnvironmentInfoProviderCsProxy* _Px, std._Ref_count_base* _Rx)
  {
    *(int*)e = (int)_Px;
    *(int*)((nint)e + 4) = (int)_Rx;
  }

  /// <summary>
  /// Copy-then-zero move into a CountRef; afterwards _Right is {0, 0}.
  /// </summary>
  internal static unsafe void MoveSharedNr(std.CountRef* e, std.NativeSharedSlotNr* _Right)
  {
    *(int*)e = *(int*)_Right;
    *(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
  }

  /// <summary>
  /// Builds e from a new pointer and a second word taken from _Right. _Px becomes the first word,
  /// _Right's second word is moved over, and _Right is zeroed. For example, _Right {Q, C} with _Px
  /// P gives e {P, C}, and Q is dropped. Only e should be released afterwards.
  /// </summary>
  internal static unsafe std.NativeSharedSlot* InitSharedEnvironmentProxy(std.NativeSharedSlot* e, std.MovablePairSource* _Right, cppcli_titancpp.EnvironmentInfoProviderCsProxy* _Px)
  {
    *(int*)e = (int)_Px;
    *(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
    return e;
  }

  /// <summary>
  /// Copy-then-zero move between two shared slots. e's previous words are overwritten without being
  /// released. Returns e.
  /// </summary>
  internal static unsafe std.NativeSharedSlot* MoveAssignNm(std.NativeSharedSlot* e, std.NativeSharedSlot* _Right)
  {
    *(int*)e = *(int*)_Right;
    *(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
    return e;
  }

  /// <summary>
  /// Passes both arguments to eqg unchanged.
  /// </summary>
  internal static unsafe void InvokeEnvironmentProxy(cppcli_titancpp.EnvironmentInfoProviderCsProxy* _Obj, djinni.HandleValue* e)
  {
    eqg(_Obj, e);
  }

  /// <summary>
  /// Same construction as InitSharedEnvironmentProxy (new first word, second word taken over,
  /// source zeroed), without a return value.
  /// </summary>
  internal static unsafe void InitNrEnvironmentProxy(std.NativeSharedSlotNr* e, std.MovablePairSource* _Other, cppcli_titancpp.EnvironmentInfoProviderCsProxy* _Px)
  {
    *(int*)e = (int)_Px;
    *(int*)((nint)e + 4) = *(int*)((nint)_Other + 4);
    *(int*)_Other = 0;
    *(int*)((nint)_Other + 4) = 0;
  }

  /// <summary>
  /// Copy-then-zero move assignment; _Right ends as {0, 0}.
  /// </summary>
  internal static unsafe void MoveAssignNr(std.NativeSharedSlotNr* e, std.NativeSharedSlotNr* _Right)
  {
    *(int*)e = *(int*)_Right;
    *(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
  }

  /// <summary>
  /// Placement form: returns _Where as given and ignores the size and tag arguments, so the caller
  /// supplies and owns the memory.
  /// </summary>
  internal static unsafe void* PlacementNew(uint @__unnamed000, void* _Where, PlacementNewAw.__clr_placement_new_t @__unnamed002)
  {
    return _Where;
  }

  /// <summary>
  /// Matching placement delete; the body is empty because the placement form allocated nothing.
  /// </summary>
  internal static unsafe void delete(void* A_0, void* A_1, PlacementNewAw.__clr_placement_new_t A_2)
  {
  }

  /// <summary>
  /// Reads the GCHandle word 12 bytes into the proxy; for a proxy at 0x3000 that is 0x300C. It
  /// converts response with JSONResponse.FromCpp, calls OnResponse on the resolved delegate and
  /// returns OnResponse's int unchanged.
  /// </summary>
  internal static unsafe int ForwardJsonResponse(cppcli_titancpp.JSONDelegateCsProxy* e, bp_titancpp.JSONResponse* response)
  {
    return ResolveJsonDelegateHandle((JsonGcHandle*)((nint)e + 12)).OnResponse(cppcli_titancpp.JSONResponse.FromCpp(response));
  }

  /// <summary>
  /// Same offset-12 lookup as ForwardJsonResponse, then passes errorCode unchanged to OnError.
  /// </summary>
  internal static unsafe void ForwardJsonError(cppcli_titancpp.JSONDelegateCsProxy* e, int errorCode)
  {
    ResolveJsonDelegateHandle((JsonGcHandle*)((nint)e + 12)).OnError(errorCode);
  }

  /// <summary>
  /// Returns the delegate referenced by the proxy's offset-12 handle without calling it.
  /// </summary>
  internal static unsafe cppcli_titancpp.JSONDelegate GetJsonDelegate(cppcli_titancpp.JSONDelegateCsProxy* e)
  {
    return ResolveJsonDelegateHandle((JsonGcHandle*)((nint)e + 12));
  }

  /// <summary>
  /// Frees the reference word's handle through FreeJsonGcHandle, which also zeroes the word.
  /// </summary>
  internal static unsafe void FreeJsonDelegateHandle(djinni.JsonDelegateRef* e)
  {
    FreeJsonGcHandle((JsonGcHandle*)e);
  }

  /// <summary>
  /// Gives e its own new handle to A_0's target through CopyJsonGcHandle; e and A_0 are freed
  /// separately afterwards.
  /// </summary>
  internal static unsafe djinni.JsonDelegateRef* CopyJsonDelegateHandle(djinni.JsonDelegateRef* e, djinni.JsonDelegateRef* A_0)
  {
    CopyJsonGcHandle((JsonGcHandle*)e, (JsonGcHandle*)A_0);
    return e;
  }

  /// <summary>
  /// Returns its argument unchanged.
  /// </summary>
  internal static unsafe djinni.JsonDelegateRef* PassThroughOh(djinni.JsonDelegateRef* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Copy-then-zero move of both words; _Right ends as {0, 0}. Returns e.
  /// </summary>
  internal static unsafe std.JsonHandleSlot* MoveJsonHandle(std.JsonHandleSlot* e, std.JsonHandleSlotOj* _Right)
  {
    *(int*)e = *(int*)_Right;
    *(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
    return e;
  }

  /// <summary>
  /// Passes the offset-4 word to dzc only when it is nonzero.
  /// </summary>
  internal static unsafe void ReleaseJsonSecondary(std.JsonHandleSlotOj* e)
  {
    uint h = (uint)*(int*)((nint)e + 4);
    if (h != 0u)
    {
      dzc(h);
    }
  }

  /// <summary>
  /// Returns the slot's first word as a native delegate pointer; a zero word gives a null pointer.
  /// The second word is ignored.
  /// </summary>
  internal static unsafe bp_titancpp.JSONDelegate* GetJsonDelegateNative(std.JsonDelegateSlot* e)
  {
    return (bp_titancpp.JSONDelegate*)*(int*)e;
  }

  /// <summary>
  /// Same free-then-zero sequence as FreeGcHandle, for JSON delegate handle words.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe void FreeJsonGcHandle(JsonGcHandle* e)
  {
    nint h = new System.IntPtr(*(int*)e);
    System.Runtime.InteropServices.GCHandle k = (System.Runtime.InteropServices.GCHandle)h;
    k.Free();
    *(int*)e = 0;
  }

  /// <summary>
  /// Allocates a separate Normal handle to r's target and stores it in e, so e and r each own one
  /// handle.
  /// </summary>
  [SpecialName]
  internal static unsafe JsonGcHandle* CopyJsonGcHandle(JsonGcHandle* e, JsonGcHandle* r)
  {
    nint h = new System.IntPtr(*(int*)r);
    System.IntPtr k;
    System.Runtime.InteropServices.GCHandle l = (System.Runtime.InteropServices.GCHandle)h;
    k = (nint)System.Runtime.InteropServices.GCHandle.Alloc(l.Target);
    *(int*)e = (int)k.ToPointer();
    return e;
  }

  /// <summary>
  /// Address 8 bytes into a JSON delegate payload, computed without reading memory.
  /// </summary>
  internal static unsafe djinni.JsonDelegateRef* GetJsonDelegatePayload(djinni.DjinniLayout.JsonDelegatePayload* e)
  {
    return (djinni.JsonDelegateRef*)((nint)e + 8);
  }

  /// <summary>
  /// Resolves the reference word's handle to its JSONDelegate.
  /// </summary>
  internal static unsafe cppcli_titancpp.JSONDelegate ResolveJsonDelegate(djinni.JsonDelegateRef* e)
  {
    return ResolveJsonDelegateHandle((JsonGcHandle*)e);
  }

  internal static unsafe djinni.JsonDelegateRef* SetJsonDelegate(djinni.JsonDelegateRef* e, cppcli_titancpp.JSONDelegate @ref)
  {
    System.IntPtr h = (nint)System.Runtime.InteropServices.GCHandle.Alloc((object)@ref);
    *(int*)e = (int)h.ToPointer();
    return e;
  }

  /// <summary>
  /// True only when the slot's first word is nonzero, as in HasGcHandle.
  /// </summary>
  [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  internal static unsafe bool HasJsonHandle(std.JsonHandleSlot* e)
  {
    int h;
    if (*(int*)e == 0)
    {
      h = 0;
    }
    else
    {
      h = 1;
    }
    return (byte)h != 0;
  }

  /// <summary>
  /// Calls dzc with the offset-4 word when that word is nonzero.
  /// </summary>
  internal static unsafe void ReleaseJsonHandle(std.JsonHandleSlot* e)
  {
    uint h = (uint)*(int*)((nint)e + 4);
    if (h != 0u)
    {
      dzc(h);
    }
  }

  /// <summary>
  /// Zeroes both words; A_0 is ignored.
  /// </summary>
  internal static unsafe std.JsonHandleSlot* ResetJsonHandle(std.JsonHandleSlot* e, void* A_0)
  {
    *(int*)e = 0;
    *(int*)((nint)e + 4) = 0;
    return e;
  }

  /// <summary>
  /// Zeroes both words of the delegate slot.
  /// </summary>
  internal static unsafe std.JsonDelegateSlot* ResetJsonDelegateHandle(std.JsonDelegateSlot* e)
  {
    *(int*)e = 0;
    *(int*)((nint)e + 4) = 0;
    return e;
  }

  /// <summary>
  /// Returns its argument unchanged.
  /// </summary>
  internal static unsafe djinni.JsonDelegateRef* PassThroughJsonOh(djinni.JsonDelegateRef* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Move-constructs a MovablePairSource from _Right and leaves _Right as {0, 0}.
  /// </summary>
  internal static unsafe std.MovablePairSource* MoveInitJsonHandle(std.MovablePairSource* e, std.JsonHandleSlotOj* _Right)
  {
    *(int*)e = *(int*)_Right;
    *(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
    return e;
  }

  /// <summary>
  /// Returns its argument unchanged.
  /// </summary>
  internal static unsafe std.JsonHandleSlotOj* PassThroughJsonOj(std.JsonHandleSlotOj* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Copy-then-zero move with no return value.
  /// </summary>
  internal static unsafe void MoveJsonDelegateHandle(std.JsonDelegateSlot* e, std.JsonSharedSlot* _Right)
  {
    *(int*)e = *(int*)_Right;
    *(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
  }

  /// <summary>
  /// Same lookup as ResolveJsonDelegate.
  /// </summary>
  internal static unsafe cppcli_titancpp.JSONDelegate GetJsonDelegateFromPointer(djinni.JsonDelegateRef* ptr)
  {
    return ResolveJsonDelegateHandle((JsonGcHandle*)ptr);
  }

  /// <summary>
  /// Conditional dzc on the offset-4 word of a shared slot.
  /// </summary>
  internal static unsafe void ReleaseJsonOo(std.JsonSharedSlot* e)
  {
    uint h = (uint)*(int*)((nint)e + 4);
    if (h != 0u)
    {
      dzc(h);
    }
  }

  /// <summary>
  /// Conditional dzc on the offset-4 word of a delegate slot.
  /// </summary>
  internal static unsafe void ReleaseJsonOl(std.JsonDelegateSlot* e)
  {
    uint h = (uint)*(int*)((nint)e + 4);
    if (h != 0u)
    {
      dzc(h);
    }
  }

  /// <summary>
  /// Converts the word at e into a GCHandle and casts its Target to JSONDelegate. A zero word
  /// throws during the conversion, and a target of another type throws InvalidCastException.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe cppcli_titancpp.JSONDelegate ResolveJsonDelegateHandle(JsonGcHandle* e)
  {
    nint h = new System.IntPtr(*(int*)e);
    System.Runtime.InteropServices.GCHandle k = (System.Runtime.InteropServices.GCHandle)h;
    return (cppcli_titancpp.JSONDelegate)k.Target;
  }

  /// <summary>
  /// Allocates a Normal handle for t and writes its value into e.
  /// </summary>
  internal static unsafe JsonGcHandle* CopyJsonDelegateGc(JsonGcHandle* e, cppcli_titancpp.JSONDelegate t)
  {
    System.IntPtr h = (nint)System.Runtime.InteropServices.GCHandle.Alloc((object)t);
    *(int*)e = (int)h.ToPointer();
    return e;
  }

  /// <summary>
  /// True when the resolved delegate is non-null. The word must hold a valid handle, because a zero
  /// word throws instead of returning false.
  /// </summary>
  [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  internal static unsafe bool HasJsonDelegate(djinni.JsonDelegateRef* e)
  {
    int h;
    if (ResolveJsonDelegateHandle((JsonGcHandle*)e) == null)
    {
      h = 0;
    }
    else
    {
      h = 1;
    }
    return (byte)h != 0;
  }

  /// <summary>
  /// Zeroes both words and returns e.
  /// </summary>
  internal static unsafe std.JsonHandleSlotOj* ResetJsonOj(std.JsonHandleSlotOj* e)
  {
    *(int*)e = 0;
    *(int*)((nint)e + 4) = 0;
    return e;
  }

  /// <summary>
  /// Zeroes both words and returns e.
  /// </summary>
  internal static unsafe std.JsonSharedSlot* ResetJsonOo(std.JsonSharedSlot* e)
  {
    *(int*)e = 0;
    *(int*)((nint)e + 4) = 0;
    return e;
  }

  /// <summary>
  /// Returns the proxy pointer unchanged.
  /// </summary>
  internal static unsafe cppcli_titancpp.JSONDelegateCsProxy* PassThroughJsonProxy(cppcli_titancpp.JSONDelegateCsProxy* _Val)
  {
    return _Val;
  }

  /// <summary>
  /// Writes the proxy pointer as the first word and _Rx as the second word, without releasing e's
  /// earlier contents.
  /// </summary>
  internal static unsafe void SetSharedJsonProxy(std.JsonHandleSlotOj* e, cppcli_titancpp.JSONDelegateCsProxy* _Px, std._Ref_count_base* _Rx)
  {
    *(int*)e = (int)_Px;
    *(int*)((nint)e + 4) = (int)_Rx;
  }

  /// <summary>
  /// Copy-then-zero move into a CountRef.
  /// </summary>
  internal static unsafe void MoveSharedJsonOo(std.CountRef* e, std.JsonSharedSlot* _Right)
  {
    *(int*)e = *(int*)_Right;
    *(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
  }

  /// <summary>
  /// JSON counterpart of InitSharedEnvironmentProxy. _Px becomes the first word, _Right's second
  /// word is taken over, and _Right is zeroed.
  /// </summary>
  internal static unsafe std.JsonHandleSlotOj* InitSharedJsonProxy(std.JsonHandleSlotOj* e, std.MovablePairSource* _Right, cppcli_titancpp.JSONDelegateCsProxy* _Px)
  {
    *(int*)e = (int)_Px;
    *(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
    return e;
  }

  /// <summary>
  /// Copy-then-zero move assignment that overwrites e without releasing it. Returns e.
  /// </summary>
  internal static unsafe std.JsonHandleSlotOj* MoveAssignJsonOj(std.JsonHandleSlotOj* e, std.JsonHandleSlotOj* _Right)
  {
    *(int*)e = *(int*)_Right;
    *(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
    return e;
  }

  /// <summary>
  /// Passes both arguments to esn unchanged.
  /// </summary>
  internal static unsafe void InvokeJsonProxy(cppcli_titancpp.JSONDelegateCsProxy* _Obj, djinni.HandleValue* e)
  {
    esn(_Obj, e);
  }

  /// <summary>
  /// Same pointer-plus-taken-second-word construction as InitSharedJsonProxy, without a return
  /// value.
  /// </summary>
  internal static unsafe void InitJsonOoProxy(std.JsonSharedSlot* e, std.MovablePairSource* _Other, cppcli_titancpp.JSONDelegateCsProxy* _Px)
  {
    *(int*)e = (int)_Px;
    *(int*)((nint)e + 4) = *(int*)((nint)_Other + 4);
    *(int*)_Other = 0;
    *(int*)((nint)_Other + 4) = 0;
  }

  /// <summary>
  /// Copy-then-zero move assignment between shared slots.
  /// </summary>
  internal static unsafe void MoveAssignJsonOo(std.JsonSharedSlot* e, std.JsonSharedSlot* _Right)
  {
    *(int*)e = *(int*)_Right;
    *(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
  }

  /// <summary>
  /// Placement form that returns _Where unchanged.
  /// </summary>
  internal static unsafe void* PlacementNew(uint @__unnamed000, void* _Where, PlacementNewW.__clr_placement_new_t @__unnamed002)
  {
    return _Where;
  }

  /// <summary>
  /// Returns its argument unchanged.
  /// </summary>
  internal static unsafe std.NativeByteArray* PassThroughHk(std.NativeByteArray* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Placement form that returns _Where unchanged.
  /// </summary>
  internal static unsafe void* PlacementNew(uint @__unnamed000, void* _Where, PlacementNewBi.__clr_placement_new_t @__unnamed002)
  {
    return _Where;
  }

  /// <summary>
  /// Placement form that returns _Where unchanged.
  /// </summary>
  internal static unsafe void* PlacementNew(uint @__unnamed000, void* _Where, PlacementNewAa.__clr_placement_new_t @__unnamed002)
  {
    return _Where;
  }

  /// <summary>
  /// Matching placement delete; does nothing.
  /// </summary>
  internal static unsafe void delete(void* A_0, void* A_1, PlacementNewAa.__clr_placement_new_t A_2)
  {
  }

  /// <summary>
  /// Resolves the Logger from the proxy's offset-12 handle word and returns Level() as the int
  /// result.
  /// </summary>
  internal static unsafe int GetLogLevel(cppcli_titancpp.LoggerCsProxy* e)
  {
    return ResolveLoggerGc((LoggerGcHandle*)((nint)e + 12)).Level();
  }

  /// <summary>
  /// Converts tag and then msg with enb (C# evaluates arguments left to right), and passes both to
  /// LogV on the logger resolved at offset 12.
  /// </summary>
  internal static unsafe void LogVerboseMessage(cppcli_titancpp.LoggerCsProxy* e, std.NativeString* tag, std.NativeString* msg)
  {
    ResolveLoggerGc((LoggerGcHandle*)((nint)e + 12)).LogV(enb(tag), enb(msg));
  }

  /// <summary>
  /// Same conversion and lookup as LogVerboseMessage, calling LogD.
  /// </summary>
  internal static unsafe void LogDebugMessage(cppcli_titancpp.LoggerCsProxy* e, std.NativeString* tag, std.NativeString* msg)
  {
    ResolveLoggerGc((LoggerGcHandle*)((nint)e + 12)).LogD(enb(tag), enb(msg));
  }

  /// <summary>
  /// Same pattern, calling LogI.
  /// </summary>
  internal static unsafe void LogInfoMessage(cppcli_titancpp.LoggerCsProxy* e, std.NativeString* tag, std.NativeString* msg)
  {
    ResolveLoggerGc((LoggerGcHandle*)((nint)e + 12)).LogI(enb(tag), enb(msg));
  }

  /// <summary>
  /// Same pattern, calling LogW.
  /// </summary>
  internal static unsafe void LogWarningMessage(cppcli_titancpp.LoggerCsProxy* e, std.NativeString* tag, std.NativeString* msg)
  {
    ResolveLoggerGc((LoggerGcHandle*)((nint)e + 12)).LogW(enb(tag), enb(msg));
  }

  /// <summary>
  /// Same pattern, calling LogE.
  /// </summary>
  internal static unsafe void LogErrorMessage(cppcli_titancpp.LoggerCsProxy* e, std.NativeString* tag, std.NativeString* msg)
  {
    ResolveLoggerGc((LoggerGcHandle*)((nint)e + 12)).LogE(enb(tag), enb(msg));
  }

  /// <summary>
  /// Returns the logger held by the proxy's offset-12 handle.
  /// </summary>
  internal static unsafe cppcli_titancpp.Logger GetLogger(cppcli_titancpp.LoggerCsProxy* e)
  {
    return ResolveLoggerGc((LoggerGcHandle*)((nint)e + 12));
  }

  /// <summary>
  /// Frees the logger reference word's handle and zeroes the word.
  /// </summary>
  internal static unsafe void FreeLoggerHandle(djinni.LoggerRef* e)
  {
    FreeLoggerGcHandle((LoggerGcHandle*)e);
  }

  /// <summary>
  /// Gives e its own new handle to A_0's logger; both must be freed separately. Returns e.
  /// </summary>
  internal static unsafe djinni.LoggerRef* CopyLoggerHandle(djinni.LoggerRef* e, djinni.LoggerRef* A_0)
  {
    CopyLoggerGcHandle((LoggerGcHandle*)e, (LoggerGcHandle*)A_0);
    return e;
  }

  internal static unsafe djinni.LoggerRef* PassThroughPr(djinni.LoggerRef* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Copy-then-zero move into a logger handle slot; _Right ends as {0, 0}.
  /// </summary>
  internal static unsafe std.LoggerHandleSlot* MoveLoggerPq(std.LoggerHandleSlot* e, std.LoggerSharedSlot* _Right)
  {
    *(int*)e = *(int*)_Right;
    *(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
    return e;
  }

  /// <summary>
  /// Calls dzc with the offset-4 word when that word is nonzero.
  /// </summary>
  internal static unsafe void ReleaseLoggerPt(std.LoggerSharedSlot* e)
  {
    uint h = (uint)*(int*)((nint)e + 4);
    if (h != 0u)
    {
      dzc(h);
    }
  }

  /// <summary>
  /// Returns the slot's first word as a native logger pointer; a zero word gives a null pointer.
  /// </summary>
  internal static unsafe bp_titancpp.Logger* GetLoggerNative(std.LoggerSlot* e)
  {
    return (bp_titancpp.Logger*)*(int*)e;
  }

  /// <summary>
  /// Frees the logger handle and zeroes the word so it reads as empty.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe void FreeLoggerGcHandle(LoggerGcHandle* e)
  {
    nint h = new System.IntPtr(*(int*)e);
    System.Runtime.InteropServices.GCHandle k = (System.Runtime.InteropServices.GCHandle)h;
    k.Free();
    *(int*)e = 0;
  }

  /// <summary>
  /// Allocates a separate handle to r's logger, so e and r each own one handle.
  /// </summary>
  [SpecialName]
  internal static unsafe LoggerGcHandle* CopyLoggerGcHandle(LoggerGcHandle* e, LoggerGcHandle* r)
  {
    nint h = new System.IntPtr(*(int*)r);
    System.IntPtr k;
    System.Runtime.InteropServices.GCHandle l = (System.Runtime.InteropServices.GCHandle)h;
    k = (nint)System.Runtime.InteropServices.GCHandle.Alloc(l.Target);
    *(int*)e = (int)k.ToPointer();
    return e;
  }

  /// <summary>
  /// Address 8 bytes into the logger payload; no memory is read.
  /// </summary>
  internal static unsafe djinni.LoggerRef* GetLoggerPayload(djinni.DjinniLayout.LoggerPayload* e)
  {
    return (djinni.LoggerRef*)((nint)e + 8);
  }

  /// <summary>
  /// Resolves the reference word to its Logger.
  /// </summary>
  internal static unsafe cppcli_titancpp.Logger ResolveLogger(djinni.LoggerRef* e)
  {
    return ResolveLoggerGc((LoggerGcHandle*)e);
  }

  internal static unsafe djinni.LoggerRef* SetLogger(djinni.LoggerRef* e, cppcli_titancpp.Logger @ref)
  {
    System.IntPtr h = (nint)System.Runtime.InteropServices.GCHandle.Alloc((object)@ref);
    *(int*)e = (int)h.ToPointer();
    return e;
  }

  /// <summary>
  /// True only when the slot's first word is nonzero.
  /// </summary>
  [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  internal static unsafe bool HasLoggerHandle(std.LoggerHandleSlot* e)
  {
    int h;
    if (*(int*)e == 0)
    {
      h = 0;
    }
    else
    {
      h = 1;
    }
    return (byte)h != 0;
  }

  /// <summary>
  /// Calls dzc with the offset-4 word when that word is nonzero.
  /// </summary>
  internal static unsafe void ReleaseLoggerHandle(std.LoggerHandleSlot* e)
  {
    uint h = (uint)*(int*)((nint)e + 4);
    if (h != 0u)
    {
      dzc(h);
    }
  }

  /// <summary>
  /// Zeroes both words; A_0 is ignored.
  /// </summary>
  internal static unsafe std.LoggerHandleSlot* ResetLoggerHandle(std.LoggerHandleSlot* e, void* A_0)
  {
    *(int*)e = 0;
    *(int*)((nint)e + 4) = 0;
    return e;
  }

  /// <summary>
  /// Zeroes both words of the logger slot.
  /// </summary>
  internal static unsafe std.LoggerSlot* ResetLoggerPv(std.LoggerSlot* e)
  {
    *(int*)e = 0;
    *(int*)((nint)e + 4) = 0;
    return e;
  }

  internal static unsafe djinni.LoggerRef* PassThroughLoggerPr(djinni.LoggerRef* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Move-constructs a MovablePairSource from _Right and leaves _Right as {0, 0}.
  /// </summary>
  internal static unsafe std.MovablePairSource* MoveInitLoggerHandle(std.MovablePairSource* e, std.LoggerSharedSlot* _Right)
  {
    *(int*)e = *(int*)_Right;
    *(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
    return e;
  }

  internal static unsafe std.LoggerSharedSlot* PassThroughLoggerPt(std.LoggerSharedSlot* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Copy-then-zero move with no return value.
  /// </summary>
  internal static unsafe void MoveLoggerPv(std.LoggerSlot* e, std.LoggerSharedSlotPx* _Right)
  {
    *(int*)e = *(int*)_Right;
    *(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
  }

  /// <summary>
  /// Same lookup as ResolveLogger.
  /// </summary>
  internal static unsafe cppcli_titancpp.Logger GetLoggerFromPointer(djinni.LoggerRef* ptr)
  {
    return ResolveLoggerGc((LoggerGcHandle*)ptr);
  }

  /// <summary>
  /// Conditional dzc on the offset-4 word.
  /// </summary>
  internal static unsafe void ReleaseLoggerPx(std.LoggerSharedSlotPx* e)
  {
    uint h = (uint)*(int*)((nint)e + 4);
    if (h != 0u)
    {
      dzc(h);
    }
  }

  /// <summary>
  /// Conditional dzc on the offset-4 word.
  /// </summary>
  internal static unsafe void ReleaseLoggerPv(std.LoggerSlot* e)
  {
    uint h = (uint)*(int*)((nint)e + 4);
    if (h != 0u)
    {
      dzc(h);
    }
  }

  /// <summary>
  /// Converts the word into a GCHandle and casts its Target to Logger. A zero word throws during
  /// the conversion, and a target of another type throws InvalidCastException.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe cppcli_titancpp.Logger ResolveLoggerGc(LoggerGcHandle* e)
  {
    nint h = new System.IntPtr(*(int*)e);
    System.Runtime.InteropServices.GCHandle k = (System.Runtime.InteropServices.GCHandle)h;
    return (cppcli_titancpp.Logger)k.Target;
  }

  /// <summary>
  /// Allocates a Normal handle for t and stores it in e.
  /// </summary>
  internal static unsafe LoggerGcHandle* CopyLoggerGcFromObject(LoggerGcHandle* e, cppcli_titancpp.Logger t)
  {
    System.IntPtr h = (nint)System.Runtime.InteropServices.GCHandle.Alloc((object)t);
    *(int*)e = (int)h.ToPointer();
    return e;
  }

  /// <summary>
  /// True when the resolved logger is non-null; a zero word throws instead of returning false.
  /// </summary>
  [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  internal static unsafe bool HasLogger(djinni.LoggerRef* e)
  {
    int h;
    if (ResolveLoggerGc((LoggerGcHandle*)e) == null)
    {
      h = 0;
    }
    else
    {
      h = 1;
    }
    return (byte)h != 0;
  }

  /// <summary>
  /// Zeroes both words and returns e.
  /// </summary>
  internal static unsafe std.LoggerSharedSlot* ResetLoggerPt(std.LoggerSharedSlot* e)
  {
    *(int*)e = 0;
    *(int*)((nint)e + 4) = 0;
    return e;
  }

  /// <summary>
  /// Zeroes both words and returns e.
  /// </summary>
  internal static unsafe std.LoggerSharedSlotPx* ResetLoggerPx(std.LoggerSharedSlotPx* e)
  {
    *(int*)e = 0;
    *(int*)((nint)e + 4) = 0;
    return e;
  }

  internal static unsafe cppcli_titancpp.LoggerCsProxy* PassThroughLoggerProxy(cppcli_titancpp.LoggerCsProxy* _Val)
  {
    return _Val;
  }

  /// <summary>
  /// Writes the proxy pointer and _Rx as the slot's two words, without releasing e's earlier
  /// contents.
  /// </summary>
  internal static unsafe void SetSharedLoggerProxy(std.LoggerSharedSlot* e, cppcli_titancpp.LoggerCsProxy* _Px, std._Ref_count_base* _Rx)
  {
    *(int*)e = (int)_Px;
    *(int*)((nint)e + 4) = (int)_Rx;
  }

  /// <summary>
  /// Copy-then-zero move into a CountRef.
  /// </summary>
  internal static unsafe void MoveSharedLoggerPx(std.CountRef* e, std.LoggerSharedSlotPx* _Right)
  {
    *(int*)e = *(int*)_Right;
    *(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
  }

  /// <summary>
  /// _Px becomes the first word, _Right's second word is taken over, and _Right is zeroed. Returns
  /// e.
  /// </summary>
  internal static unsafe std.LoggerSharedSlot* InitSharedLoggerProxy(std.LoggerSharedSlot* e, std.MovablePairSource* _Right, cppcli_titancpp.LoggerCsProxy* _Px)
  {
    *(int*)e = (int)_Px;
    *(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
    return e;
  }

  /// <summary>
  /// Copy-then-zero move assignment that overwrites e without releasing it.
  /// </summary>
  internal static unsafe std.LoggerSharedSlot* MoveAssignLoggerPt(std.LoggerSharedSlot* e, std.LoggerSharedSlot* _Right)
  {
    *(int*)e = *(int*)_Right;
    *(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
    return e;
  }

  /// <summary>
  /// Passes both arguments to euv unchanged.
  /// </summary>
  internal static unsafe void InvokeLoggerProxy(cppcli_titancpp.LoggerCsProxy* _Obj, djinni.HandleValue* e)
  {
    euv(_Obj, e);
  }

  /// <summary>
  /// Pointer-plus-taken-second-word construction into the other logger slot type, with no return
  /// value.
  /// </summary>
  internal static unsafe void InitLoggerPxProxy(std.LoggerSharedSlotPx* e, std.MovablePairSource* _Other, cppcli_titancpp.LoggerCsProxy* _Px)
  {
    *(int*)e = (int)_Px;
    *(int*)((nint)e + 4) = *(int*)((nint)_Other + 4);
    *(int*)_Other = 0;
    *(int*)((nint)_Other + 4) = 0;
  }

  /// <summary>
  /// Copy-then-zero move assignment.
  /// </summary>
  internal static unsafe void MoveAssignLoggerPx(std.LoggerSharedSlotPx* e, std.LoggerSharedSlotPx* _Right)
  {
    *(int*)e = *(int*)_Right;
    *(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
  }

  /// <summary>
  /// Placement form that returns _Where unchanged.
  /// </summary>
  internal static unsafe void* PlacementNew(uint @__unnamed000, void* _Where, PlacementNewAq.__clr_placement_new_t @__unnamed002)
  {
    return _Where;
  }

  /// <summary>
  /// Returns the pointer unchanged.
  /// </summary>
  internal static unsafe short* PassThroughShortPointer(short* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Returns x unchanged.
  /// </summary>
  internal static short PassThroughShort(short x)
  {
    return x;
  }

  internal static short PassThroughShortValue(short x)
  {
    return x;
  }

  /// <summary>
  /// Placement form that returns _Where unchanged.
  /// </summary>
  internal static unsafe void* PlacementNew(uint @__unnamed000, void* _Where, PlacementNewBn.__clr_placement_new_t @__unnamed002)
  {
    return _Where;
  }

  /// <summary>
  /// Matching placement delete; does nothing.
  /// </summary>
  internal static unsafe void delete(void* A_0, void* A_1, PlacementNewBn.__clr_placement_new_t A_2)
  {
  }

  /// <summary>
  /// Resolves the MediaAddressProvider from the proxy's offset-12 handle word; for a proxy at
  /// 0x4000 the word is read at 0x400C.
  /// </summary>
  internal static unsafe cppcli_titancpp.MediaAddressProvider GetMediaAddressProvider(cppcli_titancpp.MediaAddressProviderCsProxy* e)
  {
    return ResolveMediaAddressGc((MediaAddressGcHandle*)((nint)e + 12));
  }

  /// <summary>
  /// Frees the provider reference word's handle and zeroes the word.
  /// </summary>
  internal static unsafe void FreeMediaAddressHandle(djinni.MediaAddressProviderOps* e)
  {
    FreeMediaAddressGcHandle((MediaAddressGcHandle*)e);
  }

  /// <summary>
  /// Gives e its own new handle to A_0's provider; the two are freed separately. Returns e.
  /// </summary>
  internal static unsafe djinni.MediaAddressProviderOps* CopyMediaAddressHandle(djinni.MediaAddressProviderOps* e, djinni.MediaAddressProviderOps* A_0)
  {
    CopyMediaAddressGcHandle((MediaAddressGcHandle*)e, (MediaAddressGcHandle*)A_0);
    return e;
  }

  internal static unsafe djinni.MediaAddressProviderOps* PassThroughQu(djinni.MediaAddressProviderOps* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Copy-then-zero move of both words; _Right ends as {0, 0}.
  /// </summary>
  internal static unsafe std.MediaAddressHandleSlot* MoveMediaAddressQt(std.MediaAddressHandleSlot* e, std.MediaAddressSlotQx* _Right)
  {
    *(int*)e = *(int*)_Right;
    *(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
    return e;
  }

  /// <summary>
  /// Calls dzc with the offset-4 word when that word is nonzero.
  /// </summary>
  internal static unsafe void ReleaseMediaAddressQx(std.MediaAddressSlotQx* e)
  {
    uint h = (uint)*(int*)((nint)e + 4);
    if (h != 0u)
    {
      dzc(h);
    }
  }

  /// <summary>
  /// Returns the slot's first word as a native provider pointer; a zero word gives a null pointer.
  /// </summary>
  internal static unsafe bp_titancpp.MediaAddressProvider* GetMediaAddressNative(std.MediaAddressSlot* e)
  {
    return (bp_titancpp.MediaAddressProvider*)*(int*)e;
  }

  /// <summary>
  /// Frees the provider handle and zeroes the word.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe void FreeMediaAddressGcHandle(MediaAddressGcHandle* e)
  {
    nint h = new System.IntPtr(*(int*)e);
    System.Runtime.InteropServices.GCHandle k = (System.Runtime.InteropServices.GCHandle)h;
    k.Free();
    *(int*)e = 0;
  }

  /// <summary>
  /// Allocates a separate handle to r's provider, so e and r each own one handle.
  /// </summary>
  [SpecialName]
  internal static unsafe MediaAddressGcHandle* CopyMediaAddressGcHandle(MediaAddressGcHandle* e, MediaAddressGcHandle* r)
  {
    nint h = new System.IntPtr(*(int*)r);
    System.IntPtr k;
    System.Runtime.InteropServices.GCHandle l = (System.Runtime.InteropServices.GCHandle)h;
    k = (nint)System.Runtime.InteropServices.GCHandle.Alloc(l.Target);
    *(int*)e = (int)k.ToPointer();
    return e;
  }

  /// <summary>
  /// Address 8 bytes into the media-address payload; no memory is read.
  /// </summary>
  internal static unsafe djinni.MediaAddressProviderOps* GetMediaAddressPayload(djinni.DjinniLayout.MediaAddressPayload* e)
  {
    return (djinni.MediaAddressProviderOps*)((nint)e + 8);
  }

  internal static unsafe cppcli_titancpp.MediaAddressProvider ResolveMediaAddressProvider(djinni.MediaAddressProviderOps* e)
  {
    return ResolveMediaAddressGc((MediaAddressGcHandle*)e);
  }

  internal static unsafe djinni.MediaAddressProviderOps* SetMediaAddressProvider(djinni.MediaAddressProviderOps* e, cppcli_titancpp.MediaAddressProvider @ref)
  {
    System.IntPtr h = (nint)System.Runtime.InteropServices.GCHandle.Alloc((object)@ref);
    *(int*)e = (int)h.ToPointer();
    return e;
  }

  /// <summary>
  /// True only when the slot's first word is nonzero.
  /// </summary>
  [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  internal static unsafe bool HasMediaAddressHandle(std.MediaAddressHandleSlot* e)
  {
    int h;
    if (*(int*)e == 0)
    {
      h = 0;
    }
    else
    {
      h = 1;
    }
    return (byte)h != 0;
  }

  /// <summary>
  /// Calls dzc with the offset-4 word when that word is nonzero.
  /// </summary>
  internal static unsafe void ReleaseMediaAddressHandle(std.MediaAddressHandleSlot* e)
  {
    uint h = (uint)*(int*)((nint)e + 4);
    if (h != 0u)
    {
      dzc(h);
    }
  }

  /// <summary>
  /// Zeroes both words; A_0 is ignored.
  /// </summary>
  internal static unsafe std.MediaAddressHandleSlot* ResetMediaAddressHandle(std.MediaAddressHandleSlot* e, void* A_0)
  {
    *(int*)e = 0;
    *(int*)((nint)e + 4) = 0;
    return e;
  }

  /// <summary>
  /// Zeroes both words of the media-address slot.
  /// </summary>
  internal static unsafe std.MediaAddressSlot* ResetMediaAddressQz(std.MediaAddressSlot* e)
  {
    *(int*)e = 0;
    *(int*)((nint)e + 4) = 0;
    return e;
  }

  /// <summary>
  /// Passes the address vector to eyv.
  /// </summary>
  internal static unsafe void FreeMediaAddressQv(std.AddressVector* e)
  {
    eyv(e);
  }

  internal static unsafe djinni.MediaAddressProviderOps* PassThroughMediaAddressQu(djinni.MediaAddressProviderOps* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Move-constructs a MovablePairSource from _Right and leaves _Right as {0, 0}.
  /// </summary>
  internal static unsafe std.MovablePairSource* MoveInitMediaAddressQx(std.MovablePairSource* e, std.MediaAddressSlotQx* _Right)
  {
    *(int*)e = *(int*)_Right;
    *(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
    return e;
  }

  internal static unsafe std.MediaAddressSlotQx* PassThroughQx(std.MediaAddressSlotQx* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Copy-then-zero move into the media-address slot from a CountHolder.
  /// </summary>
  internal static unsafe void MoveMediaAddressQz(std.MediaAddressSlot* e, std.CountHolder* _Right)
  {
    *(int*)e = *(int*)_Right;
    *(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
    *(int*)_Right = 0;
    *(int*)((nint)_Right + 4) = 0;
  }

  /// <summary>
  /// Hands the vector and the native address to EmplaceBackAddress.
  /// </summary>
  internal static unsafe void SetMediaAddressFromNative(std.AddressVector* e, bp_titancpp.MediaAddress* h)
  {
    EmplaceBackAddress(e, h);
  }

  /// <summary>
  /// Same lookup as ResolveMediaAddressProvider.
  /// </summary>
  internal static unsafe cppcli_titancpp.MediaAddressProvider GetMediaAddressFromPointer(djinni.MediaAddressProviderOps* ptr)
  {
    return ResolveMediaAddressGc((MediaAddressGcHandle*)ptr);
  }

  /// <summary>
  /// Calls dzc with the CountHolder's offset-4 word when that word is nonzero.
  /// </summary>
  internal static unsafe void ReleaseMediaAddressRc(std.CountHolder* e)
  {
    uint h = (uint)*(int*)((nint)e + 4);
    if (h != 0u)
    {
      dzc(h);
    }
  }

  /// <summary>
  /// Calls dzc with the slot's offset-4 word when that word is nonzero.
  /// </summary>
  internal static unsafe void ReleaseMediaAddressQzHandle(std.MediaAddressSlot* e)
  {
    uint h = (uint)*(int*)((nint)e + 4);
    if (h != 0u)
    {
      dzc(h);
    }
  }

  /// <summary>
  /// Converts the word into a GCHandle and casts its Target to MediaAddressProvider. A zero word
  /// throws during the conversion, and a target of another type throws InvalidCastException.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe cppcli_titancpp.MediaAddressProvider ResolveMediaAddressGc(MediaAddressGcHandle* e)
  {
    nint h = new System.IntPtr(*(int*)e);
    System.Runtime.InteropServices.GCHandle k = (System.Runtime.InteropServices.GCHandle)h;
    return (cppcli_titancpp.MediaAddressProvider)k.Target;
  }

  /// <summary>
  /// Allocates a Normal handle for t and stores it in e.
  /// </summary>
  internal static unsafe MediaAddressGcHandle* CopyMediaAddressGcFromObject(MediaAddressGcHandle* e, cppcli_titancpp.MediaAddressProvider t)
  {
    System.IntPtr h = (nint)System.Runtime.InteropServices.GCHandle.Alloc((object)t);
    *(int*)e = (int)h.ToPointer();
    return e;
  }

  /// <summary>
  /// True when the resolved provider is non-null; a zero word throws instead of returning false.
  /// </summary>
  [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  internal static unsafe bool HasMediaAddressProvider(djinni.MediaAddressProviderOps* e)
  {
    int h;
    if (ResolveMediaAddressGc((MediaAddressGcHandle*)e) == null)
    {
      h = 0;
    }
    else
    {
      h = 1;
    }
    return (byte)h != 0;
  }
}
