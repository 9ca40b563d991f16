/*
 * Contract for a modal rename dialog whose result is read back after ShowDialog: the new name, the
 * execution block, the deployment action plan and warnings, and whether to create a summary
 * window. It is disposable, so whoever creates it must dispose it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLPrompt.CommonUI.Dialogs {
    internal interface IRenameWizard : IDisposable {
        IExecutionBlock ExecutionBlock { get; }
        bool CreateSummaryWindow { get; }
        IEnumerable<IDeploymentMessage> ActionPlan { get; }
        IEnumerable<IDeploymentMessage> Warnings { get; }
        string NewName { get; }

        DialogResult ShowDialog();
        DialogResult DialogResult { get; }
    }
}
