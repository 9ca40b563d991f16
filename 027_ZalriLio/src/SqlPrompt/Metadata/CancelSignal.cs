/*
 * One-way cancellation flag: CancelOperation sets it and raises OperationCancelled, and callers
 * poll Cancelled or call CancelIfCancelled to throw OperationCanceledException.
 */
using System;

namespace ZalriLio.SqlPrompt.Metadata
{
	public class CancelSignal
	{
		public event Action OperationCancelled;
		private bool m_Cancelled = false;

		public void CancelOperation()
		{
			m_Cancelled = true;
			OnOperationCancelled();
		}

		public bool Cancelled
		{
			get { return m_Cancelled; }
		}

		public void CancelIfCancelled()
		{
			if (Cancelled)
				throw new System.OperationCanceledException();
		}

		private void OnOperationCancelled()
		{
			// Copying to a local keeps a handler removed after the null check from causing a null
			// invoke.
			var handler = OperationCancelled;
			if (handler != null)
				handler();
		}
	}
}
