/*
 * Opens a new query window through the query window manager, fills it with a script and marks it
 * as saved.
 */
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;
using ZalriLio.SqlPrompt.Shell;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Metadata.Engine;


namespace ZalriLio.SQLPrompt.CommonUI
{
	public class SsmsQueryWindowFactory : IQueryWindowFactory
	{
		private readonly IQueryWindowManager _queryWindowManager;

		public SsmsQueryWindowFactory(IQueryWindowManager queryWindowManager)
		{
			_queryWindowManager = queryWindowManager;
		}

		public void OpenNewQueryWindow(string initialScript, string title, ConnectionProperties connectionProperties)
		{
			var connectionPropertiesToSend = connectionProperties == null? null : connectionProperties;
			// Both the write and MarkAsSaved run before the writer is disposed at the end of the
			// block.
			using (var writer = _queryWindowManager.CreateNewQueryWindow(connectionPropertiesToSend, title, null))
			{
				writer.Write(initialScript);
				_queryWindowManager.MarkAsSaved(writer);
			}
		}
	}
}
