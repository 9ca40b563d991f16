using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;

namespace ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.User
{
    /// <summary>
    /// Who last changed an object, as the polling query (over the server's default trace) found it, and how that
    /// lookup went.
    /// </summary>
    public sealed class AssociatedUser
    {
        public AssociatedUser(AssociatedUserState state, bool isCurrentUser)
        {
            State = state;
            IsCurrentUser = isCurrentUser;
        }

        public AssociatedUserState State { get; }

        /// <summary>Whether the change was made by the user running the add-in.</summary>
        public bool IsCurrentUser { get; }

        /// <summary>
        /// The grid's tooltip on the user cell: why the lookup failed, worded as the commit
        /// notification words it; null (no tooltip) when it succeeded.
        /// </summary>
        public string ToolTip
        {
            get
            {
                switch (State)
                {
                    case AssociatedUserState.DefaultTraceNotSupported: return UiStrings.DefaultTraceNotSupportedWarningText;
                    case AssociatedUserState.DefaultTraceNoRequiredPermissions: return UiStrings.DefaultTracePermissionsWarningText;
                    case AssociatedUserState.DefaultTraceDisabled: return UiStrings.DefaultTraceSwitchedOffWarningText;
                    case AssociatedUserState.PollingQueryTimeout: return UiStrings.PollingQueryTimeoutWarningText;
                    case AssociatedUserState.PollingQueryPermissionsError: return UiStrings.PollingQueryPermissionsWarningText;
                    default: return null;
                }
            }
        }

        /// <summary>
        /// The help shown when the user cell is clicked; null (none): no help topic of these
        /// resources covers the lookup's states.
        /// </summary>
        public string InteractiveHelpResourceId => null;
    }
}
