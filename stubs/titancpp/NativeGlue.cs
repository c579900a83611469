// Stand-in for the native glue of the absent titancpp engine (the left-out Module1, std, djinni
// and bp_titancpp parts): the handle types and helpers the wrapper files name. The stand-in engine
// is managed, so a native slot here holds only a GCHandle (at its start) to the managed object.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal static unsafe partial class Module1
{
    /// <summary>The managed object a slot's GCHandle points at; an empty slot gives default.</summary>
    internal static T Target<T>(void* slot)
    {
        IntPtr handle = *(IntPtr*)slot;
        return handle == IntPtr.Zero ? default(T) : (T)GCHandle.FromIntPtr(handle).Target;
    }

    /// <summary>Frees a slot's GCHandle once and empties the slot.</summary>
    internal static void Free(void* slot)
    {
        IntPtr handle = *(IntPtr*)slot;
        if (handle != IntPtr.Zero)
        {
            GCHandle.FromIntPtr(handle).Free();
            *(IntPtr*)slot = IntPtr.Zero;
        }
    }

    internal static void delete(void* block, uint size) { Marshal.FreeHGlobal((IntPtr)block); }
    internal static void gtf(djinni.fp.TitancppBlock* block) { Free(block); }
    internal static void ReleaseControlBlock(uint controlBlock) { /* the managed engine keeps no control blocks */ }

    internal static string ToManagedString(std.NativeString* s) { return Target<string>(s); }
    internal static byte[] CopyToByteArray(std.NativeByteArray* a) { return (byte[])Target<byte[]>(a)?.Clone(); }
    internal static List<string> ReadStringVector(std.NativeStringList* v) { return new List<string>(Target<List<string>>(v) ?? new List<string>()); }
    internal static List<int> ReadIntVector(std.IntVector* v) { return new List<int>(Target<List<int>>(v) ?? new List<int>()); }

    internal static cppcli_titancpp.MediaProtoX WrapMediaProtoX(std.NativeMediaProtoX* p) { return Target<cppcli_titancpp.MediaProtoX>(p); }
    internal static cppcli_titancpp.NervRequest WrapNervRequest(std.NativeNervRequestHandle* p) { return Target<cppcli_titancpp.NervRequest>(p); }
    internal static cppcli_titancpp.NervResponse WrapNervResponse(std.NativeNervResponse* p) { return Target<cppcli_titancpp.NervResponse>(p); }
    internal static cppcli_titancpp.NervTask WrapNervTask(std.NativeNervTask* p) { return Target<cppcli_titancpp.NervTask>(p); }
    internal static cppcli_titancpp.Nerv WrapNerv(std.NativeNerv* p) { return Target<cppcli_titancpp.Nerv>(p); }

    internal static void FreeMediaAddressGcHandle(MediaAddressGcHandle* p) { Free(p); }
    internal static void FreeAuthGcHandle(AuthGcHandle* p) { Free(p); }
    internal static void FreeEnvGcHandle(EnvGcHandle* p) { Free(p); }
    internal static void FreeListenerGcHandle(ListenerGcHandle* p) { Free(p); }
    internal static void FreeListenerGCHandle(NativeMediaStateListenerObject* p) { Free(p); }
    internal static void FreeSeqDelegateHandle(NativeMediaSeqParseDelegateObject* p) { Free(p); }
    internal static void FreeNervCallbackGCHandle(NativeNervCallbackObject* p) { Free(p); }
    internal static void DestroyListenerBaseHolder(djinni.fp.ListenerBaseHolder* p) { Free(p); }
    internal static void DestroyNativeMediaProtoXRef(djinni.fp.NativeMediaProtoXRef* p) { Free(p); }
    internal static void DestroyNativeNervRef(djinni.fp.NativeNervRef* p) { Free(p); }
    internal static void DestroyNativeMediaStateListenerRef(djinni.fp.NativeMediaStateListenerRef* p) { Free(p); }
}

internal struct MediaAddressGcHandle { internal IntPtr Handle; }
internal struct AuthGcHandle { internal IntPtr Handle; }
internal struct EnvGcHandle { internal IntPtr Handle; }
internal struct ListenerGcHandle { internal IntPtr Handle; }
internal struct NativeMediaStateListenerObject { internal IntPtr Handle; }
internal struct NativeMediaSeqParseDelegateObject { internal IntPtr Handle; }
internal struct NativeNervCallbackObject { internal IntPtr Handle; }

namespace djinni.fp
{
    internal struct TitancppBlock { internal IntPtr Handle; }
    internal struct ListenerBaseHolder { internal IntPtr Handle; }
    internal struct NativeMediaProtoXRef { internal IntPtr Handle; }
    internal struct NativeNervRef { internal IntPtr Handle; }
    internal struct NativeMediaStateListenerRef { internal IntPtr Handle; }
}

namespace std
{
    internal struct NativeString { internal IntPtr Handle; }
    internal struct NativeByteArray { internal IntPtr Handle; }
    internal struct NativeStringList { internal IntPtr Handle; }
    internal struct IntVector { internal IntPtr Handle; }
    internal struct AuthBuffer { internal IntPtr Handle; }
    internal struct EnvBuffer { internal IntPtr Handle; }
    internal struct ListenerBase { internal IntPtr Handle; }
    internal struct MediaAddressHandleSlot { internal IntPtr Handle; }
    internal struct NativeMediaProtoX { internal IntPtr Handle; }
    internal struct NativeMediaSeqParseDelegate { internal IntPtr Handle; }
    internal struct NativeMediaStateListener { internal IntPtr Handle; }
    internal struct NativeNerv { internal IntPtr Handle; }
    internal struct NativeNervCallback { internal IntPtr Handle; }
    internal struct NativeNervM3u8UrlFetchCallback { internal IntPtr Handle; }
    internal struct NativeNervResponse { internal IntPtr Handle; }
    internal struct NativeNervTask { internal IntPtr Handle; }
    internal struct NativePointerPair { internal IntPtr Handle; }
}

namespace bp_titancpp
{
    /// <summary>Room for the slots MediaAddress.FromCpp reads at 0, 24, 28 and 40.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 52)]
    internal struct MediaAddress { }

    /// <summary>Room for the slots NervLbsConfig.FromCpp reads at 0 to 72.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 96)]
    internal struct NervLbsConfig { }
}

namespace cppcli_titancpp
{
    // The halves of the wrapper's partial classes that turn a native slot into the managed object.
    public abstract partial class MediaAddressProvider
    {
        internal static unsafe MediaAddressProvider FromCppOpt(std.MediaAddressHandleSlot* cpp) { return global::Module1.Target<MediaAddressProvider>(cpp); }
    }

    public abstract partial class MediaAuthInfoProvider
    {
        internal static unsafe MediaAuthInfoProvider FromCppOpt(std.AuthBuffer* cpp) { return global::Module1.Target<MediaAuthInfoProvider>(cpp); }
    }

    public abstract partial class MediaEnvironmentInfoProvider
    {
        internal static unsafe MediaEnvironmentInfoProvider FromCppOpt(std.EnvBuffer* cpp) { return global::Module1.Target<MediaEnvironmentInfoProvider>(cpp); }
    }

    public abstract partial class MediaEventListener
    {
        internal static unsafe MediaEventListener FromCppOpt(std.ListenerBase* cpp) { return global::Module1.Target<MediaEventListener>(cpp); }
    }

    public abstract partial class MediaStateListener
    {
        internal static unsafe MediaStateListener FromCppOpt(std.NativeMediaStateListener* cpp) { return global::Module1.Target<MediaStateListener>(cpp); }
    }

    public abstract partial class SendParams
    {
        internal static unsafe SendParams FromCppOpt(std.NativePointerPair* cpp) { return global::Module1.Target<SendParams>(cpp); }
    }

    public abstract partial class MediaSeqParseDelegate
    {
        internal static unsafe MediaSeqParseDelegate FromCppOpt(std.NativeMediaSeqParseDelegate* cpp) { return global::Module1.Target<MediaSeqParseDelegate>(cpp); }
    }

    public abstract partial class NervM3u8UrlFetchCallback
    {
        internal static unsafe NervM3u8UrlFetchCallback FromCppOpt(std.NativeNervM3u8UrlFetchCallback* cpp) { return global::Module1.Target<NervM3u8UrlFetchCallback>(cpp); }
    }

    public abstract partial class NervCallback
    {
        internal static unsafe NervCallback FromCppOpt(std.NativeNervCallback* cpp) { return global::Module1.Target<NervCallback>(cpp); }
    }
}
