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
	}
}
