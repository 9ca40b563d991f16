/*
 * Implements IUIOptions entirely in memory. Each typed property reads and writes its own private
 * field, with no validation, persistence or change notification, so values last only as long as
 * the instance. Nothing is initialised, so every option starts at its type default: false for
 * flags, 0 for coordinates, sizes and the toast delay, null for strings, and the default of
 * UiDevelopmentModel. The key-based methods at the end are not connected to those fields: they
 * store nothing and return null or an empty key list. Code that reads options by key therefore
 * sees none of the values set through the properties.
 */
using ZalriLio.SQLSourceControl.UI.Services.Models;


namespace ZalriLio.SQLSourceControl.CommonUI
{
    internal class DesignModeUIOptions : IUIOptions
    {
        /// <summary>
        /// Backing store for PreferredDevelopmentModel; it starts as default(UiDevelopmentModel)
        /// because no constructor or initialiser assigns it.
        /// </summary>
        private UiDevelopmentModel _devModelPref;
        /// <summary>
        /// Null until assigned, and any string, including an empty one, is stored unchanged.
        /// </summary>
        private string _cmdLineHooks;
        /// <summary>
        /// Like every flag below, this starts false, so a dialog-closing or tab-showing behaviour
        /// driven by it is off until a caller sets it.
        /// </summary>
        private bool _closeProgressDialogsWhenCompleted;
        private bool _showTabOnSSMSStart;
        /// <summary>
        /// Not read from any assembly here; it holds only what was last assigned, or null.
        /// </summary>
        private string _assemblyVersion;
        private bool _postAddToolTipDismissed;
        private bool _postLinkToolTipDismissed;
        private bool _postConflictInteractiveHelpShown;
        private bool _previouslyLinked;
        private bool _showServerNameOnTabs;
        /// <summary>
        /// Remembered placement of the history form as X, Y, width and height plus a maximized
        /// flag. The same five-field pattern repeats for the revert-changes, configure-data and
        /// configure-filtering forms below.
        /// </summary>
        private int _showHistoryFormX;
        private int _showHistoryFormY;
        private int _showHistoryFormWidth;
        private int _showHistoryFormHeight;
        private bool _showHistoryFormMaximized;
        /// <summary>
        /// All four ints start at 0, so until set they describe a zero-sized rectangle at the
        /// origin; the same holds for each form group.
        /// </summary>
        private int _revertChangesFormX;
        private int _revertChangesFormY;
        private int _revertChangesFormWidth;
        private int _revertChangesFormHeight;
        private bool _revertChangesFormMaximized;
        private int _configureDataFormX;
        private int _configureDataFormY;
        private int _configureDataFormWidth;
        private int _configureDataFormHeight;
        private bool _configureDataFormMaximized;
        private int _configureFilteringFormX;
        private int _configureFilteringFormY;
        private int _configureFilteringFormWidth;
        private int _configureFilteringFormHeight;
        private bool _configureFilteringFormMaximized;
        /// <summary>
        /// Null until assigned; no check is made that it names a runnable program.
        /// </summary>
        private string _commandPromptExecutable;
        private bool _displaySqlSourceControlToolbar;
        /// <summary>
        /// Starts false here, since nothing sets it on construction.
        /// </summary>
        private bool _startedForTheFirstTime;
        /// <summary>
        /// Starts at 0 and accepts any int, negative included; no range is enforced.
        /// </summary>
        private int _toastNotificationDelayInMilliseconds;
        /// <summary>
        /// Null until assigned; nothing restricts it to a known set of names.
        /// </summary>
        private string _updateChannel;
        private bool _enableLockIcons;
        private bool _includeDependenciesCheckbox;
        private bool _showPullConfirmation;
        private bool _showPushConfirmation;
        private bool _disableAutoRefresh;
        private bool _alwaysEnableMigrationsPage;

        /// <summary>
        /// Plain pass-through to _devModelPref. Setting it has no effect beyond the field write,
        /// and every property in this class follows the same pattern.
        /// </summary>
        public UiDevelopmentModel PreferredDevelopmentModel
        {
            get
            {
                return _devModelPref;
            }
            set
            {
                _devModelPref = value;
            }
        }

        /// <summary>
        /// Returns exactly what was stored, so null and empty strings come back as they went in.
        /// </summary>
        public string PreferredCommandLineHooks
        {
            get
            {
                return _cmdLineHooks;
            }
            set
            {
                _cmdLineHooks = value;
            }
        }

        public bool CloseProgressDialogsOnCompletion
        {
            get
            {
                return _closeProgressDialogsWhenCompleted;
            }
            set
            {
                _closeProgressDialogsWhenCompleted = value;
            }
        }

        public bool ShowTabOnSSMSStart
        {
            get
            {
                return _showTabOnSSMSStart;
            }
            set
            {
                _showTabOnSSMSStart = value;
            }
        }

        /// <summary>
        /// Returns the stored string, not a version computed from any loaded assembly.
        /// </summary>
        public string AssemblyVersion
        {
            get
            {
                return _assemblyVersion;
            }
            set
            {
                _assemblyVersion = value;
            }
        }

        /// <summary>
        /// The two tooltip flags and the interactive-help flag are independent fields, so setting
        /// one never changes the others.
        /// </summary>
        public bool PostAddToolTipDismissed
        {
            get
            {
                return _postAddToolTipDismissed;
            }
            set
            {
                _postAddToolTipDismissed = value;
            }
        }

        public bool PostLinkToolTipDismissed
        {
            get
            {
                return _postLinkToolTipDismissed;
            }
            set
            {
                _postLinkToolTipDismissed = value;
            }
        }

        public bool PostConflictInteractiveHelpShown
        {
            get
            {
                return _postConflictInteractiveHelpShown;
            }
            set
            {
                _postConflictInteractiveHelpShown = value;
            }
        }

        /// <summary>
        /// A plain flag with no link to any other state; it does not reset when the other flags
        /// change.
        /// </summary>
        public bool PreviouslyLinked
        {
            get
            {
                return _previouslyLinked;
            }
            set
            {
                _previouslyLinked = value;
            }
        }

        public bool ShowServerNameOnTabs
        {
            get
            {
                return _showServerNameOnTabs;
            }
            set
            {
                _showServerNameOnTabs = value;
            }
        }

        /// <summary>
        /// Coordinates are stored as given; nothing clamps them to a screen or relates them to
        /// width and height.
        /// </summary>
        public int ShowHistoryFormX
        {
            get
            {
                return _showHistoryFormX;
            }
            set
            {
                _showHistoryFormX = value;
            }
        }

        public int ShowHistoryFormY
        {
            get
            {
                return _showHistoryFormY;
            }
            set
            {
                _showHistoryFormY = value;
            }
        }

        /// <summary>
        /// Width and height accept zero or negative values without complaint.
        /// </summary>
        public int ShowHistoryFormWidth
        {
            get
            {
                return _showHistoryFormWidth;
            }
            set
            {
                _showHistoryFormWidth = value;
            }
        }

        public int ShowHistoryFormHeight
        {
            get
            {
                return _showHistoryFormHeight;
            }
            set
            {
                _showHistoryFormHeight = value;
            }
        }

        /// <summary>
        /// The maximized flag is kept apart from the four numbers, so setting it true leaves the
        /// stored X, Y, width and height untouched.
        /// </summary>
        public bool ShowHistoryFormMaximized
        {
            get
            {
                return _showHistoryFormMaximized;
            }
            set
            {
                _showHistoryFormMaximized = value;
            }
        }

        /// <summary>
        /// Same unchecked storage as the history form, kept in a separate set of fields so the two
        /// forms never share a position.
        /// </summary>
        public int RevertChangesFormX
        {
            get
            {
                return _revertChangesFormX;
            }
            set
            {
                _revertChangesFormX = value;
            }
        }

        public int RevertChangesFormY
        {
            get
            {
                return _revertChangesFormY;
            }
            set
            {
                _revertChangesFormY = value;
            }
        }

        public int RevertChangesFormWidth
        {
            get
            {
                return _revertChangesFormWidth;
            }
            set
            {
                _revertChangesFormWidth = value;
            }
        }

        public int RevertChangesFormHeight
        {
            get
            {
                return _revertChangesFormHeight;
            }
            set
            {
                _revertChangesFormHeight = value;
            }
        }

        public bool RevertChangesFormMaximized
        {
            get
            {
                return _revertChangesFormMaximized;
            }
            set
            {
                _revertChangesFormMaximized = value;
            }
        }

        /// <summary>
        /// Configure-data geometry is stored independently of the other forms, with the same lack
        /// of range checks.
        /// </summary>
        public int ConfigureDataFormX
        {
            get
            {
                return _configureDataFormX;
            }
            set
            {
                _configureDataFormX = value;
            }
        }

        public int ConfigureDataFormY
        {
            get
            {
                return _configureDataFormY;
            }
            set
            {
                _configureDataFormY = value;
            }
        }

        public int ConfigureDataFormWidth
        {
            get
            {
                return _configureDataFormWidth;
            }
            set
            {
                _configureDataFormWidth = value;
            }
        }

        public int ConfigureDataFormHeight
        {
            get
            {
                return _configureDataFormHeight;
            }
            set
            {
                _configureDataFormHeight = value;
            }
        }

        public bool ConfigureDataFormMaximized
        {
            get
            {
                return _configureDataFormMaximized;
            }
            set
            {
                _configureDataFormMaximized = value;
            }
        }

        /// <summary>
        /// Configure-filtering geometry follows the same pattern; writes here affect no other
        /// form's fields.
        /// </summary>
        public int ConfigureFilteringFormX
        {
            get
            {
                return _configureFilteringFormX;
            }
            set
            {
                _configureFilteringFormX = value;
            }
        }

        public int ConfigureFilteringFormY
        {
            get
            {
                return _configureFilteringFormY;
            }
            set
            {
                _configureFilteringFormY = value;
            }
        }

        public int ConfigureFilteringFormWidth
        {
            get
            {
                return _configureFilteringFormWidth;
            }
            set
            {
                _configureFilteringFormWidth = value;
            }
        }

        public int ConfigureFilteringFormHeight
        {
            get
            {
                return _configureFilteringFormHeight;
            }
            set
            {
                _configureFilteringFormHeight = value;
            }
        }

        public bool ConfigureFilteringFormMaximized
        {
            get
            {
                return _configureFilteringFormMaximized;
            }
            set
            {
                _configureFilteringFormMaximized = value;
            }
        }

        /// <summary>
        /// Returns the stored value as-is, with no lookup or fallback when it is null.
        /// </summary>
        public string CommandPromptExecutable
        {
            get
            {
                return _commandPromptExecutable;
            }
            set
            {
                _commandPromptExecutable = value;
            }
        }

        public bool DisplaySqlSourceControlToolbar
        {
            get
            {
                return _displaySqlSourceControlToolbar;
            }
            set
            {
                _displaySqlSourceControlToolbar = value;
            }
        }

        public bool StartedForTheFirstTime
        {
            get
            {
                return _startedForTheFirstTime;
            }
            set
            {
                _startedForTheFirstTime = value;
            }
        }

        /// <summary>
        /// The value is only stored here; nothing converts, clamps or schedules anything with it.
        /// </summary>
        public int ToastNotificationDelayInMilliseconds
        {
            get
            {
                return _toastNotificationDelayInMilliseconds;
            }
            set
            {
                _toastNotificationDelayInMilliseconds = value;
            }
        }

        /// <summary>
        /// Any string is accepted, with no comparison against known values.
        /// </summary>
        public string UpdateChannel
        {
            get
            {
                return _updateChannel;
            }
            set
            {
                _updateChannel = value;
            }
        }

        public bool EnableLockIcons
        {
            get
            {
                return _enableLockIcons;
            }
            set
            {
                _enableLockIcons = value;
            }
        }

        public bool IncludeDependenciesCheckbox
        {
            get
            {
                return _includeDependenciesCheckbox;
            }
            set
            {
                _includeDependenciesCheckbox = value;
            }
        }

        /// <summary>
        /// The pull and push confirmation flags are separate fields, so one can be on while the
        /// other is off.
        /// </summary>
        public bool ShowPullConfirmation
        {
            get
            {
                return _showPullConfirmation;
            }
            set
            {
                _showPullConfirmation = value;
            }
        }

        public bool ShowPushConfirmation
        {
            get
            {
                return _showPushConfirmation;
            }
            set
            {
                _showPushConfirmation = value;
            }
        }

        /// <summary>
        /// Only a stored flag; this class runs no refresh logic of its own for it to switch off.
        /// </summary>
        public bool DisableAutoRefresh
        {
            get
            {
                return _disableAutoRefresh;
            }
            set
            {
                _disableAutoRefresh = value;
            }
        }

        public bool AlwaysEnableMigrationsPage
        {
            get
            {
                return _alwaysEnableMigrationsPage;
            }
            set
            {
                _alwaysEnableMigrationsPage = value;
            }
        }

        /// <summary>
        /// Discards both arguments, so a key-based write never reaches the typed fields, and a
        /// later GetValue for the same key still returns null.
        /// </summary>
        public void SetValue(string key, object value)
        {
        }

        /// <summary>
        /// Returns null for every key, even one that matches a property that has been set.
        /// </summary>
        public object GetValue(string key)
        {
            return null;
        }

        /// <summary>
        /// Also null for every key, so callers get no default to fall back on.
        /// </summary>
        public object GetDefaultValue(string key)
        {
            return null;
        }

        /// <summary>
        /// Ignores both flags and returns a new zero-length array on each call, so enumeration by
        /// key finds no options.
        /// </summary>
        public string[] GetKeys(bool get, bool set)
        {
            return new string[0];
        }
    }
}
