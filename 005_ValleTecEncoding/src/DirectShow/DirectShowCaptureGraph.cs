using System;
using System.Text;
using System.Runtime.InteropServices;

namespace ValleTec.Encoding.DirectShow
{
    public class DirectShowCaptureGraph
    {

        #region Global Variables

        private const string VIDEO_COMPRESSOR = "DV Video Encoder";
        private const string AUDIO_COMPRESSOR = "PCM";

        // Pins
        private DirectShowLib.IPin m_VideoOutputPin = null;
        private DirectShowLib.IPin m_VideoPreviewPin = null;
        private DirectShowLib.IPin m_VideoCapturePin = null;
        private DirectShowLib.IPin m_VideoCompressorInputPin = null;
        private DirectShowLib.IPin m_VideoCompressorOutputPin = null;

        private DirectShowLib.IPin m_AudioOutputPin = null;
        private DirectShowLib.IPin m_AudioPreviewPin = null;
        private DirectShowLib.IPin m_AudioCapturePin = null;
        private DirectShowLib.IPin m_AudioCompressorInputPin = null;
        private DirectShowLib.IPin m_AudioCompressorOutputPin = null;

        // Filters we journey to
        private DirectShowLib.IBaseFilter m_VideoSmartTeeFilter = null;
        private DirectShowLib.IBaseFilter m_AudioSmartTeeFilter = null;
        private DirectShowLib.IBaseFilter m_AVIMuxFilter = null;
        private DirectShowLib.IFileSinkFilter m_FileWriterFilter = null;
        private DirectShowLib.IBaseFilter m_VideoCompressorFilter = null;
        private DirectShowLib.IBaseFilter m_AudioCompressorFilter = null;

      #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the input filter to the camera
        /// </summary>
        public DirectShowLib.IBaseFilter InputFilter
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the input filter to the Audio
        /// </summary>
        public DirectShowLib.IBaseFilter InputAudioFilter
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the window handle that receives the preview
        /// </summary>
        public IntPtr PreviewWindowHandle
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the preview height
        /// </summary>
        public int PreviewHeight
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the preview width
        /// </summary>
        public int PreviewWidth
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets whether to preview
        /// </summary>
        public bool Preview
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets whether to capture
        /// </summary>
        public bool Capture
        {
            get;
            set;
        }
        #endregion

        #region Read-Only Properties

        #region GraphBuilder

        /// <summary>
        /// Gets or sets the Direct Show GraphBuilder interface
        /// </summary>
        public DirectShowLib.IGraphBuilder GraphBuilder
        {
            get;
            set;
        }

        #endregion

        #region CaptureGraphBuilder

        /// <summary>
        /// Gets or sets the Direct Show Capture Graph Builder Interface
        /// </summary>
        public DirectShowLib.ICaptureGraphBuilder2 CaptureGraphBuilder
        {
            get;
            set;
        }

        #endregion

        #region BasicVideo

        /// <summary>
        /// Gets or sets the Direct Show Basic Video Interface
        /// </summary>
        public DirectShowLib.IBasicVideo BasicVideo
        {
            get;
            set;
        }

        #endregion
        
        #region MediaControl

        /// <summary>
        /// Gets or sets the Direct Show Media Control Interface
        /// </summary>
        public DirectShowLib.IMediaControl MediaControl
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Gets or sets the dircte show media seeking interface
        /// </summary>
        public DirectShowLib.IMediaSeeking MediaSeeking
        {
            get;
            set;
        }

        #region PreviewWindow

        /// <summary>
        /// Gets or sets the direct show video window interface
        /// </summary>
        public DirectShowLib.IVideoWindow PreviewWindow
        {
            get;
            set;
        }

        #endregion

        #region TVTuner

        /// <summary>
        /// Gets or sets the direct show TV tuner interface.  Only useable when TV is available
        /// </summary>
        public DirectShowLib.IAMTVTuner TVTuner
        {
            get;
            set;
        }

        #endregion

        #region Crossbar

        /// <summary>
        /// Gets or sets the direct show crossbar filter for changing the device cameras.
        /// </summary>
        public DirectShowLib.IBaseFilter Crossbar
        {
            get;
            set;
        }

        #endregion

        #region HasAudio
        /// <summary>
        /// True only after Initialize found an audio capture pin on either the audio device or the
        /// video device.
        /// </summary>
        public bool HasAudio
        {
            get
            {
                return m_AudioOutputPin != null;
            }
        }
        #endregion

        #endregion

        #region Functional

        /// <summary>
        /// Builds source, tees and optional preview; no file output exists until AddCapture.
        /// InputFilter must be set first, and Preview, PreviewWindowHandle and the preview size
        /// must be set before this call.
        /// </summary>
        public void Initialize()
        {
            Core.Logger.WriteLine("Initializing Filter Graph");

            // Checks
            if (InputFilter == null)
            {
                throw new NullReferenceException("No input filter was created.  Try selecting and connecting to the device again");
            }

            // Get the Graph builder interfaces
            this.GraphBuilder = (DirectShowLib.IGraphBuilder)new DirectShowLib.FilterGraph();
            this.CaptureGraphBuilder = (DirectShowLib.ICaptureGraphBuilder2)new DirectShowLib.CaptureGraphBuilder2();

            // Create then config only specific interface we're interested in
            this.BasicVideo = (DirectShowLib.IBasicVideo)this.GraphBuilder;
            this.MediaControl = (DirectShowLib.IMediaControl)this.GraphBuilder;
            // Not every graph exposes IMediaSeeking, so this uses a soft cast and later code
            // allows for null.
            this.MediaSeeking = this.GraphBuilder as DirectShowLib.IMediaSeeking;

            // We're interested in time
            if (this.MediaSeeking != null)
                this.MediaSeeking.SetTimeFormat(DirectShowLib.TimeFormat.MediaTime);
            
            // have the graph builder construct its the appropriate 
            // graph automatically
            int hr = this.CaptureGraphBuilder.SetFiltergraph(this.GraphBuilder);
            Core.Logger.WriteLine("Attach the FilterGraph to the CaptureGraph returned {0}", hr);
            DirectShowLib.DsError.ThrowExceptionForHR(hr);

            // Add our source filter to the graph
            hr = this.GraphBuilder.AddFilter(this.InputFilter, "Video Source Device Filter");
            Core.Logger.WriteLine("Adding the input device to the graph returned {0}", hr);
            DirectShowLib.DsError.ThrowExceptionForHR(hr);

            // Add an audio filter if need be
            if (this.InputAudioFilter != null)
            {
                hr = this.GraphBuilder.AddFilter(this.InputAudioFilter, "Audio Source Device Filter");
                Core.Logger.WriteLine("Adding the extra audio device to the graph returned {0}", hr);
                DirectShowLib.DsError.ThrowExceptionForHR(hr);
            }

            // Find the capture pins
            m_VideoOutputPin = this.GetCapturePin(InputFilter, DirectShowLib.MediaType.Video);
            // A separate audio device takes priority; otherwise the video device's own audio
            // capture pin is used. When neither has one, m_AudioOutputPin stays null, HasAudio is
            // false and every audio branch below is skipped.
            if (InputAudioFilter != null)
                m_AudioOutputPin = this.GetCapturePin(InputAudioFilter, DirectShowLib.MediaType.Audio);
            else
                m_AudioOutputPin = this.GetCapturePin(InputFilter, DirectShowLib.MediaType.Audio);

            // Verify capture pins
            if (m_VideoOutputPin == null)
            {
                throw new NullReferenceException("Unable to find the Video Capture pin.");
            }

            // have the graph builder construct the appropriate graph automatically
            hr = this.CaptureGraphBuilder.RenderStream(DirectShowLib.PinCategory.Preview, DirectShowLib.MediaType.Video, this.InputFilter, null, null);
            Core.Logger.WriteLine("Requesting DirectShow for the apropriate decoder codecs for the input filter and the preview pin returned {0}", hr);
            DirectShowLib.DsError.ThrowExceptionForHR(hr);

            // Remove the extra filters we don't need
            Core.Logger.WriteLine("Removing the auto filled filters that we don't need.");

            // Remove them
            this.GraphBuilder.RemoveFilter(FilterGraphTools.FindFilterByName(this.GraphBuilder, "Smart Tee"));
            // RenderStream on the preview category inserts its own Smart Tee, decompressor and
            // renderer; they are removed here so the graph keeps only the source before the tees
            // below are added. FindFilterByName is called per name, so a filter absent from the
            // graph is passed to RemoveFilter as whatever that helper returns.
            this.GraphBuilder.RemoveFilter(FilterGraphTools.FindFilterByName(this.GraphBuilder, "AVI Decompressor"));
            this.GraphBuilder.RemoveFilter(FilterGraphTools.FindFilterByName(this.GraphBuilder, "Video Renderer"));

            // Check if the device harbors a TV Tuner
            object o = null;
            Core.Logger.WriteLine("Checking for Tuner/Crossbar interfaces");
            hr = this.CaptureGraphBuilder.FindInterface(null, null, InputFilter, typeof(DirectShowLib.IAMTVTuner).GUID, out o);
            // FindInterface returns a negative HRESULT when the device has no tuner; that is not
            // treated as an error and TVTuner stays null.
            if (hr >= 0)
            {
                Core.Logger.WriteLine("TV Tuner Interface Found");
                this.TVTuner = (DirectShowLib.IAMTVTuner)o;
                o = null;
            }

            // Check if the device has a crossbar
            hr = this.CaptureGraphBuilder.FindInterface(null, null, InputFilter, typeof(DirectShowLib.IAMCrossbar).GUID, out o);
            if (hr >= 0)
            {
                Core.Logger.WriteLine("Crossbar Interface Found");
                this.Crossbar = (DirectShowLib.IBaseFilter)o;
                o = null;
            }

            // Each pin received from the camera will need to be tee'd off so that
            // we can preview it and capture it
            Core.Logger.WriteLine("Creating the Video Smart Tee Filter and connecting it to the video output pin");
            // The video tee is connected after the automatic filters are removed, because the
            // source's capture pin must be free for this connection to succeed.
            m_VideoSmartTeeFilter = this.ConnectSmartTeeFilter(m_VideoOutputPin, "Video SmartTee Filter");

            // Repeat for audio
            if (m_AudioOutputPin != null)
            {
                Core.Logger.WriteLine("Creating the Audio Smart Tee Filter and connecting it to the audio output pin");
                m_AudioSmartTeeFilter = this.ConnectSmartTeeFilter(m_AudioOutputPin, "Audio SmartTee Filter");
            }

            // Get the output pins
            if (this.Preview)
            {
                // Load preview pins
                Core.Logger.WriteLine("Loading Preview Pins");
                // Preview pins are looked up by the Smart Tee's pin names, so these strings must
                // match that filter's pin names exactly.
                m_VideoPreviewPin = DirectShowLib.DsFindPin.ByName(m_VideoSmartTeeFilter, "Preview");
                if (m_AudioSmartTeeFilter != null)
                    m_AudioPreviewPin = DirectShowLib.DsFindPin.ByName(m_AudioSmartTeeFilter, "Preview");

                // let graph builder add video renderer filter and optional
                // color space converters, frame rate converters, etc
                // necessary to get incoming video signal rendered

                // Render video preview
                hr = this.GraphBuilder.Render(this.m_VideoPreviewPin);
                Core.Logger.WriteLine("Asking direct show to render the video preview pin returned {0}", hr);
                DirectShowLib.DsError.ThrowExceptionForHR(hr);

                // Render audio preview
                if (this.m_AudioPreviewPin != null)
                {
                    hr = this.GraphBuilder.Render(this.m_AudioPreviewPin);
                    Core.Logger.WriteLine("Asking direct show to render the audio preview pin returned {0}", hr);
                    DirectShowLib.DsError.ThrowExceptionForHR(hr);
                }

                // Setup video window
                this.PreviewWindow = this.GraphBuilder as DirectShowLib.IVideoWindow;

                // Set window owner
                hr = this.PreviewWindow.put_Owner(this.PreviewWindowHandle);
                Core.Logger.WriteLine("Assigning preview window handle to the directshow render stream returned {0}", hr);
                DirectShowLib.DsError.ThrowExceptionForHR(hr);

                // Set Style
                hr = this.PreviewWindow.put_WindowStyle(DirectShowLib.WindowStyle.Child | DirectShowLib.WindowStyle.ClipChildren);
                Core.Logger.WriteLine("Assigning the window style to the directshow render stream returned {0}", hr);
                DirectShowLib.DsError.ThrowExceptionForHR(hr);

                // Position Video Window in Client Area of Panel
                hr = this.PreviewWindow.SetWindowPosition(0, 0, this.PreviewWidth, this.PreviewHeight);
                Core.Logger.WriteLine("Assigning the direct show render positioning returned {0}", hr);
                DirectShowLib.DsError.ThrowExceptionForHR(hr);

                // Make the video window visible
                hr = this.PreviewWindow.put_Visible(DirectShowLib.OABool.True);
                Core.Logger.WriteLine("Making the direct show render stream visible returned {0}", hr);
                DirectShowLib.DsError.ThrowExceptionForHR(hr);
            }
            Core.Logger.WriteLine("Camera Device Graph Built Successfully");
        }

        /// <summary>
        /// Adds the file branch: tee capture pin, DV compressor, AVI mux, file writer. Initialize
        /// must have run first. Calling this again without RemoveCapture overwrites the fields and
        /// leaves the earlier filters in the graph.
        /// </summary>
        public void AddCapture(string outputPath)
        {
            // Find capture pins on the tee filter
            m_VideoCapturePin = DirectShowLib.DsFindPin.ByName(m_VideoSmartTeeFilter, "Capture");

            // Create new file and write to the directory
            int hr = this.CaptureGraphBuilder.SetOutputFileName(DirectShowLib.MediaSubType.Avi,
            outputPath, out this.m_AVIMuxFilter, out this.m_FileWriterFilter);
            Core.Logger.WriteLine("Adding the file output filter returned {0}", hr);
            DirectShowLib.DsError.ThrowExceptionForHR(hr);

            // Create the compressor and connect pins
            m_VideoCompressorFilter = FilterGraphTools.AddFilterByName(GraphBuilder, DirectShowLib.FilterCategory.VideoCompressorCategory, VIDEO_COMPRESSOR);
            // Only the first input and output pins are taken; the compressor is expected to have
            // one of each.
            this.m_VideoCompressorInputPin = DirectShowLib.DsFindPin.ByDirection(m_VideoCompressorFilter, DirectShowLib.PinDirection.Input, 0);
            this.m_VideoCompressorOutputPin = DirectShowLib.DsFindPin.ByDirection(m_VideoCompressorFilter, DirectShowLib.PinDirection.Output, 0);

            // Verify everything is connected
            if (m_VideoCompressorFilter == null || m_VideoCompressorInputPin == null || m_VideoCompressorOutputPin == null)
            {
                throw new NullReferenceException("Unable to load the compressor DV Video Encoder or one of it's pins.");
            }

            // Connect compressor to capture pin
            hr = this.GraphBuilder.Connect(m_VideoCapturePin, m_VideoCompressorInputPin);
            Core.Logger.WriteLine("Connecting the video compressor to the video capture returned {0}", hr);
            DirectShowLib.DsError.ThrowExceptionForHR(hr);

            // Obtain input pin from the multiplexer
            DirectShowLib.IPin compressorInput = DirectShowLib.DsFindPin.ByDirection(m_AVIMuxFilter, DirectShowLib.PinDirection.Input, 0);
            if (compressorInput == null)
            {
                throw new NullReferenceException("Could not get the input pin on the AVI Mux Filter.");
            }

            // connect the compressor to the mux filter
            hr = this.GraphBuilder.Connect(m_VideoCompressorOutputPin, compressorInput);
            Core.Logger.WriteLine("Connecting the video compressor to the muxer returned {0}", hr);
            DirectShowLib.DsError.ThrowExceptionForHR(hr);

            // connect audio pins
            if (m_AudioSmartTeeFilter != null)
            {
                // Audio pins
                m_AudioCapturePin = DirectShowLib.DsFindPin.ByName(m_AudioSmartTeeFilter, "Capture");
                
                // check
                if (m_AudioCapturePin == null)
                    throw new NullReferenceException("Unable to find the Capture Pin on the Smart Tee Audio Filter.");

                // add the audio compressor and connect pins
                this.m_AudioCompressorFilter = FilterGraphTools.AddFilterByName(GraphBuilder, DirectShowLib.FilterCategory.AudioCompressorCategory, AUDIO_COMPRESSOR);
                this.m_AudioCompressorInputPin = DirectShowLib.DsFindPin.ByDirection(m_AudioCompressorFilter, DirectShowLib.PinDirection.Input, 0);
                this.m_AudioCompressorOutputPin = DirectShowLib.DsFindPin.ByDirection(m_AudioCompressorFilter, DirectShowLib.PinDirection.Output, 0);

                // Verify
                if (m_AudioCompressorFilter == null || m_AudioCompressorInputPin == null || m_AudioCompressorOutputPin == null)
                {
                    throw new NullReferenceException("Unable to load the compressor DV Video Encoder or one of it's pins.");
                }

                // Connect the compressor to the capture pin.
                hr = this.GraphBuilder.Connect(m_AudioCapturePin, m_AudioCompressorInputPin);
                Core.Logger.WriteLine("Connecting the audio capture to the audio compressor returned {0}", hr);
                DirectShowLib.DsError.ThrowExceptionForHR(hr);

                // Obtain input pin from the multiplexer
                DirectShowLib.IPin compressorInput2 = DirectShowLib.DsFindPin.ByDirection(m_AVIMuxFilter, DirectShowLib.PinDirection.Input, 1);
                Core.Logger.WriteLine("Finding the audio input pin on the mux filter returned {0}", hr);
                if (compressorInput2 == null)
                {
                    throw new NullReferenceException("Could not get the input pin on the AVI Mux Filter.");
                }
                // Connect the Filter
                hr = this.GraphBuilder.Connect(m_AudioCompressorOutputPin, compressorInput2);
                Core.Logger.WriteLine("Connecting the audio compressor to the audio muxer returned {0}", hr);
                DirectShowLib.DsError.ThrowExceptionForHR(hr);
            }
        }

        /// <summary>
        /// Undoes AddCapture so that a later AddCapture can build a fresh file branch on the same
        /// graph. Every step is null-guarded, so calling it twice, or before AddCapture, does
        /// nothing.
        /// </summary>
        public void RemoveCapture()
        {
            // Remove all the previous things from the original AddCapture method
            if (this.m_VideoCapturePin != null)
            {
                // Remove the filter that feeds into our desired pin
                DirectShowLib.IPin feed = null;
                // Removes the filter connected downstream of the tee's capture pin, which is the
                // video compressor. This assumes the pin is still connected; a null feed would
                // throw here.
                m_VideoCapturePin.ConnectedTo(out feed);
                DirectShowLib.PinInfo info;
                feed.QueryPinInfo(out info);
                GraphBuilder.RemoveFilter(info.filter);
                DirectShowLib.DsUtils.FreePinInfo(info);

                // Legacy remove
                Marshal.ReleaseComObject(this.m_VideoCapturePin);
                m_VideoCapturePin = null;
            }
            if (this.m_AudioCapturePin != null)
            {
                Marshal.ReleaseComObject(this.m_AudioCapturePin);
                m_AudioCapturePin = null;
            }
            // The mux and the writer are both removed from the graph, not only released, so that
            // the next SetOutputFileName starts from an empty branch.
            if (this.m_AVIMuxFilter != null)
            {
                this.GraphBuilder.RemoveFilter(this.m_AVIMuxFilter);
                Marshal.ReleaseComObject(this.m_AVIMuxFilter);
                m_AVIMuxFilter = null;
            }
            if (this.m_FileWriterFilter != null)
            {
                this.GraphBuilder.RemoveFilter((DirectShowLib.IBaseFilter)this.m_FileWriterFilter);
              Marshal.ReleaseComObject(this.m_FileWriterFilter);
                m_FileWriterFilter = null;
            }
            if (this.m_VideoCompressorFilter != null)
            {
                this.GraphBuilder.RemoveFilter(this.m_VideoCompressorFilter);
                Marshal.ReleaseComObject(this.m_VideoCompressorFilter);
                m_VideoCompressorFilter = null;
            }
            if (m_AudioCompressorFilter != null)
            {
                this.GraphBuilder.RemoveFilter(this.m_AudioCompressorFilter);
                Marshal.ReleaseComObject(this.m_AudioCompressorFilter);
                m_AudioCompressorFilter = null;
            }
            if (this.m_AudioCompressorInputPin != null)
            {
                Marshal.ReleaseComObject(this.m_AudioCompressorInputPin);
                m_AudioCompressorInputPin = null;
            }
            if (this.m_AudioCompressorOutputPin != null)
            {
                Marshal.ReleaseComObject(this.m_AudioCompressorOutputPin);
                m_AudioCompressorOutputPin = null;
            }
            if (this.m_VideoCompressorInputPin != null)
            {
                Marshal.ReleaseComObject(this.m_VideoCompressorInputPin);
                m_VideoCompressorInputPin = null;
            }
            if (this.m_VideoCompressorOutputPin != null)
            {
                Marshal.ReleaseComObject(this.m_VideoCompressorOutputPin);
                m_VideoCompressorOutputPin = null;
            }
        }
        /// <summary>
        /// Releases every COM reference held by this object. The graph builder is released first,
        /// and the objects cast from it, such as BasicVideo, MediaControl and PreviewWindow, share
        /// its wrapper and are only cleared with it. Each step is null-guarded, so ShutDown
        /// works after a partial Initialize.
        /// </summary>
        public void ShutDown()
        {
            // Release each com object interface
            if (this.GraphBuilder != null)
            {
                Marshal.ReleaseComObject(this.GraphBuilder);
                this.GraphBuilder = null;
                this.BasicVideo = null;
                this.MediaControl = null;
                this.MediaSeeking = null;
                this.PreviewWindow = null;
            }

            if (this.BasicVideo != null)
            {
                Marshal.ReleaseComObject(this.BasicVideo);
                this.BasicVideo = null;
            }

            if (this.CaptureGraphBuilder != null)
            {
                Marshal.ReleaseComObject(this.CaptureGraphBuilder);
                this.CaptureGraphBuilder = null;
            }

            if (this.MediaControl != null)
            {
                Marshal.ReleaseComObject(this.MediaControl);
                this.MediaControl = null;
            }

            if (this.PreviewWindow != null)
            {
                Marshal.ReleaseComObject(this.PreviewWindow);
                this.PreviewWindow = null;
            }

            if (this.MediaSeeking != null)
            {
                Marshal.ReleaseComObject(this.MediaSeeking);
                this.MediaSeeking = null;
            }

            if (this.Crossbar != null)
            {
                Marshal.ReleaseComObject(this.Crossbar);
                this.Crossbar = null;
            }

            // TV Tuner
            if (this.TVTuner != null)
            {
                Marshal.ReleaseComObject(this.TVTuner);
                this.TVTuner = null;
            }

            // Pins
            if (this.m_VideoOutputPin != null)
            {
                Marshal.ReleaseComObject(this.m_VideoOutputPin);
                this.m_VideoOutputPin = null;
            }

            // Filters
            if (this.m_VideoSmartTeeFilter != null)
            {
                Marshal.ReleaseComObject(m_VideoSmartTeeFilter);
                m_VideoSmartTeeFilter = null;
            }

            // Pins
            if (this.m_AudioOutputPin != null)
            {
                Marshal.ReleaseComObject(this.m_AudioOutputPin);
                this.m_AudioOutputPin = null;
            }

            // Filters
            if (this.m_AudioSmartTeeFilter != null)
            {
                Marshal.ReleaseComObject(m_AudioSmartTeeFilter);
                m_AudioSmartTeeFilter = null;
            }

            #region Finailzing the other stuff

            if (this.m_VideoPreviewPin != null)
            {
                Marshal.ReleaseComObject(this.m_VideoPreviewPin);
                m_VideoPreviewPin = null;
            }

            if (this.m_AudioPreviewPin != null)
            {
                Marshal.ReleaseComObject(this.m_AudioPreviewPin);
                this.m_AudioPreviewPin = null;
            }

            if (this.m_VideoCapturePin != null)
            {
                Marshal.ReleaseComObject(this.m_VideoCapturePin);
                m_VideoCapturePin = null;
            }

            if (this.m_AudioCapturePin != null)
            {
                Marshal.ReleaseComObject(this.m_AudioCapturePin);
                m_AudioCapturePin = null;
            }
            if (this.m_AVIMuxFilter != null)
            {
                Marshal.ReleaseComObject(this.m_AVIMuxFilter);
                m_AVIMuxFilter = null;
            }
            if (this.m_FileWriterFilter != null)
            {
                Marshal.ReleaseComObject(this.m_FileWriterFilter);
                m_FileWriterFilter = null;
            }
            if (this.m_VideoCompressorFilter != null)
            {
                Marshal.ReleaseComObject(this.m_VideoCompressorFilter);
                m_VideoCompressorFilter = null;
            }
            if (this.m_AudioCompressorFilter != null)
            {
                Marshal.ReleaseComObject(this.m_AudioCompressorFilter);
                m_AudioCompressorFilter = null;
            }
            if (this.m_AudioCompressorInputPin != null)
            {
                Marshal.ReleaseComObject(this.m_AudioCompressorInputPin);
                m_AudioCompressorInputPin = null;
            }
            if (this.m_AudioCompressorOutputPin != null)
            {
                Marshal.ReleaseComObject(this.m_AudioCompressorOutputPin);
                m_AudioCompressorOutputPin = null;
            }
            if (this.m_VideoCompressorInputPin != null)
            {
                Marshal.ReleaseComObject(this.m_VideoCompressorInputPin);
                m_VideoCompressorInputPin = null;
            }
            if (this.m_VideoCompressorOutputPin != null)
            {
                Marshal.ReleaseComObject(this.m_VideoCompressorOutputPin);
                m_VideoCompressorOutputPin = null;
            }

            #endregion
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Creates a Smart Tee, adds it under filterName and connects connectToMe to its input pin.
        /// The caller owns the returned filter and releases it in ShutDown.
        /// </summary>
        private DirectShowLib.IBaseFilter ConnectSmartTeeFilter(DirectShowLib.IPin connectToMe, string filterName)
        {
            // Our own result holder
            int hr = 0;

            // Allocate space for smart tee filter
            Core.Logger.WriteLine("Initilizing new SmartTee filter named {0}", filterName);
            DirectShowLib.IBaseFilter smartTeeFilter = (DirectShowLib.IBaseFilter)new DirectShowLib.SmartTee();

            // Add filter to graph
            hr = this.GraphBuilder.AddFilter(smartTeeFilter, filterName);
            Core.Logger.WriteLine("Adding the filter to the graph returned {0}", hr);
            DirectShowLib.DsError.ThrowExceptionForHR(hr);

            // Get input pin
            DirectShowLib.IPin smartTeeFilterInput = DirectShowLib.DsFindPin.ByDirection(smartTeeFilter, DirectShowLib.PinDirection.Input, 0);

            // Same thing, connect the directionary
            hr = this.GraphBuilder.Connect(connectToMe, smartTeeFilterInput);
            Core.Logger.WriteLine("Connecting the output pin to the smart tee input pin returned {0}", hr);
            DirectShowLib.DsError.ThrowExceptionForHR(hr);

            // release smart tee's input pin
            Marshal.ReleaseComObject(smartTeeFilterInput);

            // Created
            return smartTeeFilter;
        }

        /// <summary>
        /// Returns the first pin that is a capture pin, by category or by a name containing
        /// "capture", and that offers majorMediaType. Returns null when no pin matches. The
        /// returned pin is not released here, so the caller owns it.
        /// </summary>
        private DirectShowLib.IPin GetCapturePin(DirectShowLib.IBaseFilter filter, Guid majorMediaType)
        {
            DirectShowLib.IPin capturePin = null;
            DirectShowLib.IEnumPins pinEnum = null;

            // Target Pin Object
            DirectShowLib.IPin[] pin = new DirectShowLib.IPin[1];

            // Get Enumerator
            int hr = filter.EnumPins(out pinEnum);

            try
            {
                // Check result
                DirectShowLib.DsError.ThrowExceptionForHR(hr);

                // Enum pins of the filter
                while (pinEnum.Next(pin.Length, pin, IntPtr.Zero) == 0)
                {
                    // Get the pin category
                    Guid cat = DirectShowLib.DsUtils.GetPinCategory(pin[0]);

                    // Pin info for resource freeing
                    DirectShowLib.PinInfo pininfo;
                    // The pin name is copied before FreePinInfo, which releases the filter
                    // reference held in the pin info.
                    pin[0].QueryPinInfo(out pininfo);
                    string pinname = pininfo.name;
                    DirectShowLib.DsUtils.FreePinInfo(pininfo);

                    // Grab formats
                    DirectShowLib.IEnumMediaTypes pinMediaTypes = null;
                    pin[0].EnumMediaTypes(out pinMediaTypes);

                    // Check for a Capture pin
                    if (pinMediaTypes != null)
                    {
                        if (cat.Equals(DirectShowLib.PinCategory.Capture) || pinname.ToLower().Contains("capture"))
                        {
                            // Check for the Video Media Type requested
                            bool b = false;

                            // Used by Enum
                            DirectShowLib.AMMediaType[] amMediaTypeOut = new DirectShowLib.AMMediaType[1];

                            try
                            {
                                // Get Next Media Type
                                while (pinMediaTypes.Next(amMediaTypeOut.Length, amMediaTypeOut, IntPtr.Zero) == 0)
                                {
                                    // One matching media type is enough; the loop stops at once,
                                    // and each type is freed before the break so none is left
                                    // allocated.
                                    if (amMediaTypeOut[0].majorType == majorMediaType)
                                    {
                                        b = true;
                                    }

                                    // free the resource
                                    DirectShowLib.DsUtils.FreeAMMediaType(amMediaTypeOut[0]);

                                    // break out if is what we want
                                    if (b)
                                        break;
                                }
                            }
                            finally
                            {
                                Marshal.ReleaseComObject(pinMediaTypes);
                            }

                            // Test to see if we found a pin
                            if (b)
                            {
                                capturePin = pin[0];
                                break;
                            }
                        }
                        // Pins that do not match are released here. A matched pin leaves through
                        // the break above and is not released.
                        Marshal.ReleaseComObject(pin[0]);
                    }
                }
            }
            finally
            {
                Marshal.ReleaseComObject(pinEnum);
            }
            return capturePin;
        }

        #endregion
    }
}
