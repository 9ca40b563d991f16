/*
 * Drives the code analysis rule settings dialog. It loads rule view models from a
 * RuleCodeAnalysisService and keeps snapshots of enabled and disabled rule codes plus the settings
 * path, which it uses to detect unsaved changes. Save writes to the current file and Save As to a
 * chosen one; both report usage and raise a settings-changed event whose old state is the first
 * snapshot. Loading a file replaces the service, then the rules, then appends a snapshot. After a
 * save or cancel, closing skips the unsaved-change prompts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Input;
using ZalriLio.SqlPrompt.Analysis.Engine;
using ZalriLio.SqlPrompt.Analysis.Engine.Settings;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.FeatureUsage;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.ProductUsage;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Reporting;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SqlPrompt.Metadata.UI;
using IInteractionService = ZalriLio.SQLPrompt.CommonUI.Utils.IInteractionService;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Reporting;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Views;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ViewModels
{
    public class RuleCodeAnalysisManagerViewModel : ViewModelBase
    {
        private readonly ICodeAnalysisController _codeAnalysisController;
        private readonly IUsageReporter _usageReporter;
        private readonly IInteractionService _interactionService;
        /// <summary>
        /// This field is not readonly because ReloadService replaces it when another file is
        /// loaded. RuleService and ChangeSettingsFile then read from the new instance.
        /// </summary>
        private RuleCodeAnalysisService _ruleService;
        private IList<RuleCodeAnalysisViewModel> _rules;
        private string _settingsFilePath;
        /// <summary>
        /// Holds the snapshot history. The first entry is the state when the dialog opened and is
        /// the baseline for save payloads, change events and close checks. The last entry is what
        /// loading compares against.
        /// </summary>
        private readonly IList<SettingsState> _settingsStates = new List<SettingsState>();
        private RuleCodeAnalysisViewModel _selectedRule;
        
        /// <summary>
        /// This flag and the next one make AllowClose return true without prompting once a save or
        /// the Cancel command has run.
        /// </summary>
        private bool _isSaveProcessInvoked;
        private bool _isCancellationInvoked;
        private const string c_ExtensionDescription = "Settings files";

        public ICommand SaveRulesCommand { get; }
        public ICommand SaveAsRulesCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand LoadSettingsCommand { get; set; }
        public ICommand OpenFolderInExplorerCommand { get; }
        public ICommand OpenOnlineDocumentationCommand { get; }

        public IList<RuleCodeAnalysisViewModel> Rules
        {
            get => _rules;
            set => SetField(ref _rules, value);
        }

        public string SettingsFilePath
        {
            get => _settingsFilePath;
            set => SetField(ref _settingsFilePath, value);
        }
        
        public RuleCodeAnalysisViewModel SelectedRule
        {
            get => _selectedRule;
            set => SetField(ref _selectedRule, value);
        }
        
        internal RuleCodeAnalysisService RuleService => _ruleService;
        
        /// <summary>
        /// Runs the parameterless constructor first, so the rules, commands and initial snapshot
        /// exist before the services are assigned.
        /// </summary>
        public RuleCodeAnalysisManagerViewModel(
            ICodeAnalysisController codeAnalysisController,
            IUsageReporter usageReporter,
            IInteractionService interactionService): this()
        {
            _codeAnalysisController = codeAnalysisController;
            _usageReporter = usageReporter;
            _interactionService = interactionService;
        }
        
        /// <summary>
        /// Opens the settings at the stored code analysis path, builds the rule view models and
        /// wires the commands. The opening snapshot is recorded last, after SettingsFilePath is
        /// set, so the snapshot holds that path.
        /// </summary>
        public RuleCodeAnalysisManagerViewModel()
        {
            _ruleService = new RuleCodeAnalysisService(StorageFolders.GetCodeAnalysisSettingsPath(), true);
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
            PreserveState();
        }
        
        private void PreserveState()
        {
            _settingsStates.Add(
                new SettingsState(GetRuleCodesByIsEnabledValue(true), GetRuleCodesByIsEnabledValue(false), SettingsFilePath));
        }

        /// <summary>
        /// An IOException is shown with the path and the exception message, and any other exception
        /// is shown as a corrupted file. In both cases the dialog stays open because SaveRules does
        /// not reach Close.
        /// </summary>
        public void SaveRulesInvoked()
        {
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
                _interactionService.ShowError(RuleCodeAnalysisManagerResource.CorruptedFileTitle,
                    RuleCodeAnalysisManagerResource.CorruptedFileMessage);
            }
        }
        
        public void SaveAsRules()
        {
            string file = _interactionService.SelectFileToSave(SettingsFilePath,
                ".casettings",
                c_ExtensionDescription);

            // A null result means the user dismissed the file picker, so nothing is saved and the
            // dialog stays open.
            if (file == null)
            {
                return;
            }

            try
            {
                SaveAsRules(file);
                // The flag and Close come after SaveAsRules(file), so a save that throws keeps the
                // dialog open and leaves the flag clear.
                _isSaveProcessInvoked = true;
                Close();
            }
            catch (IOException e)
            {
                _interactionService.ShowError(RuleCodeAnalysisManagerResource.IOExceptionOnSaveFileTitle,
                    string.Format(RuleCodeAnalysisManagerResource.IOExceptionOnSaveFileMessage, file, e.Message));
            }
            catch (Exception)
            {
                _interactionService.ShowError(RuleCodeAnalysisManagerResource.CorruptedFileTitle,
                    RuleCodeAnalysisManagerResource.CorruptedFileMessage);
            }
        }

        private void LoadSettingsInvoked()
        {
            // Compares the current rule choices with the latest snapshot, so rules already
            // captured by a previous load don't trigger the confirmation again.
            if (_settingsStates.Last().IsRuleSetChanged(GetRuleCodesByIsEnabledValue(true), GetRuleCodesByIsEnabledValue(false)))
            {
                if (_interactionService.Confirm(RuleCodeAnalysisManagerResource.UnsavedRulesTitle,
                        RuleCodeAnalysisManagerResource.ConfirmToProceedOverrideRulesMessage))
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
            var filename = _interactionService.SelectFileToLoad(Path.GetDirectoryName(SettingsFilePath),
                ".casettings");
            if (filename == null)
            {
                return;
            }

            // IsCodeAnalysisSettingsFile has already swapped in a new service for the file and
            // shows its own error on failure. Only a successful reload reaches ChangeSettingsFile.
            if (IsCodeAnalysisSettingsFile(filename))
            {
                try
                {
                    ChangeSettingsFile(filename);
                    // The new snapshot lets later loads compare against the file just loaded,
                    // while the first snapshot stays the baseline for close and save.
                    PreserveState();
                }
                catch (Exception)
                {
                    _interactionService.ShowError(RuleCodeAnalysisManagerResource.CorruptedFileTitle,
                        RuleCodeAnalysisManagerResource.CorruptedFileMessage);
                }
            }
        }

        private void OpenOnlineDocumentation()
        {
            // With no rule selected, the general documentation page opens and no usage is
            // reported.
            if (SelectedRule == null)
            {
                WebPageUtils.ShowWebPage("https://documentation.example/codeanalysis");
                return;
            }
            
            ZalriLio.SQLPrompt.CommonUI.Utils.WebPageUtils.ShowWebPage(SelectedRule.DocumentationUrl);
            
            var usageReporter = UsageReportingService.GetUsageReporter();
            
            // Captures the factory method as a delegate and invokes it with a payload naming the
            // rule code and the settings dialog as the origin.
            Func<Dictionary<string, object>, FeatureUsageEventType> eventPayload =
                FeatureUsageEventTypeFactory.CodeAnalysisDocumentationOpened;
            var payload = new Dictionary<string, object>
            { 
                { "issueCode", SelectedRule.Code },
                { "origin_menu", "analysis_settings" }
            };
            var featureUsageType = eventPayload(payload);
            usageReporter.ReportFeatureUsage(featureUsageType);
            usageReporter.ReportProductUsage(ProductUsageEventType.CodeAnalysisAction);
        }

        /// <summary>
        /// Throws ArgumentException for a path without the .casettings extension before any state
        /// changes. Rules is rebuilt from RuleService, which must already point at the new file, so
        /// ReloadService has to run first.
        /// </summary>
        internal void ChangeSettingsFile(string settingsFilePath)
        {
            if (!RuleCodeAnalysisService.IsValidSettingsExtension(settingsFilePath))
            {
                throw new ArgumentException($"Given '{settingsFilePath}' has an invalid code analysis extension that does not match expected one '.casettings!",
                    nameof(settingsFilePath));
            }

            SettingsFilePath = settingsFilePath;
            Rules = RuleService.GetRuleViewModels();
        }

        internal void SaveRules()
        {
            // Called with no argument, so the rules are written through the service's current file
            // after the path is stored.
            SetCodeAnalysisSettingsPathAndNotifyChanges();

            var analysisSharedSettingsPayload = CreatePayload();
            
            _usageReporter.ReportFeatureUsage(FeatureUsageEventTypeFactory.CodeAnalysisSharedSettingsSave(analysisSharedSettingsPayload));
            
            Func<Dictionary<string, object>, FeatureUsageEventType> issuesChangedPayload =
                FeatureUsageEventTypeFactory.CodeAnalysisIssuesChanged;
            var issuePayload = new Dictionary<string, object>
                { { "issueOptions", Rules.ToDictionary(o => o.Code.ToLowerInvariant(), o => o.IsEnabled) } };
            var analysisIssuesChanged = issuesChangedPayload(issuePayload);
            
            _usageReporter.ReportFeatureUsage(analysisIssuesChanged);
            _usageReporter.ReportProductUsage(ProductUsageEventType.CodeAnalysisAction);
    
            _isSaveProcessInvoked = true;
            Close();
        }
        
        internal void SaveAsRules(string settingsFilePath)
        {
            if (!RuleCodeAnalysisService.IsValidSettingsExtension(settingsFilePath))
            {
                throw new ArgumentException($"Given '{settingsFilePath}' has an invalid code analysis extension that does not match expected one '.casettings!",
                    nameof(settingsFilePath));
            }

            string previousSettingsFilePath = SettingsFilePath;
            // SettingsFilePath is set before saving because
            // SetCodeAnalysisSettingsPathAndNotifyChanges stores it as the configured path.
            SettingsFilePath = settingsFilePath;
            try
            {
                SetCodeAnalysisSettingsPathAndNotifyChanges(settingsFilePath);
            }
            catch (IOException)
            {
                // On an IO failure, both the property and the stored path roll back to the
                // previous file, and the exception is rethrown for the caller's message. Other
                // exceptions propagate without this rollback.
                SettingsFilePath = previousSettingsFilePath;
                StorageFolders.SetCodeAnalysisSettingsPath(previousSettingsFilePath);
                throw;
            }
            
            var analysisSharedSettingsPayload = CreatePayload();
            
            _usageReporter.ReportFeatureUsage(FeatureUsageEventTypeFactory.CodeAnalysisSharedSettingsSaveAs(analysisSharedSettingsPayload));
            _usageReporter.ReportProductUsage(ProductUsageEventType.CodeAnalysisAction);
        }

        private CodeAnalysisSharedSettingsPayload CreatePayload()
        {
            // The first snapshot holds the path from when the dialog opened, so the payload
            // reports the change across the whole session, not just since the last load.
            SettingsState initialState = _settingsStates.First();
            return new CodeAnalysisSharedSettingsPayload(RuleService.GetCurrentSettingsIdentifier(), 
                                                         initialState.SettingsPath, 
                                                         SettingsFilePath);
        }

        private void SetCodeAnalysisSettingsPathAndNotifyChanges(string settingsFilePath = null)
        {
            // The configured path is stored before the rules are written, so it stays recorded
            // even if the write fails; SaveAsRules undoes that on IOException.
            StorageFolders.SetCodeAnalysisSettingsPath(SettingsFilePath);

            string[] rulesEnabled = GetRuleCodesByIsEnabledValue(true);
            string[] rulesDisabled = GetRuleCodesByIsEnabledValue(false);
            string settingsId = settingsFilePath; // the settings identifier needs to be updated when saving the settings as a different file

            if (string.IsNullOrEmpty(settingsId))
            {   // No new file savedAs case, we keep the old settings file path
                RuleService.SaveRules(rulesEnabled, rulesDisabled);
            }
            else
            {   // save as case
                RuleService.SaveRules(rulesEnabled, rulesDisabled, settingsId);
            }
            
            // The old state in the event is the opening snapshot, so listeners get the rule lists
            // as they were when the dialog opened, even after loads.
            var oldState = _settingsStates.First();
            _codeAnalysisController.InvokeCodeAnalysisSettingsChanged(this,
                new RulesSettingsChanged(oldState.RulesEnabled, oldState.RulesDisabled, rulesEnabled, rulesDisabled));
        }

        private void OpenFolderInExplorer()
        {
            // The folder is wrapped in quotes so a path containing spaces reaches Explorer as one
            // argument.
            Process.Start("explorer.exe", "\"" + Path.GetDirectoryName(SettingsFilePath) + "\"");
        }

        private bool IsCodeAnalysisSettingsFile(string filename)
        {
            // An ArgumentException from the new service is reported as a wrong extension, and any
            // other exception as a corrupted file; both cases return false. On success, the new
            // service has already replaced _ruleService.
            try
            {
                ReloadService(filename);
                return true;
            }
            catch (ArgumentException)
            {
                _interactionService.ShowError(RuleCodeAnalysisManagerResource.WrongExtensionTitle, 
                    RuleCodeAnalysisManagerResource.WrongExtensionMessage);
                return false;
            }
            catch (Exception)
            {
                _interactionService.ShowError(RuleCodeAnalysisManagerResource.CorruptedFileTitle, 
                    RuleCodeAnalysisManagerResource.CorruptedFileMessage);
                return false;
            }
        }
        
        /// <summary>
        /// Replaces the service without rebuilding Rules; LoadSettings follows it with
        /// ChangeSettingsFile to refresh the list.
        /// </summary>
        public void ReloadService(string filename)
        {
            _ruleService = new RuleCodeAnalysisService(filename, false);
        }

        /// <summary>
        /// Checks run in order: after a save or cancel, closing is allowed outright. A different
        /// settings path asks about an unsaved file, and changed rule choices ask about unsaved
        /// rules; both compare with the opening snapshot. Otherwise the base class decides.
        /// </summary>
        public override bool AllowClose()
        {
            if (_isSaveProcessInvoked || _isCancellationInvoked)
            {
                return true;
            }
            
            SettingsState lastState = _settingsStates.First();
            if (lastState.IsFileChanged(SettingsFilePath))
            {
                return _interactionService.Confirm(RuleCodeAnalysisManagerResource.UnsavedFileTitle,
                    RuleCodeAnalysisManagerResource.NotSavedFileMessage);
            }
            if (lastState.IsRuleSetChanged(GetRuleCodesByIsEnabledValue(true), GetRuleCodesByIsEnabledValue(false)))
            {
                return _interactionService.Confirm(RuleCodeAnalysisManagerResource.UnsavedRulesTitle,
                    RuleCodeAnalysisManagerResource.ConfirmToCloseWindowMessage);
            }

            return base.AllowClose();
        }
        
        private string[] GetRuleCodesByIsEnabledValue(bool isEnabled)
        {
            return Rules.Where(r => r.IsEnabled == isEnabled).Select(r => r.Code).ToArray();
        }
    }
    
    /// <summary>
    /// Holds an immutable snapshot of rule codes and the settings path, used for change detection.
    /// </summary>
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
            // Uses set difference to return true when any currently enabled or disabled code is
            // missing from the matching snapshot list. For example, snapshot enabled {A,B} and
            // disabled {}, with current enabled {A} and disabled {B}, gives true through the
            // disabled side.
            return rulesEnabled.Except(RulesEnabled).Any() || rulesDisabled.Except(RulesDisabled).Any();
        }

        public bool IsFileChanged(string settingsPath)
        {
            // This is an exact, case-sensitive string comparison, unlike the case-insensitive
            // check in CodeAnalysisSharedSettingsPayload.
            return SettingsPath != settingsPath;
        }
    }
}
