using System;
using System.Collections;

namespace ZalriLio.LogRescue.Scripting
{
	/// <summary>
	/// The SET options of a recovery script's connection, by name (in no file: written from its
	/// callers, the undo/redo wizard and RecoveryScript): a new set holds a connection's defaults
	/// (XACT_ABORT OFF); RecoveryScript turns XACT_ABORT on for its own copy.
	/// </summary>
	public class ConnectionOptions : ICloneable
	{
		public const string ON = "ON";
		public const string OFF = "OFF";

		private readonly SortedList m_Options = new SortedList();

		public ConnectionOptions()
		{
			m_Options["XACT_ABORT"] = new ConnectionOption("XACT_ABORT", OFF);
		}

		/// <summary>
		/// The option of that name.
		/// </summary>
		public ConnectionOption this[string name]
		{
			get { return (ConnectionOption)m_Options[name]; }
		}

		/// <summary>
		/// The options, ordered by name.
		/// </summary>
		public ICollection Options
		{
			get { return m_Options.Values; }
		}

		public bool IsOff(string name)
		{
			return this[name].CurrentValue == OFF;
		}

		public object Clone()
		{
			ConnectionOptions copy = new ConnectionOptions();
			foreach (ConnectionOption option in Options)
			{
				copy.m_Options[option.Name] = new ConnectionOption(option.Name, option.CurrentValue);
			}
			return copy;
		}
	}

	/// <summary>
	/// One SET option and its value (ON or OFF).
	/// </summary>
	public class ConnectionOption
	{
		private readonly string m_Name;

		public ConnectionOption(string name, string currentValue)
		{
			m_Name = name;
			CurrentValue = currentValue;
		}

		public string Name
		{
			get { return m_Name; }
		}

		public string CurrentValue { get; set; }
	}
}
