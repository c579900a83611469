/*
 * Managed bindings over a native messaging and download library, in four kinds of types. Immutable
 * records (MediaAddress, NervLbsConfig) are built from native structs by reading fields at fixed
 * byte offsets. Abstract classes declare operations that a subclass or a Module1 wrapper supplies.
 * Small four-byte Ops structs have a Destruct hook that hands their storage to a Module1 release
 * routine. RefHandle classes own a native reference pointer, and the CppProxy subclasses hold one
 * RefHandle and release it through their Dispose. Each RefHandle destroys and frees its pointer at
 * most once, clears it, and then refuses access through op_MemberSelection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace cppcli_titancpp {
    /// <summary>
    /// Has only getters, so fields are fixed once built; Serializable lets the runtime serializer
    /// copy all four private fields, arrays included.
    /// </summary>
    [Serializable]
    public class MediaAddress {
        /**
         * IP
         */
        private System.String _ip;
        /**
         * 端口
         */
        private Int16 _port;
        /**
         * ticket token
         */
        private byte[] _ticket;
        /**
         * 共链加密秘钥
         */
        private byte[] _key;
        public System.String Ip { get { return this._ip; } }
        public Int16 Port { get { return this._port; } }
        /// <summary>
        /// Ticket and Key return the stored arrays themselves, not copies, so a caller writing into
        /// them changes this instance's data.
        /// </summary>
        public byte[] Ticket { get { return this._ticket; } }
        public byte[] Key { get { return this._key; } }
        /// <summary>
        /// Stores each argument exactly as given, with no null checks and no copying, so the arrays
        /// stay shared with whoever passed them in.
        /// </summary>
        public MediaAddress(
            System.String ip
            , Int16 port
            , byte[] ticket
            , byte[] key
        ) {
            this._ip = ip;
            this._port = port;
            this._ticket = ticket;
            this._key = key;
        }
        /// <summary>
        /// Each value follows its label with no separator, and the two byte arrays are formatted by
        /// their default ToString, which gives the array type name rather than the bytes.
        /// </summary>
        public override string ToString() {
            return string.Format("MediaAddress {{Ip{0}, Port{1}, Ticket{2}, Key{3}}}"
                , this._ip
                , this._port
                , this._ticket
                , this._key
            );
        }
        /// <summary>
        /// Builds a MediaAddress from a native struct by pointer arithmetic on fixed offsets: the
        /// string at offset 0, the port at 24, and the two byte arrays at 28 and 40; cpp must point
        /// to a valid struct of that layout.
        /// </summary>
        internal static unsafe cppcli_titancpp.MediaAddress FromCpp(bp_titancpp.MediaAddress* cpp) {
            // The port is read straight from memory as a 16-bit value, with no conversion routine.
            System.Int16 port = *(System.Int16*)((byte*)cpp + (ulong)24);
            // Argument order matches the constructor: ip from offset 0, port, then Ticket from
            // offset 28 and Key from offset 40, each converted through Module1.
            return new global::cppcli_titancpp.MediaAddress(global::Module1.ToManagedString((global::std.NativeString*)((byte*)cpp)), port, global::Module1.CopyToByteArray((global::std.NativeByteArray*)((byte*)cpp + (ulong)28)), global::Module1.CopyToByteArray((global::std.NativeByteArray*)((byte*)cpp + (ulong)40)));
        }
    }
}
namespace cppcli_titancpp {
    /**
     * MediaAddress接口Provider
     */
    public abstract partial class /*interface*/ MediaAddressProvider
    {
        /// <summary>
        /// Implemented by a subclass; the returned list is passed on to the caller as is.
        /// </summary>
        public abstract List<MediaAddress> GetAddress();

        /// <summary>
        /// A pass-through to FromCppOpt with the same pointer; every FromCpp in this set has this
        /// shape, so FromCpp and FromCppOpt always give the same result for a given handle.
        /// </summary>
        internal static unsafe cppcli_titancpp.MediaAddressProvider FromCpp(global::std.MediaAddressHandleSlot* cpp) {
            return FromCppOpt(@cpp);
        }

        public MediaAddressProvider() {
        }
    }
}
namespace djinni {
    /// <summary>
    /// A four-byte sequential value that native code embeds; it has no fields of its own and exists
    /// for its Destruct hook.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size=4)]
    internal unsafe struct MediaAddressProviderOps {
        /// <summary>
        /// Called as the struct's destructor; it reinterprets its own four bytes as a
        /// MediaAddressGcHandle and passes them to Module1's release routine, so running it twice
        /// would hand the same storage to that routine twice.
        /// </summary>
        [SpecialName]
        public static void Destruct(global::djinni.MediaAddressProviderOps* self) {
            global::Module1.FreeMediaAddressGcHandle((global::MediaAddressGcHandle*)self);
        }
    }
}
namespace cppcli_titancpp {

    /**
     * 媒体用户认证信息Provider
     */
    public abstract partial class /*interface*/ MediaAuthInfoProvider
    {
        /**
         * 获取用户uid
         */
        public abstract string GetUid();
        /**
         * 获取wifi ssid，iOS返回wifi bssid
         */
        public abstract string GetSSID();

        /// <summary>
        /// Delegates to FromCppOpt, giving the same result for the same AuthBuffer pointer.
        /// </summary>
        internal static unsafe cppcli_titancpp.MediaAuthInfoProvider FromCpp(global::std.AuthBuffer* cpp) {
            return FromCppOpt(@cpp);
        }

        public MediaAuthInfoProvider() {
        }
    }
};
namespace djinni {
    /// <summary>
    /// Same pattern as MediaAddressProviderOps: four bytes whose Destruct passes them to
    /// Module1.FreeAuthGcHandle.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size=4)]
    internal unsafe struct MediaAuthInfoProviderOps {
        [SpecialName]
        public static void Destruct(global::djinni.MediaAuthInfoProviderOps* self) {
            global::Module1.FreeAuthGcHandle((global::AuthGcHandle*)self);
        }
    }
}
namespace cppcli_titancpp {

    /**
     * 媒体环境信息Provider
     */
    public abstract partial class /*interface*/ MediaEnvironmentInfoProvider
    {
        /**
         * 获取运营商
         */
        public abstract string GetNetworkOperator();

        /**
         * 获取wifi ssid，iOS返回wifi bssid
         */
        public abstract string GetWifiSSID();

        /// <summary>
        /// Pass-through to FromCppOpt for an EnvBuffer pointer.
        /// </summary>
        internal static unsafe cppcli_titancpp.MediaEnvironmentInfoProvider FromCpp(global::std.EnvBuffer* cpp) {
            return FromCppOpt(@cpp);
        }

        public MediaEnvironmentInfoProvider() {
        }
    }
};
namespace djinni {
    /// <summary>
    /// Destruct reinterprets the four bytes as an EnvGcHandle for Module1.FreeEnvGcHandle.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size=4)]
    internal unsafe struct MediaEnvironmentInfoProviderOps {
        [SpecialName]
        public static void Destruct(global::djinni.MediaEnvironmentInfoProviderOps* self) {
            global::Module1.FreeEnvGcHandle((global::EnvGcHandle*)self);
        }
    }
}
namespace cppcli_titancpp {

    /**
     * 短链获取地址或登陆状态监听部分回调
     */
    public abstract partial class /*interface*/ MediaEventListener
    {
        /**
         * 获取ip/port失败回调
         * @param errCode 错误码
         */
        public abstract void OnAddrRequestFail(int errCode);
        /**
         * 登陆失败回调
         * @param errCode 错误码
         */
        public abstract void OnLoginFail(int errCode);

        /// <summary>
        /// Pass-through to FromCppOpt for a ListenerBase pointer.
        /// </summary>
        internal static unsafe cppcli_titancpp.MediaEventListener FromCpp(global::std.ListenerBase* cpp) {
            return FromCppOpt(@cpp);
        }

        public MediaEventListener() {
        }
    }
}
/// <summary>
/// Owns one native ListenerBaseHolder pointer and frees it on Dispose or, failing that, from the
/// finalizer.
/// </summary>
internal class MediaEventListenerRefHandle : IDisposable {
    /// <summary>
    /// Null means no holder is owned any more, whether because none was given or because it was
    /// already released.
    /// </summary>
    unsafe djinni.fp.ListenerBaseHolder* _ptr;
    /// <summary>
    /// Takes ownership of the pointer without checking it; a null pointer gives a handle whose
    /// op_MemberSelection always throws.
    /// </summary>
    public unsafe MediaEventListenerRefHandle(djinni.fp.ListenerBaseHolder* ptr) {
        this._ptr = ptr;
    }
    /// <summary>
    /// Finalizer path: it runs only if Dispose() was never called, because Dispose() suppresses
    /// finalization.
    /// </summary>
    ~MediaEventListenerRefHandle() {
        this.Dispose(false);
    }
    /// <summary>
    /// Destroys the holder's contents before freeing its storage; freeing first would run the
    /// destroy step on released memory. The pointer is cleared afterwards, so a second call sees
    /// null and does nothing.
    /// </summary>
    private unsafe void JustInvokeDispose() {
        {
            djinni.fp.ListenerBaseHolder* holder = this._ptr;
            if (null != holder) {
                Module1.DestroyListenerBaseHolder(@holder);
                Module1.delete((void*)@holder, 16u);
            }
        }
        this._ptr = (djinni.fp.ListenerBaseHolder*)((System.UInt64)0UL);
    }

    /// <summary>
    /// The finalizer's route: KeepAlive keeps this object reachable until the native release has
    /// returned.
    /// </summary>
    private unsafe void CD_MustInvokeDispose() {
        JustInvokeDispose();
        System.GC.KeepAlive(this);
    }
    /// <summary>
    /// Gives access to the owned pointer, throwing ObjectDisposedException with an empty message
    /// once the pointer has been cleared by a dispose.
    /// </summary>
    [SpecialName]
    public unsafe global::djinni.fp.ListenerBaseHolder* op_MemberSelection() {
        if (0 == (nint)(this._ptr)) throw new global::System.ObjectDisposedException(string.Empty);
        return this._ptr;
    }
    /// <summary>
    /// Both branches end in JustInvokeDispose; only the finalizer branch adds KeepAlive.
    /// HandleProcessCorruptedStateExceptions lets a corrupted-state exception from native code be
    /// caught by a handler rather than bypassing it.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
        if (disposing) {
            this.JustInvokeDispose();
            return;
        }
        else {
            this.CD_MustInvokeDispose();
            return;
        }
    }
    /// <summary>
    /// After releasing, SuppressFinalize stops the finalizer from running; since the pointer is
    /// already null, a later release attempt would do nothing anyway.
    /// </summary>
    public void Dispose() {
        this.Dispose(true);
        System.GC.SuppressFinalize(this);
        System.GC.KeepAlive(this);
    }
}
namespace cppcli_titancpp {
    internal partial class MediaEventListenerCppProxy : global::cppcli_titancpp.MediaEventListener, global::System.IDisposable {
        /// <summary>
        /// The native reference this proxy forwards to; the proxy releases it in Dispose(true).
        /// </summary>
        private global::MediaEventListenerRefHandle _cppRefHandle;
        public void EmptyHook() {
        }
        /// <summary>
        /// Only the disposing path does anything; when false, nothing is freed here and the native
        /// pointer is left to the ref handle's own finalizer. The call sits in a finally block,
        /// which on .NET Framework a thread abort cannot interrupt partway.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                try {
                }
                finally {
                    this._cppRefHandle.Dispose();
                }
                return;
            }
        }
        /// <summary>
        /// Releases through Dispose(true), then suppresses finalization; KeepAlive holds the proxy
        /// reachable until the release has finished.
        /// </summary>
        public void Dispose() {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
            global::System.GC.KeepAlive(this);
        }
    }
}
namespace djinni {
    /// <summary>
    /// Four-byte value whose Destruct passes its storage, read as a ListenerGcHandle, to
    /// Module1.FreeListenerGcHandle.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size=4)]
    internal unsafe struct MediaEventListenerOps {
        [SpecialName]
        public static void Destruct(global::djinni.MediaEventListenerOps* self) {
            global::Module1.FreeListenerGcHandle((global::ListenerGcHandle*)self);
        }
    }
}
namespace cppcli_titancpp {
    
    /**
    IM连接状态监听器
    */
    public abstract partial class /*interface*/ MediaStateListener
    {
        /**
        ret nil 
        param isLongLink true-长链 false-短链 
        param newState 新的状态 0表示断开连接，1表示连接中，2表示已连接，3表示已登出，4短链部分成功,0x1210 表示连接准备ok 
        */
        public abstract void OnStateChange([MarshalAs(UnmanagedType.U1)] bool isLongLink,int newState);

        /// <summary>
        /// Pass-through to FromCppOpt for a NativeMediaStateListener pointer.
        /// </summary>
        internal static unsafe cppcli_titancpp.MediaStateListener FromCpp(global::std.NativeMediaStateListener* cpp) {
            return FromCppOpt(@cpp);
        }

        public MediaStateListener() {
        }
    }
}
namespace cppcli_titancpp {
    
    public abstract partial class /*interface*/ SendParams
    {
        /// <summary>
        /// Every bool result here is marshaled as a single byte (U1) instead of the default
        /// four-byte Win32 BOOL.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)] public abstract bool CanEarlySend () ;
        [return: MarshalAs(UnmanagedType.U1)] public abstract bool NeedAuth () ;
        [return: MarshalAs(UnmanagedType.U1)] public abstract bool HasResponse () ;
        [return: MarshalAs(UnmanagedType.U1)] public abstract bool NeedPreSend () ;
        [return: MarshalAs(UnmanagedType.U1)] public abstract bool QuickResend () ;
        [return: MarshalAs(UnmanagedType.U1)] public abstract bool IsCustomTimeout () ;
        public abstract int GetTimeout () ;
        [return: MarshalAs(UnmanagedType.U1)] public abstract bool IsCustomResendCount () ;
        public abstract int GetResendCount () ;
        [return: MarshalAs(UnmanagedType.U1)] public abstract bool IsCustomPriority () ;
        public abstract int GetPriority () ;
        [return: MarshalAs(UnmanagedType.U1)] public abstract bool IsCustomSendChannel () ;
        public abstract int GetSendChannel () ;
        /// <summary>
        /// Pass-through to FromCppOpt for a NativePointerPair pointer.
        /// </summary>
        internal static unsafe cppcli_titancpp.SendParams FromCpp(global::std.NativePointerPair* cpp) {
            return FromCppOpt(@cpp);
        }

        public SendParams() {
        }
    }
}
namespace cppcli_titancpp {

    /// <summary>
    /// Not partial; its FromCppOpt is defined here and produces a Module1 wrapper around a native
    /// object.
    /// </summary>
    public abstract class /*interface*/ MediaProtoX
    {
        /**
         * 发送jsonrequest类型请求, response异步返回
         * @param resMethod 资源路径 method@sub_method
         * @param params long传输参数
         */
        public abstract void SendJSONWithParams(JSONRequest request, string resMethod, JSONDelegate @delegate, SendParams @params);
        /**
         * 取消jsonrequest请求
         * @param resMethod 资源路径, getMethod@getsubmethod
         * @param seqId SendJSONRequest返回的取消标识
         */
        public abstract void CancelJSONRequest(string resMethod, long seqId);
        /**
         * 注册push回调, 回调线程为mqtt线程
         * method 资源路径, method@sub_method
         */
        public abstract void RegisterPush(string method, JSONDelegate @delegate);

        /**
         * 启动并保持长短链都连接状态
         */
        public abstract void StartAndKeepConnected();
        public abstract void Disconnect();
        public abstract int GetState();
        public abstract void AddStateListener(MediaStateListener listener);
        /// <summary>
        /// The foreground flag crosses to native code as one byte because of U1.
        /// </summary>
        public abstract void OnForegroundChanged([MarshalAs(UnmanagedType.U1)] bool foreground);
        public abstract void OnNetworkChanged(MediaNetworkType network);
        /// <summary>
        /// Settings are keyed by integer; the dictionary is passed to the implementation as is.
        /// </summary>
        public abstract void OnSettingsChanged(Dictionary<int, string> settings);
        /// <summary>
        /// Reads the first 32-bit word of the native handle. If it is non-zero,
        /// Module1.WrapMediaProtoX wraps the same pointer; if it is 0, the result is null. For
        /// example, a handle whose first word is 0 gives null, and no wrapper is created.
        /// </summary>
        internal static unsafe cppcli_titancpp.MediaProtoX FromCppOpt(global::std.NativeMediaProtoX* cpp) {
            return( ((*(int*)((System.Byte*)cpp + (ulong)0))!=0)?global::Module1.WrapMediaProtoX((global::std.NativeMediaProtoX*)((byte*)@cpp)):(cppcli_titancpp.MediaProtoX)null);
        }

        /// <summary>
        /// Same result as FromCppOpt, so callers must also expect null.
        /// </summary>
        internal static unsafe cppcli_titancpp.MediaProtoX FromCpp(global::std.NativeMediaProtoX* cpp) {
            return FromCppOpt(@cpp);
        }

        public MediaProtoX() {
        }
    }
}
/// <summary>
/// Owns one NativeMediaProtoXRef pointer, using the same release-once pattern as
/// MediaEventListenerRefHandle.
/// </summary>
internal class MediaProtoXRefHandle : System.IDisposable {
    unsafe djinni.fp.NativeMediaProtoXRef* _ptr;
    public unsafe MediaProtoXRefHandle(djinni.fp.NativeMediaProtoXRef* ptr) {
        this._ptr = ptr;
    }
    ~MediaProtoXRefHandle() {
        this.Dispose(false);
    }
    /// <summary>
    /// Destroy, then free, then clear the pointer; the clearing is what makes repeated disposal
    /// harmless.
    /// </summary>
    private unsafe void JustInvokeDispose() {
        {
            djinni.fp.NativeMediaProtoXRef* nativeRef = this._ptr;
            if (null != nativeRef) {
                Module1.DestroyNativeMediaProtoXRef(@nativeRef);
                Module1.delete((void*)@nativeRef, 16u);
            }
        }
        this._ptr = (djinni.fp.NativeMediaProtoXRef*)((System.UInt64)0UL);
    }

    /// <summary>
    /// Used only from the finalizer branch; KeepAlive keeps the object alive until the release has
    /// returned.
    /// </summary>
    private unsafe void CD_MustInvokeDispose() {
        JustInvokeDispose();
        System.GC.KeepAlive(this);
    }
    /// <summary>
    /// Any access after disposal throws ObjectDisposedException instead of handing out a dangling
    /// pointer.
    /// </summary>
    [SpecialName]
    public unsafe global::djinni.fp.NativeMediaProtoXRef* op_MemberSelection() {
        if (0 == (nint)(this._ptr)) throw new global::System.ObjectDisposedException(string.Empty);
        return this._ptr;
    }
    /// <summary>
    /// Both branches release the same way; only the finalizer branch adds KeepAlive.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
        if (disposing) {
            this.JustInvokeDispose();
            return;
        }
        else {
            this.CD_MustInvokeDispose();
            return;
        }
    }
    /// <summary>
    /// Explicit release; the finalizer is suppressed because the pointer is already gone.
    /// </summary>
    public void Dispose() {
        this.Dispose(true);
        System.GC.SuppressFinalize(this);
        System.GC.KeepAlive(this);
    }
}
namespace cppcli_titancpp {
    internal partial class MediaProtoXCppProxy : global::cppcli_titancpp.MediaProtoX, global::System.IDisposable {
        /// <summary>
        /// Handle to the native MediaProtoX reference; it is released only through Dispose(true).
        /// </summary>
        private global::MediaProtoXRefHandle _cppRefHandle;
        public void EmptyHook() {
        }
        /// <summary>
        /// The false branch does nothing, so freeing depends on the ref handle's own finalizer; the
        /// finally block keeps the release from being cut off by a thread abort on .NET Framework.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                try {
                }
                finally {
                    this._cppRefHandle.Dispose();
                }
                return;
            }
        }
        /// <summary>
        /// Releases first, then suppresses finalization and keeps the proxy reachable until the
        /// release has returned.
        /// </summary>
        public void Dispose() {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
            global::System.GC.KeepAlive(this);
        }
    }
}
namespace cppcli_titancpp {

    /**
     * @see {**link TCMediaProtoX::SetSeqParseDelegate} 
     */
    public abstract partial class /*interface*/ MediaSeqParseDelegate
    {
        /**
         * @return long型seqid
           @param name pb struct name
         @param data pb serialized data, may be encrypted by key configured

         */
        public abstract long ParseSeq(string name, byte[] data);

        /// <summary>
        /// Pass-through to FromCppOpt for a NativeMediaSeqParseDelegate pointer.
        /// </summary>
        internal static unsafe cppcli_titancpp.MediaSeqParseDelegate FromCpp(global::std.NativeMediaSeqParseDelegate* cpp) {
            return FromCppOpt(@cpp);
        }

        public MediaSeqParseDelegate() {
        }
    }
}
namespace djinni {
    /// <summary>
    /// Destruct reinterprets the four bytes as a NativeMediaSeqParseDelegateObject for
    /// Module1.FreeSeqDelegateHandle.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size=4)]
    internal unsafe struct MediaSeqParseDelegateOps {
        [SpecialName]
        public static void Destruct(global::djinni.MediaSeqParseDelegateOps* self) {
            global::Module1.FreeSeqDelegateHandle((global::NativeMediaSeqParseDelegateObject*)self);
        }
    }
}
namespace cppcli_titancpp {
    internal partial class MediaStateListenerCppProxy : global::cppcli_titancpp.MediaStateListener, System.IDisposable {

        /// <summary>
        /// Its type, MediaStateListenerRefHandle, follows the same destroy, free and clear pattern
        /// as the other ref handles.
        /// </summary>
        private global::MediaStateListenerRefHandle _cppRefHandle;
        public void EmptyHook () {
        }
        /// <summary>
        /// As with the other proxies, only disposing true releases anything, through the handle's
        /// Dispose inside a finally block.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                try {
                }
                finally {
                    this._cppRefHandle.Dispose();
                }
                return;
            }
        }

        /// <summary>
        /// Explicit release followed by SuppressFinalize and KeepAlive, in that order.
        /// </summary>
        public void Dispose() {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
    }

}
namespace djinni {
    /// <summary>
    /// Destruct passes the four bytes, read as a NativeMediaStateListenerObject, to
    /// Module1.FreeListenerGCHandle.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size=4)]
    internal unsafe struct MediaStateListenerOps {
        [SpecialName]
        public static void Destruct(global::djinni.MediaStateListenerOps* self) {
            global::Module1.FreeListenerGCHandle((global::NativeMediaStateListenerObject*)self);
        }
    }
}
namespace cppcli_titancpp {
    
    /**
     * 文件任务异步请求回调，无论失败或成功，所有回调只会回调一次! 每个回调都会在异步线程中回调
    */
    public abstract partial class /*interface*/ NervM3u8UrlFetchCallback
    {
        /**
         请求到m3u8的url
         */
        public abstract void OnSuccess(NervM3U8UrlFetchCode code, string topUrl, Dictionary<string, string> progMap, string coverUrl, string extStr);

        /**
         @param seq 请求的顺序编号
         @param errStage 发生错误的阶段:0:lbs 1:pb请求 2:out of maxRetryCnt
         @param errCode       errStage==0:是lbs返回码 ;errStage==1: 是pb返回码
         */
        public abstract void OnError(int seq, int errStage, int errCode);

        /// <summary>
        /// Pass-through to FromCppOpt for a NativeNervM3u8UrlFetchCallback pointer.
        /// </summary>
        internal static unsafe cppcli_titancpp.NervM3u8UrlFetchCallback FromCpp(global::std.NativeNervM3u8UrlFetchCallback* cpp) {
            return FromCppOpt(@cpp);
        }

        public NervM3u8UrlFetchCallback() {
        }
    }
}
namespace cppcli_titancpp {
    
    public abstract class /*interface*/ NervRequest
    {
        public abstract System.String GetUrl();

        /// <summary>
        /// A non-zero first word means a native object is present and is wrapped by
        /// Module1.WrapNervRequest; a zero first word gives null.
        /// </summary>
        internal static unsafe cppcli_titancpp.NervRequest FromCppOpt(global::std.NativeNervRequestHandle* cpp) {
            return( ((*(int*)((System.Byte*)cpp + (ulong)0))!=0)?global::Module1.WrapNervRequest((global::std.NativeNervRequestHandle*)((byte*)@cpp)):(cppcli_titancpp.NervRequest)null);
        }

        /// <summary>
        /// Same result as FromCppOpt, null included.
        /// </summary>
        internal static unsafe cppcli_titancpp.NervRequest FromCpp(global::std.NativeNervRequestHandle* cpp) {
            return FromCppOpt(@cpp);
        }

        public NervRequest() {
        }
    }
}
namespace cppcli_titancpp {
    
    public abstract class /*interface*/ NervResponse
    {
        public abstract string Result();
        public abstract string Url();
        public abstract string FilePath();
        public abstract long TaskId();
        public abstract long FileSize();
        /// <summary>
        /// Extra information comes back keyed by integer, as in OnStatistics.
        /// </summary>
        public abstract Dictionary<int, string> ExtInfo();
        /// <summary>
        /// Returns null when the first 32-bit word of the native response is 0, and otherwise wraps
        /// the same pointer through Module1.WrapNervResponse.
        /// </summary>
        internal static unsafe cppcli_titancpp.NervResponse FromCppOpt(global::std.NativeNervResponse* cpp) {
            return( ((*(int*)((System.Byte*)cpp + (ulong)0))!=0)?global::Module1.WrapNervResponse((global::std.NativeNervResponse*)((byte*)@cpp)):(cppcli_titancpp.NervResponse)null);
        }

        internal static unsafe cppcli_titancpp.NervResponse FromCpp(global::std.NativeNervResponse* cpp) {
            return FromCppOpt(@cpp);
        }

        public NervResponse() {
        }
    }
};
namespace cppcli_titancpp {
    
    public abstract class /*interface*/ NervTask
    {
        public abstract void Start();
        public abstract void Pause();
        public abstract void Cancel();
        public abstract void Remove();
        public abstract void PauseAll();
        public abstract void CancelAll();
        public abstract global::cppcli_titancpp.NervTaskState GetState();
        /// <summary>
        /// The task's request and response come back as the NervRequest and NervResponse types,
        /// whose FromCppOpt may return null.
        /// </summary>
        public abstract global::cppcli_titancpp.NervRequest GetRequest();
        public abstract global::cppcli_titancpp.NervResponse GetResponse();
        /// <summary>
        /// Zero first word gives null; otherwise Module1.WrapNervTask wraps the same pointer.
        /// </summary>
        internal static unsafe cppcli_titancpp.NervTask FromCppOpt(global::std.NativeNervTask* cpp) {
            return( ((*(int*)((System.Byte*)cpp + (ulong)0))!=0)?global::Module1.WrapNervTask((global::std.NativeNervTask*)((byte*)@cpp)):(cppcli_titancpp.NervTask)null);
        }

        internal static unsafe cppcli_titancpp.NervTask FromCpp(global::std.NativeNervTask* cpp) {
            return FromCppOpt(@cpp);
        }

        public NervTask() {
        }
    }
}
namespace cppcli_titancpp {
    
    public abstract class /*interface*/ Nerv
    {
        public abstract NervTask NewTask(global::cppcli_titancpp.NervRequest request);
        /// <summary>
        /// isPreLoad is marshaled as one byte (U1).
        /// </summary>
        public abstract void FetchM3u8Url(global::System.String url, global::cppcli_titancpp.NervM3u8UrlFetchCallback listener, long cacheExpireTs, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isPreLoad);
        /// <summary>
        /// Checks the first word of the native Nerv handle, then either wraps it through
        /// Module1.WrapNerv or returns null.
        /// </summary>
        internal static unsafe cppcli_titancpp.Nerv FromCppOpt(global::std.NativeNerv* cpp) {
            return( ((*(int*)((System.Byte*)cpp + (ulong)0))!=0)?global::Module1.WrapNerv((global::std.NativeNerv*)((byte*)@cpp)):(cppcli_titancpp.Nerv)null);
        }

        internal static unsafe cppcli_titancpp.Nerv FromCpp(global::std.NativeNerv* cpp) {
            return FromCppOpt(@cpp);
        }

        public Nerv() {
        }
    }
}
/// <summary>
/// Owns one NativeNervRef pointer and releases it once, either from Dispose or from the finalizer.
/// </summary>
internal class NervRefHandle : IDisposable {
    unsafe djinni.fp.NativeNervRef* _ptr;
    public unsafe NervRefHandle(djinni.fp.NativeNervRef* ptr) {
        this._ptr = ptr;
    }
    ~NervRefHandle() {
        this.Dispose(false);
    }
    /// <summary>
    /// Destroy, free, then set the pointer to null; without the reset, a second call would destroy
    /// and free the same memory again.
    /// </summary>
    private unsafe void JustInvokeDispose() {
        {
            djinni.fp.NativeNervRef* nativeRef = this._ptr;
            if (null != nativeRef) {
                Module1.DestroyNativeNervRef(@nativeRef);
                Module1.delete((void*)@nativeRef, 16u);
            }
        }
        this._ptr = (djinni.fp.NativeNervRef*)((System.UInt64)0UL);
    }

    /// <summary>
    /// Finalizer route; KeepAlive holds the handle reachable through the native release.
    /// </summary>
    private unsafe void CD_MustInvokeDispose() {
        JustInvokeDispose();
        System.GC.KeepAlive(this);
    }
    /// <summary>
    /// Throws ObjectDisposedException once the pointer has been cleared; otherwise returns the live
    /// pointer.
    /// </summary>
    [SpecialName]
    public unsafe global::djinni.fp.NativeNervRef* op_MemberSelection() {
        if (0 == (nint)(this._ptr)) throw new global::System.ObjectDisposedException(string.Empty);
        return this._ptr;
    }
    /// <summary>
    /// Both paths run JustInvokeDispose; the finalizer path also calls KeepAlive.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
        if (disposing) {
            this.JustInvokeDispose();
            return;
        }
        else {
            this.CD_MustInvokeDispose();
            return;
        }
    }
    /// <summary>
    /// Release, then suppress finalization so the finalizer does not repeat the work.
    /// </summary>
    public void Dispose() {
        this.Dispose(true);
        System.GC.SuppressFinalize(this);
        System.GC.KeepAlive(this);
    }
}
namespace cppcli_titancpp {
    internal partial class NervCppProxy : global::cppcli_titancpp.Nerv, global::System.IDisposable {
        /// <summary>
        /// The Nerv proxy's native reference, released only through Dispose(true).
        /// </summary>
        private global::NervRefHandle _cppRefHandle;
        public void EmptyHook() {
        }
        /// <summary>
        /// Nothing is released when disposing is false; the NervRefHandle finalizer covers that
        /// case.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                try {
                }
                finally {
                    this._cppRefHandle.Dispose();
                }
                return;
            }
        }
        public void Dispose() {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
            global::System.GC.KeepAlive(this);
        }
    }
}
namespace std {
    /// <summary>
    /// An eight-byte native value made of two 32-bit words. Destruct reads only the second word,
    /// treating it as a control block, and the first word is never consulted for release.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size=8)]
    internal unsafe struct NativeNervRequestHandle {
        /// <summary>
        /// Moves both words from source to target and then zeroes source. For example, source {A,
        /// B} gives target {A, B} and source {0, 0}, so destroying the source later releases
        /// nothing and only the target releases B. When target is null nothing is written and
        /// source keeps its contents.
        /// </summary>
        [SpecialName]
        public static void MoveFrom(global::std.NativeNervRequestHandle* target, global::std.NativeNervRequestHandle* source) {
            if (target != null) {
                *(int*)target = 0;
                *(int*)((byte*)target + 4) = 0;
                *(int*)target = *(int*)source;
                *(int*)((byte*)target + 4) = *(int*)((byte*)source + 4);
                *(int*)source = 0;
                *(int*)((byte*)source + 4) = 0;
            }
        }
        /// <summary>
        /// Releases the control block in the second word only when it is non-zero, so a zeroed or
        /// moved-from value is a no-op to destroy.
        /// </summary>
        [SpecialName]
        public static void Destruct(global::std.NativeNervRequestHandle* self) {
            // The signed word is reinterpreted as unsigned before the zero test; only exactly 0
            // counts as empty.
            uint controlBlock = (uint)(*(int*)((byte*)self + 4));
            if (controlBlock != 0u) {
                global::Module1.ReleaseControlBlock(controlBlock);
            }
        }
    }
}
namespace cppcli_titancpp {
    
    /**
     * NervTask callback interface */
    public abstract partial class /*interface*/ NervCallback
    {
        /**
         * callback={@link std::function}&lt;void(NervTask* t, bool isRetry)> &lt;document/file> is ready to download.
         
         @param isRetry false - first time; true - after pause, resume.
         **/
        public abstract void OnStart(NervTask t, [MarshalAs(UnmanagedType.U1)] bool isRetry);

        /**
         * callback={@link std::function}&lt;void(NervTask t, byte percent, long fileSize, long transferSize)>
         * @param percent[in] 0-100 Note:this is based on total which not same as {@link TransferInfo::progress}
         * @param fileSize[in] -1 invalid. File total size.
         * @param transferSize[in] -1 invalid. download size.
         */
        public abstract void OnProgress(NervTask t, sbyte percent, long fileSize, long transferSize);

        /**
         * callback={@link std::function}&lt;void(NervTask* t)> */
        public abstract void OnCompleted(NervTask t);
        /**
         * callback={@link std::function}&lt;void(NervTask* t, int code)> */
        public abstract void OnError(NervTask t, int code);

        /**
         * Download transfer statistics.
         * @param stat[in] {@link NMapString}
         * callback={@link std::function}&lt;void(NervTask* t, NMapString stat)> */
        public abstract void OnStatistics(NervTask t, Dictionary<int, string> stat);

        /// <summary>
        /// Pass-through to FromCppOpt for a NativeNervCallback pointer.
        /// </summary>
        internal static unsafe cppcli_titancpp.NervCallback FromCpp(global::std.NativeNervCallback* cpp) {
            return FromCppOpt(@cpp);
        }

        public NervCallback() {
        }
    }
}
namespace djinni {
    /// <summary>
    /// Destruct reinterprets the four bytes as a NativeNervCallbackObject for
    /// Module1.FreeNervCallbackGCHandle.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size=4)]
    internal unsafe struct NervCallbackOps {
        [SpecialName]
        public static void Destruct(global::djinni.NervCallbackOps* self) {
            global::Module1.FreeNervCallbackGCHandle((global::NativeNervCallbackObject*)self);
        }
    }
}
namespace cppcli_titancpp {
    
    /// <summary>
    /// Only getters, so the references are fixed once built, but the four list properties return
    /// the stored lists themselves, and callers can add to or remove from them.
    /// </summary>
    [Serializable]
    public class NervLbsConfig {
        /**
         * Main Domain of request
         */
        private System.Collections.Generic.List<System.String> _mainDomains;
        /**
         * Backup Domain of request
         */
        private System.String _backupDomain;

        /**
         * Hard code IP Addr of Main Domain
         */
        private System.Collections.Generic.List<System.String> _hardcodeIP;

        /**
         * Backup Domain IP Addr of request
         */
        private System.Collections.Generic.List<System.String> _backupIps;
        /**
         * Port of IP Addr
         */
        private System.Collections.Generic.List<int> _lbsPorts;

        /**
         * proxy path url
         */
        private System.String _proxyDomain;
        public System.Collections.Generic.List<System.String> MainDomains { get { return this._mainDomains; } }
        public System.String BackupDomain { get { return this._backupDomain; } }
        public System.Collections.Generic.List<System.String> HardcodeIP { get { return this._hardcodeIP; } }
        public System.Collections.Generic.List<System.String> BackupIps { get { return this._backupIps; } }
        public System.Collections.Generic.List<int> LbsPorts { get { return this._lbsPorts; } }
        public System.String ProxyDomain { get { return this._proxyDomain; } }
        /// <summary>
        /// Stores all six arguments as given, with no null checks or copies.
        /// </summary>
        public NervLbsConfig(
            System.Collections.Generic.List<System.String> mainDomains
            , System.String backupDomain
            , System.Collections.Generic.List<System.String> hardcodeIP
            , System.Collections.Generic.List<System.String> backupIps
            , System.Collections.Generic.List<int> lbsPorts
            , System.String proxyDomain
        ) {
            this._mainDomains = mainDomains;
            this._backupDomain = backupDomain;
            this._hardcodeIP = hardcodeIP;
            this._backupIps = backupIps;
            this._lbsPorts = lbsPorts;
            this._proxyDomain = proxyDomain;
        }
        /// <summary>
        /// Labels and values run together with no separator, and the lists are formatted by their
        /// default ToString, so their elements do not appear.
        /// </summary>
        public override string ToString() {
            return string.Format("NervLbsConfig {{MainDomains{0}, BackupDomain{1}, HardcodeIP{2}, BackupIps{3}, LbsPorts{4}, ProxyDomain{5}}}"
                , this._mainDomains
                , this._backupDomain
                , this._hardcodeIP
                , this._backupIps
                , this._lbsPorts
                , this._proxyDomain
            );
        }
        /// <summary>
        /// Reads the native config at fixed offsets: the main domain list at 0, the backup domain
        /// string at 12, the hard-coded IP list at 36, the backup IP list at 48, the port vector at
        /// 60 and the proxy domain string at 72. Each is converted through Module1 and passed in
        /// constructor order.
        /// </summary>
        internal static unsafe cppcli_titancpp.NervLbsConfig FromCpp(global::bp_titancpp.NervLbsConfig* cpp) {
            return new global::cppcli_titancpp.NervLbsConfig(global::Module1.ReadStringVector((global::std.NativeStringList*)((byte*)@cpp)), global::Module1.ToManagedString((global::std.NativeString*)((byte*)@cpp + (ulong)12)), global::Module1.ReadStringVector((global::std.NativeStringList*)((byte*)@cpp + (ulong)36)), global::Module1.ReadStringVector((global::std.NativeStringList*)((byte*)@cpp + (ulong)48)), global::Module1.ReadIntVector((global::std.IntVector*)((byte*)@cpp + (ulong)60)), global::Module1.ToManagedString((global::std.NativeString*)((byte*)@cpp + (ulong)72)));
        }
    }
}
/// <summary>
/// Owns one NativeMediaStateListenerRef pointer for MediaStateListenerCppProxy, with the same
/// release-once behavior as the other ref handles.
/// </summary>
internal class MediaStateListenerRefHandle : System.IDisposable {
    unsafe djinni.fp.NativeMediaStateListenerRef* _ptr;
    public unsafe MediaStateListenerRefHandle(djinni.fp.NativeMediaStateListenerRef* ptr) {
        this._ptr = ptr;
    }
    ~MediaStateListenerRefHandle() {
        this.Dispose(false);
    }
    /// <summary>
    /// Runs Module1.DestroyNativeMediaStateListenerRef, then frees the storage, then clears the
    /// pointer so later calls are no-ops.
    /// </summary>
    private unsafe void JustInvokeDispose() {
        {
            djinni.fp.NativeMediaStateListenerRef* nativeRef = this._ptr;
            if (null != nativeRef) {
                Module1.DestroyNativeMediaStateListenerRef(@nativeRef);
                Module1.delete((void*)@nativeRef, 16u);
            }
        }
        this._ptr = (djinni.fp.NativeMediaStateListenerRef*)((System.UInt64)0UL);
    }

    /// <summary>
    /// Finalizer route; KeepAlive prevents collection before the native release returns.
    /// </summary>
    private unsafe void CD_MustInvokeDispose() {
        JustInvokeDispose();
        System.GC.KeepAlive(this);
    }
    /// <summary>
    /// Refuses access after release by throwing ObjectDisposedException with an empty message.
    /// </summary>
    [SpecialName]
    public unsafe global::djinni.fp.NativeMediaStateListenerRef* op_MemberSelection() {
        if (0 == (nint)(this._ptr)) throw new global::System.ObjectDisposedException(string.Empty);
        return this._ptr;
    }
    /// <summary>
    /// Disposing and finalizing both end in the same release; only the finalizer path adds
    /// KeepAlive.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
        if (disposing) {
            this.JustInvokeDispose();
            return;
        }
        else {
            this.CD_MustInvokeDispose();
            return;
        }
    }
    /// <summary>
    /// Explicit release, then SuppressFinalize, so the finalizer never runs for an already-released
    /// handle.
    /// </summary>
    public void Dispose() {
        this.Dispose(true);
        System.GC.SuppressFinalize(this);
        System.GC.KeepAlive(this);
    }
}
