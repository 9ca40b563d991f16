/*
 * Describes an optional component. The conditions passed to the base prerequisite decide whether
 * it is needed. The action, download files, parameters and execution position are stored as given
 * and exposed through the interface.
 */
using System;
using System.Collections.Generic;
using ZalriLio.InstallerEngine.Evaluator;
using ZalriLio.InstallerEngine.Interfaces;

namespace ZalriLio.InstallerEngine.InstallShield
{
	[Serializable]
	public sealed class AdditionalComponent : ISPreRequisite, IAdditionalComponent
	{
		private readonly ICollection<IDownloadFile> m_DownloadFiles;

		public AdditionalComponent(string name, string description, List<Condition> conditions, Action action, ICollection<IDownloadFile> downloadFiles, IDictionary<string, string> parameters, PositionOfExecution positionOfExecution)
			: base(name, description, conditions)
		{
			Action = action;
			Parameters = parameters;
			PositionOfExecution = positionOfExecution;
			m_DownloadFiles = downloadFiles;
		}

		#region IAdditionalComponent Members

		public IDictionary<string, string> Parameters { get; }

		public PositionOfExecution PositionOfExecution { get; }

		public ICollection<IDownloadFile> DownloadFiles
		{
			get { return m_DownloadFiles; }
		}

		public IAction Action { get; }

		/// <summary>
		/// Nothing is cached, so every read re-evaluates all conditions against the machine's
		/// current state.
		/// </summary>
		public Boolean IsRequired => NeedsToRun();

		#endregion
	}
}
