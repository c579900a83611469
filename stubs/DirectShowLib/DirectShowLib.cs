// Stand-in for the DirectShowLib package (DirectShow capture graphs), which no registry here
// serves: a device layer with no camera. The types and members its callers use are here;
// enumerating a device category finds no device, so a capture start stops at "no device", and
// the graph objects accept their settings but have no media to run.
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace DirectShowLib
{
    /// <summary>Device categories (the Windows SDK's category GUIDs).</summary>
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
    }

    /// <summary>Video media subtypes by name; callers map a subtype GUID back to its field name.</summary>
    public static class MediaSubType
    {
        public static readonly Guid YUY2 = new Guid("32595559-0000-0010-8000-00AA00389B71");
        public static readonly Guid I420 = new Guid("30323449-0000-0010-8000-00AA00389B71");
        public static readonly Guid NV12 = new Guid("3231564E-0000-0010-8000-00AA00389B71");
        public static readonly Guid RGB24 = new Guid("E436EB7D-524F-11CE-9F53-0020AF0BA770");
    }

    public static class FormatType
    {
        public static readonly Guid VideoInfo = new Guid("05589F80-C356-11CE-BF01-00AA0055595A");
    }

    public class DsDevice
    {
        public IMoniker Mon { get; private set; }

        public string Name { get; private set; }

        public string DevicePath { get; private set; }

        /// <summary>The devices of a category: none, there is no device layer here.</summary>
        public static DsDevice[] GetDevicesOfCat(Guid category)
        {
            return new DsDevice[0];
        }
    }

    public static class DsUtils
    {
        public static void FreeAMMediaType(AMMediaType mediaType)
        {
            if (mediaType != null && mediaType.formatPtr != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(mediaType.formatPtr);
                mediaType.formatPtr = IntPtr.Zero;
            }
        }
    }

    public static class DsError
    {
        /// <summary>DirectShow's own text for an HRESULT: none here, callers fall back to the framework's.</summary>
        public static string GetErrorText(int hr)
        {
            return null;
        }
    }

    public class AMMediaType
    {
        public Guid subType;
        public Guid formatType;
        public IntPtr formatPtr;
    }

    /// <summary>Win32 BITMAPINFOHEADER.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class BitmapInfoHeader
    {
        public int Size;
        public int Width;
        public int Height;
        public short Planes;
        public short BitCount;
        public int Compression;
        public int ImageSize;
        public int XPelsPerMeter;
        public int YPelsPerMeter;
        public int ClrUsed;
        public int ClrImportant;
    }

    /// <summary>Win32 VIDEOINFOHEADER.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class VideoInfoHeader
    {
        public Rectangle SrcRect;
        public Rectangle TargetRect;
        public int BitRate;
        public int BitErrorRate;
        public long AvgTimePerFrame;
        public BitmapInfoHeader BmiHeader = new BitmapInfoHeader();
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Rectangle
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }

    public interface IPin
    {
    }

    public interface IEnumPins
    {
        int Next(int count, IPin[] pins, IntPtr fetched);
    }

    public interface IBaseFilter
    {
        int EnumPins(out IEnumPins pins);
    }

    public interface IAMStreamConfig
    {
        int GetNumberOfCapabilities(out int count, out int size);

        int GetStreamCaps(int index, out AMMediaType mediaType, IntPtr caps);

        int SetFormat(AMMediaType mediaType);
    }

    public interface IFilterGraph
    {
        int AddFilter(IBaseFilter filter, string name);
    }

    public interface IGraphBuilder : IFilterGraph
    {
    }

    public interface IFilterGraph2 : IGraphBuilder
    {
        int AddSourceFilterForMoniker(IMoniker moniker, IBindCtx context, string name, out IBaseFilter filter);
    }

    public interface ICaptureGraphBuilder2
    {
        int SetFiltergraph(IGraphBuilder graph);

        int RenderStream(Guid? category, Guid? mediaType, IBaseFilter source, IBaseFilter compressor, IBaseFilter renderer);
    }

    public interface IMediaControl
    {
        int Run();

        int Stop();
    }

    public interface IMediaEvent
    {
    }

    public interface IMediaSample
    {
    }

    public interface ISampleGrabberCB
    {
        int SampleCB(double sampleTime, IMediaSample sample);

        int BufferCB(double sampleTime, IntPtr buffer, int bufferLength);
    }

    public interface ISampleGrabber
    {
        int SetBufferSamples(bool bufferThem);

        int SetCallback(ISampleGrabberCB callback, int whichMethod);

        int GetConnectedMediaType(AMMediaType mediaType);
    }

    /// <summary>HRESULTs the graph objects give.</summary>
    internal static class HResult
    {
        public const int S_OK = 0;
        public const int VFW_E_NOT_CONNECTED = unchecked((int)0x80040209);
        public const int E_FAIL = unchecked((int)0x80004005);
    }

    /// <summary>A filter graph: with no device it has nothing to run.</summary>
    public class FilterGraph : IFilterGraph2, IMediaControl, IMediaEvent
    {
        public int AddFilter(IBaseFilter filter, string name)
        {
            return HResult.S_OK;
        }

        public int AddSourceFilterForMoniker(IMoniker moniker, IBindCtx context, string name, out IBaseFilter filter)
        {
            // No moniker names a device here.
            filter = null;
            return HResult.E_FAIL;
        }

        public int Run()
        {
            return HResult.E_FAIL;
        }

        public int Stop()
        {
            return HResult.S_OK;
        }
    }

    public class CaptureGraphBuilder2 : ICaptureGraphBuilder2
    {
        public int SetFiltergraph(IGraphBuilder graph)
        {
            return HResult.S_OK;
        }

        public int RenderStream(Guid? category, Guid? mediaType, IBaseFilter source, IBaseFilter compressor, IBaseFilter renderer)
        {
            return HResult.VFW_E_NOT_CONNECTED;
        }
    }

    /// <summary>A sample grabber: no sample ever arrives.</summary>
    public class SampleGrabber : ISampleGrabber, IBaseFilter
    {
        public int SetBufferSamples(bool bufferThem)
        {
            return HResult.S_OK;
        }

        public int SetCallback(ISampleGrabberCB callback, int whichMethod)
        {
            return HResult.S_OK;
        }

        public int GetConnectedMediaType(AMMediaType mediaType)
        {
            return HResult.VFW_E_NOT_CONNECTED;
        }

        public int EnumPins(out IEnumPins pins)
        {
            pins = null;
            return HResult.S_OK;
        }
    }

    public class NullRenderer : IBaseFilter
    {
        public int EnumPins(out IEnumPins pins)
        {
            pins = null;
            return HResult.S_OK;
        }
    }
}
