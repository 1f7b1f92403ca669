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
    }
}
