/*
 * Holds the licence text bytes uncompressed in memory and GZip-compresses them under the name
 * "EULA" only when serialized. The deserialization constructor decompresses them back, so Buffer
 * holds the plain form. A new instance starts with an empty array.
 */
using System;
using System.IO.Compression;
using System.Runtime.Serialization;
using ZalriLio.CompressEngine;

namespace ZalriLio.InstallerEngine.Project
{
    [Serializable]
    internal class Eula : ISerializable
    {
        public Eula()
        {
            Buffer = new byte[0];
        }

        protected Eula(SerializationInfo info, StreamingContext context)
        {
            var eula = (byte[]) info.GetValue("EULA", typeof (byte[]));

            Buffer = new CompressorFactory().GetCompressor(CompressionStyle.GZipStream).Decompress(eula);
        }

        public byte[] Buffer { get; set; }

        #region ISerializable Members

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            var eula = new CompressorFactory().GetCompressor(CompressionStyle.GZipStream).Compress(Buffer);

            info.AddValue("EULA", eula, eula.GetType());
        }

        #endregion
    }
}
