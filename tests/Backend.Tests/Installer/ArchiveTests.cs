using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using ZalriLio.CompressEngine;
using ZalriLio.Installer.Compressors.Compressors;
using Xunit;

namespace Backend.Tests.Installer
{
    public class ArchiveTests : IDisposable
    {
        readonly string m_Dir = Path.Combine(Path.GetTempPath(), "installer-archive-" + Guid.NewGuid().ToString("N"));

        public ArchiveTests()
        {
            Directory.CreateDirectory(Path.Combine(m_Dir, "source"));
        }

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        string Source(string name, string text)
        {
            var path = Path.Combine(m_Dir, "source", name);
            File.WriteAllText(path, text);
            return path;
        }

        static string Repetitive(int lines)
        {
            var sb = new StringBuilder();
            for (var i = 0; i < lines; i++)
                sb.AppendLine("Line " + (i % 37) + " of the installer's read-me, line " + i);
            return sb.ToString();
        }

        [Fact]
        public void PacksAFolderWithLzmaAndExtractsItFiltered()
        {
            var readme = Repetitive(2000);
            Source("readme.txt", readme);
            Source("notes.txt", "short");
            Source("skip.log", "not wanted");
            var archive = Path.Combine(m_Dir, "install.bin");

            using (var pack = new CompressFile(archive, CompressionStyle.Lzma7Zip))
            {
                pack.AddFiles(Path.Combine(m_Dir, "source"), "Tools");
                pack.Close();
            }
            Assert.True(new FileInfo(archive).Length < readme.Length / 4);

            var output = Path.Combine(m_Dir, "out");
            Extract.File(archive, output, p => p.EndsWith(".log") ? null : p);

            Assert.Equal(readme, File.ReadAllText(Path.Combine(output, "readme.txt")));
            Assert.Equal("short", File.ReadAllText(Path.Combine(output, "notes.txt")));
            Assert.False(File.Exists(Path.Combine(output, "skip.log")));
        }

        [Fact]
        public void ArchiveWithGZipAndLzmaDataIsListedAndExtracted()
        {
            foreach (var style in new[] { ZalriLio.CompressResources.Engine.COMPRESSION_STYLE.Native, ZalriLio.CompressResources.Engine.COMPRESSION_STYLE.LZMA_7Zip })
            {
                var text = Repetitive(300);
                var file = Source("setup.txt", text);
                var archive = Path.Combine(m_Dir, style + ".cmp");
                WriteArchive(archive, style, ArchiveEntry.FromFile(file, "docs"), Encoding.UTF8.GetBytes(text));

                var item = ZalriLio.CompressResources.Engine.Extract.ListItems(archive).Single();
                Assert.Equal(Path.Combine("docs", "setup.txt"), item.m_FileName);

                var output = Path.Combine(m_Dir, "out-" + style);
                ZalriLio.CompressResources.Engine.Extract.File(archive, output);
                Assert.Equal(text, File.ReadAllText(Path.Combine(output, "docs", "setup.txt")));
            }
        }

        [Fact]
        public void AFileThatIsNotAnArchiveIsRefusedAndLeftFree()
        {
            var file = Source("readme.txt", "not an archive");
            Assert.Throws<ApplicationException>(() => new DecompressFile(file));
            using (File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
        }

        [Fact]
        public void TruncatedLzmaDataIsRefused()
        {
            var data = Encoding.UTF8.GetBytes(Repetitive(200));
            var packed = new MemoryStream();
            new Lzma7ZipCompressor().Compress(new MemoryStream(data), packed);
            var cut = new MemoryStream(packed.ToArray(), 0, (int)packed.Length / 2);
            Assert.ThrowsAny<Exception>(() => new Lzma7ZipCompressor().Decompress(cut, new MemoryStream()));
        }

        // The archive layout CompressedArchive reads: its header, the entries, then the data of
        // all entries, compressed in the style named.
        static void WriteArchive(string path, ZalriLio.CompressResources.Engine.COMPRESSION_STYLE style, ArchiveEntry entry, byte[] data)
        {
            using (var fs = File.Create(path))
            {
                var writer = new BinaryWriter(fs);
                writer.Write((ushort)60636);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write((uint)style);
                writer.Write(0u);
                writer.Write(0u);
                entry.WriteTo(writer);
                writer.Flush();
                if (style == ZalriLio.CompressResources.Engine.COMPRESSION_STYLE.Native)
                {
                    using (var gz = new GZipStream(fs, CompressionMode.Compress, true))
                        gz.Write(data, 0, data.Length);
                }
                else
                {
                    new Lzma7ZipCompressor().Compress(new MemoryStream(data), fs);
                }
            }
        }
    }
}
