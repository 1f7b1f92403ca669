/*
 * One search hit: its name, preview URL and description, the thumbnail and downloader icon as raw
 * bytes, and a Type held in Downloader.
 */
using System;

namespace ValleTec.Internet
{
    public class VideoSearcherItem
    {
        public string VideoName
        {
            get;
            set;
        }
        public string PreviewURL
        {
            get;
            set;
        }
        public string VideoDescription
        {
            get;
            set;
        }
        public byte[] VideoThumbnail
        {
            get;
            set;
        }
        public Type Downloader
        {
            get;
            set;
        }
        public byte[] DownloaderIcon
        {
            get;
            set;
        }
    }
}
