/*
 * Holds the pending file actions, keyed case-insensitively by full file name, plus one
 * database-information update and one project update. Check runs every action's check in parallel
 * and then the two updates' checks; Execute walks the collection the same way, running each
 * action. Both report progress through Status and stop by throwing when cancelled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	public class ScriptSynchronizationActions : ICancellable
	{
		private readonly Dictionary<string, ScriptSynchronizationAction> m_Actions;
		private bool m_Cancel;
		private readonly ParallelOptions m_ParallelOptions = new ParallelOptions { MaxDegreeOfParallelism = 2 * Environment.ProcessorCount };
		/// <summary>
		/// Both updaters start as NullUpdater.Instance, so Check and Execute call them without null
		/// checks until the Add methods replace them.
		/// </summary>
		private IUpdateProject m_UpdateDataTools = NullUpdater.Instance;
		private IUpdateProject m_UpdateDBInfo = NullUpdater.Instance;

		/// <summary>
		/// The collection of actions, keyed by full filename.
		/// </summary>
		public ScriptSynchronizationActions()
		{
			m_Actions = new Dictionary<string, ScriptSynchronizationAction>(System.StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Check all of the Actions, this will error before any files are altered.
		/// </summary>
		public void Check()
		{
			m_Cancel = false;
			int count = 0;
			OnStatus(new StatusEventArgs("Checking file permissions", 0));
			Parallel.ForEach(m_Actions, m_ParallelOptions, fileActionPair =>
			                                               	{
																// The percentage is count*100/Count; with 4 actions
																// it steps by 25. Count cannot be zero here, because
																// the body runs only for an existing action.
																OnStatus(new StatusEventArgs(count * 100 / m_Actions.Count));
			                                               	 	count++;

			                                               	 	if(m_Cancel)
			                                               	 	{
																	// Throwing from the loop body makes Parallel.ForEach
																	// stop starting new items and rethrow the exception
																	// wrapped in an AggregateException.
																	throw new OperationCanceledException();
			                                               	 	}

			                                               	 	fileActionPair.Value.Check();
			                                               	 });
			// The updates are checked only after every file action has passed, the database
			// information first and the project second.
			m_UpdateDBInfo.Check();
			m_UpdateDataTools.Check();
		}

		public void Execute()
		{
			m_Cancel = false;

			int count = 0;
			OnStatus(new StatusEventArgs("Performing synchronization", 0));
			Parallel.ForEach(m_Actions, m_ParallelOptions, fileActionPair =>
			{
				OnStatus(new StatusEventArgs(count * 100 / m_Actions.Count));
				count++;

				if (m_Cancel)
				{
					throw new OperationCanceledException();
				}

				fileActionPair.Value.Execute();
			});
			m_UpdateDBInfo.Execute();
			m_UpdateDataTools.Execute();
		}

		public Dictionary<string, ScriptSynchronizationAction> SynchronizationActions
		{
			get { return m_Actions; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void CancelOperation()
		{
			m_Cancel = true;
		}

		public StatusEventHandler Status { get; set; }

		protected void OnStatus(StatusEventArgs e)
		{
			if (Status != null)
			{
				Status(this, e);
			}
		}

		public void AddUpdateDataToolsAction(UpdateDataToolsProjectAction updateAction)
		{
			m_UpdateDataTools = updateAction;
		}

		public void AddUpdateDBInfo(UpdateDBInfoAction updateDBInfoAction)
		{
			m_UpdateDBInfo = updateDBInfoAction;
		}
	}
}
