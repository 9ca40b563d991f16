using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Xunit;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.IO;
using ZalriLio.Shared.Utils.Logging;

namespace Backend.Tests.SharedUtils
{
    /// <summary>
    /// RGLZ compression, the most-recently-used list and the file logger.
    /// </summary>
    public class CompressionMruLoggerTests
    {
        private static byte[] SampleText()
        {
            var text = new StringBuilder();
            for (int i = 0; i < 400; i++)
                text.Append("SELECT name FROM sys.objects WHERE object_id = ").Append(i % 37).Append(";\n");
            return Encoding.UTF8.GetBytes(text.ToString());
        }

        [Fact]
        public void RglzPacksAndUnpacksBackToTheSameBytes()
        {
            byte[] source = SampleText();
            byte[] packed = new byte[RGLZ.rglz_max_packed_size(source.Length)];
            int packedLength = RGLZ.rglz_pack(source, packed, source.Length);
            Assert.True(packedLength < source.Length / 2);

            byte[] unpacked = new byte[source.Length];
            RGLZ.rglz_depack(packed, unpacked, source.Length);
            Assert.Equal(source, unpacked);

            var file = new MemoryStream();
            using (var lz = new LZStream(file, CompressionMode.Compress, true))
                lz.Write(source, 0, source.Length);
            file.Position = 0;
            using (var lz = new LZStream(file, CompressionMode.Decompress))
            {
                lz.Seek(10, SeekOrigin.Begin);
                var rest = new StreamReader(lz).ReadToEnd();
                Assert.Equal(Encoding.UTF8.GetString(source).Substring(10), rest);
            }
        }

        [Fact]
        public void InputsShorterThanThreeBytesPackAndUnpack()
        {
            foreach (var source in new[] { new byte[] { 65 }, new byte[] { 65, 66 } })
            {
                var file = new MemoryStream();
                using (var lz = new LZStream(file, CompressionMode.Compress, true))
                    lz.Write(source, 0, source.Length);
                file.Position = 0;
                using (var lz = new LZStream(file, CompressionMode.Decompress))
                    Assert.Equal(source, new BinaryReader(lz).ReadBytes(10));
            }
        }

        [Fact]
        public void TheMruListKeepsTheNewestItemsFirst()
        {
            string key = @"Software\ZalriLioTests\" + Guid.NewGuid().ToString("N");
            try
            {
                var mru = new MostRecentlyUsed(key, 2);
                mru.AddItemToMRUList(@"C:\a.sql");
                mru.AddItemToMRUList(@"C:\b.sql");
                mru.AddItemToMRUList(@"C:\c.sql");
                Assert.Equal(new[] { @"C:\c.sql", @"C:\b.sql" }, new MostRecentlyUsed(key, 2).List.ToArray());
            }
            finally
            {
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(key, false);
            }
        }

        [Fact]
        public void TheFileLoggerWritesOnlyTheLevelsItIsSetTo()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            try
            {
                using (var logger = new FileLogger(folder, LogLevel.Serious))
                {
                    Logger.Initialize("Tool", LogLevel.All);
                    Logger.Loggers.Add(logger);
                    try
                    {
                        ComponentLogger engine = Logger.GetComponentLogger("Engine");
                        engine.LogError("Disk {0} full", "C:");
                        engine.LogDebug("Opening file");
                    }
                    finally
                    {
                        Logger.Loggers.Clear();
                    }
                }
                string[] files = Directory.GetFiles(Path.Combine(folder, "Tool"));
                Assert.Single(files);
                string log = File.ReadAllText(files[0]);
                Assert.Contains("Disk C: full", log);
                Assert.DoesNotContain("Opening file", log);
            }
            finally
            {
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }
    }
}
