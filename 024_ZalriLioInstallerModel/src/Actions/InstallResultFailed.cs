/*
 * Records a failed install as a summary text, optional error messages and an optional log path,
 * and reports InstallResult.Fail. The two shorter constructors chain to the longer ones with an
 * empty message list.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Installer.Model.Interfaces.Actions;

namespace ZalriLio.Installer.Model.Actions
{
	/// <summary>
	/// An Install Result for a failed installation
	/// </summary>
	public class InstallResultFailed : IInstallResult
	{
        public InstallResultFailed(string information, IEnumerable<string> errorMessages, string logPath = null)
        {
            Information = information;
            LogPath = logPath;
            // A null list becomes an empty array, so ErrorMessages is never null after
            // construction.
            ErrorMessages = errorMessages ?? new string[] { };
        }

        public InstallResultFailed(Exception exception, IEnumerable<string> errorMessages, string logPath = null)
        {
            // Only the exception's message is kept; its type and stack trace are dropped.
            Information = exception.Message;
            LogPath = logPath;
            ErrorMessages = errorMessages ?? new string[] { };
        }

        public InstallResultFailed(string information, string logPath = null) :
            this(information, new string[] { }, logPath)
        { }

        public InstallResultFailed(Exception exception, string logPath = null) :
            this(exception, new string[] { }, logPath)
        { }
		public string Information { get; }
		public string LogPath { get; }
		public IEnumerable<string> ErrorMessages { get;  }

		public InstallResult InstallResult => InstallResult.Fail;
	}
}
