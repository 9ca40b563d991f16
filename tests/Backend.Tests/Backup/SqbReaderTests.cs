using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using SharpCompress.Compressors.LZMA;
using Xunit;
using ZalriLio.BackupReader.SqbReader;

namespace Backend.Tests.Backup
{
    /// <summary>
    /// A compressed, password-protected backup file (version 4 layout, AES-256 v5 mode,
    /// zlib extents) made here is detected, its password checked, its header read and its
    /// stream read back; a wrong password is refused.
    /// </summary>
    public class SqbReaderTests : IDisposable
    {
        private const string Password = "s3cret";
        private readonly string m_File = Path.Combine(Path.GetTempPath(), "backup-" + Guid.NewGuid().ToString("N") + ".sqb");

        public void Dispose()
        {
            if (File.Exists(m_File)) File.Delete(m_File);
        }

        private static void Pascal(byte[] b, int offset, string s)
        {
            b[offset] = (byte)s.Length;
            Encoding.ASCII.GetBytes(s, 0, s.Length, b, offset + 1);
        }

        private static byte[] Zlib(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                ms.WriteByte(0x78); ms.WriteByte(0x9C);
                using (DeflateStream d = new DeflateStream(ms, CompressionMode.Compress, true)) d.Write(data, 0, data.Length);
                ms.Write(new byte[4], 0, 4); // adler32, not checked by the reader
                return ms.ToArray();
            }
        }

        /// <summary>Writes a v4 header and two zlib extents holding payload, encrypted in Enc256v5 mode.</summary>
        private void WriteFile(byte[] payload)
        {
            byte[] header = new byte[1024];
            Pascal(header, 0, "SSBF");
            header[5] = 4;                                            // major version
            BitConverter.GetBytes((long)payload.Length).CopyTo(header, 9);
            Encoding.Unicode.GetBytes("SQL01").CopyTo(header, 294);   // server
            header[505] = 2;                                          // zlib
            Pascal(header, 507, "SSBF");
            Pascal(header, 512, "SQB4");
            Encoding.Unicode.GetBytes("Sales").CopyTo(header, 518);   // database
            byte[] salt = Encoding.ASCII.GetBytes("0123456789abcdef");
            salt.CopyTo(header, 983);
            Pascal(header, 1019, "SQB4");

            byte[] key, counter;
            AES.GetKeys(Password, salt, out key, out counter, (TVDIEncryptionMode)5);
            AES.DecryptBlock(header, 0, 506, key, AES.GetCounterForFirstHalfOfHeader());
            AES.DecryptBlock(header, 518, 258, key, AES.GetCounterForSecondHalfOfHeader());

            using (FileStream fs = new FileStream(m_File, FileMode.Create))
            {
                fs.Write(header, 0, header.Length);
                int half = payload.Length / 2;
                foreach (byte[] part in new[] { Sub(payload, 0, half), Sub(payload, half, payload.Length - half) })
                {
                    byte[] z = Zlib(part);
                    AES.DecryptBlock(z, 0, z.Length, key, (byte[])counter.Clone());
                    fs.Write(BitConverter.GetBytes(z.Length), 0, 4);
                    fs.Write(z, 0, z.Length);
                }
                fs.Write(BitConverter.GetBytes(0), 0, 4);
            }
        }

        private static byte[] Sub(byte[] a, int start, int length)
        {
            byte[] r = new byte[length];
            Buffer.BlockCopy(a, start, r, 0, length);
            return r;
        }

        [Fact]
        public void EncryptedFile_IsDetected_HeaderAndStreamReadWithItsPassword()
        {
            byte[] payload = Encoding.ASCII.GetBytes(string.Concat(System.Linq.Enumerable.Repeat("TAPE backup set 0123456789 ", 4000)));
            WriteFile(payload);

            Assert.True(SqbFile.IsSqbFile(m_File));
            Assert.True(SqbFile.CheckPassword(m_File, Password));

            SqbHeader header = SqbFile.GetHeader(m_File, new[] { "wrong", Password });
            Assert.Equal("SQL01", header.Server);
            Assert.Equal("Sales", header.Database);
            Assert.Equal(payload.Length, header.Size);

            using (SqbFile file = new SqbFile(m_File, Password))
            {
                Assert.Single(file.Streams);
                SqbStream stream = file.Streams[0];
                Assert.Equal(payload.Length, stream.Length);
                byte[] read = new byte[payload.Length];
                int total = 0, n;
                while (total < read.Length && (n = stream.Read(read, total, Math.Min(5000, read.Length - total))) > 0) total += n;
                Assert.Equal(payload.Length, total);
                Assert.Equal(payload, read);
            }
        }

        [Fact]
        public void WrongPassword_IsRefused()
        {
            WriteFile(Encoding.ASCII.GetBytes("some data to protect"));

            Assert.False(SqbFile.CheckPassword(m_File, "not it"));
            Assert.Throws<PasswordProtectedException>(() => SqbFile.GetHeader(m_File, new[] { "not it" }));
            Assert.Throws<PasswordProtectedException>(() => new SqbFile(m_File, "not it"));
        }

        [Fact]
        public void OtherFiles_AreNotSqbFiles_AndUnknownLayoutsAreReported()
        {
            File.WriteAllBytes(m_File, new byte[2048]);
            Assert.False(SqbFile.IsSqbFile(m_File));
            Assert.Throws<SqbReaderException>(() => SqbFile.CheckPassword(m_File, Password));
        }
        [Fact]
        public void LzmaExtent_EndingBeforeTheBufferDoes_IsUncompressed()
        {
            byte[] data = Encoding.ASCII.GetBytes(new string('x', 5000) + "tail");
            MemoryStream compressed = new MemoryStream();
            using (LzmaStream encoder = new LzmaStream(new LzmaEncoderProperties(true), false, compressed))
            {
                compressed.Write(encoder.Properties, 0, encoder.Properties.Length);
                encoder.Write(data, 0, data.Length);
            }
            byte[] source = compressed.ToArray();
            byte[] target = new byte[1024 * 1024];

            Assert.Equal(data.Length, LZMA.Uncompress(target, source, source.Length));
            Assert.Equal("tail", Encoding.ASCII.GetString(target, 5000, 4));
        }
    }
}
