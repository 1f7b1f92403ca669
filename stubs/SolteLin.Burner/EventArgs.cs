// Stand-in for the burner SDK wrapper (SolteLin.Burner): the event arguments of its events.
using System;

namespace SolteLin.Burner
{
    public class DeviceEraseEventArgs : EventArgs
    {
        public DeviceEraseEventArgs(double progress) { Progress = progress; }
        /// <summary>Percent done, 0..100.</summary>
        public double Progress { get; private set; }
    }

    public class DeviceFormatEventArgs : EventArgs
    {
        public DeviceFormatEventArgs(double progress) { Progress = progress; }
        /// <summary>Percent done, 0..100.</summary>
        public double Progress { get; private set; }
    }

    public class DataDiscProgressEventArgs : EventArgs
    {
        public DataDiscProgressEventArgs(long position, long all) { Position = position; All = all; }
        /// <summary>Bytes done.</summary>
        public long Position { get; private set; }
        /// <summary>Bytes in all.</summary>
        public long All { get; private set; }
    }

    public class DataDiscStatusEventArgs : EventArgs
    {
        public DataDiscStatusEventArgs(DataDiscStatus status) { Status = status; }
        public DataDiscStatus Status { get; private set; }
    }

    public class DataDiscFileStatusEventArgs : EventArgs
    {
        public DataDiscFileStatusEventArgs(string fileName) { FileName = fileName; }
        public string FileName { get; private set; }
    }

    public class DataDiscContinueEventArgs : EventArgs
    {
        public DataDiscContinueEventArgs() { Continue = true; }
        /// <summary>Set to false to stop the burn.</summary>
        public bool Continue { get; set; }
    }

    public class DiscCopyProgressEventArgs : EventArgs
    {
        public DiscCopyProgressEventArgs(int position, int all) { Position = position; All = all; }
        /// <summary>Sectors done.</summary>
        public int Position { get; private set; }
        /// <summary>Sectors in all.</summary>
        public int All { get; private set; }
    }

    public class DiscCopyStatusEventArgs : EventArgs
    {
        public DiscCopyStatusEventArgs(DiscCopyStatus status) { Status = status; }
        public DiscCopyStatus Status { get; private set; }
    }

    public class DiscCopyTrackStatusEventArgs : EventArgs
    {
        public DiscCopyTrackStatusEventArgs(int track, int percent) { Track = track; Percent = percent; }
        public int Track { get; private set; }
        public int Percent { get; private set; }
    }

    public class DiscCopyContinueCopyEventArgs : EventArgs
    {
        public DiscCopyContinueCopyEventArgs() { Continue = true; }
        /// <summary>Set to false to stop the copy.</summary>
        public bool Continue { get; set; }
    }
}
