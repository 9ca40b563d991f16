/*
 * Reports a prerequisite as missing when its conditions evaluate to true, and uses its description
 * as the error message. Each IsMissing call re-evaluates the conditions.
 */
using System;
using System.Collections.Generic;
using ZalriLio.InstallerEngine.Interfaces;

namespace ZalriLio.InstallerEngine.InstallShield
{
	[Serializable]
	public sealed class EssentialItem : ISPreRequisite, IEssentialItem
	{
		public EssentialItem(string name, string description, List<Condition> conditions)
			: base(name, description, conditions)
		{
		}

		#region IEssentialItem Members

		public Boolean IsMissing()
		{
			return NeedsToRun();
		}

		public String ErrorMessage
		{
			get { return Description; }
		}

		#endregion
	}
}
