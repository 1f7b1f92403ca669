using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Windows;
using ValleTec.Core;
using ValleTec.Encoder;
using ME = ValleTec.Encoder;

namespace ValleTec.Encoding
    {
    /// <summary>
    /// An ordered list of decoder settings for media files that are joined into one output. Info
    /// holds one StreamInfo per item at the same index. Background threads open and close the
    /// decoders and report back through Info[index].State.
    /// </summary>
    public class DecoderStream : ThreadSafeObservableCollection<ManagedDecoderSettings>
        {
        /// <summary>
        /// Held by the open and close threads, so only one AddDecoder or RemoveDecoder call on the
        /// encoder runs at a time.
        /// </summary>
        private object m_WaitObject;

        /// <summary>
        /// Holds the durastion of the currently inserted
        /// media file.
        /// </summary>
        public System.TimeSpan Duration { get; set; }

        /// <summary>
        /// Holds the current decoder index. The index
        /// that is used to look up the currect stream.
        /// </summary>
        public int CurrentDecoderIndex { get; set; }

        /// <summary>
        /// Only set here by the constructor; this class never reads it.
        /// </summary>
        public bool IsEOF { get; set; }

        /// <summary>
        /// Holds the current decoder object.
        /// By accessing the current decoder object
        /// you will get the decoder setting the for
        /// current media file. It is a shortcut into the collection.
        /// </summary>
        public ManagedDecoderSettings CurrentDecoder
            {
            get
                {
                // Range is checked against this collection, while CurrentInfo checks against Info.
                // The two counts match only if Info was filled through OnCollectionChanged.
                if ((CurrentDecoderIndex < 0) || (CurrentDecoderIndex >= this.Count))
                    {
                    throw new IndexOutOfRangeException(string.Format(Lang.GetText("TEXT_ENCODING_ERROR_DECODERINDEXOUTOFRANGE"),
                                                                     CurrentDecoderIndex, this.Count));
                    }

                return this[CurrentDecoderIndex];
                }
            }

        /// <summary>
        /// Holds the infomrmation about the currently oppened
        /// decoder streams
        /// </summary>
        public List<StreamInfo> Info { get; set; }

        /// <summary>
        /// Holds the StreamInfo object of the current decoder. Used as a shortcut into the collection.
        /// </summary>
        public StreamInfo CurrentInfo
            {
            get
                {
                if ((CurrentDecoderIndex < 0) || (CurrentDecoderIndex >= Info.Count))
                    {
                    throw new IndexOutOfRangeException(string.Format(Lang.GetText("TEXT_ENCODING_ERROR_DECODERINDEXOUTOFRANGE"),
                                                                     CurrentDecoderIndex, Info.Count));
                    }
                return Info[CurrentDecoderIndex];
                }
            }

        public bool HasItems
            {
            get { return this.Count > 0; }
            }

        #region Constructor
        public DecoderStream() : base()
            {
            Info = new List<StreamInfo>();
            CurrentDecoderIndex = 0;
            IsEOF = false;
            m_WaitObject = new object();
            }


        #endregion

        #region Overriden Methods
        /// <summary>
        /// Added items get a new Info entry. Removing, replacing, moving or resetting items updates
        /// Info to match and recalculates the times and Duration of all items.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
            {
            base.OnCollectionChanged(e);
            ManagedDecoderSettings decoder;
            StreamInfo info;

            if (e.Action == NotifyCollectionChangedAction.Add)
                {
                foreach (ManagedDecoderSettings item in e.NewItems)
                    {
                    decoder = item;

                    // Setup default info data (change it later)
                    info = new StreamInfo();

                    // Get the duaration of the file (from the decoder object):
                    info.Duration = decoder.Duration;

                    // Each file starts where the running total currently ends. That total has
                    // already lost the previous file's transition length, so the two files overlap
                    // by that amount.
                    info.StartTime = Duration;
                    // EndTime uses the full file length, not the length minus the transition.
                    // Example: file A is 10s with a 2s transition, then file B is 8s. A runs 0..10
                    // and B runs 8..16, and the total Duration is 16s.
                    info.EndTime = info.StartTime + info.Duration;
                    info.State = DecoderState.Closed;

                    Info.Add(info);
                    Duration += decoder.Duration;

                    // We substract the transition duration from the file
                    // That we add into the collection, because of the fact that
                    // the decoder occupie the time until the transition is done
                    // this will also ensure that the times will not overleap and
                    // that is why we are calculating them separately. So we have
                    // correct lenghts of the files and therefor correct durations.
                    if (decoder.Transition != ME.TransitionType.None)
                        {
                        // The transition belongs to the file just added, so it only shifts where
                        // the next file starts.
                        Duration -= decoder.TransitionDuration;
                        }
                    }
                }
            else
                {
                lock (Info)
                    {
                    if (e.Action == NotifyCollectionChangedAction.Remove)
                        {
                        Info.RemoveRange(e.OldStartingIndex, e.OldItems.Count);
                        }
                    else if (e.Action == NotifyCollectionChangedAction.Replace)
                        {
                        for (int i = 0; i < e.NewItems.Count; i++)
                            {
                            info = new StreamInfo();
                            info.State = DecoderState.Closed;
                            Info[e.NewStartingIndex + i] = info;
                            }
                        }
                    else if (e.Action == NotifyCollectionChangedAction.Move)
                        {
                        info = Info[e.OldStartingIndex];
                        Info.RemoveAt(e.OldStartingIndex);
                        Info.Insert(e.NewStartingIndex, info);
                        }
                    else
                        {
                        Info.Clear();
                        for (int i = 0; i < this.Count; i++)
                            {
                            info = new StreamInfo();
                            info.State = DecoderState.Closed;
                            Info.Add(info);
                            }
                        }

                    // Recalculate the times of all files in the same way as for added files.
                    Duration = TimeSpan.Zero;
                    for (int i = 0; i < this.Count; i++)
                        {
                        decoder = this[i];
                        info = Info[i];
                        info.Duration = decoder.Duration;
                        info.StartTime = Duration;
                        info.EndTime = info.StartTime + info.Duration;
                        Info[i] = info;
                        Duration += decoder.Duration;
                        if (decoder.Transition != ME.TransitionType.None)
                            {
                            Duration -= decoder.TransitionDuration;
                            }
                        }
                    }
                }
            }
        #endregion

        #region Decoder Open/Close

        /// <summary>
        /// Open a decoder at a given index and
        /// start the opening operation in a second thread
        /// </summary>
        /// <param name="mixedEncoder"></param>
        /// <param name="index"></param>
        public void OpenDecoder(MediaEncoder mixedEncoder, int index)
            {
            // Valid indexes run from 0 to Count - 1. On an empty collection every index is
            // rejected.
            if ((index < 0) || (index > (this.Count - 1)))
                {
                throw new IndexOutOfRangeException(string.Format(Lang.GetText("TEXT_ENCODING_ERROR_CANNOTOPENDECODEROUTOFRANGE"),
                    index, this.Count - 1));
                }

            // Technically this should never happen, but we don't know how fast
            // the decoders were started
            if (Info[index].State == DecoderState.Closing)
                {
                WaitForDecoderClose(index);
                }

            // If the state is Open, Opening or Error, this returns without doing anything. A
            // decoder left in Error can therefore not be reopened through this method.
            if (Info[index].State != DecoderState.Closed)
                {
                return; // This should never happen, since it probably means the decoder is open
                // Or we tried to call the open method twice
                }

            StreamInfo info = Info[index];
            info.State = DecoderState.Opening;
            // The changed entry is stored back into the list, so the change shows in Info whether
            // StreamInfo is a struct or a class. The state is set to Opening before the thread
            // starts, so a second call returns at the check above.
            Info[index] = info;

            Thread openThread = new Thread(new ParameterizedThreadStart((obj) => this.OpenDecoderThread(mixedEncoder, index)));
            openThread.IsBackground = true;
            openThread.Name = String.Format("OpenDecoder: {0}", index);
            try
                {
                // The argument is ignored, because the lambda captures index directly.
                openThread.Start(index);
                }
            catch (Exception ex)
                {
                // If the thread cannot be started, the state stays Opening.
                throw new Exception(String.Format(Lang.GetText("TEXT_ENCODING_ERROR_COULDNOTSTARTOPENDECODERTHREAD"), index, ex.Message));

                }
            }

        public void WaitForDecoderOpen(int index)
            {
            // Check the index first
            if ((index < 0) || (index > (this.Count - 1)))
                {
                throw new IndexOutOfRangeException(String.Format(Lang.GetText("TEXT_ENCODING_ERROR_WAITFORDECODEROPENFAILED"),
                    index, this.Count - 1));
                }

            // Polls every 100 ms. After 600 polls, about 60 seconds, it gives up unless the
            // exception below applies.
            int times = 0;
            while (Info[index].State != DecoderState.Open)
                {
                System.Threading.Thread.Sleep(100);
                times++;

                // Error is checked only after the first sleep, so a failure is reported at least
                // 100 ms later.
                if (Info[index].State == DecoderState.Error)
                    {
                    throw new Exception(string.Format(Lang.GetText("TEXT_ENCODING_ERROR_COULDNOTOPENDECODERINDEX"), index, Info[index].ErrorMessage));
                    }

                if (times > 600)
                    {
                    // If the item has a positive trim start time or trim start byte, waiting goes
                    // on with no limit.
                    if (this[index].TrimStartTime != null)
                        {
                        if ((this[index].TrimStartTime).Value.TotalSeconds > 0 || this[index].TrimStartByte > 0)
                            {
                            continue;
                            }
                        }

                    throw new Exception(string.Format(Lang.GetText("TEXT_ENCODING_ERROR_DECODEROPENTIMEOUT"), index, Info[index].ErrorMessage));
                    }
                }

            }


        public void CloseDecoder(MediaEncoder mixedEncoder, int index)
            {
            if ((index < 0) || (index > (this.Count - 1)))
                {
                throw new IndexOutOfRangeException(string.Format(Lang.GetText("TEXT_ENCODING_ERROR_DECODERCLOSEOUTOFRANGE"),
                    index, this.Count - 1));
                }

            // Technically this should never happen, but we don't know how fast
            // the decoders openned
            if (Info[index].State == DecoderState.Opening)
                {
                // A decoder that fails to open makes this call throw, because WaitForDecoderOpen
                // throws on Error.
                WaitForDecoderOpen(index);
                }

            // If the state is Closed, Closing or Error, this returns without doing anything.
            if (Info[index].State != DecoderState.Open)
                {
                return; // This should never happen, since it probably means the decoder is closed
                // Or we tried to call the close method twice
                }

            StreamInfo info = Info[index];
            info.State = DecoderState.Closing;
            Info[index] = info;

            Thread closeThread = new Thread(new ParameterizedThreadStart((obj) => this.CloseDecoderThread(mixedEncoder, index)));
            closeThread.IsBackground = true;
            closeThread.Name = String.Format("CloseDecoder: {0}", index);
            try
                {
                closeThread.Start(index);
                }
            catch (Exception ex)
                {
                throw new Exception(String.Format(Lang.GetText("TEXT_ENCODING_ERROR_STARTDECODERCLOSETHREAD"), index, ex.Message));

                }
            }

        /// <summary>
        /// Both ends are clamped into 0..Count-1 and swapped if reversed, and both ends are
        /// inclusive. Example: with Count 5, (7, -2) becomes 4 and 0, then 0..4. On an empty
        /// collection both become 0 and CloseDecoder throws.
        /// </summary>
        public void CloseDecoderRange(MediaEncoder mixedEncoder, int startIndex, int endIndex)
            {
            if (endIndex >= this.Count)
                {
                endIndex = this.Count - 1;
                }
            if (startIndex >= this.Count)
                {
                startIndex = this.Count - 1;
                }

            if (startIndex < 0)
                {
                startIndex = 0;
                }

            if (endIndex < 0)
                {
                endIndex = 0;
                }

            if (startIndex > endIndex)
                {
                // Swap them
                int temp = startIndex;
                startIndex = endIndex;
                endIndex = temp;
                }

            for (int index = startIndex; index <= endIndex; index++)
                {
                // Closes are started one after another without waiting. The threads still run one
                // at a time because of m_WaitObject.
                this.CloseDecoder(mixedEncoder, index);
                }
            }

        public void CloseAllDecoders(MediaEncoder mixedEncoder)
            {
            // Each index that is still Opening blocks here until it opens, fails or times out.
            for (int index = 0; index < this.Count; index++)
                {
                this.CloseDecoder(mixedEncoder, index);
                }
            }

        public void WaitForDecoderClose(int index)
            {
            // Check the index first
            if ((index < 0) || (index > (this.Count - 1)))
                {
                throw new IndexOutOfRangeException(String.Format(Lang.GetText("TEXT_ENCODING_ERROR_WAITINGFORDECODERCLOSE"),
                    index, this.Count - 1));
                }
            // There is no timeout here. It only returns on Closed or throws on Error.
            while (Info[index].State != DecoderState.Closed)
                {
                Thread.Sleep(100);
                if (Info[index].State == DecoderState.Error)
                    {
                    throw new Exception(String.Format(Lang.GetText("TEXT_ENCODING_ERROR_DECODERCLOSEOUTOFRANGE2"), index, this.Info[index].ErrorMessage));
                    }
                }
            }

        private void OpenDecoderThread(MediaEncoder mixedEncoder, int index)
            {
            lock (m_WaitObject)
                {
                // AddDecoder runs inside m_WaitObject. A slow open therefore delays every other
                // open or close thread, and the waiting methods count that delay as well.
                bool retVal = mixedEncoder.AddDecoder(this[index]);
                if (retVal == false)
                    {
                    // Save the info that we need tells 
                    // the main threa that operation failed.
                    lock (Info)
                        {
                        StreamInfo info = Info[index];
                        info.ErrorMessage = String.Format(Lang.GetText("TEXT_ENCODING_ERROR_DECODEROPEN"), index, mixedEncoder.LastError);
                        info.State = DecoderState.Error;
                        Info[index] = info;
                        return;
                        }
                    }

                // Save the info that we need to show tells the
                // main thread that the operation was succesfull
                lock (Info)
                    {
                    StreamInfo info = Info[index];
                    info.State = DecoderState.Open;
                    Info[index] = info;
                    }
                }
            }

        private void CloseDecoderThread(MediaEncoder mixedEncoder, int index)
            {
            lock (m_WaitObject)
                {
                // The decoder is found by its GuidID, not by its index.
                bool retVal = mixedEncoder.RemoveDecoder(this[index].GuidID);
                if (retVal == false)
                    {
                    // Save the info that we need tells 
                    // the main threa that operation failed.
                    lock (Info)
                        {
                        StreamInfo info = Info[index];
                        info.ErrorMessage = String.Format(Lang.GetText("TEXT_ENCODING_ERROR_DECODERREMOVE"), index, mixedEncoder.LastError);
                        info.State = DecoderState.Error;
                        Info[index] = info;
                        return;
                        }
                    }

                // Save the info that we need to show tells the
                // main thread that the operation was succesfull
                lock (Info)
                    {
                    StreamInfo info = Info[index];
                    info.State = DecoderState.Closed;
                    Info[index] = info;
                    }
                }
            }

        #endregion
        }// End of class
    }// End of namespace
