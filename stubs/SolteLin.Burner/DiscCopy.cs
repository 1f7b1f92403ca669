// Stand-in for the burner SDK wrapper (SolteLin.Burner): copies a disc to an image file and an
// image file to a blank disc, sector by sector, on the file-backed drives.
using System;
using System.IO;

namespace SolteLin.Burner
{
    public class DiscCopy : IDisposable
    {
        private ErrorInfo m_Error = ErrorInfo.None;

        public event EventHandler<DiscCopyStatusEventArgs> OnStatus;
        public event EventHandler<DiscCopyTrackStatusEventArgs> OnTrackStatus;
        public event EventHandler<DiscCopyProgressEventArgs> OnProgress;
        public event EventHandler<DiscCopyContinueCopyEventArgs> OnContinueCopy;

        /// <summary>
        /// When set, a write goes through every step but leaves the medium untouched.
        /// </summary>
        public bool SimulateWrite { get; set; }

        public ErrorInfo Error
        {
            get { return m_Error; }
        }

        #region Disc to image

        /// <summary>
        /// Reads a CD to an image. The file-backed drive holds user data only, so both read
        /// methods give the 2048-byte user data of each sector.
        /// </summary>
        public bool CreateImageFromCD(string imagePath, Device device, CDCopyReadMethod method)
        {
            Library.Trace("DiscCopy: reading CD with {0}", method);
            return CreateImage(imagePath, device, Device.IsCDProfile);
        }

        public bool CreateImageFromDVD(string imagePath, Device device)
        {
            return CreateImage(imagePath, device, Device.IsDVDProfile);
        }

        public bool CreateImageFromBD(string imagePath, Device device)
        {
            return CreateImage(imagePath, device, Device.IsBDProfile);
        }

        private bool CreateImage(string imagePath, Device device, Func<MediaProfile, bool> kind)
        {
            if (device == null || string.IsNullOrEmpty(imagePath)) return Fail(DiscCopyError.InvalidParameters, "No device or image path");
            if (!device.CheckMedium()) return Fail(DiscCopyError.MediumNotPresent, "No medium in the source drive");
            if (!kind(device.MediaProfile)) return Fail(DiscCopyError.IncompatibleMedia, "The medium is a " + device.MediaProfile);
            if (device.MediaIsBlank) return Fail(DiscCopyError.SourceDiscIsBlank, "The source disc is blank");
            if (string.Equals(Path.GetFullPath(imagePath), Path.GetFullPath(device.BackingFile), StringComparison.Ordinal))
                return Fail(DiscCopyError.DestinationAndSourceCoincide, "The image is the source disc");

            RaiseStatus(DiscCopyStatus.ReadingTOC);
            RaiseStatus(DiscCopyStatus.ReadingData);
            bool done;
            using (var source = new FileStream(device.BackingFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var target = new FileStream(imagePath, FileMode.Create, FileAccess.Write))
                done = Device.Copy(source, target, source.Length, RaiseProgress, Continue);
            if (!done)
            {
                File.Delete(imagePath);
                return Fail(DiscCopyError.Interrupted, "Interrupted");
            }
            Library.Trace("DiscCopy: read device {0} to {1}", device.DriveLetter, imagePath);
            return true;
        }

        #endregion

        #region Image to disc

        public bool WriteImageToCD(Device device, string imagePath, CDCopyWriteMethod method)
        {
            Library.Trace("DiscCopy: writing CD with {0}", method);
            return WriteImage(device, imagePath, Device.IsCDProfile);
        }

        public bool WriteImageToDVD(Device device, string imagePath)
        {
            return WriteImage(device, imagePath, Device.IsDVDProfile);
        }

        public bool WriteImageToBD(Device device, string imagePath)
        {
            return WriteImage(device, imagePath, Device.IsBDProfile);
        }

        private bool WriteImage(Device device, string imagePath, Func<MediaProfile, bool> kind)
        {
            if (device == null || string.IsNullOrEmpty(imagePath)) return Fail(DiscCopyError.InvalidParameters, "No device or image path");
            if (!File.Exists(imagePath)) return Fail(DiscCopyError.InvalidImage, "Image not found: " + imagePath);
            long length = new FileInfo(imagePath).Length;
            if (length == 0 || length % Device.SectorSize != 0) return Fail(DiscCopyError.ImageFormatUnknown, "The image is not made of 2048-byte sectors");
            if (!device.CheckMedium()) return Fail(DiscCopyError.MediumNotPresent, "No medium in the destination drive");
            if (!kind(device.MediaProfile)) return Fail(DiscCopyError.IncompatibleMedia, "The medium is a " + device.MediaProfile);
            if (!device.MediaIsBlank) return Fail(DiscCopyError.DestinationDiscIsNotBlank, "The destination disc is not blank");
            if (length / Device.SectorSize > device.MediaCapacity) return Fail(DiscCopyError.InsufficientSpace, "The image does not fit on the medium");

            RaiseStatus(DiscCopyStatus.WritingData);
            bool done;
            using (var source = File.OpenRead(imagePath))
            {
                done = device.WriteMedium(source, length, false, SimulateWrite,
                    (position, all) => RaiseProgress(position, all), Continue);
            }
            if (!done) return Fail(DiscCopyError.Interrupted, "Interrupted");
            RaiseStatus(DiscCopyStatus.WritingLeadOut);
            return true;
        }

        #endregion

        private void RaiseStatus(DiscCopyStatus status)
        {
            Library.Trace("DiscCopy: {0}", status);
            if (OnStatus != null) OnStatus(this, new DiscCopyStatusEventArgs(status));
        }

        /// <summary>
        /// Reports bytes done as sectors, for the whole copy and for its single track.
        /// </summary>
        private void RaiseProgress(long position, long all)
        {
            int done = (int)(position / Device.SectorSize);
            int total = (int)Math.Max(1, (all + Device.SectorSize - 1) / Device.SectorSize);
            if (OnProgress != null) OnProgress(this, new DiscCopyProgressEventArgs(done, total));
            if (OnTrackStatus != null) OnTrackStatus(this, new DiscCopyTrackStatusEventArgs(1, (int)(done * 100L / total)));
        }

        private bool Continue()
        {
            if (OnContinueCopy == null) return true;
            var args = new DiscCopyContinueCopyEventArgs();
            OnContinueCopy(this, args);
            return args.Continue;
        }

        private bool Fail(DiscCopyError error, string message)
        {
            m_Error = new ErrorInfo(ErrorFacility.DiscCopy, (int)error, message);
            Library.LastError = m_Error;
            return false;
        }

        public void Dispose()
        {
        }
    }
}
