using System;

namespace ValleTec.Core
{
    /// <summary>
    /// Represents the audio for a media title.
    /// </summary>
    public class TitleAudioInfo
    {
        /// <summary>
        /// Gets or sets the name of a media title
        /// </summary>
        public String Name { get; set; }
        /// <summary>
        /// Gets or sets the parent titles
        /// </summary>
        public TitleInfo ParentInfo { get; set; }
        /// <summary>
        /// Gets or sets the group name
        /// </summary>
        public String GroupName { get; set; }
        /// <summary>
        /// Gets if the audio is selected.  Matroska does not require this and is user selectable
        /// </summary>
        public bool IsSelected { get; set; }
        /// <summary>
        /// Gets the audio index, this number will be used with the AVFormat package
        /// </summary>
        public Int32 AudioIndex { get; set; }
        /// <summary>
        /// Gets the audio ID, this number will be used with the AVFormat package
        /// </summary>
        public Int32 AudioID { get; set; }
        /// <summary>
        /// Gets the channel count.
        /// </summary>
        public Int32 ChannelCount { get; set; }
        /// <summary>
        /// Gets the sample rate.
        /// </summary>
        public Int32 SampleRate { get; set; }
    }
}
