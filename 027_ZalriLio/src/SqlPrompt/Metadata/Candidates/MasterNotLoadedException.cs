/*
 * Exception with a fixed message reporting that the master database could not be loaded.
 */
using System;

namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
    public class MasterNotLoadedException : Exception
    {
        public MasterNotLoadedException()
            : base("The master database could not be loaded")
        {
        }
    }
}
