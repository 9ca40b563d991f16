/*
 * Collects generated SQL as text: StringListWriter splits each added chunk into separate lines,
 * and StringWriter appends each chunk plus a newline to one buffer. Both derive from
 * StringWriterBase, which fills in the rest of IWriterBase: warnings and messages only overwrite a
 * single last-message slot, Cancel reads false and throws when set, index and statement-end calls
 * do nothing, and the options and inexact-table members throw.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataCompare.Engine.ResultsStore;
using ZalriLio.Shared.SQL;

namespace ZalriLio.SQLDataCompare.Engine
{
	internal class StringListWriter : StringWriterBase
	{
		private readonly List<string> m_Lines = new List<string>();

		public IList<string> Lines
		{
			get
			{
				return m_Lines;
			}
		}

		public override void AddSQL(string sql)
		{
			m_Lines.AddRange(BreakOnCRLF(sql));
		}

		public override void AddSQLComment(string sql)
		{
			m_Lines.AddRange(BreakOnCRLF(sql));
		}

		/// <summary>
		/// Splits on CR, LF or CRLF, treating CRLF as one break. For example, "a\r\nb" yields "a"
		/// then "b", and "a\n\nb" yields "a", "", "b". A trailing break adds no empty last line, so
		/// "a\n" yields just "a" and "" yields an empty array.
		/// </summary>
		private static string[] BreakOnCRLF(string text)
		{
			IList<string> lines = new List<string>();
			int i;
			int startChar = 0;
			int extra = 0;

			for (i = 0; i < text.Length; i++)
			{
				if (text[i] == '\r')
				{
					int len = i - startChar;

					if ((i + 1 < text.Length) && (text[i+1] == '\n'))
					{
						i++;
					}

					lines.Add(text.Substring(startChar, len + extra));

					startChar = i + 1;
				}
				else if (text[i] == '\n')
				{
					lines.Add(text.Substring(startChar, i - startChar + extra));
					startChar = i + 1;
				}
				else if (i == text.Length - 1)
				{
					lines.Add(text.Substring(startChar, text.Length - startChar));
				}
			}
			var returnLines = new string[lines.Count];
			lines.CopyTo(returnLines, 0);
			return returnLines;
		}

	}

	internal class StringWriter : StringWriterBase
	{
		private readonly StringBuilder m_StringBuilder = new StringBuilder();

		public override string ToString()
		{
			return m_StringBuilder.ToString();
		}

		public override void AddSQL(string sql)
		{
			// AppendLine ends every chunk with a newline, so consecutive calls stay on separate
			// lines of the result.
			m_StringBuilder.AppendLine(sql);
		}

		public override void AddSQLComment(string sql)
		{
			m_StringBuilder.AppendLine(sql);
		}
	}

	internal abstract class StringWriterBase : IWriterBase
	{
		private MessageBase m_LastMessage;

		public abstract void AddSQL(string sql);
		public abstract void AddSQLComment(string sql);

		public void AddWarning(MessageBase m)
		{
			m_LastMessage = m;
		}

		public void AddMessage(MessageBase m)
		{
			m_LastMessage = m;
		}

		public bool Cancel
		{
			get => false;
			set => throw new InvalidOperationException();
		}

		public ZalriLio.Shared.ComparisonInterfaces.Deployment.IDeploymentMessage LastMessage
		{
			get { return m_LastMessage; }
		}

		public EngineDataCompareOptions Options
		{
			get { throw new NotImplementedException(); }
			set {throw new InvalidOperationException();}
		}

		public bool IsInexactTable(String table)
		{
			throw new NotImplementedException();
		}

		public void AddInexactTable(string table)
		{
			throw new NotImplementedException();
		}

		public void AddIndex(Row r, FieldPairs fm, bool runOnTwo) {
			return;
		}

		public void EndStatement() {
			return;
		}

		public bool WriteClrAsText => false;
	}
}
