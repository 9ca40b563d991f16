using System;

namespace ZalriLio.SQLDataCompare.Engine
{
	/// <summary>
	/// Delegate to allow client code control over which <see cref="SynchronizationRecord"/>s are selected for synchronization.
	/// </summary>
	/// <param name="synchronizationRecord">The <see cref="SynchronizationRecord"/> to consider.</param>
	/// <returns>True to mark the <see cref="SynchronizationRecord"/> for selection.</returns>
	public delegate bool SelectionDelegate(SynchronizationRecord synchronizationRecord);
}
