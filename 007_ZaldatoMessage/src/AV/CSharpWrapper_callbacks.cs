using System;
using System.Runtime.InteropServices;

namespace Zaldato.Message.AV
{
    #region call back format
    /// <summary>
    /// 无返回带1个参数
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void VoidIntCallBack(int arg);

    /// <summary>
    /// 无返回带2个参数
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void VoidIntIntCallBack(int arg1, int arg2);

    /// <summary>
    /// 返回int参数1
    /// </summary>

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int IntIntCallBack(int arg);


    /// <summary>
    ///  返回string 无参数
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate string StringCallBack();

    /// <summary>
    ///  返回void,无参数
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void VoidCallBack();

    /// <summary>
    /// 返回int 无参数
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int IntCallBack();

    /// <summary>
    /// 返回ushor 无参数
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate ushort UshortCallBack();


    /// <summary>
    ///  返回string 1个int型参数
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate string StringIntCallBack(int arg);

    /// <summary>
    /// 无返回void 1个string型参数
    /// </summary>
    /// <param name="str"></param>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void VoidStringCallBack(string str);

    ///无返回void 1个double型数组参数
    /// <param name="array"></param>
    /// <param name="length"></param>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void DoubleArrayCallBack(ref IntPtr array, ref int length);
    /// <summary>
    /// 无返回void 1个int型数组参数
    /// </summary>
    /// <param name="array"></param>
    /// <param name="length"></param>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void IntArrayCallBack(ref IntPtr array, ref int length);
    /// <summary>
    /// 无返回void 1个uchar数组参数
    /// </summary>
    /// <param name="array"></param>
    /// <param name="length"></param>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void UCharArrayCallBack(ref IntPtr array, ref int length);
    /// <summary>
    /// 无返回void 一个int，一个double型数组参数
    /// </summary>
    /// <param name="i"></param>
    /// <param name="array"></param>
    /// <param name="length"></param>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void IndexDoubleArrayCallBack(int i, ref IntPtr array, ref int length);
    /// <summary>
    /// 无返回void 一个int，一个int型数组参数
    /// </summary>
    /// <param name="i"></param>
    /// <param name="array"></param>
    /// <param name="length"></param>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void IndexIntArrayCallBack(int i, ref IntPtr array, ref int length);

    /// <summary>
    /// 无返回，无数组，IntPtr，int参数
    /// </summary>
    /// <param name="array"></param>
    /// <param name="length"></param>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void VoidIntArrayCallBack(IntPtr array, int length);


    /// <summary>
    /// 返回int类型，入参一个IntPtr，一个int
    /// </summary>
    /// <param name="samples"></param>
    /// <param name="amt"></param>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int AudioSamplesCallBack(IntPtr samples, int amt);


    /// <summary>
    /// 无返回void 2个string型参数
    /// </summary>
    /// <param name="str1"></param>
    /// <param name="str2"></param>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void VoidStringStringCallBack(string str1, string str2);

    /// <summary>
    /// 无返回void 2个参数，一个string，一个int型数组参数
    /// </summary>
    /// <param name="key"></param>
    /// <param name="array"></param>
    /// <param name="length"></param>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void KeyIntArrayCallBack(string key, ref IntPtr array, ref int length);


    /// <summary>
    /// 返回bool类型，入参一个int
    /// </summary>
    /// <param name="arg"></param>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate bool BoolIntCallBack(int arg);

    /// <summary>
    /// 返回bool类型，无参数
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate bool BoolCallBack();

    /// <summary>
    /// 无返回, 入参一个IntPtr
    /// </summary>
    /// <param name="ctx"></param>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void SetContextCallBack(IntPtr ctx);


    /// <summary>
    /// 渲染帧回调
    /// </summary>
    /// <param name="data">渲染buf</param>
    /// <param name="width">图片宽</param>
    /// <param name="height">图片高</param>
    /// <param name="angle">图片的角度</param>
    /// <param name="slotIndex">流</param>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void SetFrameCallBack(IntPtr data, int width, int height, int angle, int slotIndex);

    /// <summary>
    /// 无返回, 入参三个
    /// </summary>
    /// <param name="netQual">网络优劣数值</param>
    /// <param name="fault">网络故障信息</param>
    /// <param name="netReason">网络优劣原因</param>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void NetworkQualityCallBack(String netQual, String fault, String netReason);

    /// <summary>
    /// Returns one pointer to the items and a second pointer to their lengths, with length giving
    /// the number of items.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void GetServerTicketsCallBack(int i, ref IntPtr array, ref IntPtr lengths, ref int length);

    #endregion
}
