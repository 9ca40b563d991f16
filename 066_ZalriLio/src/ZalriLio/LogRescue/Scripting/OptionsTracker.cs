using System.Collections;
using ZalriLio.SQL.Shared;

namespace ZalriLio.LogRescue.Scripting
{
	/// <summary>
	/// The connection options a script has set, as a stack (in no file: written from RecoveryScript):
	/// pushing a set writes the SET statements that change the options in force; popping writes those
	/// that bring back the ones before.
	/// </summary>
	internal class OptionsTracker
	{
		private readonly Stack m_Stack = new Stack();

		public int Depth
		{
			get { return m_Stack.Count; }
		}

		/// <summary>
		/// The options in force: the last pushed, or a connection's defaults.
		/// </summary>
		public ConnectionOptions CurrentOptions
		{
			get { return m_Stack.Count == 0 ? new ConnectionOptions() : (ConnectionOptions)m_Stack.Peek(); }
		}

		public void PushOptions(IBlockWriter writer, ConnectionOptions options)
		{
			WriteChanges(writer, CurrentOptions, options);
			m_Stack.Push(options.Clone());
		}

		public void PopOptions(IBlockWriter writer)
		{
			ConnectionOptions popped = (ConnectionOptions)m_Stack.Pop();
			WriteChanges(writer, popped, CurrentOptions);
		}

		private static void WriteChanges(IBlockWriter writer, ConnectionOptions from, ConnectionOptions to)
		{
			foreach (ConnectionOption option in to.Options)
			{
				ConnectionOption before = from[option.Name];
				if (before == null || before.CurrentValue != option.CurrentValue)
				{
					writer.AddBatch("SET " + option.Name + " " + option.CurrentValue);
				}
			}
		}
	}
}
