using System;

namespace ValleTec.Core
{
    /// <summary>
    /// Title subtitle info.  This is used to reference subtitles for a media track.
    /// </summary>
    public class TitleSubtitleInfo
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
        /// Gets if the subtitle is selected.  Matroska does not require this and is user selectable
        /// </summary>
        public Boolean IsSelected { get; set; }
        
        /// <summary>
        /// Gets the subtitle index, this number will be used with the AVFormat package
        /// </summary>
        public Int32 SubtitleIndex { get; set; }

        /// <summary>
        /// Gets the subtitle id, this number will be used with the AVFormat package
        /// </summary>
        public Int32 SubtitleID { get; set; }
    }
}
