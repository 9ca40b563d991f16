/*
 * Sorts each full text stoplist pair into the drop, create or alter list of the shared
 * StoplistsChanges, after checking that the target database supports stoplists. A stoplist only in
 * the target is dropped, one only in the source is created, and one present on both sides is
 * always queued for alter with no comparison made here.
 */
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
	public class FullTextStoplistChangesCalculator : IChangesCalculator
	{
		private readonly Messages m_Warnings;
		private readonly StoplistsChanges m_StoplistsChanges;
		private readonly IFeatureChecker m_TargetFeatures;

		internal FullTextStoplistChangesCalculator(Messages warnings, StoplistsChanges stoplistsChanges, IFeatureChecker targetFeatures)
		{
			m_Warnings = warnings;
			m_StoplistsChanges = stoplistsChanges;
			m_TargetFeatures = targetFeatures;
		}

		/// <summary>
		/// A null source or target means the stoplist exists only on the other side.
		/// </summary>
		public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool ignored = false)
		{
			var sourceStoplist = sourceObject as FullTextStoplist;
			var targetStoplist = targetObject as FullTextStoplist;
			// Like the contract calculator, this returns after the warning, so no changes
			// are queued when the target does not support stoplists.
			if (!m_TargetFeatures.SupportsFulltextStoplists)
			{
				// The message names whichever side of the pair is present.
				m_Warnings.Add(new Message("TargetUnsupportedFulltextStoplist", "Full text stoplist not supported", sourceStoplist ?? targetStoplist, WarningSeverity.Error, "The full text stoplist {0} is not supported in the target database version.", sourceStoplist?.FullyQualifiedName ?? targetStoplist.FullyQualifiedName));
				return;
			}
			if (sourceStoplist == null) QueueObjectForDrop(targetStoplist);
			else if (targetStoplist == null) QueueObjectForCreate(sourceStoplist);
			else QueueObjectForAlter(sourceStoplist, targetStoplist);
		}

		private void QueueObjectForDrop(FullTextStoplist targetStoplist)
		{
			m_StoplistsChanges.StoplistsToDrop.Add(targetStoplist);
		}

		private void QueueObjectForCreate(FullTextStoplist sourceStoplist)
		{
			m_StoplistsChanges.StoplistsToCreate.Add(sourceStoplist);
		}

		/// <summary>
		/// The target is stored under its source stoplist in StoplistTargets, so later work for
		/// this alter can reach both sides.
		/// </summary>
		private void QueueObjectForAlter(FullTextStoplist sourceStoplist, FullTextStoplist targetStoplist)
		{
			m_StoplistsChanges.StoplistTargets[sourceStoplist] = targetStoplist;
			m_StoplistsChanges.StoplistsToAlter.Add(sourceStoplist);
		}
	}
}
