/*
 * Holds a prerequisite's name, description and condition list. NeedsToRun decides whether it
 * applies: every non-OS condition must hold, and when OS conditions exist, at least one of them
 * must match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Installer.Logging;

namespace ZalriLio.InstallerEngine.InstallShield
{
	[Serializable]
	public class ISPreRequisite
	{
		private static readonly ILog s_Log = LogManager.GetLogger("ISPreRequisite");
		private readonly List<Condition> m_Conditions;

		private readonly string m_Name;

		private readonly string m_Description;

		public ISPreRequisite(string name, string description, List<Condition> conditions)
		{
			m_Name = name;
			m_Conditions = conditions;
			m_Description = description;
		}

		private List<Condition> Conditions
		{
			get { return m_Conditions; }
		}

		public string Name
		{
			get { return m_Name; }
		}

		public string Description
		{
			get { return m_Description; }
		}

		protected bool NeedsToRun()
		{
			// Run IF It Wants To
			bool retVal = false;
			bool intialize = false;
			// Compute all the non OS conditions
			bool result = Conditions
				.Where(c => c.Type != ConditionType.OSVersion)
				.Select(c => c.Evaluate())
				.All(val => val);

			// Compute the OS conditions as a OR'd together list of results
			foreach (Condition condition in Conditions.Where(c => c.Type == ConditionType.OSVersion))
			{
				intialize = true;
				retVal |= condition.Evaluate();
			}
			// Without OS conditions, the non-OS result stands. With them, for example, non-OS
			// conditions all true and OS results false and true give true.
			if (intialize)
				result &= retVal;
			s_Log.InfoFormat("Need to run '{0}' {1} got back '{2}'", Name, Description, result);

			return result;
		}
	}
}
