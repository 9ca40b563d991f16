using System;
using System.Windows.Forms;

using ZalriLio.LogRescue.Engine;

namespace ZalriLio.LogRescue.UI
{
	/// <summary>
	/// Event arguments carrying log entry extracts.
	/// </summary>
	internal class ExtractEventArgs : EventArgs
	{
		private LogEngine m_engine;
		private LogEntryExtract[] m_extracts;

		/// <summary>
		/// Construct an empty event
		/// </summary>
		internal ExtractEventArgs() : this(null, new LogEntryExtract[]{})
		{
		}

		/// <summary>
		/// Construct an event
		/// </summary>
		/// <param name="engine">LogRescue engine from which this extract arose</param>
		/// <param name="lex">Database object referred to in the current log</param>
		internal ExtractEventArgs(LogEngine engine, LogEntryExtract lex) : this(engine, new LogEntryExtract[]{lex})
		{
		}

		/// <summary>
		/// Construct an event
		/// </summary>
		/// <param name="engine">LogRescue engine from which this extract arose</param>
		/// <param name="extracts">Database objects referred to in the current log</param>
		internal ExtractEventArgs(LogEngine engine, LogEntryExtract[] extracts)
		{
			m_engine	= engine;
			// The array is stored without copying, so later changes by the caller show through
			// Extracts. A null array makes Count throw.
			m_extracts	= extracts;
		}

		/// <summary>
		/// Gets the log-rescue engine from which the extracts arose.
		/// </summary>
		internal LogEngine Engine
		{
			get
			{
				return m_engine;
			}
		}

		/// <summary>
		/// Gets the number of database objects in question.
		/// </summary>
		internal int Count
		{
			get
			{
				return m_extracts.Length;
			}
		}

		///<summary>Gets the database objects in question</summary>
		internal LogEntryExtract[] Extracts
		{
			get
			{
				return m_extracts;
			}
		}
	}
}
