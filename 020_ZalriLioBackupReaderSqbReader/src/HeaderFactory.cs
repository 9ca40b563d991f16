/*
 * Picks a header parser by testing which format's unencrypted sections are valid, trying
 * TVDIHeader4 first, and throws when neither matches.
 */
namespace ZalriLio.BackupReader.SqbReader
{
    internal static class HeaderFactory
    {
        /// <summary>
        /// Callers read up to this many bytes before GetHeader, so either format's header fits.
        /// </summary>
        public static int MaxHeaderLength { get { return System.Math.Max(TVDIHeader.MaxHeaderLength, TVDIHeader4.MaxHeaderLength); } }

        [SmartAssemblyAttributes.DoNotCaptureVariables]
        public static SqbHeaderInternal GetHeader(byte[] bytes, string password)
        {
            if (TVDIHeader4.AreUnencryptedSectionsValid(bytes))
            {
                return TVDIHeader4.GetHeader(bytes, password);
            }
            else if (TVDIHeader.AreUnencryptedSectionsValid(bytes))
            {
                return TVDIHeader.GetHeader(bytes, password);
            }

            throw new SqbReaderException(SqbStrings.Error_UnknownSqbVersion);
        }
    }
}
