/*
 * Wraps the history grid in a cancellable control whose cover starts just below the grid's column
 * headers, and shows a no-history message when null or empty entries are about to be bound.
 */
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
	using Shared.Controls.Events;

	class CancellableHistoryGridControl : CancellableControl<IHistoryEntries, HistoryGridControl>
	{
		internal CancellableHistoryGridControl()
		{
			// The cover is offset by the header height plus the 3-unit spacer, so the column
			// headers stay visible above it.
			CoverOffsetTop = BindableControl.HistoryGridColumnHeadersHeight + Spacer;

			BoundValueChanging += CancellableHistoryGridControl_BoundValueChanging;
		}

		void CancellableHistoryGridControl_BoundValueChanging(object sender, EventArg<IHistoryEntries> e)
		{
			var value = e.Value;
			// ToList materialises the entries only to count them, and a null value is treated the
			// same as an empty one.
			if (value == null || value.ToList().Count == 0)
				SetCoverMessage(UiStrings.ShowHistoryNoHistoryAvailable);
		}

		/// <summary>
		/// This override is empty, so nothing here changes the grid's enabled state.
		/// </summary>
		protected override void SetBindableControlEnabledStatus(bool enabled)
		{
		}

		private const int Spacer = 3;
	}
}
