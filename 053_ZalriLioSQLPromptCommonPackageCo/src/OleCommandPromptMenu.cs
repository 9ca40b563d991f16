/*
 * Top-level SQL Prompt menu entry whose visibility depends only on the licensing edition; it has
 * no action of its own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonPackageCommands
{
	public class OleCommandPromptMenu : PromptOleMenuCommand
	{
		private const int c_PromptMenuId = 1024;

		private readonly List<Edition> _editionsWhenVisible;
		private readonly ILicensingStatus _licensingStatus;

		public OleCommandPromptMenu(Guid menuGroup, List<Edition> editionsWhenVisible, ILicensingStatus licensingStatus)
			: base(new CommandID(menuGroup, c_PromptMenuId))
		{
			_editionsWhenVisible = editionsWhenVisible;
			_licensingStatus = licensingStatus;
		}

		protected override void UpdateStatus()
		{
			// Shown when the current edition appears in the list passed in; an empty list hides
			// the menu for every edition.
			Visible = _editionsWhenVisible.Contains(_licensingStatus.Edition);
		}

		protected override void Execute()
		{
		}
	}
}
