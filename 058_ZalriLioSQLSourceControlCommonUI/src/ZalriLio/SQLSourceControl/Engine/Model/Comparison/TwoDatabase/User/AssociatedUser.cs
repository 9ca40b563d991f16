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
    }
}
