using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValleTec.UDF.Reader;
using Xunit;

namespace ValleTec.Tests.UDF
{
    public class UDFDiscTests : IClassFixture<UDFImages>
    {
        private readonly UDFImages images;

        public UDFDiscTests(UDFImages images)
        {
            this.images = images;
        }

        private static List<string> Names(UDFFile directory)
        {
            return directory.Items.Select(item => item.FileIdentifier).ToList();
        }

        private static byte[] ReadAll(UDFDisc disc, UDFFile file)
        {
            using (UDFInputStream stream = new UDFInputStream(disc, file, null))
            using (MemoryStream copy = new MemoryStream())
            {
                byte[] buffer = new byte[10000];
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    copy.Write(buffer, 0, read);
                return copy.ToArray();
            }
        }

        private void ReadsVolumeRootSubfolderAndFiles(char letter, string image, string volumeName)
        {
            UDFImages.Assign(letter, image);
            using (UDFDisc disc = new UDFDisc(letter))
            {
                Assert.Equal(volumeName, disc.VolumeName);
                Assert.Superset(new HashSet<string> { "top.txt", "Sub" }, new HashSet<string>(Names(disc.RootDirectory)));

                UDFFile sub = disc.OpenFile(letter + @":\Sub");
                Assert.True(sub.IsDirectory);
                Assert.Contains("data.bin", Names(sub));

                Assert.Equal(images.Data, ReadAll(disc, disc.OpenFile("sub/DATA.BIN")));
                Assert.Equal(images.Top, ReadAll(disc, disc.OpenFile("top.txt")));
            }
        }

        [Fact]
        public void PlainImage_ReadsVolumeRootSubfolderAndFiles()
        {
            ReadsVolumeRootSubfolderAndFiles('P', images.Plain, "PLAINVOL");
        }

        [Fact]
        public void SparableImage_ReadsVolumeRootSubfolderAndFiles()
        {
            ReadsVolumeRootSubfolderAndFiles('S', images.Sparable, "SPARVOL");
        }

        [Fact]
        public void VatImage_ReadsVolumeAndRootThroughTheVat()
        {
            UDFImages.Assign('V', images.Vat);
            using (UDFDisc disc = new UDFDisc('V'))
            {
                Assert.Equal("VATVOL", disc.VolumeName);
                Assert.True(disc.RootDirectory.IsDirectory);
                Assert.Equal(new[] { ".." }, Names(disc.RootDirectory));
            }
        }

        [Fact]
        public void MissingPath_IsNotFound()
        {
            UDFImages.Assign('M', images.Plain);
            using (UDFDisc disc = new UDFDisc('M'))
            {
                Assert.True(disc.FileOrFolderExists(@"M:\SUB\data.bin"));
                Assert.False(disc.FileOrFolderExists("Sub/none.bin"));
                Assert.Throws<FileNotFoundException>(() => disc.OpenFile("Sub/none.bin"));
                Assert.Throws<FileNotFoundException>(() => disc.OpenFile("top.txt/data.bin"));
            }
        }

        [Fact]
        public void AnchorWithBadTagChecksum_IsSkipped()
        {
            string image = images.Copy(images.Plain, "anchors.iso");
            List<long> anchors = DiscEditor.FindTags(image, 2);
            UDFImages.Assign('A', image);

            DiscEditor.FlipByte(image, anchors[0] * 2048 + 4);
            using (UDFDisc disc = new UDFDisc('A'))
                Assert.Equal(images.Data, ReadAll(disc, disc.OpenFile("Sub/data.bin")));

            foreach (long sector in anchors.Skip(1))
                DiscEditor.FlipByte(image, sector * 2048 + 4);
            InvalidDataException error = Assert.Throws<InvalidDataException>(() => new UDFDisc('A'));
            Assert.Contains("Anchor", error.Message);
        }

        [Fact]
        public void FileEntryWithBadCrc_IsRefused()
        {
            string image = images.Copy(images.Plain, "crc.iso");
            long entry = DiscEditor.FindTags(image, 261).First(sector => DiscEditor.ReadUInt32(image, sector * 2048 + 56) == images.Top.Length);
            DiscEditor.FlipByte(image, entry * 2048 + 56);

            UDFImages.Assign('C', image);
            using (UDFDisc disc = new UDFDisc('C'))
                Assert.Throws<InvalidDataException>(() => disc.OpenFile("top.txt"));
        }

        [Fact]
        public void SparedPacket_IsReadFromItsMappedLocation()
        {
            string image = images.Copy(images.Sparable, "spared.img");
            DiscEditor.SpareFirstPacketOf(image, images.Data);

            UDFImages.Assign('R', image);
            using (UDFDisc disc = new UDFDisc('R'))
                Assert.Equal(images.Data, ReadAll(disc, disc.OpenFile("Sub/data.bin")));
        }

        [Fact]
        public void Read_Over64MiB_ContinuesAtTheNextSectors()
        {
            string image = images.Copy(images.Plain, "large.iso");
            const long marked = 32768 + 16;
            using (FileStream stream = new FileStream(image, FileMode.Open, FileAccess.ReadWrite))
            {
                stream.SetLength((marked + 16) * 2048);
                stream.Position = marked * 2048;
                stream.Write(new byte[] { 0x4D, 0x41, 0x52, 0x4B }, 0, 4);
            }

            UDFImages.Assign('L', image);
            using (UDFDisc disc = new UDFDisc('L'))
            {
                byte[] data = new byte[(marked + 1) * 2048];
                disc.Read(0, (ushort)(marked + 1), data, 0);
                Assert.Equal("MARK", System.Text.Encoding.ASCII.GetString(data, (int)(marked * 2048), 4));
            }
        }
    }
}
