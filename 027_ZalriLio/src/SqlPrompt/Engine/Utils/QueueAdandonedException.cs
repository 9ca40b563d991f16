/*
 * Exception with no message or data, known only by its type.
 */
using System;

namespace ZalriLio.SqlPrompt.Engine.Utils
{

    [Serializable]
    public sealed class QueueAdandonedException : ApplicationException
    {
        public QueueAdandonedException() {}
    }
}
