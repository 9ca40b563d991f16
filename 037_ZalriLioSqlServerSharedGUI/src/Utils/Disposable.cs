/*
 * Runs the given action when disposed, so a using block can undo a step.
 */
using System;

namespace ZalriLio.SqlServer.SharedGUI.Utils
{
	public class Disposable : IDisposable
	{
		private readonly Action m_OnDispose;

		public Disposable(Action onDispose)
		{
			m_OnDispose = onDispose;
		}

		public void Dispose()
		{
			m_OnDispose();
		}
	}
}
