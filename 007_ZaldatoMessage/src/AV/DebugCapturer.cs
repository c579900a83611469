/*
 * Stdcall delegate type for native code passing a sample buffer, count and stage.
 */
using System;
using System.Runtime.InteropServices;

namespace Zaldato.Message.AV
{
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void DebugSamplesCallBack(IntPtr samples, int amt, string stage);
}
