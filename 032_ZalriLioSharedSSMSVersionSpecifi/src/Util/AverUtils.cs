using System;

namespace ZalriLio.SharedSSMS.Util
{
    public static class AverUtils
    {
        /// <summary>
        /// Throws with the given message when a studio call returns anything but S_OK.
        /// </summary>
        public static void AverOK(int hresult, string message)
        {
            if (hresult != 0)
                throw new SsmsIntegrationException(string.Format("{0} (0x{1:X8})", message, hresult));
        }
    }
}
