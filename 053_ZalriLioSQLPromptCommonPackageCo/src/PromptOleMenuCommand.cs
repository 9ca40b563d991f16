/*
 * Base class for the package's menu handlers that routes status queries and clicks to overridable
 * methods and guards both with error reporting.
 */
using System;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;

namespace ZalriLio.SQLPrompt.CommonPackageCommands
{
	public abstract class PromptOleMenuCommand : OleMenuCommand
	{
		/// <summary>
		/// Binds the static Execute, which casts the sender back to call the override.
		/// </summary>
		protected PromptOleMenuCommand(CommandID commandId) : base(Execute, commandId) 
		{
			BeforeQueryStatus += OnBeforeQueryStatus;
		}

		protected virtual void UpdateStatus()
		{
			Visible = true;
			Enabled = true;
		}

		private void OnBeforeQueryStatus(object sender, EventArgs eventArgs)
		{
			try
			{
				UpdateStatus();
			}
			catch (Exception ex)
			{
				// A failing status check hides and disables the item.
				Visible = false;
				Enabled = false;
				ErrorReporter.SendErrorWithRateLimit($"Failed to update query status for command of type {GetType()}", ex);
			}
		}

		protected abstract void Execute();

		private static void Execute(object sender, EventArgs e)
		{
			ErrorReporter.Do(()=> ((PromptOleMenuCommand) sender).Execute());
		}
	}
}
