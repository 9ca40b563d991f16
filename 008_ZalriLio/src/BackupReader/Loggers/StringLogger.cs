/*
 * Handles objects registered under the string type by writing each one's ToString result as one
 * line.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ZalriLio.BackupReader.Loggers
{
	internal class StringLogger : ILogger
	{
        public ICollection<Type> GetSupportedTypes()
		{
            Type[] clss = {
							  typeof(string)
						  };


			return clss;
		}

		public void Log(object o, TextWriter writer)
		{
			writer.WriteLine(o.ToString());
		}
	}
}
