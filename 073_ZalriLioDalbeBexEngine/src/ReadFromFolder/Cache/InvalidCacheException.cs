/*
 * Signals an unreadable cache, with a message that names the cache folder to clear and includes
 * the inner exception's text.
 */
using System;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.Cache
{
    internal class InvalidCacheException: Exception
    {
        public InvalidCacheException(string cacheFolderLocation, Exception innerException)
            : base(string.Format("Cache invalid. Remove the contents of {0} and try again : ", cacheFolderLocation) + innerException, innerException)
        {}
    }
}
