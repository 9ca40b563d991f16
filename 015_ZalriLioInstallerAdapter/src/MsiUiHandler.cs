/*
 * Serves as the external UI callback for an MSI session, turning each message into log entries and
 * calls on an MsiProgressReporter, and returning a status code to the engine. Progress messages
 * are parsed into numbered fields. A reset message turns on tick tracking, after which later
 * progress and action-data messages add to the estimated or completed totals. Action-start
 * messages supply the caption. After Cancel, every message is answered with the cancel status, and
 * an exception during handling is logged and answered with Ignore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ZalriLio.Installer.Logging;
using ZalriLio.InstallerEngine.Msi;

namespace ZalriLio.Installer.Adapter
{
    public class MsiUiHandler
    {
        static readonly ILog s_Log = LogManager.GetLogger("MsiUiHandler");
        readonly MsiProgressReporter m_ProgressReporter;
        bool m_Cancel;
        /// <summary>
        /// False until a progress reset message arrives, so progress fields received before then
        /// are ignored.
        /// </summary>
        bool m_ReceivingValidProgressData;
        /// <summary>
        /// Ticks added for each action-data message during the current action; zero turns that
        /// counting off.
        /// </summary>
        int m_TicksPerActionData;

        public MsiUiHandler(MsiProgressReporter progressReporter)
        {
            m_ProgressReporter = progressReporter;
        }

        public int _OnExternalUI(IntPtr context, uint messageType, string message)
        {
            var type = (MSIInstaller.MsiInstallMessage) (MSIInstaller.MessageTypeMask & messageType);
            if (m_Cancel)
            {
                // Returning the cancel status tells the MSI engine to stop the session.
                return (int) MSIInstaller.MsiInstallStatus.Cancel;
            }
            try
            {
                switch (type)
                {
                    case MSIInstaller.MsiInstallMessage.FATALEXIT:
                        s_Log.Error("MSI reported a fatal error: " + message);
                        // Fatal, error and out-of-disk messages all go to the reporter, whose
                        // MsiErrorOccurred event lets the installer collect them for its failure
                        // result.
                        m_ProgressReporter.Error(message);
                        return (int) MSIInstaller.MsiInstallStatus.Ok;
                    case MSIInstaller.MsiInstallMessage.ERROR:
                        s_Log.Error("MSI reported an error: " + message);
                        m_ProgressReporter.Error(message);
                        return (int) MSIInstaller.MsiInstallStatus.Ok;
                    case MSIInstaller.MsiInstallMessage.WARNING:
                        s_Log.Warn("MSI reported a warning: " + message);
                        return (int) MSIInstaller.MsiInstallStatus.Ok;
                    case MSIInstaller.MsiInstallMessage.USER:
                        s_Log.Info("MSI reported user message: " + message);
                        return (int) MSIInstaller.MsiInstallStatus.Ok;
                    case MSIInstaller.MsiInstallMessage.INFO:
                        s_Log.Info("MSI reported: " + message);
                        return (int) MSIInstaller.MsiInstallStatus.Ok;
                    case MSIInstaller.MsiInstallMessage.FILESINUSE:
                        return (int) MSIInstaller.MsiInstallStatus.Ignore;
                    case MSIInstaller.MsiInstallMessage.RESOLVESOURCE:
                        return (int) MSIInstaller.MsiInstallStatus.Ignore;
                    case MSIInstaller.MsiInstallMessage.COMMONDATA:
                        return (int) MSIInstaller.MsiInstallStatus.Ok;
                    case MSIInstaller.MsiInstallMessage.OUTOFDISKSPACE:
                        s_Log.Error("MSI ran out of disk space: " + message);
                        m_ProgressReporter.Error(message);
                        return (int) MSIInstaller.MsiInstallStatus.Ok;
                    case MSIInstaller.MsiInstallMessage.PROGRESS:
                        // Example: "1: 0 2: 1500 3: 0 4: 0" parses to ["0", "1500", "0", "0"], a
                        // reset that sets 1500 estimated ticks and enables tracking.
                        var msgs = ParseMsiMessage(message);
                        if (msgs.Length >= 2)
                        {
                            switch (msgs[0])
                            {
                                case "0":
                                    m_ReceivingValidProgressData = true;
                                    // Int32.Parse throws on non-numeric text, which ends in the
                                    // catch below and is answered with Ignore.
                                    m_ProgressReporter.SetEstimatedTicks(Int32.Parse(msgs[1]));
                                    break;
                                case "1":
                                    // Only action-info messages whose third field is "1" set the
                                    // per-action-data amount; for example, "1: 1 2: 20 3: 1" sets
                                    // 20.
                                    if (m_ReceivingValidProgressData && msgs[2] == "1")
                                    {
                                        m_TicksPerActionData = Int32.Parse(msgs[1]);
                                    }
                                    break;
                                case "2":
                                    if (m_ReceivingValidProgressData)
                                    {
                                        // A first field of "2" adds completed ticks directly; for
                                        // example, "1: 2 2: 150" adds 150.
                                        m_ProgressReporter.IncrementCompletedTicks(Int32.Parse(msgs[1]));
                                    }
                                    break;
                                case "3":
                                    if (m_ReceivingValidProgressData)
                                    {
                                        // A first field of "3" enlarges the estimate, which slows
                                        // further progress but never moves the bar back.
                                        m_ProgressReporter.IncrementEstimatedTicks(Int32.Parse(msgs[1]));
                                    }
                                    break;
                            }
                        }
                        return (int) MSIInstaller.MsiInstallStatus.Ok;
                    case MSIInstaller.MsiInstallMessage.NONE:
                        return (int) MSIInstaller.MsiInstallStatus.Ok;
                    case MSIInstaller.MsiInstallMessage.ACTIONSTART:
                        // A new action starts without per-action-data ticks until the "1" case
                        // above enables them again.
                        m_TicksPerActionData = 0;
                        var actionData = GetUserReadableStringOrDefault(message);
                        if (!String.IsNullOrEmpty(actionData))
                        {
                            m_ProgressReporter.ReportCaption(actionData);
                        }
                        return (int) MSIInstaller.MsiInstallStatus.Ok;
                    case MSIInstaller.MsiInstallMessage.ACTIONDATA:
                        // Completed ticks advance once per action data message by the per-action
                        // amount set in the "1" case above.
                        if (m_TicksPerActionData > 0)
                        {
                            m_ProgressReporter.IncrementCompletedTicks(m_TicksPerActionData);
                        }
                        return (int) MSIInstaller.MsiInstallStatus.Ok;
                    case MSIInstaller.MsiInstallMessage.PROGRESSSINITIALIZE:
                        m_ProgressReporter.Start();
                        return (int) MSIInstaller.MsiInstallStatus.Ok;
                    case MSIInstaller.MsiInstallMessage.PROGRESSTERMINATE:
                        m_ProgressReporter.Finish();
                        return (int) MSIInstaller.MsiInstallStatus.Ok;
                    default:
                        return (int) MSIInstaller.MsiInstallStatus.Ignore;
                }
            }
            catch (Exception ex)
            {
                s_Log.Error("EXCEPTION in msi.dll message handler -- " + ex);
            }
            // Reached only after an exception in the handling above.
            return (int) MSIInstaller.MsiInstallStatus.Ignore;
        }

        public void Cancel()
        {
            // Checked at the top of the callback, so the engine's next message gets the cancel
            // status.
            m_Cancel = true;
        }

        static string[] ParseMsiMessage(string message)
        {
            // Each single digit followed by a colon starts a field, whose value runs to the next
            // such marker or to the end of the message.
            var matches = GetMatchesOfPattern(message, @"\d:").ToArray();
            var values = new List<string>();
            for (var i = 0; i < matches.Length; i++)
            {
                // Skips the two-character marker; for example, in "1: 2 2: 150" field one is "2"
                // and field two is "150".
                var start = matches[i].Index + 2;
                var end = i + 1 < matches.Length ? matches[i + 1].Index : message.Length;
                var data = message.Substring(start, end - start).Trim();
                values.Add(data.Trim());
            }
            return values.ToArray();
        }

        private static IEnumerable<Match> GetMatchesOfPattern(string message, string pattern)
        {
            var matches = new List<Match>();
            for (var match = Regex.Match(message, pattern); match.Success; match = match.NextMatch())
            {
                matches.Add(match);
            }
            return matches;
        }

        private string GetUserReadableStringOrDefault(string input)
        {
            // Example: "Action 10:00:00: InstallFiles. Copying new files" matches once and yields
            // "Copying new files"; zero or several matches yield an empty string, which
            // ACTIONSTART then skips.
            var matches =
                GetMatchesOfPattern(input, @"Action \d\d:\d\d:\d\d: [A-Za-z0-9\._]+\.").ToArray();
            if (matches.Length != 1)
            {
                return string.Empty;
            }

            var filenameInBrackets = matches[0];
            var updatedMessageString = input.Substring(filenameInBrackets.Index + filenameInBrackets.Length).Trim();

            if (updatedMessageString.EndsWith(":"))
            {
                updatedMessageString = updatedMessageString.Substring(0, updatedMessageString.Length - 1);
            }
            return updatedMessageString;
        }
    }
}
