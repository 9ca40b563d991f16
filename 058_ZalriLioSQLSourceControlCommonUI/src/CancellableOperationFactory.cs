using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;

namespace ZalriLio.SQLSourceControl.CommonUI
{
	/// <summary>
	/// Supplies the status handler factory from the service locator, so callers pass only the
	/// display name and the delegate.
	/// </summary>
	static class CancellableOperationFactory
	{
		public static CancellableOperation Create(string displayName,
			CancellableOperationDelegate cancellableOperationDelegate)
		{
			return new CancellableOperation(displayName, cancellableOperationDelegate,
				ServiceLocator.Get<IStatusHandlerFactory>());
		}

		/// <summary>
		/// Called as the add-in's kernel is disposed. Create keeps no record of the operations it
		/// makes (no tracker of them is in any file), so there is nothing to reset.
		/// </summary>
		public static void ResetTracker()
		{
		}
	}
}
