using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using ValleTec.Encoder;

namespace ValleTec.Encoding
{
	/// <summary>
	/// This class handles a chain of decoders that are to be played in order.
	/// </summary>
	public class DecoderChain:IDecoderInterface
	{
		protected VideoStreamTimeStampInfo m_VideoStreamTimeStamps;
		protected AudioStreamTimeStampInfo m_AudioStreamTimeStamps;
		protected TimeSpan m_seekBufferTime;
		protected double m_CurrentProgressBytesOffset;

		protected int m_frame;
		protected int m_totalPrimaryFrames;
		protected int m_currentDecoderFrame;
		protected int m_transitionFrames;
        private ulong m_VideoTransitionPTSOffset;
        private double m_VideoTransitionSecondsOffset;
        private ulong m_AudioTransitionPTSOffset;
        private double m_AudioTransitionSecondsOffset;
        private int m_AudioBytesPerSecond;
		/// <summary>
		/// A buffer for mixing two audio frames together.
		/// </summary>
		protected FifoWrapper m_PrimaryAudioMixingBuffer;
		protected FifoWrapper m_SecondaryAudioMixingBuffer;
		/// <summary>
		/// Max number of decoders that can be open at any one time
		/// </summary>
		public int MaxDecoders;

		/// <summary>
		/// This is the main stream of video
		/// </summary>
		public DecoderStream PrimaryVideoStream
		{
			get;
			set;
		}

		public MediaPixelFormat VideoPixelFormat
		{
			get;
			set;
		}
        public DecoderStream SecondaryAudioStream
		{
			get;
			set;
		}
		public double CurrentVideoStreamItemSeconds
		{
			get;
			set;
		}

		public Resolution OutputVideoSize
		{
			get;
			set;
		}

		/// <summary>
		/// Gets a value indicating whether [is widescreen].
		/// </summary>
		/// <value><c>true</c> if [is widescreen]; otherwise, <c>false</c>.</value>
		public bool IsWidescreen
		{
			get { return Core.VideoInfo.IsResolutionWidescreen(new System.Windows.Size(OutputVideoSize.Width, OutputVideoSize.Height)); }
		}

		public int OutputAudioChannels
		{
			get;
			set;
		}

		public int OutputAudioSampleRate
		{
			get;
			set;
		}

		public int FrameRateNumerator
		{
			get;
			set;
		}

		public int FrameRateDenominator
		{
			get;
			set;
		}
		public double FPS
		{
			get;
			set;
		}
		public MediaPlayer.SeekUnit MediaSeekUnit
		{
			get;
			set;
		}

		/// <summary>
		/// Total duration of the audio/video stream.
		/// </summary>
		public TimeSpan Duration
		{
			get { return PrimaryVideoStream.Duration; }
			set { }
		}
		/// <summary>
		/// If this is true the user can seek to a desired point in the stream
		/// </summary>
		public bool CanSeek
		{
			get;
			set;
		}
		/// <summary>
		/// Is there a video stream
		/// </summary>
		public bool HasVideo { get; set; }

		/// <summary>
		/// Is there an audio stream
		/// </summary>
		public bool HasAudio { get; set; }

		public bool PrimaryHasAudio {get;set;}


		/// <summary>
		/// Has all media been decoded
		/// </summary>
		public bool IsEOF { get; set; }
		/// <summary>
		/// Current time in the decoder chain.
		/// </summary>
		public double CurrentSeconds
		{
			get;
			set;
		}
		/// <summary>
		/// Keeps track of the total number of seek units in the chain. 
		/// Total seek time in seconds, Total frames or total bytes.
		/// </summary>
		public double TotalSeekUnits
		{
			get;
			set;
		}
		/// <summary>
		/// Keeps track of the current seek units
		/// Current time in seconds, current frames or bytes
		/// </summary>
		public double CurrentSeekUnits
		{
			get;
			set;
		}

		public double TotalProgressBytes
		{
			get;
			set;
		}
		public double CurrentProgressBytes
		{
			get;
			set;
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="DecoderChain"/> class.
		/// </summary>
		public DecoderChain()
		{
			VideoPixelFormat = MediaPixelFormat.NULL;
			PrimaryVideoStream = new DecoderStream();
			SecondaryAudioStream = new DecoderStream();
			MaxDecoders = 2;
			IsEOF = false;
			FrameRateNumerator = -1;
			FrameRateDenominator = -1;
			OutputVideoSize = new Resolution(0, 0);
			OutputAudioChannels = -1;
			OutputAudioSampleRate = -1;
			CurrentVideoStreamItemSeconds = 0.0;
			CanSeek = true;
			HasAudio = true;
			HasVideo = true;
			TotalProgressBytes = 0.0;
			CurrentProgressBytes = 0.0;
			m_CurrentProgressBytesOffset = 0.0;
			TotalSeekUnits = 0.0;
			CurrentSeekUnits = 0.0;
			m_PrimaryAudioMixingBuffer = new FifoWrapper();
			m_SecondaryAudioMixingBuffer = new FifoWrapper();
			m_seekBufferTime = TimeSpan.FromSeconds(1.0);
			PrimaryHasAudio = true;
		}
		
		/// <summary>
		/// This function goes through and makes sure the decoder chain is properly setup.
		/// The first decoder sets the settings for all subsequent decoders.
		/// </summary>
		public void ValidateSettings()
		{
			int framerateNum = 0;
			int framerateDenom = 0;
			double framerate = 0.0;
			int outAudioChannels = 0;
			int outAudioSampleRate = 0;
			int ouputVidHeight = 0;
			int outputVidWidth = 0;
			bool ignoreAllAudio = true;


			// find the maximum resolution for all decoders
			for (int i = 0; i < PrimaryVideoStream.Count; i++)
			{
				if ((PrimaryVideoStream[i].FrameRateNumerator > 0) && (PrimaryVideoStream[i].FrameRateDenominator > 0))
				{
					double newframerate = (double)PrimaryVideoStream[i].FrameRateNumerator / (double)PrimaryVideoStream[i].FrameRateDenominator;
					if (framerate < newframerate)
					{
						framerate = newframerate;
						framerateNum = PrimaryVideoStream[i].FrameRateNumerator;
						framerateDenom = PrimaryVideoStream[i].FrameRateDenominator;
					}
				}


				if (PrimaryVideoStream[i].OutputVideoSize.Width > outputVidWidth)
				{
					outputVidWidth = PrimaryVideoStream[i].OutputVideoSize.Width;
				}
				if (PrimaryVideoStream[i].DisplayVideoSize.Width > outputVidWidth)
				{
					outputVidWidth = PrimaryVideoStream[i].DisplayVideoSize.Width;
				}
				if (PrimaryVideoStream[i].OutputVideoSize.Height > ouputVidHeight)
				{
					ouputVidHeight = PrimaryVideoStream[i].OutputVideoSize.Height;
				}
				if (PrimaryVideoStream[i].DisplayVideoSize.Height > ouputVidHeight)
				{
					ouputVidHeight = PrimaryVideoStream[i].DisplayVideoSize.Height;
				}
				if (!PrimaryVideoStream[i].IgnoreAudio || PrimaryVideoStream[i].CreateBlankAudio)
				{
					if (PrimaryVideoStream[i].OutputAudioChannels > outAudioChannels)
					{
						outAudioChannels = PrimaryVideoStream[i].OutputAudioChannels;
					}
					if (PrimaryVideoStream[i].OutputAudioSampleRate > outAudioSampleRate)
					{
						outAudioSampleRate = PrimaryVideoStream[i].OutputAudioSampleRate;
					}
					ignoreAllAudio = false;
				}
				if (!PrimaryVideoStream[i].CanSeek)
				{
					CanSeek = false;
				}
			}

			// find the maximum audio settings for all secondary audio decoders
			int secondaryAudioChannels = 0;
			int secondaryAudioSampleRate = 0;
			for (int i = 0; i < SecondaryAudioStream.Count; i++)
			{

				if (SecondaryAudioStream[i].OutputAudioChannels > secondaryAudioChannels)
				{
					secondaryAudioChannels = SecondaryAudioStream[i].OutputAudioChannels;
				}
				if (SecondaryAudioStream[i].OutputAudioSampleRate > secondaryAudioSampleRate)
				{
					secondaryAudioSampleRate = SecondaryAudioStream[i].OutputAudioSampleRate;
				}

				if (!SecondaryAudioStream[i].CanSeek)
				{
					CanSeek = false;
				}
			}


			// if the chain has no settings of its own, use the ones found above
			if (FrameRateNumerator <= 0 || FrameRateDenominator <= 0)
			{
				FrameRateNumerator = framerateNum;
				FrameRateDenominator = framerateDenom;
			}
			if (OutputVideoSize.Width <= 0 || OutputVideoSize.Height <= 0)
			{
				OutputVideoSize = new Resolution(outputVidWidth, ouputVidHeight);
			}
			// Primary clips' audio format takes part only if at least one clip keeps or creates
			// audio; the secondary stream's maximum is used otherwise.
			if (!ignoreAllAudio)
			{
				if (outAudioChannels > secondaryAudioChannels)
				{
					secondaryAudioChannels = outAudioChannels;
				}
				if (outAudioSampleRate > secondaryAudioSampleRate)
				{
					secondaryAudioSampleRate = outAudioSampleRate;
				}
			}
			if (OutputAudioChannels <= 0)
			{
				OutputAudioChannels = secondaryAudioChannels;
			}
			if (OutputAudioSampleRate <= 0)
			{
				OutputAudioSampleRate = secondaryAudioSampleRate;
			}

			// if none of the above are provided substite some
			// default values.
			if (FrameRateNumerator <= 0 || FrameRateDenominator <= 0)
			{
				if (framerateNum <= 0 || framerateDenom <= 0)
				{
					framerateNum = 30000;
					framerateDenom = 1001;
					Core.Logger.WriteLine("Decoder Chain framerate not set.  Defaulting to 29.970 fps.");
				}
				FrameRateNumerator = framerateNum;
				FrameRateDenominator = framerateDenom;
			}
			// A chain with no usable video size fails here rather than encoding a zero-sized
			// picture.
			if (OutputVideoSize.Width <= 0 || OutputVideoSize.Height <= 0)
			{
				if (outputVidWidth <= 0 || ouputVidHeight <= 0)
				{
					throw new Exception(string.Format(Core.Lang.GetText("TEXT_ENCODING_ERROR_INVALIDVIDEOSIZE"),outputVidWidth,ouputVidHeight));
				}
				OutputVideoSize = new Resolution(outputVidWidth, ouputVidHeight);
			}

			if (HasAudio)
			{
				if (ignoreAllAudio && SecondaryAudioStream.Count <= 0)
				{
					HasAudio = false;
					Core.Logger.WriteLine("Warning: one or more of the videos in the decoder chain has no audio.  All audio is off.");
				}
				else
				{
					HasAudio = true;
				}
				if (ignoreAllAudio)
				{
					PrimaryHasAudio = false;
				}
			}
			else
			{
				PrimaryHasAudio = false;
			}
			HasVideo = true;


			// now go through and set decoder chain settings on each decoder
			for (int i = 0; i < PrimaryVideoStream.Count; i++)
			{
				PrimaryVideoStream[i].FrameRateNumerator = FrameRateNumerator;
				PrimaryVideoStream[i].FrameRateDenominator = FrameRateDenominator;
				PrimaryVideoStream[i].OutputVideoSize = new Resolution(OutputVideoSize.Width, OutputVideoSize.Height);
				PrimaryVideoStream[i].OutputAudioChannels = OutputAudioChannels;
				PrimaryVideoStream[i].OutputAudioSampleRate = OutputAudioSampleRate;
				PrimaryVideoStream[i].VideoPixelFormat = VideoPixelFormat;
				// When any clip has audio, audio-less clips get blank audio so every clip carries
				// an audio track of the same format.
				if (!ignoreAllAudio)
				{
					if (PrimaryVideoStream[i].IgnoreAudio)
					{
						PrimaryVideoStream[i].CreateBlankAudio = true;
						PrimaryVideoStream[i].HasAudio = true;
					}
				}
			}

			for (int i = 0; i < SecondaryAudioStream.Count; i++)
			{
				SecondaryAudioStream[i].OutputAudioChannels = OutputAudioChannels;
				SecondaryAudioStream[i].OutputAudioSampleRate = OutputAudioSampleRate;
				// they will be mixed together
				SecondaryAudioStream[i].IgnoreVideo = true;
			}

			MediaSeekUnit = MediaPlayer.SeekUnit.Time;
			TotalSeekUnits = 0.0;
			for (int i = 0; i < PrimaryVideoStream.Count; i++)
			{
				// the first is always what we want
				if (i == 0)
				{
					MediaSeekUnit = PrimaryVideoStream[i].MediaSeekUnit;
				}
				else
				{
					// All clips must share the first clip's seek unit because TotalSeekUnits sums
					// them.
					if (MediaSeekUnit != PrimaryVideoStream[i].MediaSeekUnit)
					{
						throw new Exception(Core.Lang.GetText("TEXT_ENCODING_ERROR_DIFFERENTSEEKUNIT"));
					}
				}
				TotalSeekUnits += PrimaryVideoStream[i].TotalSeekUnits;
			}

			FPS = (double)FrameRateNumerator / (double)FrameRateDenominator;

			// PTS are in microseconds: at 30000/1001 fps the increment is (int)(1001/30000 *
			// 1,000,000) = 33366.
			m_VideoStreamTimeStamps.VideoPTSIncrement = (int)((1.0 / FPS) * (double)1000000);
			m_VideoStreamTimeStamps.VideoSecondsIncrement = 1.0 / FPS;
            // Bytes per second assume 16-bit samples: 48000 Hz stereo gives 192000.
            m_AudioBytesPerSecond = OutputAudioSampleRate * 2 * OutputAudioChannels;

			CurrentProgressBytes = 0.0;
			TotalProgressBytes = 0.0;
			for (int j = 0; j < PrimaryVideoStream.Count; j++)
			{
				TotalProgressBytes += PrimaryVideoStream[j].GetTotalProgressBytes();
			}
		}
		
		public void LoadDecoders(MediaEncoder mixedEncoder)
		{
			// Only the first MaxDecoders clips are opened up front; later ones are opened as
			// playback advances.
			for (int i = 0; i < MaxDecoders; i++)
			{
				if (i > PrimaryVideoStream.Count - 1)
				{
					break;
				}
				PrimaryVideoStream.OpenDecoder(mixedEncoder, i);
				PrimaryVideoStream.WaitForDecoderOpen(i);
				// only one video cap, so only add a cap if we are adding the main video decoder
				if (i == 0)
				{
					mixedEncoder.AddDecoderStartCap(PrimaryVideoStream[i].GuidID);
				}
			}
			for (int i = 0; i < MaxDecoders; i++)
			{
				if (i > SecondaryAudioStream.Count - 1)
				{
					return;
				}
				SecondaryAudioStream.OpenDecoder(mixedEncoder, i);
				SecondaryAudioStream.WaitForDecoderOpen(i);
			}
		}

		/// <summary>
		/// Decodes the next frame.
		/// </summary>
		/// <param name="mixedEncoder">The mixed encoder.</param>
		/// <returns></returns>
		public bool DecodeFrame(MediaEncoder mixedEncoder)
		{
			m_frame++;
			m_currentDecoderFrame++;
			m_totalPrimaryFrames++;
			if (PrimaryVideoStream.CurrentDecoder.InTransition)
			{
				m_transitionFrames++;
			}

			// if we have no primary audio streams, then we need to cap their time with audio in the mixed encoder
			DecodeReturn ret = DecodeReturn.False;
			// Without primary audio, secondary audio is decoded first; a Current result is itself
			// returned as this call's frame.
			if (!PrimaryVideoStream.CurrentDecoder.HasAudio)
			{
				ret = DecodeSecondaryAudioStreamFrame(mixedEncoder, true);
				if (ret == DecodeReturn.Current)
				{
					return true;
				}
			}

			ret = DecodePrimaryVideoStreamFrame(mixedEncoder);
			if (ret == DecodeReturn.False)
			{
				IsEOF = true;
				return false;
			}
			// if the primary video stream has no audio we need to mix in the 
			// audio if we have it.

			if (mixedEncoder.GetCurrentFrameType() == FrameType.VideoFrame)
			{
				if (SecondaryAudioStream.HasItems &&
					!mixedEncoder.HasAudio(PrimaryVideoStream.CurrentDecoder.GuidID)
				&& mixedEncoder.SecondaryAudioQueue.Count > 0)
				{
					if (!MuxAudio(mixedEncoder, ret))
					{
						return false;
					}
				}
			}

			// now process the transitions (if any)
			if (mixedEncoder.GetCurrentFrameType() == FrameType.VideoFrame)
			{
				bool ok = ProcessTransition(mixedEncoder);
				if (!ok)
				{
					throw new Exception(Core.Lang.GetText("TEXT_ENCODING_ERROR_TRANSITION") + mixedEncoder.LastError);
				}
			}
			else if (mixedEncoder.GetCurrentFrameType() == FrameType.AudioFrame)
			{
                if (PrimaryVideoStream.CurrentDecoder.InTransition && 
                    PrimaryVideoStream.CurrentDecoderIndex+1 <= PrimaryVideoStream.Count &&
                      PrimaryVideoStream.CurrentDecoderIndex > 0)
				{
                    if (PrimaryVideoStream.CurrentDecoder.HasAudio && PrimaryVideoStream[PrimaryVideoStream.CurrentDecoderIndex-1].HasAudio)
                    {
                        int decoderIndex = PrimaryVideoStream.CurrentDecoderIndex - 1;
                        string decoderGuid = PrimaryVideoStream[decoderIndex].GuidID;
                        // Primary audio, 1st parameter is stream, 2nd parameter is any audio based alterations
                        TimeSpan tSpan = PrimaryVideoStream[decoderIndex].TransitionDuration;
                        // percentLeft falls from 1 to 0 over the transition, clamped because item
                        // seconds can run outside the window.
                        double elapsedTransitionTime = tSpan.TotalMilliseconds - CurrentVideoStreamItemSeconds * 1000.0;
                        double percentLeft = elapsedTransitionTime / PrimaryVideoStream[decoderIndex].TransitionDuration.TotalMilliseconds;
                        if (percentLeft < 0.0)
                        {
                            percentLeft = 0.0;
                        }
                        if (percentLeft > 1.0)
                        {
                            percentLeft = 1.0;
                        }
                        MixPrimaryAudio(mixedEncoder, decoderIndex, decoderGuid, m_PrimaryAudioMixingBuffer, false, false, 1.0 - percentLeft, percentLeft);
                    }
				}
				if (PrimaryVideoStream.CurrentDecoder.HasAudio && SecondaryAudioStream.HasItems && SecondaryAudioStream.CurrentDecoder.HasAudio)
				{
					int decoderIndex = SecondaryAudioStream.CurrentDecoderIndex;
					string decoderGuid = SecondaryAudioStream[decoderIndex].GuidID;
					double audioRatio = PrimaryVideoStream.CurrentDecoder.AudioMixRatio;
					if (audioRatio < 0.0)
					{
						audioRatio = 0.0;
					}
					if (audioRatio > 1.0)
					{
						audioRatio = 1.0;
					}
					double audioRatio2 = 1.0 - audioRatio;
					// Clips with generated blank audio contribute nothing, so only the secondary
					// audio is heard.
					if (PrimaryVideoStream.CurrentDecoder.CreateBlankAudio)
					{
						audioRatio = 0.0;
						audioRatio2 = 1.0;
					}
					MixPrimaryAudio(mixedEncoder, decoderIndex, decoderGuid, m_SecondaryAudioMixingBuffer, false, true, audioRatio, audioRatio2);
				}
				return true;
			}
			else
			{
				return true;
			}
			CurrentSeconds = mixedEncoder.GetCurrentFrameTime();
			return true;
		}

		/// <summary>
		/// Handles the process of mixing primary audio streams together.
		/// </summary>
		/// <param name="mixedEncoder"></param>
		private bool MixPrimaryAudio(MediaEncoder mixedEncoder, int mixStreamIndex, string mixStreamGuidID, FifoWrapper audioFifo, bool bIgnoreVideo, bool bSecondaryAudioStream, double percentLeft, double percentRight)
		{
			int primaryFrameDataSize = mixedEncoder.GetCurrentFrameDataSize();

			// keep decoding the secondary audio until we have a packet large enough
			if (primaryFrameDataSize > audioFifo.FifoSize() && !mixedEncoder.IsDecoderEOF(mixStreamGuidID))
			{
				// The frame being mixed is parked so the decode calls below can reuse the current
				// frame slot; it is reloaded after the loop, before MixAudio runs on it.
				FrameInfo storedFrame = mixedEncoder.StoreCurrentFrame(true, true);
				if (!bSecondaryAudioStream)
				{
					// For primary cross-fade mixing, the outgoing decoder must be open before it
					// is read; secondary decoders are driven through
					// DecodeSecondaryAudioStreamFrame instead.
					PrimaryVideoStream.WaitForDecoderOpen(mixStreamIndex);
				}
				while (primaryFrameDataSize > audioFifo.FifoSize())
				{
					bool bOk = false;

					if (bSecondaryAudioStream)
					{
						DecodeReturn ret = DecodeSecondaryAudioStreamFrame(mixedEncoder, false);
						if (ret != DecodeReturn.False)
						{
							bOk = true;
						}
					}
					else
					{
						bOk = mixedEncoder.DecodeFrame(mixStreamGuidID);
					}
					// A mix source that has reached EOF clears the fifo and stops filling, so the
					// tail of the current frame is mixed against whatever MixAudio does with an
					// empty fifo instead of throwing.
					if (!bOk && mixedEncoder.IsDecoderEOF(mixStreamGuidID))
					{
						audioFifo.FifoClear();
						break;
					}
					if (!bOk)
					{
						throw new Exception(Core.Lang.GetText("TEXT_ENCODING_ERROR_FAILEDTOREADMIXINGAUDIO") + mixedEncoder.LastError);
					}
					// if there is stuff left over from the last time we mixed, store it in the right queue
					if (mixedEncoder.SecondaryAudioQueue.Count > 0)
					{
						FrameInfo frInfo = mixedEncoder.SecondaryAudioQueue.Dequeue();
						if (!mixedEncoder.LoadStoredFrame(frInfo.ID, true))
						{
							throw new Exception(Core.Lang.GetText("TEXT_ENCODING_ERROR_FAILEDTOLOADAUDIOINTOFRAME"));
						}
					}
					if (mixedEncoder.GetCurrentFrameType() == FrameType.AudioFrame)
					{
						mixedEncoder.WriteCurrentFrameToFifo(audioFifo);
					}
					else if (mixedEncoder.GetCurrentFrameType() == FrameType.VideoFrame && !bIgnoreVideo)
					{
						FrameInfo fInfo = mixedEncoder.StoreCurrentFrame(true, true);
						mixedEncoder.TransitionVideoQueue.Enqueue(fInfo);
					}
				}
				// now restore the original frame
				mixedEncoder.LoadStoredFrame(storedFrame.ID, true);
			}
			// percentLeft and percentRight are passed straight through as the two mix weights;
			// callers keep them in 0..1 and summing to 1.
			MixAudioReturn mixRet = mixedEncoder.MixAudio(audioFifo, percentLeft, percentRight);
			if (mixRet == MixAudioReturn.Fail)
			{
				throw new Exception(Core.Lang.GetText("TEXT_ENCODING_ERROR_MIXINGAUDIO") + mixedEncoder.LastError);
			}
			return true;
		}

        /// <summary>
        /// Muxes the audio.  Inserts secondary audio into the mixed encoder's video queue.
        /// </summary>
        /// <param name="mixedEncoder">The mixed encoder.</param>
        /// <param name="vidReturn">The vid return.</param>
        /// <returns></returns>
		private bool MuxAudio(MediaEncoder mixedEncoder, DecodeReturn vidReturn)
		{
			// Only the oldest queued secondary frame is compared, so at most one audio frame is
			// muxed ahead of each video frame per call.
			FrameInfo firstAudio = mixedEncoder.SecondaryAudioQueue.Peek();
			// if it is less than the next video frame we are going to mux it
			if (firstAudio.TimeStamp < mixedEncoder.GetCurrentFrameTime())
			{
				FrameInfo audioInfo = null;
				// if video just happens to be the frame type here, don't worry about requeing it
				if (vidReturn == DecodeReturn.Current)
				{
					audioInfo = mixedEncoder.StoreCurrentFrame(true, true);
				}// else, store it back in the primary video queue and we'll get to it next cycle
				else
				{
					audioInfo = mixedEncoder.StoreCurrentFrame(false, true);

				}
				if (audioInfo != null)
				{
					mixedEncoder.PrimaryVideoQueue.Insert(0, audioInfo);
				}
				firstAudio = mixedEncoder.SecondaryAudioQueue.Dequeue();
				if (!mixedEncoder.LoadStoredFrame(firstAudio.ID, true))
				{
					throw new Exception(Core.Lang.GetText("TEXT_ENCODING_ERROR_FAILEDTOLOADAUDIOINTOFRAME"));
				}
				return true;
			}
			return true;
		}

		/// <summary>
		/// Transitions between tracks in the decoder chain.
		/// </summary>
		/// <param name="mixedEncoder"></param>
		/// <returns></returns>
		private bool ProcessTransition(MediaEncoder mixedEncoder)
		{
			FrameType fType = mixedEncoder.GetCurrentFrameType();
			double currentSeconds = mixedEncoder.GetCurrentFrameTime();
			bool bOk = true;
			// if we are in a transition
			if (PrimaryVideoStream.CurrentDecoder.InTransition)
			{
				bOk = ProcessActiveTransition(mixedEncoder, fType);
				if (!bOk)
				{
					return false;
				}
			}
			else if (PrimaryVideoStream[PrimaryVideoStream.CurrentDecoderIndex].Transition != TransitionType.None)
			{
				// A transition needs a following clip; the last clip's Transition setting is never
				// acted on here.
				if (PrimaryVideoStream.CurrentDecoderIndex + 1 < PrimaryVideoStream.Count)
				{
					// audio seconds have to be calculated because the decoder doesn't implement a 
					// proper audio codec to seek to a great enough degree of accuracy.
					double cvs = currentSeconds - m_VideoStreamTimeStamps.CurrentVideoSecondsOffset;
					long t1 = (long)(m_VideoStreamTimeStamps.AudioLastTimeStamp - m_VideoStreamTimeStamps.AudioTimeStampOffset);
					double cas = (double)t1 / (double)1000000;
					TimeSpan totalTime = PrimaryVideoStream.CurrentDecoder.Duration;

					TimeSpan startTime = new TimeSpan(0);
					if (PrimaryVideoStream.CurrentDecoder.TrimStartTime != null)
					{
						// A zero trim time is treated the same as no trim.
						if ((TimeSpan)PrimaryVideoStream.CurrentDecoder.TrimStartTime != new TimeSpan(0))
						{
							startTime = (TimeSpan)PrimaryVideoStream.CurrentDecoder.TrimStartTime;
						}
					}
					if (PrimaryVideoStream.CurrentDecoder.TrimStopTime != null)
					{
						if ((TimeSpan)PrimaryVideoStream.CurrentDecoder.TrimStopTime != new TimeSpan(0))
						{
							totalTime = (TimeSpan)PrimaryVideoStream.CurrentDecoder.TrimStopTime;
						}
					}
					totalTime = totalTime.Subtract(startTime);
					// The transition begins one frame early, then is snapped up to a frame
					// boundary: with a 10 s trimmed clip, 1 s transition and 1/25 s frames, 8.96 s
					// becomes ceil(224) * 0.04 = 8.96 s.
					double transitionStartSeconds = totalTime.Subtract(PrimaryVideoStream.CurrentDecoder.TransitionDuration).TotalSeconds - m_VideoStreamTimeStamps.VideoSecondsIncrement;
					double note2 = transitionStartSeconds / m_VideoStreamTimeStamps.VideoSecondsIncrement;
					note2 = Math.Ceiling(note2);
					double legit = note2 * m_VideoStreamTimeStamps.VideoSecondsIncrement;
					if (fType == FrameType.AudioFrame)
					{
						double vidFrameNextSeconds = mixedEncoder.GetCurrentFrameNextSeconds();
						// if audio line is beyond transition start, enqueue to fifo buffer
						if (cas >= legit)
						{
							mixedEncoder.WriteCurrentFrameToFifo(m_PrimaryAudioMixingBuffer);
							mixedEncoder.SetCurrentFrameToNewFrameType(FrameType.WillBecomeAudio);
						}
						else if (vidFrameNextSeconds > legit)
						{
							double sizeSeconds = legit - cas;
							int bytesToWrite = (int)(m_AudioBytesPerSecond * sizeSeconds);
							
							bOk = mixedEncoder.WritePartOfCurrentFrameToFifo(m_PrimaryAudioMixingBuffer, bytesToWrite);
							if (!bOk)
							{
								throw new Exception(mixedEncoder.LastError);
							}

							// setup this PTS for the next audio packet
							// since the audio packets come out of sync after a seek.
							long ptsinc = (long)(mixedEncoder.GetCurrentFrameNextPTS() - mixedEncoder.GetCurrentFramePTS());
							if (ptsinc > 0)
							{
								m_VideoStreamTimeStamps.AudioPTSIncrement = (ulong)ptsinc;
							}
							return true;
						}
						else
						{
							return true;
						}
					}
					else if (fType == FrameType.VideoFrame)
					{
						bOk = ProcessBeginTransition(mixedEncoder, currentSeconds, cvs, transitionStartSeconds, legit, t1);
					}
				}
			}
			return bOk;
		}

		/// <summary>
		/// Begins a transition.
		/// </summary>
		/// <param name="mixedEncoder">The mixed encoder.</param>
		/// <param name="currentSeconds">The current seconds.</param>
		/// <param name="transitionStartSeconds">The transition start seconds.</param>
		/// <param name="currentAudioPTS">The current audio PTS.</param>
		/// <returns></returns>
		private bool ProcessBeginTransition(MediaEncoder mixedEncoder, double currentSeconds, double currentVideoSeconds, double transitionStartSeconds, double videoFrameActualStartTime, long currentAudioPTS)
		{
			// Until the current clip's video reaches the unsnapped transition start, nothing
			// changes.
			if (currentVideoSeconds < transitionStartSeconds)
			{
				return true;
			}
			mixedEncoder.BeginTransition(PrimaryVideoStream.CurrentDecoder.GuidID, PrimaryVideoStream.CurrentDecoder.Transition, PrimaryVideoStream.CurrentDecoder.TransitionDuration.TotalSeconds);
			if (PrimaryVideoStream.CurrentDecoderIndex + 1 < PrimaryVideoStream.Count)
			{
				// The next decoder must be open and ready before it becomes current, because the
				// transition immediately reads from it.
				PrimaryVideoStream.OpenDecoder(mixedEncoder, PrimaryVideoStream.CurrentDecoderIndex + 1);
				PrimaryVideoStream.WaitForDecoderOpen(PrimaryVideoStream.CurrentDecoderIndex + 1);
				m_CurrentProgressBytesOffset = CurrentProgressBytes;
				PrimaryVideoStream.CurrentDecoderIndex += 1;
				PrimaryVideoStream.CurrentDecoder.InTransition = true;
				mixedEncoder.AddDecoderStartCap(PrimaryVideoStream.CurrentDecoder.GuidID);
                ulong t1 = (ulong)((double)videoFrameActualStartTime * 1000000.0);

				// The incoming clip's video PTS continue one frame after the last emitted video
				// PTS.
				m_VideoStreamTimeStamps.VideoTimeStampOffset = m_VideoStreamTimeStamps.VideoLastTimeStamp + (UInt32)m_VideoStreamTimeStamps.VideoPTSIncrement;
				m_VideoStreamTimeStamps.CurrentVideoSecondsOffset += t1 / 1000000.0;
				
				if (PrimaryVideoStream.CurrentDecoder.HasAudio)
				{
					// padding would be the difference here
					long vtimestamp = (long)m_VideoStreamTimeStamps.VideoTimeStampOffset + m_VideoStreamTimeStamps.VideoPTSIncrement;
					long atimestamp = currentAudioPTS + (long)m_VideoStreamTimeStamps.AudioPTSIncrement + (long)m_VideoStreamTimeStamps.AudioTimeStampOffset;
					long difference = vtimestamp - atimestamp;
					if (difference > 0)
					{
						Core.Logger.WriteLine("Transition.  Adding {0} PTS audio",difference);
						mixedEncoder.AddDecoderAudio(PrimaryVideoStream.CurrentDecoder.GuidID, difference);
					}
					else if (difference < 0)
					{
						Core.Logger.WriteLine("Transition.  Removing {0} PTS audio", -difference);
						mixedEncoder.RemoveDecoderAudio(PrimaryVideoStream.CurrentDecoder.GuidID, -difference);
					}

					m_VideoStreamTimeStamps.AudioTimeStampOffset = (ulong)atimestamp;
					m_VideoStreamTimeStamps.CurrentAudioSecondsOffset = (double)m_VideoStreamTimeStamps.AudioTimeStampOffset / (double)1000000;
				}

				// The triggering video frame is kept for the transition; the current slot then
				// becomes audio so it is not emitted as a normal frame.
				FrameInfo fInfo = mixedEncoder.StoreCurrentFrame(true, true);
				mixedEncoder.TransitionVideoQueue.Enqueue(fInfo);
				mixedEncoder.SetCurrentFrameToNewFrameType(FrameType.WillBecomeAudio);
			}
			// After the index advance this pre-opens the clip after the incoming one, keeping up
			// to two decoders live.
			if (PrimaryVideoStream.CurrentDecoderIndex + 1 < PrimaryVideoStream.Count)
			{
				PrimaryVideoStream.OpenDecoder(mixedEncoder, PrimaryVideoStream.CurrentDecoderIndex + 1);
			}
			m_transitionFrames = 0;
			return true;
		}

		/// <summary>
		/// Processes an active transition
		/// </summary>
		/// <param name="mixedEncoder">The mixed encoder.</param>
		/// <param name="frameType">Type of the frame.</param>
		/// <returns></returns>
		private bool ProcessActiveTransition(MediaEncoder mixedEncoder, FrameType frameType)
		{
			if (frameType == FrameType.VideoFrame)
			{
				// The outgoing clip is always the one before the current index; index 0 never
				// reaches this since InTransition is only set after an advance.
				TransitionReturn ok = mixedEncoder.ApplyTransition(PrimaryVideoStream[PrimaryVideoStream.CurrentDecoderIndex - 1].GuidID, m_PrimaryAudioMixingBuffer);
				if (ok == TransitionReturn.Fail)
				{
					throw new Exception(Core.Lang.GetText("TEXT_ENCODING_ERROR_TRANSITION") + mixedEncoder.LastError);
				}
				else if (ok == TransitionReturn.OKTransitionDone)
				{
					PrimaryVideoStream.CurrentDecoder.InTransition = false;
					mixedEncoder.EndTransition();
					// The transition overlap is accumulated so later clips' item seconds and PTS
					// are shifted back by the overlapped time, less one frame.
					m_VideoTransitionSecondsOffset += PrimaryVideoStream.CurrentDecoder.TransitionDuration.TotalSeconds - m_VideoStreamTimeStamps.VideoSecondsIncrement;
					m_VideoTransitionPTSOffset += mixedEncoder.ConvertVideoSecondsToPTS(m_VideoTransitionSecondsOffset) - (ulong)m_VideoStreamTimeStamps.VideoPTSIncrement;
					m_AudioTransitionSecondsOffset += PrimaryVideoStream.CurrentDecoder.TransitionDuration.TotalSeconds - ((double)m_VideoStreamTimeStamps.AudioPTSIncrement / 1000000.0);
					m_AudioTransitionPTSOffset += (ulong)(m_AudioTransitionSecondsOffset * 1000000.0) - m_VideoStreamTimeStamps.AudioPTSIncrement;
					m_transitionFrames = 0;
					// Only after the transition completes is the outgoing decoder closed and its
					// fifo and parked video frames released.
					PrimaryVideoStream.CloseDecoder(mixedEncoder, PrimaryVideoStream.CurrentDecoderIndex - 1);
					m_PrimaryAudioMixingBuffer.FifoClear();
					if (mixedEncoder.TransitionVideoQueue.Count > 0)
					{
						int total = mixedEncoder.TransitionVideoQueue.Count;
						for (int i = 0; i < total; i++)
						{
							FrameInfo fInfo = mixedEncoder.TransitionVideoQueue.Dequeue();
							mixedEncoder.DeleteStoredFrame(fInfo.ID);
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Determines whether [is decoder EOF] [the specified encoder].
		/// </summary>
		/// <param name="encoder">The encoder.</param>
		/// <param name="settings">The settings.</param>
		/// <returns><c>true</c> if [is decoder EOF] [the specified encoder]; otherwise, <c>false</c>.</returns>
		public bool IsDecoderEOF(MediaEncoder encoder, DecoderSettings settings)
		{
			return encoder.IsDecoderEOF(settings.GuidID);
		}

		/// <summary>
		/// All seek functions for a decoder chain go through this one.
		/// Due to the complexity of the seek in this situation it is not
		/// implemented anywhere else and uses TimeSpan as the position type
		/// and calculates a byte position and frame position from the TimeSpan passed in
		/// </summary>
		/// <param name="mixedEncoder"></param>
		/// <param name="positionSeconds"></param>
		/// <returns></returns>
		public bool SetPosition(MediaEncoder mixedEncoder, TimeSpan positionSeconds)
		{
			int srindex = 0;

			// make sure the position is valid, otherwise return false
			TimeSpan position = positionSeconds;
			TimeSpan newsec = positionSeconds;
			// Positions outside 0..Duration are rejected before the clip lookup, which also keeps
			// the search below inside Info.
			if (position < new TimeSpan(0) || position > PrimaryVideoStream.Duration)
			{
				return false;
			}

			// figure out which stream to decode next
			for (; PrimaryVideoStream.Info[srindex].EndTime < position; srindex++)
			{
			}
			// get the new decode time within the video
			position -= PrimaryVideoStream.Info[srindex].StartTime;

			// okay, if we are past the transition start, go to the end of the previous stream
			if (srindex > 0)
			{
                if (PrimaryVideoStream[srindex-1].TransitionDuration >= position)
				{
					srindex--;
					position = PrimaryVideoStream[srindex].Duration - PrimaryVideoStream[srindex].TransitionDuration;
				}
			}
			// this is needed so the coordinates of the timestamp used to jump to
			// the next video are nearly correct.
			if (position >= PrimaryVideoStream[srindex].Duration - PrimaryVideoStream[srindex].TransitionDuration)
			{
				position = PrimaryVideoStream[srindex].Duration - PrimaryVideoStream[srindex].TransitionDuration - this.m_seekBufferTime;
			}
			// if we are in a transition, end it
			if (PrimaryVideoStream.CurrentDecoder.InTransition)
			{
				mixedEncoder.EndTransition();
				PrimaryVideoStream.CurrentDecoder.InTransition = false;
			}

			// now close off the decoders no longer needed
			// the current stream
			for (int i = srindex; i < MaxDecoders + srindex; i++)
			{
				if (i > PrimaryVideoStream.Count - 1)
				{
					break;
				}
				PrimaryVideoStream.OpenDecoder(mixedEncoder, i);
			}
			if (srindex > 0)
			{
				PrimaryVideoStream.CloseDecoderRange(mixedEncoder, 0, srindex - 1);
			}
			if (srindex < PrimaryVideoStream.Count - 1)
			{
				if (srindex + this.MaxDecoders < PrimaryVideoStream.Count - 1)
				{
					PrimaryVideoStream.CloseDecoderRange(mixedEncoder, srindex + this.MaxDecoders, PrimaryVideoStream.Count - 1);
				}
			}

			// okay, go to where we need to in the file
			PrimaryVideoStream.WaitForDecoderOpen(srindex);
			mixedEncoder.DecoderSetPosition(PrimaryVideoStream[srindex].GuidID, position.TotalSeconds);
			PrimaryVideoStream.CurrentDecoderIndex = srindex;

			// this is the new current time that will be the offset from now on for
			// all decoded frames.  This is kept track of in the PrimaryVideoStream's CurrentDecoder
			newsec = PrimaryVideoStream.CurrentInfo.StartTime + position;
			m_VideoStreamTimeStamps.VideoTimeStampOffset = mixedEncoder.ConvertVideoSecondsToPTS(PrimaryVideoStream.CurrentInfo.StartTime.TotalSeconds);
			m_VideoStreamTimeStamps.CurrentVideoSecondsOffset = PrimaryVideoStream.CurrentInfo.StartTime.TotalSeconds;

			CurrentSeconds = newsec.TotalSeconds;
			// Audio restarts from the same offset as video so the two tracks stay aligned after a
			// seek.
			m_VideoStreamTimeStamps.AudioTimeStampOffset = m_VideoStreamTimeStamps.VideoTimeStampOffset;
			CurrentVideoStreamItemSeconds = position.TotalSeconds;

			// clear mixing queues since we've seeked
			while (mixedEncoder.PrimaryVideoQueue.Count > 0)
			{
				FrameInfo x = mixedEncoder.PrimaryVideoQueue.Dequeue();
				mixedEncoder.DeleteStoredFrame(x.ID);
			}
			
			// do the same for the audio decoders
			if (SecondaryAudioStream.Count > 0)
			{
				// A seek past the end of the background audio leaves the secondary stream at EOF
				// and skips its repositioning.
				if (newsec > SecondaryAudioStream.Duration)
				{
					SecondaryAudioStream.IsEOF = true;
					return true;
				}
				srindex = 0;
				position = newsec;

				// figure out which stream to decode next
				for (; SecondaryAudioStream.Info[srindex].EndTime < position; srindex++)
				{
				}
				// get the new decode time within the video
				position -= SecondaryAudioStream.Info[srindex].StartTime;
				// now close off the decoders no longer needed
				// the current stream
				for (int i = srindex; i < MaxDecoders + srindex; i++)
				{
					if (i > SecondaryAudioStream.Count - 1)
					{
						break;
					}
					SecondaryAudioStream.OpenDecoder(mixedEncoder, i);
				}
				if (srindex > 0)
				{
					SecondaryAudioStream.CloseDecoderRange(mixedEncoder, 0, srindex - 1);
				}
				if (srindex < SecondaryAudioStream.Count - 1)
				{
					if (srindex + this.MaxDecoders < SecondaryAudioStream.Count - 1)
					{
						SecondaryAudioStream.CloseDecoderRange(mixedEncoder, srindex + this.MaxDecoders, SecondaryAudioStream.Count - 1);
					}
				}

				// okay, go to where we need to in the file
				SecondaryAudioStream.WaitForDecoderOpen(srindex);
				mixedEncoder.DecoderSetPosition(SecondaryAudioStream[srindex].GuidID, position.TotalSeconds);
				SecondaryAudioStream.CurrentDecoderIndex = srindex;

				m_AudioStreamTimeStamps.AudioStreamTimeStampOffset = mixedEncoder.ConvertVideoSecondsToPTS(SecondaryAudioStream.CurrentInfo.StartTime.TotalSeconds);
				m_AudioStreamTimeStamps.CurrentAudioSecondsOffset = SecondaryAudioStream.CurrentInfo.StartTime.TotalSeconds;

				// The secondary audio's last timestamp is seeded at the seek point so the next
				// decoded frame continues from there.
				m_AudioStreamTimeStamps.AudioStreamLastTimeStamp = m_AudioStreamTimeStamps.AudioStreamTimeStampOffset + mixedEncoder.ConvertVideoSecondsToPTS(position.TotalSeconds);

				while (mixedEncoder.SecondaryAudioQueue.Count > 0)
				{
					FrameInfo x = mixedEncoder.SecondaryAudioQueue.Dequeue();
					mixedEncoder.DeleteStoredFrame(x.ID);
				}
				
			}
			
			return true;
		}
		public bool SetPosition(MediaEncoder mixedEncoder, ulong bytes)
		{
			mixedEncoder.DecoderSetPosition(PrimaryVideoStream.CurrentDecoder.GuidID, (long)bytes);
			CurrentProgressBytes = (double)bytes;
			return true; 
		}

		/// <summary>
		/// Gets the time of the current frame within the current video stream item.
		/// </summary>
		/// <param name="mixedEncoder"></param>
		/// <returns></returns>
		public TimeSpan GetDecodedFrameTime(MediaEncoder mixedEncoder)
		{
			double vidSeconds = this.CurrentVideoStreamItemSeconds;
			if (vidSeconds >= 0)
			{
				return TimeSpan.FromSeconds(vidSeconds);
			}
			else
			{
				return TimeSpan.Zero;
			}
		}
		public long GetCurrentProgressBytes(TimeSpan currentFrameTime)
		{
			return (long)CurrentProgressBytes;
		}
		public long GetTotalProgressBytes()
		{
			return (long)TotalProgressBytes;
		}

		/// <summary>
		/// Gets a frame from the primary video queue
		/// </summary>
		/// <param name="mixedEncoder"></param>
		/// <returns></returns>
		protected DecodeReturn GetFrameFromPrimaryVideoQueue(MediaEncoder mixedEncoder, string DecoderGuid)
		{
			if (mixedEncoder.PrimaryVideoQueue.Count > 0)
			{
				for (int i = 0; i < mixedEncoder.PrimaryVideoQueue.Count; i++)
				{
					// Frames without a decoder guid are taken for any decoder; others only for the
					// current decoder, keeping frames of a closed clip from leaking out.
					if ((mixedEncoder.PrimaryVideoQueue[i].DecoderGuid == null) || (mixedEncoder.PrimaryVideoQueue[i].DecoderGuid == DecoderGuid))
					{
						FrameInfo fInfo = mixedEncoder.PrimaryVideoQueue[i];
						mixedEncoder.PrimaryVideoQueue.RemoveAt(i);
						if (!mixedEncoder.LoadStoredFrame(fInfo.ID, true))
						{
							throw new Exception(Core.Lang.GetText("TEXT_ENCODING_ERROR_FAILEDTOLOADVIDEOINTOFRAME"));
						}
						// Stored frames flagged NeedsTimeUpdate still carry clip-local timestamps
						// and are rebased on the way out.
						if (fInfo.NeedsTimeUpdate)
						{
							UpdateCurrentFrameTimestamps(mixedEncoder);
						}
						return DecodeReturn.Queue;
					}
				}
			}
			return DecodeReturn.False;
		}
		/// <summary>
		/// Function that decodes the primary video stream frame by frame.
		/// </summary>
		/// <param name="mixedEncoder"></param>
		/// <returns></returns>
		protected DecodeReturn DecodePrimaryVideoStreamFrame(MediaEncoder mixedEncoder)
		{
			if (!PrimaryVideoStream.HasItems)
			{
				return DecodeReturn.False;
			}

			long pow;
			if (GetFrameFromPrimaryVideoQueue(mixedEncoder, PrimaryVideoStream.CurrentDecoder.GuidID) == DecodeReturn.Queue)
			{
				if (mixedEncoder.GetCurrentFrameType() == FrameType.VideoFrame)
				{
					CurrentVideoStreamItemSeconds = mixedEncoder.GetCurrentFrameTime();
                    m_VideoStreamTimeStamps.VideoLastTimeStamp = mixedEncoder.GetCurrentFramePTS();
				}
				else
				{			
					pow = (long)mixedEncoder.GetCurrentFrameNextPTS() - (long)mixedEncoder.GetCurrentFramePTS();
					if (pow > 0)
					{
						m_VideoStreamTimeStamps.AudioPTSIncrement = (ulong)pow;
					}
					m_VideoStreamTimeStamps.AudioLastTimeStamp = mixedEncoder.GetCurrentFramePTS();
				}
				return DecodeReturn.Queue;
			}
			PrimaryVideoStream.WaitForDecoderOpen(PrimaryVideoStream.CurrentDecoderIndex);
			bool framedecoded = mixedEncoder.DecodeFrame(PrimaryVideoStream.CurrentDecoder.GuidID);
			if (!framedecoded && mixedEncoder.IsDecoderEOF(PrimaryVideoStream.CurrentDecoder.GuidID))
			{
				m_currentDecoderFrame = 0;
				if (PrimaryVideoStream.CurrentDecoder.InTransition)
				{
					PrimaryVideoStream.CurrentDecoder.InTransition = false;
					mixedEncoder.EndTransition();
					m_VideoTransitionSecondsOffset = PrimaryVideoStream.CurrentDecoder.TransitionDuration.TotalSeconds - m_VideoStreamTimeStamps.VideoSecondsIncrement;
                    m_VideoTransitionPTSOffset = mixedEncoder.ConvertVideoSecondsToPTS(m_VideoTransitionSecondsOffset) - (ulong)m_VideoStreamTimeStamps.VideoPTSIncrement;
                    m_AudioTransitionSecondsOffset = PrimaryVideoStream.CurrentDecoder.TransitionDuration.TotalSeconds - ((double)m_VideoStreamTimeStamps.AudioPTSIncrement / 1000000.0);
					m_AudioTransitionPTSOffset = (ulong)(m_AudioTransitionSecondsOffset * 1000000.0) - m_VideoStreamTimeStamps.AudioPTSIncrement;
					m_transitionFrames = 0;
				}
                // At a clip's end the shorter of audio and video is padded with blank frames so
                // the next clip starts with both tracks aligned.
                if (PrimaryHasAudio || mixedEncoder.HasAudio(PrimaryVideoStream.CurrentDecoder.GuidID))
				{
					ulong legitAudioPTS = m_VideoStreamTimeStamps.VideoLastTimeStamp + (UInt32)m_VideoStreamTimeStamps.VideoPTSIncrement;
                    ulong legitAudioPTS2 = m_VideoStreamTimeStamps.AudioLastTimeStamp + (UInt32)m_VideoStreamTimeStamps.AudioPTSIncrement;


					// create caps
					ulong currentpts = m_VideoStreamTimeStamps.VideoLastTimeStamp + (UInt32)m_VideoStreamTimeStamps.VideoPTSIncrement;
					double currentpts2 = (double)currentpts / (double)1000000;

                    // Blank video fills while video lags audio, capped at 200 queued frames.
                    while (legitAudioPTS < legitAudioPTS2 && mixedEncoder.PrimaryVideoQueue.Count < 200)
					{
						if (!mixedEncoder.CreateBlankVideoFrameInCurrentFrame(PrimaryVideoStream.CurrentDecoder.GuidID, currentpts, currentpts2, true))
						{
							throw new Exception(Core.Lang.GetText("TEXT_ENCODING_ERROR_FAILEDTOCREATECAPVIDEO") + mixedEncoder.LastError);
						}
						FrameInfo fInfo = mixedEncoder.StoreCurrentFrame(false, true);
						if (fInfo == null)
						{
                            throw new Exception(Core.Lang.GetText("TEXT_ENCODING_ERROR_FAILEDTOSTORECAPVIDEO") + mixedEncoder.LastError);
						}
						mixedEncoder.PrimaryVideoQueue.Enqueue(fInfo);
						currentpts += (UInt32)m_VideoStreamTimeStamps.VideoPTSIncrement;
						currentpts2 += m_VideoStreamTimeStamps.VideoSecondsIncrement;
						legitAudioPTS += (UInt32)m_VideoStreamTimeStamps.VideoPTSIncrement;
					}

                    currentpts = m_VideoStreamTimeStamps.AudioLastTimeStamp + m_VideoStreamTimeStamps.AudioPTSIncrement;
					currentpts2 = (double)currentpts / (double)1000000;
                    // Blank audio is added in 1 s frames while audio lags video by more than 1 s;
                    // the remainder becomes one shorter frame below.
                    while (legitAudioPTS2 + 1000000 < legitAudioPTS)
					{
                        if (!mixedEncoder.CreateBlankAudioFrameInCurrentFrame(PrimaryVideoStream.CurrentDecoder.GuidID, currentpts, currentpts2, 1.0, true))
						{
							throw new Exception(Core.Lang.GetText("TEXT_ENCODING_ERROR_FAILEDTOCREATECAPAUDIO") + mixedEncoder.LastError);
						}
						FrameInfo fInfo = mixedEncoder.StoreCurrentFrame(false, true);
						if (fInfo == null)
						{
                            throw new Exception(Core.Lang.GetText("TEXT_ENCODING_ERROR_FAILEDTOSTORECAPAUDIO") + mixedEncoder.LastError);
						}
						mixedEncoder.PrimaryVideoQueue.Enqueue(fInfo);
                        currentpts += (UInt32)1000000;
						currentpts2 += 1.0;
                        legitAudioPTS2 += (UInt32)1000000;
					}
                    ulong ptsdiff = (legitAudioPTS - legitAudioPTS2);
                    // Gaps of 10,000 PTS units or less (0.01 s at these microsecond PTS) are left
                    // unpadded; the check on legitAudioPTS2 < legitAudioPTS guards the unsigned
                    // subtraction.
                    if (legitAudioPTS2 < legitAudioPTS && ptsdiff > 10000)
                    {
                        ulong pts3 = legitAudioPTS - legitAudioPTS2;
                        double pts4 = (double)pts3 / (double)1000000;
                        if (!mixedEncoder.CreateBlankAudioFrameInCurrentFrame(PrimaryVideoStream.CurrentDecoder.GuidID, currentpts, currentpts2, pts4, true))
                        {
                            throw new Exception(Core.Lang.GetText("TEXT_ENCODING_ERROR_FAILEDTOCREATECAPAUDIO") + mixedEncoder.LastError);
                        }
                        FrameInfo fInfo = mixedEncoder.StoreCurrentFrame(false, true);
                        if (fInfo == null)
                        {
                            throw new Exception(Core.Lang.GetText("TEXT_ENCODING_ERROR_FAILEDTOSTORECAPAUDIO") + mixedEncoder.LastError);
                        }
                        mixedEncoder.PrimaryVideoQueue.Enqueue(fInfo);
                    }


					if (GetFrameFromPrimaryVideoQueue(mixedEncoder, PrimaryVideoStream.CurrentDecoder.GuidID) == DecodeReturn.Queue)
					{
						if (mixedEncoder.GetCurrentFrameType() == FrameType.VideoFrame)
						{
							CurrentVideoStreamItemSeconds = mixedEncoder.GetCurrentFrameTime();
							m_VideoStreamTimeStamps.VideoLastTimeStamp = mixedEncoder.GetCurrentFramePTS();
						}
						else
						{
							m_VideoStreamTimeStamps.AudioPTSIncrement = mixedEncoder.GetCurrentFrameNextPTS() - mixedEncoder.GetCurrentFramePTS();
							m_VideoStreamTimeStamps.AudioLastTimeStamp = mixedEncoder.GetCurrentFramePTS();
						}
						return DecodeReturn.Queue;
					}
				}

				// Offsets for the next clip are one increment past the last emitted timestamps, so
				// its PTS start where this clip's ended.
				m_VideoStreamTimeStamps.VideoTimeStampOffset = m_VideoStreamTimeStamps.VideoLastTimeStamp + (UInt32)m_VideoStreamTimeStamps.VideoPTSIncrement;
				m_VideoStreamTimeStamps.AudioTimeStampOffset = m_VideoStreamTimeStamps.AudioLastTimeStamp + m_VideoStreamTimeStamps.AudioPTSIncrement;
				m_VideoStreamTimeStamps.CurrentAudioSecondsOffset = (double)m_VideoStreamTimeStamps.AudioTimeStampOffset / (double)(1000000);
				m_VideoStreamTimeStamps.CurrentVideoSecondsOffset = (double)m_VideoStreamTimeStamps.VideoTimeStampOffset / (double)(1000000);

				// With a single decoder the next clip can only open after the current one is
				// closed; otherwise it was pre-opened and the one after is opened now.
				if (MaxDecoders == 1)
				{
					PrimaryVideoStream.CloseDecoder(mixedEncoder, PrimaryVideoStream.CurrentDecoderIndex);
					PrimaryVideoStream.WaitForDecoderClose(PrimaryVideoStream.CurrentDecoderIndex);
					PrimaryVideoStream.CurrentDecoderIndex += 1;
					if (PrimaryVideoStream.CurrentDecoderIndex >= PrimaryVideoStream.Count)
					{
						PrimaryVideoStream.CurrentDecoderIndex -= 1;
						return DecodeReturn.False;
					}
					PrimaryVideoStream.OpenDecoder(mixedEncoder, PrimaryVideoStream.CurrentDecoderIndex);
					PrimaryVideoStream.WaitForDecoderOpen(PrimaryVideoStream.CurrentDecoderIndex);
					mixedEncoder.AddDecoderStartCap(PrimaryVideoStream.CurrentDecoder.GuidID);
				}
				else
				{

					PrimaryVideoStream.CloseDecoder(mixedEncoder, PrimaryVideoStream.CurrentDecoderIndex);

					PrimaryVideoStream.CurrentDecoderIndex += 1;
					if (PrimaryVideoStream.CurrentDecoderIndex >= PrimaryVideoStream.Count)
					{
						PrimaryVideoStream.CurrentDecoderIndex -= 1;
						return DecodeReturn.False;
					}
					mixedEncoder.AddDecoderStartCap(PrimaryVideoStream.CurrentDecoder.GuidID);
					if (PrimaryVideoStream.CurrentDecoderIndex + 1 < PrimaryVideoStream.Count)
					{
						PrimaryVideoStream.OpenDecoder(mixedEncoder, PrimaryVideoStream.CurrentDecoderIndex + 1);
					}

				}

				CurrentVideoStreamItemSeconds = 0 + (double)m_VideoTransitionSecondsOffset;
				m_CurrentProgressBytesOffset = CurrentProgressBytes;
				// Recursion returns the next clip's first frame so the caller never sees the clip
				// boundary; it ends at the last clip, where False is returned.
				DecodeReturn ret = DecodePrimaryVideoStreamFrame(mixedEncoder);
				if (ret != DecodeReturn.False)
				{
					if (!PrimaryVideoStream[PrimaryVideoStream.CurrentDecoderIndex - 1].IgnoreAudio)
					{
						mixedEncoder.SetCurrentFrameNewStream(true);
					}
					return ret;
				}
				return DecodeReturn.False;

			}
			if (!framedecoded)
			{
				throw new Exception(Core.Lang.GetText("TEXT_ENCODING_ERROR_FAILEDTOREADVIDEOPACKET"));
			}
			UpdateCurrentFrameTimestamps(mixedEncoder);
			CurrentProgressBytes = m_CurrentProgressBytesOffset + PrimaryVideoStream.CurrentDecoder.GetCurrentProgressBytes(TimeSpan.FromSeconds(CurrentVideoStreamItemSeconds));
			return DecodeReturn.Current;
		}

		/// <summary>
		/// Updates the current frame's timestamps to merge into a seamless linear stream.
		/// </summary>
		/// <param name="mixedEncoder">The mixed encoder.</param>
		protected void UpdateCurrentFrameTimestamps(MediaEncoder mixedEncoder)
		{
			if (mixedEncoder.GetCurrentFrameType() == FrameType.VideoFrame)
			{
				CurrentVideoStreamItemSeconds = mixedEncoder.GetCurrentFrameTime();
                // Clip-local PTS and seconds are shifted by the running offsets so all clips form
                // one continuous timeline.
                m_VideoStreamTimeStamps.VideoLastTimeStamp = mixedEncoder.GetCurrentFramePTS() + m_VideoStreamTimeStamps.VideoTimeStampOffset;
				mixedEncoder.SetCurrentFramePTS(m_VideoStreamTimeStamps.VideoLastTimeStamp);
                mixedEncoder.SetCurrentFrameSeconds(mixedEncoder.GetCurrentFrameTime() + m_VideoStreamTimeStamps.CurrentVideoSecondsOffset);
			}
			else if (mixedEncoder.GetCurrentFrameType() == FrameType.AudioFrame)
			{
                // The audio increment is only updated from positive differences, keeping the last
                // good value when PTS repeat or go backwards.
                long pow = (long)mixedEncoder.GetCurrentFrameNextPTS() - (long)mixedEncoder.GetCurrentFramePTS();
				if (pow > 0)
				{
					m_VideoStreamTimeStamps.AudioPTSIncrement = (ulong)pow;
				}
                m_VideoStreamTimeStamps.AudioLastTimeStamp = mixedEncoder.GetCurrentFramePTS() + m_VideoStreamTimeStamps.AudioTimeStampOffset;
                mixedEncoder.SetCurrentFramePTS(m_VideoStreamTimeStamps.AudioLastTimeStamp);
                mixedEncoder.SetCurrentFrameSeconds(mixedEncoder.GetCurrentFrameTime() + m_VideoStreamTimeStamps.CurrentAudioSecondsOffset);
			}
		}
		/// <summary>
		/// Decodes a frame from the secondary audio stream.
		/// </summary>
		/// <param name="mixedEncoder"></param>
		/// <returns></returns>
		protected DecodeReturn DecodeSecondaryAudioStreamFrame(MediaEncoder mixedEncoder, bool bQueueFrame)
		{
			if (!SecondaryAudioStream.HasItems)
			{
				return DecodeReturn.True;
			}
			else
			{
				// this is the interesting part. A secondary audio stream exists
				if (mixedEncoder.SecondaryAudioQueue.Count > 0)
				{
					return DecodeReturn.Queue;
				}
				else
				{
					if (SecondaryAudioStream.CurrentDecoderIndex >= SecondaryAudioStream.Count)
					{
						return DecodeReturn.False;
					}
					else
					{
						// check to see if primary has audio, if not, then mux...
						if (!PrimaryVideoStream.CurrentDecoder.HasAudio && m_SecondaryAudioMixingBuffer.FifoSize() > 0)
						{
							ulong legitPrimaryAudioPTS = m_AudioStreamTimeStamps.AudioStreamLastTimeStamp + m_AudioStreamTimeStamps.AudioPTSIncrement;
							mixedEncoder.CreateAudioFrameFifoInCurrentFrame(SecondaryAudioStream.CurrentDecoder.GuidID, m_SecondaryAudioMixingBuffer, (ulong)legitPrimaryAudioPTS, true);
							bQueueFrame = true;
						}
						else
						{
							do
							{
								SecondaryAudioStream.WaitForDecoderOpen(SecondaryAudioStream.CurrentDecoderIndex);
								bool bOk2 = mixedEncoder.DecodeFrame(SecondaryAudioStream.CurrentDecoder.GuidID);
								if (!bOk2 && mixedEncoder.IsDecoderEOF(SecondaryAudioStream.CurrentDecoder.GuidID))
								{
									// At a secondary clip's EOF the next clip is opened; after the
									// last clip, 1 s blank frames are produced so audio continues
									// for the rest of the primary video.
									if (SecondaryAudioStream.CurrentDecoderIndex + 1 < SecondaryAudioStream.Count)
									{
										SecondaryAudioStream.WaitForDecoderOpen(SecondaryAudioStream.CurrentDecoderIndex + 1);
									}
									else
									{
										// create caps and set start offset to new stream
										ulong legitAudioPTS2 = m_AudioStreamTimeStamps.AudioStreamLastTimeStamp + m_AudioStreamTimeStamps.AudioPTSIncrement;
										double currentpts22 = (double)legitAudioPTS2 / (double)1000000;


										if (!mixedEncoder.CreateBlankAudioFrameInCurrentFrame(SecondaryAudioStream.CurrentDecoder.GuidID, legitAudioPTS2, currentpts22, 1.0, true))
										{
											throw new Exception(Core.Lang.GetText("TEXT_ENCODING_ERROR_FAILEDTOCREATESECONDARYBLANKAUDIO") + mixedEncoder.LastError);
										}
                                        m_AudioStreamTimeStamps.AudioStreamLastTimeStamp = mixedEncoder.GetCurrentFramePTS() + m_AudioStreamTimeStamps.AudioStreamTimeStampOffset;
										m_AudioStreamTimeStamps.AudioPTSIncrement = mixedEncoder.GetCurrentFrameNextPTS() - mixedEncoder.GetCurrentFramePTS();
										FrameInfo fInfo = mixedEncoder.StoreCurrentFrame(false, true);

										mixedEncoder.SecondaryAudioQueue.Enqueue(fInfo);
										return DecodeSecondaryAudioStreamFrame(mixedEncoder, bQueueFrame);
									}
									SecondaryAudioStream.CloseDecoder(mixedEncoder, SecondaryAudioStream.CurrentDecoderIndex);
									SecondaryAudioStream.CurrentDecoderIndex += 1;
									if (SecondaryAudioStream.CurrentDecoderIndex >= SecondaryAudioStream.Count)
									{
										return DecodeReturn.False;
									}
									if (SecondaryAudioStream.CurrentDecoderIndex + 1 < SecondaryAudioStream.Count)
									{
										SecondaryAudioStream.OpenDecoder(mixedEncoder, SecondaryAudioStream.CurrentDecoderIndex + 1);
									}
                                    // The next secondary clip's PTS start where the previous one
                                    // ended, and its seconds at the chain's current time.
                                    m_AudioStreamTimeStamps.AudioStreamTimeStampOffset = m_AudioStreamTimeStamps.AudioStreamLastTimeStamp;
                                    m_AudioStreamTimeStamps.CurrentAudioSecondsOffset = this.CurrentSeconds;
									return DecodeSecondaryAudioStreamFrame(mixedEncoder, bQueueFrame);
								}
								else if (!bOk2)
								{
									throw new Exception(Core.Lang.GetText("TEXT_ENCODING_ERROR_FAILEDTOREADAUDIOPACKET"));
								}
							}
							while (mixedEncoder.GetCurrentFrameType() != FrameType.AudioFrame);
						}
						// fix PTS
                        m_AudioStreamTimeStamps.AudioStreamLastTimeStamp = mixedEncoder.GetCurrentFramePTS() + m_AudioStreamTimeStamps.AudioStreamTimeStampOffset;
						m_AudioStreamTimeStamps.AudioPTSIncrement = mixedEncoder.GetCurrentFrameNextPTS() - mixedEncoder.GetCurrentFramePTS();
						mixedEncoder.SetCurrentFramePTS(m_AudioStreamTimeStamps.AudioStreamLastTimeStamp);
                        mixedEncoder.SetCurrentFrameSeconds(mixedEncoder.GetCurrentFrameTime() + m_AudioStreamTimeStamps.CurrentAudioSecondsOffset);

						// keep from burning the frame into the fifo buffer if the stream is being decoded on its own
						if (bQueueFrame || mixedEncoder.GetCurrentFrameType() != FrameType.WillBecomeAudio)
						{
							FrameInfo fInfo = mixedEncoder.StoreCurrentFrame(true, true);
							// need to put the secondary stream into the primary and insert it by time stamp
							mixedEncoder.SecondaryAudioQueue.Enqueue(fInfo);
							return DecodeReturn.Queue;
						}
						else if (mixedEncoder.GetCurrentFrameType() == FrameType.WillBecomeAudio)
						{
							return DecodeReturn.Current;
						}
						else
						{
							return DecodeReturn.True;
						}
					}
				}
			}
		}
		/// <summary>
		/// True: nothing to decode; False: end or failure; Current: a new frame is in the current
		/// slot; Queue: the frame came from or went to a queue.
		/// </summary>
		public enum DecodeReturn
		{
			True,
			False,
			Current,
			Queue,
		}
	}
}
