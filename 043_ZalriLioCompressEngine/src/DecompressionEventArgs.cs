/*
 * Carries a progress message and a percentage for decompression events, with a matching handler
 * delegate type.
 */
using System;

namespace ZalriLio.CompressEngine
{
    public class DecompressionEventArgs : EventArgs
    {
        public delegate void DecompressionHandler(object myObject, DecompressionEventArgs myArgs);
        
        public DecompressionEventArgs(string message, int percentage)
        {
            Message = message;
            Percentage = percentage;
        }

        /// <summary>
        /// Declared nullable, but the only constructor always gives it a value.
        /// </summary>
        public int? Percentage { get; }

        public string Message { get; }
    }
}
