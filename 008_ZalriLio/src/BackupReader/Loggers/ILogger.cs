/*
 * Writes objects of the advertised types to a TextWriter.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ZalriLio.BackupReader.Loggers
{
    internal interface ILogger
    {
        ICollection<Type> GetSupportedTypes();

        void Log(object o, TextWriter writer);
    }
}
