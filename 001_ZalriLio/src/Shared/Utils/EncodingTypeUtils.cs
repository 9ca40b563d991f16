/*
 * Maps an EncodingType value to a .NET Encoding. UTF8 writes no byte-order mark, UTF8WithPreamble
 * does, and any other value throws ArgumentOutOfRangeException.
 */
using System;
using System.Text;
using ZalriLio.Shared.Utils.IO;

namespace ZalriLio.Shared.Utils
{
    public static class EncodingTypeUtils
    {
        public static Encoding GetEncoding(EncodingType encodingType)
        {
            switch (encodingType)
            {
                // return a new instance of the UTF8 encoding to avoid it adding byte marks.
                case EncodingType.UTF8:
                    // The second argument makes this encoding throw on invalid bytes instead of
                    // putting replacement characters in their place.
                    return new UTF8Encoding(false, true);
                case EncodingType.UTF8WithPreamble:
                    return Encoding.UTF8;
                case EncodingType.Unicode:
                    return Encoding.Unicode;
                case EncodingType.ASCII:
                    return Encoding.ASCII;
                default:
                    throw new ArgumentOutOfRangeException("encodingType");
            }
        }
    }
}
