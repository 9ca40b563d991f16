/*
 * Backs the code analysis rules dialog. It loads rule view models through RuleCodeAnalysisService,
 * lets the user save, save to a new path or load another file, reports usage, and decides whether
 * closing needs confirmation. A list of SettingsState snapshots records the enabled and disabled
 * rule codes and the path, once at construction and again after each successful load. The first
 * snapshot is the reference for usage payloads and close checks, and the last one is the reference
 * for the load prompt. A save stores the path in Storage, writes the rules, then raises the
 * controller's settings-changed event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Input;
using ZalriLio.SqlPrompt.Analysis.Engine;
using ZalriLio.SqlPrompt.Analysis.Engine.Settings;
using ZalriLio.SqlPrompt.Core.IO.Storage;
using ZalriLio.SqlPrompt.Metadata.UI;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Reporting;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Views;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ViewModels
{
    public class RuleCodeAnalysisManagerViewModel : ViewModelBase
    {
        private const string _extensionDescription = "Settings files";
        private readonly ICodeAnalysisController _codeAnalysisController;
        private readonly IUsageReporter _usageReporter;
        private readonly IInteractionService _interactionService;
        
        /// <summary>
        /// Not readonly, because ReloadService replaces it with a service over a newly chosen file.
        /// </summary>
        private RuleCodeAnalysisService _ruleService;
        private IList<RuleCodeAnalysisViewModel> _rules;
        /// <summary>
        /// Never empty once constructed, since the constructor adds the first snapshot, and nothing
        /// here removes entries.
        /// </summary>
        private readonly IList<SettingsState> _settingsStates = new List<SettingsState>();
        private string _settingsFilePath;
        private RuleCodeAnalysisViewModel _selectedRule;
        /// <summary>
        /// These two flags are set when the dialog closes after a save or a cancel, so AllowClose
        /// skips its unsaved-change prompts.
        /// </summary>
        private bool _isSaveProcessInvoked = false;
        private bool _isCancellationInvoked = false;

        public ICommand SaveRulesCommand { get; }
        public ICommand SaveAsRulesCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand LoadSettingsCommand { get; set; }
        public ICommand OpenFolderInExplorerCommand { get; }
        public ICommand OpenOnlineDocumentationCommand { get; }

        public IList<RuleCodeAnalysisViewModel> Rules
        {
            get { return _rules; }
            set { SetField(ref _rules, value, nameof(Rules)); }
        }

        public string SettingsFilePath
        {
            get => _settingsFilePath;
            set => SetField(ref _settingsFilePath, value, nameof(SettingsFilePath));
        }

        public RuleCodeAnalysisViewModel SelectedRule
        {
            get => _selectedRule;
            set => SetField(ref _selectedRule, value, nameof(SelectedRule));
        }

        internal RuleCodeAnalysisService RuleService => _ruleService;

        /// <summary>
        /// Chains to the parameterless constructor, so the rules are loaded and the first snapshot
        /// is taken before the three services are assigned.
        /// </summary>
        public RuleCodeAnalysisManagerViewModel(
            ICodeAnalysisController codeAnalysisController, IUsageReporter usageReporter, IInteractionService interactionService
            )
        : this()
        {
            _codeAnalysisController = codeAnalysisController;
            _usageReporter = usageReporter;
            _interactionService = interactionService;
        }

        public RuleCodeAnalysisManagerViewModel()
        {
            // Starts from the settings path currently held in Storage.
            _ruleService = new RuleCodeAnalysisService(Storage.CodeAnalysis.GetCodeAnalysisSettingsPath(), true);
            Rules = _ruleService.GetRuleViewModels();
            
            SaveRulesCommand = new RelayCommand(SaveRulesInvoked);
            SaveAsRulesCommand = new RelayCommand(SaveAsRules);
            LoadSettingsCommand = new RelayCommand(LoadSettingsInvoked);
            OpenOnlineDocumentationCommand = new RelayCommand(OpenOnlineDocumentation);
            CancelCommand = new RelayCommand(() =>
            {
                _isCancellationInvoked = true;
                Close();
            });
            OpenFolderInExplorerCommand = new RelayCommand(OpenFolderInExplorer);
            
            SettingsFilePath = _ruleService.SettingsFilePath;
            // The baseline snapshot is taken after SettingsFilePath is set, so it records the
            // starting path.
            PreserveState();
        }

        private void PreserveState()
        {
            _settingsStates.Add(new SettingsState(GetRuleCodesByIsEnabledValue(true), GetRuleCodesByIsEnabledValue(false), SettingsFilePath));
        }

        public void SaveRulesInvoked()
        {
            // An IO error is shown with the path and the message, and any other failure is
            // reported as a corrupted file; in both cases the dialog stays open, because Close is
            // only reached when SaveRules finishes.
            try
            {
                SaveRules();
            }
            catch (IOException e)
            {
                _interactionService.ShowError(RuleCodeAnalysisManagerResource.IOExceptionOnSaveFileTitle,
                    string.Format(RuleCodeAnalysisManagerResource.IOExceptionOnSaveFileMessage, SettingsFilePath, e.Message));
            }
            catch (Exception)
            {
                _interactionService.ShowError(RuleCodeAnalysisManagerResource.CorruptedFileTitle, RuleCodeAnalysisManagerResource.CorruptedFileMessage);
            }
        }
        public void SaveAsRules()
        {
            // Null means the user cancelled the file dialog, and nothing is saved.
            var settingsFilePath = _interactionService.SelectFileToSave(SettingsFilePath, ".casettings", _extensionDescription);

            if (settingsFilePath == null)
            {
                return;
            }
            try
            {
                SaveAsRules(settingsFilePath);
                // Set only after a successful save, so AllowClose won't prompt as the dialog
                // closes.
                _isSaveProcessInvoked = true;
                Close();
            }
            catch (IOException e)
            {
                _interactionService.ShowError(RuleCodeAnalysisManagerResource.IOExceptionOnSaveFileTitle,
                    string.Format(RuleCodeAnalysisManagerResource.IOExceptionOnSaveFileMessage,
                    settingsFilePath, e.Message));
            }
            catch (Exception)
            {
                _interactionService.ShowError(RuleCodeAnalysisManagerResource.CorruptedFileTitle, RuleCodeAnalysisManagerResource.CorruptedFileMessage);
            }
        }

        private void LoadSettingsInvoked()
        {
            // Compares the current rules with the last snapshot, so after a load the newly loaded
            // file is the reference; unsaved toggles need confirmation before they are
            // overwritten.
            if (_settingsStates.Last().IsRuleSetChanged(GetRuleCodesByIsEnabledValue(true), GetRuleCodesByIsEnabledValue(false)))
            {
                var answer = _interactionService.Confirm(RuleCodeAnalysisManagerResource.UnsavedRulesTitle,
                    RuleCodeAnalysisManagerResource.ConfirmToProceedOverrideRulesMessage);

                if (answer)
                {
                    LoadSettings();
                }
            } 
            else
            {
                LoadSettings();
            }
        }

        private void LoadSettings()
        {
            // The file dialog opens in the current settings file's folder.
            var settingsFilePath = _interactionService.SelectFileToLoad(Path.GetDirectoryName(SettingsFilePath), ".casettings", "");

            if (settingsFilePath != null)
            {
                // As a side effect this replaces the rule service; if it fails, the old service is
                // kept, because the assignment in ReloadService never runs.
                if (IsCodeAnalysisSettingsFile(settingsFilePath))
                {
                    try
                    {
                        // A snapshot is taken only when the change succeeds.
                        ChangeSettingsFile(settingsFilePath);
                        PreserveState();
                    }
                    catch (Exception)
                    {
                        _interactionService.ShowError(RuleCodeAnalysisManagerResource.CorruptedFileTitle, RuleCodeAnalysisManagerResource.CorruptedFileMessage);
                    }
                }
            }
        }

        private void OpenOnlineDocumentation()
        {
            // With no rule selected, the general documentation page opens and no usage is
            // reported.
            if (SelectedRule == null)
            {
                WebPageUtils.ShowWebPage(@"https://documentation.example/codeanalysis");
            }
            else
            {
                WebPageUtils.ShowWebPage(SelectedRule.DocumentationUrl);
                // This uses the global usage reporter rather than the injected one.
                var usageReporter = UsageReportingService.GetUsageReporter();
                usageReporter.ReportFeatureUsage("codeanalysis.documentation.opened",
                    new PayloadItem("issueCode", SelectedRule.Code),
                    new PayloadItem("origin_menu", "analysis_settings"));
                usageReporter.ReportProductUsage(ProductUsageEventType.CodeAnalysisAction);
            }
        }

        internal void ChangeSettingsFile(string settingsFilePath)
        {
            // Rejects a path whose extension the service does not accept.
            if (!_ruleService.IsValidSettingsExtension(settingsFilePath))
            {
                throw new ArgumentException($"Given '{settingsFilePath}' has an invalid code analysis extension that does not match expected one '.casettings!", nameof(settingsFilePath));
            }

            SettingsFilePath = settingsFilePath;
            // RuleService already points at the new file, because LoadSettings reloaded it first.
            Rules = RuleService.GetRuleViewModels();
        }

        internal void SaveRules() 
        {
            // No explicit path is passed, so the rules go to the service's own file.
            SetCodeAnalysisSettingsPathAndNotifyChanges();
            var payload = CreatePayload();
            _usageReporter.ReportFeatureUsage("codeanalysis.sharedsettings.save", payload);
            // Adds one payload item per rule, keyed by its lower-cased code with its enabled flag;
            // for example, an enabled rule "AB1" gives ("ab1", true).
            _usageReporter.ReportFeatureUsage("codeanalysis.issues.changed", Rules.Select(r => new PayloadItem(r.Code.ToLowerInvariant(), r.IsEnabled)).ToArray());
            _usageReporter.ReportProductUsage(ProductUsageEventType.CodeAnalysisAction);
            _isSaveProcessInvoked = true;
            Close();
        }

        internal void SaveAsRules(string settingsFilePath)
        {
            if (!_ruleService.IsValidSettingsExtension(settingsFilePath))
            {
                throw new ArgumentException($"Given '{settingsFilePath}' has an invalid code analysis extension that does not match expected one '.casettings!", nameof(settingsFilePath));
            }
            // The previous path is kept so an IO failure can restore both the view model's path
            // and the stored path before rethrowing.
            var previousSettingsFilePath = SettingsFilePath;
            SettingsFilePath = settingsFilePath;
            try
            {
                SetCodeAnalysisSettingsPathAndNotifyChanges(settingsFilePath);
            }
            catch (IOException)
            {
                SettingsFilePath = previousSettingsFilePath;
                Storage.CodeAnalysis.SetCodeAnalysisSettingsPath(previousSettingsFilePath);
                throw;
            }
            _usageReporter.ReportFeatureUsage("codeanalysis.sharedsettings.saveas", CreatePayload());
            _usageReporter.ReportProductUsage(ProductUsageEventType.CodeAnalysisAction);
        }

        private PayloadItem[] CreatePayload()
        {
            // Uses the first snapshot, which holds the path at dialog start rather than the last
            // loaded file.
            var state = _settingsStates.First();
            return CodeAnalysisSharedSettingsPayloadFactory.CreatePayload(
                Storage.CodeAnalysis.DefaultCodeAnalysisSettingsFileFullPath, RuleService.GetCurrentSettingsIdentifier(), state.SettingsPath, SettingsFilePath);

        }

        private void SetCodeAnalysisSettingsPathAndNotifyChanges(string settingsFilePath = null)
        {
            // The stored path is set before the rules are written, so a failed write leaves it
            // changed; SaveAsRules restores it on an IO error.
            Storage.CodeAnalysis.SetCodeAnalysisSettingsPath(SettingsFilePath);

            var rulesEnabled = GetRuleCodesByIsEnabledValue(true);
            var rulesDisabled = GetRuleCodesByIsEnabledValue(false);

            // A null or empty path saves to the service's own file, and any other value writes to
            // that explicit path.
            if (string.IsNullOrEmpty(settingsFilePath))
            {
                RuleService.SaveRules(rulesEnabled, rulesDisabled);
            }
            else
            {
                RuleService.SaveRules(rulesEnabled, rulesDisabled, settingsFilePath);
            }

            // Raised only after the write returns, so a failed save notifies no listener.
            _codeAnalysisController.InvokeCodeAnalysisSettingsChanged(this, new RulesSettingsChanged(rulesEnabled, rulesDisabled));
        }

        private void OpenFolderInExplorer()
        {
            // The folder is wrapped in quotes so that a path with spaces reaches Explorer as a
            // single argument.
            System.Diagnostics.Process.Start("explorer.exe", "\"" + Path.GetDirectoryName(SettingsFilePath) + "\"");
        }

        private bool IsCodeAnalysisSettingsFile(string filename)
        {
            try
            {
                // An ArgumentException is treated as a wrong extension and any other exception as
                // a corrupted file; both return false.
                ReloadService(filename);
                return true;
            }
            catch (ArgumentException)
            {
                _interactionService.ShowError("Wrong file selected", $"Selected file has wrong extension. Please choose once again.");
                return false;
            }
            catch (Exception)
            {
                _interactionService.ShowError(RuleCodeAnalysisManagerResource.CorruptedFileTitle, RuleCodeAnalysisManagerResource.CorruptedFileMessage);
                return false;
            }
        }

        public void ReloadService(string filename)
        {
            _ruleService = new RuleCodeAnalysisService(filename, false);
        }

        public override bool AllowClose()
        {
            // After a save or cancel, closing is always allowed.
            if (!_isSaveProcessInvoked && !_isCancellationInvoked)
            {
                var lastState = _settingsStates.First();

                // The path check runs first against the first snapshot, so a different path
                // prompts even when the rules match.
                if (lastState.IsFileChanged(SettingsFilePath))
                {
                    return _interactionService.Confirm(RuleCodeAnalysisManagerResource.UnsavedFileTitle, RuleCodeAnalysisManagerResource.NotSavedFileMessage);
                }

                // Rule changes are also measured against the first snapshot, unlike
                // LoadSettingsInvoked, which uses the last one.
                if (lastState.IsRuleSetChanged(GetRuleCodesByIsEnabledValue(true), GetRuleCodesByIsEnabledValue(false)))
                {
                    return _interactionService.Confirm(RuleCodeAnalysisManagerResource.UnsavedRulesTitle, RuleCodeAnalysisManagerResource.ConfirmToCloseWindowMessage);
                }

                return base.AllowClose();
            }

            return true;
        }

        private string[] GetRuleCodesByIsEnabledValue(bool isEnabled)
        {
            // Codes keep the order of Rules, and each rule lands in exactly one of the two arrays.
            return Rules.Where(r => r.IsEnabled == isEnabled).Select(r => r.Code).ToArray();
        }
    }

    internal class SettingsState
    {
        public SettingsState(string[] rulesEnabled, string[] rulesDisabled, string settingsPath)
        {
            RulesEnabled = rulesEnabled;
            RulesDisabled = rulesDisabled;
            SettingsPath = settingsPath;
        }

        public string[] RulesEnabled { get; }
        public string[] RulesDisabled { get; }

        public string SettingsPath { get; }

        public bool IsRuleSetChanged(string[] rulesEnabled, string[] rulesDisabled)
        {
            // Checks each list only for codes that are new to it. With baseline enabled {A,B} and
            // disabled {C}, and current enabled {A} and disabled {B,C}, the disabled difference is
            // {B}, so the result is true. A rule that moves between lists always appears in one of
            // the two checks.
            return rulesEnabled.Except(RulesEnabled).Any() ||
                   rulesDisabled.Except(RulesDisabled).Any();
        }
        public bool IsFileChanged(string settingsPath)
        {
            // Plain ordinal string inequality, so it is case-sensitive, unlike the
            // case-insensitive checks in the payload factory.
            return SettingsPath!=settingsPath;
        }
    }
}
