using System;
using System.Threading;

namespace ZalriLio.SQLSourceControl.Engine
{
    public static class SocExceptionUtils
    {
        /// <summary>
        /// Errors the process can't go on from: these are not reported and carried on past.
        /// </summary>
        public static bool IsErrorFatal(Exception e)
        {
            return e is OutOfMemoryException || e is StackOverflowException || e is ThreadAbortException ||
                   e is AccessViolationException;
        }
    }
}
