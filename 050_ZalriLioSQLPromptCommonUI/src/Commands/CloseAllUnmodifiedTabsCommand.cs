/*
 * Closes every open document whose Saved flag is true, reading them from the DTE application's
 * document collection. Status enables the command only while at least one such document exists.
 * DoAction closes the documents one at a time, reporting and logging each failure without stopping
 * the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnvDTE;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SqlPrompt.Logging;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
	public class CloseAllUnmodifiedTabsCommand : DefaultCommandImpl
	{
		private static readonly ILog _log = LogService.GetLogger();
		private readonly IDteAddinServices _services;

		private IEnumerable<Document> Documents
		{
			// The list is built by ToList on every read, so closing documents during the loop does
			// not change the sequence being enumerated.
			get { return _services.Application.Documents.OfType<Document>().ToList(); }
		}
		public override CommandStatus Status
		{
			get { return Documents.Any(IsSaved) ? CommandStatus.SupportedAndEnabled : CommandStatus.VsCommandDisabled; }
		}

		public CloseAllUnmodifiedTabsCommand(IDteAddinServices services)
			: base(string.Empty, string.Empty)
		{
			_services = services;
		}

		public CloseAllUnmodifiedTabsCommand(string commandName, string caption, IDteAddinServices services)
			: base(commandName, caption, MenuIcons.None)
		{
			_services = services;
		}

		protected override void DoAction()
		{
			foreach (Document document in Documents.Where(IsSaved))
			{
				try
				{
					document.Close(vsSaveChanges.vsSaveChangesPrompt);
				}
				catch (Exception e)
				{
					ErrorReporter.SendError("Failed to close a saved document", e);
					_log.Error(e, "Failed to close a saved document");
				}
			}
		}

		private static bool IsSaved(Document document)
		{
			// A document whose Saved property throws is treated as modified, so it is neither
			// counted for Status nor closed.
			try
			{
				return document.Saved;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
