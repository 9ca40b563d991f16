using System;
using System.Text;

namespace ZalriLio.SQLDataCompare.Engine
{
	static class SQLProviderUtils
	{
		internal static string EscapeForQuote(string value)
		{
			return value.Replace("'", "''");
		}
		
		// Change the value into a SQL string so that it may be compared to another and pasted into SQL query engine
		internal static string SQLString(string value, bool unicode)
		{
			return SQLString(value, 0, value.Length, unicode);
		}
		
		internal static unsafe string SQLString(string value, int start, int length, bool unicode)
		{
			// An empty value returns the empty literal whatever start and length say.
			if (value.Length == 0)
			{
				return unicode ? "N''" : "''";
			}

			bool easy = true;
			int capacity = 0;
			
			int stop2 = start + length - 2;
			int stop1 = start + length - 1;
			int stop0 = start + length - 0;
			
			// The first pass measures the output length exactly, so the unsafe pass below fills
			// the string without going past its end. The length counts 1 per character, plus 1 for
			// each quote and plus 3, 2 or 1 for a backslash followed by CRLF, LF or CR, plus 2 or
			// 3 for the surrounding quotes and N.
			for (int i = start; i < stop0; i++)
			{
				if (value[i] == '\'') {capacity++; easy = false;}
				if (value[i] == '\\' && i < stop1)
				{
					if (i < stop2 && value[i+1] == '\r' && value[i+2] == '\n') {capacity+=3; easy = false;}
					else if (value[i+1] == '\n') {capacity+=2; easy = false;}
					else if (value[i+1] == '\r') {capacity+=1; easy = false;}
				}
				capacity++;
			}
			capacity += (unicode ? 3 : 2);
					
			if (easy)
			{
				StringBuilder res = new StringBuilder(capacity);
				if (unicode) res.Append('N');
				res.Append('\'');
				res.Append(value, start, length);
				res.Append('\'');
				return res.ToString();
			}
			else
			{
				// As string is immutable this should be mostly safe.
				string res = new string(' ', capacity);
				
				int n = 0;
				fixed (char* src = value)
				fixed (char* dst = res)
				{
					if (unicode) dst[n++] = 'N';
					dst[n++] = '\'';
					for (int i = start; i < stop0; i++)
					{
						if (src[i] == '\'') dst[n++] = '\'';
						
						if (src[i] == '\\' && i < stop1)
						{
							if (i < stop2 && src[i+1] == '\r' && src[i+2] == '\n')
							{
								// \r\n is not allowed in SQL strings; substitute it for \\\r\n\r\n
								dst[n++] = '\\';
								dst[n++] = '\\';
								dst[n++] = '\r';
								dst[n++] = '\n';
								dst[n++] = '\r';
								dst[n++] = '\n';
								i += 2;
							}
							else if (src[i+1] == '\n')
							{
								// \n is not allowed in SQL strings; substitute it for \\\n\n
								dst[n++] = '\\';
								dst[n++] = '\\';
								dst[n++] = '\n';
								dst[n++] = '\n';
								i += 1;
							}
							else if (src[i+1] == '\r')
							{
								// \r is not allowed in SQL strings; substitute it for \\\r
								dst[n++] = '\\';
								dst[n++] = '\\';
								dst[n++] = '\r';
								i += 1;
							}
							else
							{
								dst[n++] = src[i];
							}
						}
						else dst[n++] = src[i];
					}
					// n now equals capacity - 1, so the closing quote fills the last slot.
					dst[n] = '\'';
				}

				return res;
			}
		}
	}
}
