/*
 * Captures frames from a DirectShow video input device and hands each frame to subscribers as a
 * byte array. Start builds a graph of camera source, sample grabber and null renderer, picks the
 * best supported stream format through the nested CameraConfig ordering, records the connected
 * frame size, then runs the graph. The grabber calls BufferCB once per frame, which tracks a frame
 * rate, flags the first frame on the capture module and raises SampleCaptured. Stop halts the
 * graph, releases it and reports the module to ZalteLioManager, after which module updates become
 * no-ops.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using DirectShowLib;
using Zaldato.CommonHelper;
using Zaldato.ZalteLio.Modules;
using Zaldato.CommonLog;
using Zaldato.ZalteLio;
using Zaldato.DataModel.Enums;

namespace Zaldato.Message.AV
{
    /// <summary>
    /// Acts as its own sample grabber callback, so the graph calls BufferCB on this instance; the
    /// fields below hold the COM graph objects created in Start and released in Stop.
    /// </summary>
    public class CameraGrabber : ISampleGrabberCB, ICameraCapturer, ICapturer
    {
        /// <summary>
        /// Wraps one camera capability (subtype field plus video header) and orders capabilities so
        /// that a greater value means a more desirable format.
        /// </summary>
        private class CameraConfig : IComparable<CameraConfig>
        {
            /// <summary>
            /// Order matters: an earlier entry is preferred, so YUY2 beats NV12 when both are
            /// offered.
            /// </summary>
            private string[] supportedEncodings = new string[]{
                "YUY2",
                "I420",
                "RGB24",
                "NV12"
            };

            /// <summary>
            /// Pixel count the resolution is scored against: 921600 when HD is preferred, otherwise
            /// 307200.
            /// </summary>
            private int targetSize;
            public System.Reflection.FieldInfo member;
            public VideoInfoHeader header;

            public CameraConfig(System.Reflection.FieldInfo member, VideoInfoHeader header, bool preferHD)
            {
                this.member = member;
                this.header = header;
                this.targetSize = preferHD ? (1280 * 720) : (640 * 480);
            }

            /// <summary>
            /// A format qualifies only when its subtype name is in the list and both dimensions are
            /// positive.
            /// </summary>
            public bool IsSupported()
            {
                return Array.IndexOf(this.supportedEncodings, this.member.Name) != -1 &&
                       this.header.BmiHeader.Width > 0 && this.header.BmiHeader.Height > 0;
            }

            /// <summary>
            /// Ranks first by support, then by position in the encoding list, then by closeness to
            /// targetSize. For example, with targetSize 307200, 640x480 scores a difference of 0
            /// and 1280x720 a difference of 614400, so 640x480 compares greater. Only this
            /// instance's targetSize is used for both sides.
            /// </summary>
            public int CompareTo(CameraConfig other)
            {
                bool thisIsSupported = this.IsSupported();
                bool otherIsSupported = other.IsSupported();
                if (thisIsSupported != otherIsSupported)
                {
                    // A supported config always ranks above an unsupported one.
                    return thisIsSupported ? 1 : -1;
                }
                if (!thisIsSupported && !otherIsSupported)
                {
                    return 0;
                }

                int thisEnc = Array.IndexOf(this.supportedEncodings, this.member.Name);
                int otherEnc = Array.IndexOf(this.supportedEncodings, other.member.Name);
                if (thisEnc != otherEnc)
                {
                    // Positive when this encoding sits earlier in the list, e.g. YUY2 (0) against
                    // NV12 (3) gives 3.
                    return otherEnc - thisEnc;
                }

                int thisDiff = Math.Abs(this.header.BmiHeader.Width * this.header.BmiHeader.Height - this.targetSize);
                int otherDiff = Math.Abs(other.header.BmiHeader.Width * other.header.BmiHeader.Height - this.targetSize);
                // Positive when this config is closer to the target pixel count than the other.
                return otherDiff - thisDiff;
            }

            public override string ToString()
            {
                // This string is also the key used to de-duplicate logged and reported configs,
                // e.g. "YUY2:640x480".
                return String.Format("{0}:{1}x{2}",
                    this.member.Name, this.header.BmiHeader.Width, this.header.BmiHeader.Height);
            }
        }

        private IFilterGraph2 filterGraph = null;
        private ISampleGrabber sampleGrabber = null;
        private IMediaControl mediaCtrl = null;
        private IMediaEvent mediaEvent = null;
        private IBaseFilter sourceFilter = null;
        // only use these two values for recording fps
        DateTime startCapture;
        int captures;
        private int snapshotNumber;
        private double fps;

        /// <summary>
        /// Capture state and telemetry holder; set to null in Stop, after which every method that
        /// touches it skips the update.
        /// </summary>
        private VideoCaptureModule zensalioModule = null;

        public event EventHandler<SampleCapturedEventArgs> SampleCaptured;
        public event EventHandler<ErrorEventArgs> ErrorCaptured;

        // probably need to deprecate some of these
        public bool IsCapturing { get; private set; }
        public int VideoWidth { get; private set; }
        public int VideoHeight { get; private set; }
        public int Stride { get; private set; }
        public int ImageSize { get; private set; }
        public bool IsHD { get; set; }
        public CaptureSizeLevel CapLevel { get; set; }
        public EncodingType Encoding { get; set; }
        public Zaldato.ZalteLio.Models.BaseAVLinkActionModel BaseCameraLinkActionModel
        {
            get;
            set;
        }

        public bool IsIniting
        {
            get;
            set;
        }
        /// <summary>
        /// set this property before "Start()" to select a specific camera.
        /// if not set or set to null: use default camera.
        /// </summary>
        public string PreferredDeviceId { get; set; }


        /// <summary>
        /// fps of camera captured
        /// </summary>
        public int FPS { get; set; }

        /// <summary>
        /// Creates the module here, so it exists only until the first Stop.
        /// </summary>
        public CameraGrabber()
        {
            LogHelper.Info("Using CameraGrabber");
            this.zensalioModule = new VideoCaptureModule();
            this.zensalioModule.CaptureType = "DirectShowLib";
        }

        /// <summary>
        /// The order of steps matters: the source format is set before connecting, and the
        /// grabber's media type can only be read after RenderStream has connected the pins.
        /// </summary>
        public void Start()
        {
            filterGraph = new FilterGraph() as IFilterGraph2;
            ICaptureGraphBuilder2 graphBuilder = new CaptureGraphBuilder2() as ICaptureGraphBuilder2;
            LogErrorForHR(graphBuilder.SetFiltergraph(filterGraph as IGraphBuilder), "graphBuilder.SetFiltergraph");

            // The camera whose device path matches PreferredDeviceId is used when found; otherwise index 0.
            int iCameraIndex = 0;
            DsDevice[] cams = DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice);
            // If the preferred path is absent from the list, capture silently falls back to the
            // first camera.
            if (PreferredDeviceId != null)
            {
                int preferredIndex = Array.FindIndex(cams, c => c.DevicePath == PreferredDeviceId);
                if (preferredIndex >= 0)
                {
                    iCameraIndex = preferredIndex;
                }
            }
            // With no cameras present, cams is empty and index 0 triggers this exception.
            if (iCameraIndex >= cams.Length)
            {
                throw new Exception("No video capture devices found at that index!");
            }
            DsDevice cam = cams[iCameraIndex];

            // need to add the video capture to the graph
            LogErrorForHR(filterGraph.AddSourceFilterForMoniker(cam.Mon, null, cam.Name, out sourceFilter), "filterGraph.AddSourceFilterForMoniker");

            // setting properties for the source filter
            ConfigureCameraSource(sourceFilter, cam.Name, this.IsHD);

            // 2. Sample Grabber filter
            sampleGrabber = new SampleGrabber() as ISampleGrabber;
            IBaseFilter grabberBaseFilter = sampleGrabber as IBaseFilter;
            // The callback must be registered before the graph runs so no frames are missed.
            ConfigureSampleGrabber(sampleGrabber);
            LogErrorForHR(filterGraph.AddFilter(grabberBaseFilter, "Ds.NET Grabber"), "filterGraph.AddFilter Ds.NET Grabber");

            // 3. Null renderer filter
            IBaseFilter nullRenderer = new NullRenderer() as IBaseFilter;
            LogErrorForHR(filterGraph.AddFilter(nullRenderer, "Null Renderer"), "filterGraph.AddFilter Null Renderer");

            // Connect source to Sample grabber + Null renderer
            LogErrorForHR(graphBuilder.RenderStream(null, null, sourceFilter, grabberBaseFilter, nullRenderer),
                "graphBuilder.RenderStream");

            // Save our active video resolution
            SaveSizeInfo(sampleGrabber);

            // Get control interfaces
            mediaEvent = filterGraph as IMediaEvent;
            mediaCtrl = filterGraph as IMediaControl;

            // The builder is only needed to connect the graph, so its COM reference is released
            // once the graph is complete.
            if (graphBuilder != null)
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(graphBuilder);
                graphBuilder = null;
            }

            if (mediaCtrl != null)
            {
                // Resets the first-frame and talk flags so BufferCB can mark the start of this
                // run.
                if (this.zensalioModule != null)
                {
                    this.zensalioModule.CaptureStatus = false;
                    this.zensalioModule.HasStartedTalk = false;
                }
                // A failed Run is only logged; IsCapturing is still set to true.
                LogErrorForHR(mediaCtrl.Run(), "mediaCtrl.Run");
                IsCapturing = true;
            }
            else
            {
                LogHelper.Error("Camera grabber failed to start.");
            }
        }

        /// <summary>
        /// Stop camera capturing process
        /// </summary>
        /// <param name="isReset">Is to reset camera when start again</param>
        public void Stop(bool isReset)
        {
            if (mediaCtrl != null && IsCapturing)
            {
                mediaCtrl.Stop();
            }
            IsCapturing = false;
            System.Runtime.InteropServices.Marshal.ReleaseComObject(filterGraph);
            if (this.zensalioModule != null)
            {
                this.zensalioModule.IsReset = isReset;
                // Reports the module as no longer ready, then drops the reference so later updates
                // and frames skip it.
                ZalteLioManager.Instance.ReadyReport(this.zensalioModule, false);
                this.zensalioModule = null;
            }
        }

        public void UpdateZensalioModuleStartTalk(bool hasStartTalk)
        {
            if (this.zensalioModule != null)
            {
                this.zensalioModule.HasStartedTalk = hasStartTalk;
            }
        }

        /// <summary>
        /// 0 until the first call of UpdateZensalioModuleStartSendFrame, then 1 for the lifetime of
        /// this instance.
        /// </summary>
        int hasSendFrame;
        public void UpdateZensalioModuleStartSendFrame(bool hasStartSendFrame)
        {

            // Interlocked.Exchange lets only the first call across all threads pass, so later
            // values are ignored; the flag is consumed even when the module is null.
            if (Interlocked.Exchange(ref this.hasSendFrame, 1) == 0 && this.zensalioModule != null)
            {
                this.zensalioModule.HasSendFrame = hasStartSendFrame;
            }
        }

        /// <summary>
        /// Walks every pin exposing IAMStreamConfig and each of its capabilities, maps the subtype
        /// GUID to a MediaSubType field name by reflection, and calls SetFormat whenever a
        /// supported capability ranks above the current choice. The last capability that both
        /// outranks the choice and passes SetFormat stays applied.
        /// </summary>
        private void ConfigureCameraSource(IBaseFilter sourceFilter, string deviceName, bool preferHD)
        {
            Utils.Assert(sourceFilter != null, "sourceFilter in CameraGrabber.ConfigureCameraSource is null");
            IEnumPins enumPin;
            LogErrorForHR(sourceFilter.EnumPins(out enumPin), "sourceFilter.EnumPins");
            
            IPin[] pins = { null };
            bool isConfigSet = false;
            CameraConfig chosenConfig = null;

            // For probe and report
            HashSet<string> allConfigsSet = new HashSet<string>();
            Newtonsoft.Json.Linq.JArray allConfigsArray = new Newtonsoft.Json.Linq.JArray();

            while (enumPin != null && enumPin.Next(1, pins, IntPtr.Zero) == 0)
            {
                IAMStreamConfig config = pins[0] as IAMStreamConfig;
                if (config == null) continue;

                int capsCount, capSize;
                LogErrorForHR(config.GetNumberOfCapabilities(out capsCount, out capSize), "config.GetNumberOfCapabilities");

                // One unmanaged buffer of the reported capability size is reused for every
                // GetStreamCaps call on this pin and freed after the pin's loop.
                IntPtr capsPtr = Marshal.AllocHGlobal(capSize);
                for (int i = 0; i < capsCount; ++i)
                {
                    AMMediaType mt;
                    LogErrorForHR(config.GetStreamCaps(i, out mt, capsPtr), "config.GetStreamCaps");
                    if (mt == null) {
                        continue;
                    }

                    VideoInfoHeader header = (VideoInfoHeader)Marshal.PtrToStructure(
                        mt.formatPtr, typeof(VideoInfoHeader));
                    if (header == null || header.BmiHeader == null)
                    {
                        continue;
                    }

                    foreach (System.Reflection.FieldInfo member in typeof(MediaSubType).GetFields())
                    {
                        if (member == null)
                            continue;
                        Guid memberGuid = (Guid)member.GetValue(null);
                        if (memberGuid != mt.subType)
                            continue;

                        CameraConfig curConfig = new CameraConfig(member, header, preferHD);
                        string curString = curConfig.ToString();
                        // Logs and collects each distinct subtype and size only once, even when
                        // several pins or capabilities repeat it.
                        if (!allConfigsSet.Contains(curString))
                        {
                            allConfigsSet.Add(curString);
                            allConfigsArray.Add(curString);
                            LogHelper.Info(curString);
                        }
                        if (!curConfig.IsSupported())
                            continue;

                        // A capability replaces the current choice only when it compares greater.
                        if (chosenConfig == null || chosenConfig.CompareTo(curConfig) < 0)
                        {
                            // LogErrorForHR returns true on failure, so this branch runs only when
                            // SetFormat succeeded; on failure the previous choice stays in place.
                            if (!LogErrorForHR(config.SetFormat(mt), "config.SetFormat"))
                            {
                                chosenConfig = curConfig;
                                LogHelper.Info("Camera setting: " + chosenConfig.ToString());
                                // Requires EncodingType to contain a member named exactly like the
                                // subtype field, or Enum.Parse throws.
                                Encoding = (EncodingType)Enum.Parse(typeof(EncodingType), member.Name);
                                isConfigSet = true;
                            }
                        }
                    }
                }
                Marshal.FreeHGlobal(capsPtr);
            }
            // Probe and report
            if (chosenConfig != null && this.zensalioModule != null)
            {
                this.zensalioModule.CaptureSubType = chosenConfig.member.Name;
                this.zensalioModule.CaptureResolutionWidth = chosenConfig.header.BmiHeader.Width;
                this.zensalioModule.CaptureResolutionHeight = chosenConfig.header.BmiHeader.Height;
                // AvgTimePerFrame is in 100-nanosecond units, so 333333 gives 10000000 / 333333 =
                // 30 frames per second; a zero value reports 0.
                this.zensalioModule.CaptureFrame = chosenConfig.header.AvgTimePerFrame > 0
                    ? (int)(10000000L / chosenConfig.header.AvgTimePerFrame)
                    : 0;
            }
            
            
            { // Probe: Use local ActionParamer struct to avoid CommonHelper became public
                var actionParamer = new DataModel.Structs.ActionParamer();
                actionParamer.Str0 = "camera_configs";
                Newtonsoft.Json.Linq.JObject allConfigs = new Newtonsoft.Json.Linq.JObject();
                allConfigs.Add("device_name", deviceName);
                allConfigs.Add("configs", allConfigsArray);
                allConfigs.Add("chosen_config", chosenConfig != null ? chosenConfig.ToString() : "None");
                actionParamer.obj0 = allConfigs;
                MessagePlugEntry.Instance.Log(LogTypes.ProductAnalysisThrough, actionParamer);
            }

            // Checked only after the probe report is sent, so the report goes out even when no
            // format could be set.
            Utils.Assert(isConfigSet, "Could not set supported camera configuration");
        }

        private void ConfigureSampleGrabber(ISampleGrabber sampGrabber)
        {
            // Disables internal buffering in the grabber so frames are delivered only through the
            // callback.
            LogErrorForHR(sampGrabber.SetBufferSamples(false), "sampGrabber.SetBufferSamples");
            // A mode value of 1 selects BufferCB; 0 would select SampleCB.
            sampGrabber.SetCallback(this, 1);
        }

        /// <summary>
        /// Reads the format actually negotiated on the grabber pin, which may differ from the
        /// requested capability.
        /// </summary>
        private void SaveSizeInfo(ISampleGrabber sampGrabber)
        {
            AMMediaType mediaFormat = new AMMediaType();
            LogErrorForHR(sampGrabber.GetConnectedMediaType(mediaFormat), "sampGrabber.GetConnectedMediaType");
            try
            {
                // Grab the size info
                if (mediaFormat.formatType != FormatType.VideoInfo || mediaFormat.formatPtr == IntPtr.Zero)
                {
                    LogHelper.Error("Unknown CameraGrabber Media Format");
                    return;
                }

                VideoInfoHeader videoInfoHeader = new VideoInfoHeader();
                Marshal.PtrToStructure(mediaFormat.formatPtr, videoInfoHeader);
                VideoWidth = videoInfoHeader.BmiHeader.Width;
                VideoHeight = videoInfoHeader.BmiHeader.Height;
                // Bytes per row derived from the total image size, e.g. YUY2 640x480 has ImageSize
                // 614400, giving 614400 / 480 = 1280.
                Stride = videoInfoHeader.BmiHeader.ImageSize / VideoHeight;
                ImageSize = videoInfoHeader.BmiHeader.ImageSize;
            }
            finally
            {
                // Runs even on the early return above, so the media type's format block is always
                // freed.
                DsUtils.FreeAMMediaType(mediaFormat);
                mediaFormat = null;
            }
        }

        /// <summary>
        /// A callback method that receives pointers to the buffer for a sample.
        /// </summary>
        /// <param name="SampleTime">Starting time of the sample, in seconds.</param>
        /// <param name="pBuffer">Pointer to a buffer that contains the sample data.</param>
        /// <param name="BufferLen">Length of the buffer pointed to by pBuffer, in bytes.</param>
        /// <returns></returns>
        public int BufferCB(double SampleTime, IntPtr pBuffer, int BufferLen)
        {
            // The first frame starts the timing window; afterwards fps is recomputed each time
            // more than 3 seconds have passed, e.g. 95 frames over 3.1 seconds gives about 30.6,
            // and the window restarts.
            if (snapshotNumber == 0)
            {
                startCapture = DateTime.Now;
            }
            else if ((DateTime.Now - startCapture).TotalSeconds > 3)
            {
                fps = captures / (DateTime.Now - startCapture).TotalSeconds;
                startCapture = DateTime.Now;
                captures = 0;
            }
            captures++;
            snapshotNumber++;

            // Copies the native buffer into a new managed array for each frame, so handlers keep
            // data that stays valid after this callback returns.
            byte[] sampleData = new byte[BufferLen];
            Marshal.Copy(pBuffer, sampleData, 0, BufferLen);

            // 检测到首帧则更改Bigo采集状态,以使埋点业务逻辑成立
            if (this.zensalioModule != null && !this.zensalioModule.CaptureStatus)
            {
                this.zensalioModule.CaptureStatus = true;
            }
            // Raised from inside the grabber callback, so handlers delay delivery of the next
            // frame until they return.
            if (SampleCaptured != null)
            {
                SampleCaptured(this, new SampleCapturedEventArgs(sampleData, null));
            }

            // Returns 0 to report success to the grabber.
            return 0;
        }

        /// <summary>
        /// A callback method that receives a pointer to the IMediaSample interface for a sample.
        /// The method is not currently used in our code. But, it is safe to use.
        /// </summary>
        /// <param name="SampleTime">Starting time of the sample, in seconds.</param>
        /// <param name="pSample">Pointer to the IMediaSample interface for the sample.</param>
        /// <returns></returns>
        public int SampleCB(double SampleTime, IMediaSample pSample)
        {
            // Receives no frames, since ConfigureSampleGrabber registers the buffer mode only.
            return 0;
        }

        /// <summary>
        /// check hr result for possibille error
        /// </summary>
        /// <param name="hr">hr result</param>
        /// <param name="message">optional message to overwrite displayed error message</param>
        private static bool LogErrorForHR(int hr, string message = null)
        {
            if (hr < 0)
            {
                var error_text = DsError.GetErrorText(hr);
                if (String.IsNullOrEmpty(error_text))
                {
                    Exception e = Marshal.GetExceptionForHR(hr);
                    if (e != null)
                    {
                        LogHelper.Error(message == null ? e.Message : message, e);
                        return true;
                    }
                    else
                    {
                        error_text = "Generic COM Exception HR=" + hr;
                    }
                }
                LogHelper.Error(message == null ? error_text : message, new System.Runtime.InteropServices.COMException(error_text, hr));
                return true;
            }
            return false;
        }

        /// <summary>
        /// return the number of cameras
        /// </summary>
        /// <returns>the number of cameras</returns>
        public int GetCameraCount()
        {
            // The device list is enumerated on every call rather than cached.
            try
            {
                DsDevice[] cams = DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice);
                return cams.Length;
            }
            catch (COMException ex)
            {
                LogHelper.Error("DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice) threw COMException", ex);
                // A COM failure during enumeration is logged and reported as zero cameras.
                return 0;
            }
        }

        /// <summary>
        /// check camera available
        /// </summary>
        /// <returns>indexes for available cameras</returns>
        public List<int> CheckCameraAvailable()
        {
            // Returns null on every call, so callers must handle a null list.
            return null;
        }
    }
}
