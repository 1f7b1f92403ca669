using System;
using System.IO;

namespace ValleTec.UDF.BluRay.Parsers
{
    /// <summary>
    /// MPLS
    /// The class serves as a parser for all Mpls type files.
    /// Contains: 
    /// - <see cref="TypeIndicator"/> indicates the version number of the format (4 chars)
    /// - <see cref="TypeIndicator2"/> additional stuff (4 chars)
    /// - <see cref="PlayListStartAddress"/> byte address of start of PlayList() (32 bits)
    /// - <see cref="PlayListMarkStartAddress"/> byte address of start of PlayListMark() (32 bits)
    /// - <see cref="ExtensionDataStartAddress"/> byte address of start of ExtensionData()(32 bits)
    /// - <see cref="AppInfoPlayList"/> holds various application parameters for the playlist (AppInfoPlayList object)
    /// - <see cref="PlayList"/> contains either 2 PlayItem objects (for 3D movies) or 1 PlayItem object
    /// - <see cref="PlayListMark"/> contains a series of PlayListMark objects, one per playlist mark
    /// - <see cref="ExtensionData"/> reserved for future expansion (ExtensionData Object)
    /// Based on BluRay specifications
    /// </summary>
    internal class MPLS
    {
        private byte[] skipbits1;
        public string TypeIndicator { get; set; }
        public string TypeIndicator2 { get; set; }
        public uint PlayListStartAddress { get; set; }
        public uint PlayListMarkStartAddress { get; set; }
        public uint ExtensionDataStartAddress { get; set; }

        public AppInfoPlayList AppInfoPlayList { get; set; }
        public PlayList PlayList { get; set; }
        public PlayListMark PlayListMark { get; set; }
        public ExtensionData ExtensionData { get; set; }

        /// <summary>
        /// Wraps the file in a BitInputStream; errors from parsing propagate unchanged.
        /// </summary>
        public void from_file_input_stream(FileStream input_stream)
        {
            try
            {
                this.from_bit_input_stream(new BitInputStream(input_stream));
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void from_bit_input_stream(BitInputStream input_stream)
        {
            try
            {
                this.TypeIndicator = input_stream.read_string(4);
                this.TypeIndicator2 = input_stream.read_string(4);
                this.PlayListStartAddress = input_stream.read_bits_as_uint(32);
                this.PlayListMarkStartAddress = input_stream.read_bits_as_uint(32);
                this.ExtensionDataStartAddress = input_stream.read_bits_as_uint(32);

                // The 20 header bytes after the three addresses are kept raw so Write can copy
                // them back unchanged.
                skipbits1 = input_stream.read_bytes(20);


                // AppInfoPlayList directly follows the header; the other sections are located
                // through the stored start addresses.
                AppInfoPlayList = new AppInfoPlayList(input_stream);

                input_stream.seek(PlayListStartAddress);
                PlayList = new PlayList(input_stream);

                input_stream.seek(PlayListMarkStartAddress);
                PlayListMark = new PlayListMark(input_stream);

                // A zero address means the file has no extension data, and ExtensionData stays
                // null.
                if (ExtensionDataStartAddress != 0)
                {
                    input_stream.seek(ExtensionDataStartAddress);
                    ExtensionData = new ExtensionData(input_stream);

                }
            }
            catch (Exception e)
            {
                throw new Exception("Couldn't parse MPLS." + e.Message);
            }
        }

        /// <summary>
        /// Sections are written one after another with padding rather than by seeking, so the start
        /// addresses in the header stay valid only while each section keeps its original length.
        /// </summary>
        public void Write(BitOutputStream stream)
        {
            stream.Write(TypeIndicator);
            stream.Write(TypeIndicator2);

            stream.Write(PlayListStartAddress);
            stream.Write(PlayListMarkStartAddress);
            stream.Write(ExtensionDataStartAddress);

            stream.Write(skipbits1);

            AppInfoPlayList.Write(stream);
            PlayList.Write(stream);
            PlayListMark.Write(stream);
            // Must match the check in reading, since ExtensionData is null when the address is
            // zero.
            if (ExtensionDataStartAddress != 0)
            {
                ExtensionData.Write(stream);
            }
        }

        public void WriteFile(string path)
        {
            // The stream is closed only if Write returns normally; an exception leaves it open.
            BitOutputStream stream = new BitOutputStream(path);
            Write(stream);
            stream.Close();
        }
    }
}
