/*
 * Window for managing code analysis rules. The constructor builds a
 * RuleCodeAnalysisManagerViewModel and sets it as DataContext before InitializeComponent, so
 * bindings find it. It then centres the window on the active window. Once loaded, the window
 * removes its minimize box and fits itself to small screens. Checking a rule selects that rule in
 * the list, and every list selection is copied into the view model's SelectedRule.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using ZalriLio.SqlPrompt.Analysis.Engine;
using ZalriLio.SqlPrompt.Analysis.Engine.Settings;
using ZalriLio.SqlPrompt.Core.Interop;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.Forms;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Views
{
    public partial class RuleCodeAnalysisManagerView
    {
        /// <summary>
        /// The Win32 WS_MINIMIZEBOX style bit.
        /// </summary>
        private const int WsMinimizeBox = 0x20000;

        public RuleCodeAnalysisManagerView(ICodeAnalysisController codeAnalysisController, IWindowPositionService windowPositionService, IInteractionService interactionService, IUsageReporter usageReporter)
        {
            var viewModel = new RuleCodeAnalysisManagerViewModel(codeAnalysisController, usageReporter, interactionService);
            DataContext = viewModel;

            windowPositionService.CenterToActiveWindow(this);
            InitializeComponent();

            // The window handle exists only after the native window is created, so the style
            // change waits for Loaded.
            Loaded += (_, _) => HideMinimizeButton();
            Loaded += (sender, _) => WpfUtils.FitToScreenInSmallResolution((Window)sender);
        }
        private void HideMinimizeButton()
        {
            var hwnd = new WindowInteropHelper(this).Handle;
            var windowStyle = Native.GetWindowLong(hwnd, GWL.GWL_STYLE);
            // Only the minimize-box bit is cleared; all other style bits are written back
            // unchanged.
            Native.SetWindowLong(hwnd, GWL.GWL_STYLE, new IntPtr(windowStyle & ~WsMinimizeBox));
        }

        /// <summary>
        /// Selecting the checked rule's row raises _rulesList_OnSelectionChanged, which passes the
        /// rule on to the view model.
        /// </summary>
        private void Rule_OnChecked(object sender, RoutedEventArgs e)
        {
            var ruleCodeAnalysisViewModel = (RuleCodeAnalysisViewModel) ((CheckBox) sender).DataContext;
            _rulesList.SelectedItem = ruleCodeAnalysisViewModel;
        }

        /// <summary>
        /// A cleared selection sets SelectedRule to null.
        /// </summary>
        private void _rulesList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((RuleCodeAnalysisManagerViewModel)DataContext).SelectedRule = (RuleCodeAnalysisViewModel)_rulesList.SelectedItem;
        }
    }
}
