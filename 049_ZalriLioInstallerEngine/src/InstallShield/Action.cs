/*
 * Holds one action's type, text and parameters as read-only values. At construction it turns a
 * comma-separated list of reboot return codes into integers.
 */
using System;
using System.Collections.Generic;
using ZalriLio.InstallerEngine.Interfaces;

namespace ZalriLio.InstallerEngine.InstallShield
{
	[Serializable]
	public sealed class Action : IAction
	{
		public Action(ActionType type, string text, string parameters, string returnCodesToReboot)
		{
			Type = type;
			Text = text;
			Parameters = parameters;
			if (!String.IsNullOrEmpty(returnCodesToReboot))
			{
				// Entries that are not integers are dropped silently. For example, "1, 2,x" yields
				// 1 and 2, because Int32.TryParse accepts surrounding spaces.
				foreach (string s in returnCodesToReboot.Split(','))
				{
					int val;
					if (Int32.TryParse(s, out val))
						ReturnCodesToReboot.Add(val);
				}
			}
		}

		#region IAction Members

		public string Text { get; }

		public ActionType Type { get; }

		public string Parameters { get; }

		public List<int> ReturnCodesToReboot { get; } = new List<int>();

		#endregion
	}
}
