/*
 * Writes an exception's type name, message and stack trace, then logs each inner exception the
 * same way. A chain prints outermost first, and each level flushes the writer.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ZalriLio.BackupReader.Loggers
{
	sealed class ExceptionLogger : ILogger
	{
        public ICollection<Type> GetSupportedTypes()
		{
			Type[] types = {
							   typeof(Exception)
						   };

			return types;
		}

		public void Log(object o, TextWriter writer)
		{
			// The as cast sends any non-Exception object down the null path too.
			Exception e = o as Exception;

			if (e == null)
			{
				writer.WriteLine("Null exception logged!");
				return;
			}

			writer.WriteLine("*** Exception ***");
			writer.WriteLine("Type: {0}", e.GetType().Name);
			writer.WriteLine("Message: {0}", e.Message);
			writer.WriteLine("Stack Trace: {0}", e.StackTrace);

        if (e.InnerException != null)
        {
          writer.WriteLine ("Inner exception follows");
          this.Log (e.InnerException, writer);
        }

			writer.Flush();
		}
	}
}
