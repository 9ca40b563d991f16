using System;
using System.Text;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;

namespace ZalriLio.SqlServer.SharedGUI.Utils
{
    /// <summary>
    /// The encoding a deployment script is saved in, for the setting's value: the same encodings
    /// the shared utilities give their own encoding types.
    /// </summary>
    internal static class EncodingTypeUtils
    {
        public static Encoding GetEncoding(EncodingType encodingType)
        {
            switch (encodingType)
            {
                case EncodingType.Utf8:
                    // No byte order mark.
                    return new UTF8Encoding(false, true);
                case EncodingType.Utf8WithPreamble:
                    return Encoding.UTF8;
                case EncodingType.Unicode:
                    return Encoding.Unicode;
                case EncodingType.Ascii:
                    return Encoding.ASCII;
                default:
                    throw new ArgumentOutOfRangeException(nameof(encodingType));
            }
        }
    }
}
