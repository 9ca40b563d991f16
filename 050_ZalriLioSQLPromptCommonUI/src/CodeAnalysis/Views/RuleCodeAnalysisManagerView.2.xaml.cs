/*
 * Code-behind for the code analysis rules window. It builds its view model from the given
 * controller, the usage reporter and the interaction service, and centres itself on the active
 * window before loading its XAML. Once loaded, it removes the minimize button and fits itself to
 * small screens. Checking a rule's box selects that rule in the list, and each list selection is
 * passed to the view model as SelectedRule.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Schema;
using Microsoft.Win32;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Views.Presentation;
using ZalriLio.SQLPrompt.CommonUI.Forms;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Reporting;
using ZalriLio.SqlPrompt.Analysis.Engine;
using ZalriLio.SqlPrompt.Analysis.Engine.Settings;
using ZalriLio.SqlPrompt.Core.Interop;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Views
{
    public partial class RuleCodeAnalysisManagerView
    {
        /// <summary>
        /// The Win32 window style bit that shows the minimize box (WS_MINIMIZEBOX).
        /// </summary>
        private const int WsMinimizeBox = 0x20000;

        public RuleCodeAnalysisManagerView(ICodeAnalysisController codeAnalysisController,
            IWindowPositionService windowPositionService)
        {
            var interactionService = ServiceLocator.InteractionService;
            var usageReporter = UsageReportingService.GetUsageReporter();
            var viewModel = new RuleCodeAnalysisManagerViewModel(codeAnalysisController, usageReporter,
                interactionService);
            DataContext = viewModel;
            windowPositionService.CenterToActiveWindow(this);
            InitializeComponent();

            // The style change waits for Loaded so that the window has a native handle to change.
            Loaded += (sender, args) => { HideMinimizeButton(); };
            Loaded += (sender, args) => { ((Window) sender).FitToScreenInSmallResolution(); };
        }
        
        private void HideMinimizeButton()
        {
            var windowHandle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            var currentStyle = Native.GetWindowLong(windowHandle, GWL.GWL_STYLE);
            // Clears only the minimize bit and keeps every other style bit as it was.
            Native.SetWindowLong(windowHandle, GWL.GWL_STYLE, new IntPtr(currentStyle & ~WsMinimizeBox));
        }

        private void Rule_OnChecked(object sender, RoutedEventArgs e)
        {
            var ruleViewModel = (RuleCodeAnalysisViewModel) ((CheckBox) sender).DataContext;
            // Selecting the row raises _rulesList_OnSelectionChanged, which passes the rule on to
            // the view model.
            _rulesList.SelectedItem = ruleViewModel;
        }

        private void _rulesList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((RuleCodeAnalysisManagerViewModel) DataContext).SelectedRule =
                (RuleCodeAnalysisViewModel) _rulesList.SelectedItem;
        }
    }
}
