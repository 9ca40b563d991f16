namespace ZalriLio.SQLSourceControl.Engine.Model.Vcs
{
    /// <summary>
    /// The answer to a prompt for a user name only; the sign-in prompt's answer is one too
    /// (written from the callers: the user callbacks hand on the sign-in form's answer as it).
    /// </summary>
    public class UsernameResult
    {
        public UsernameResult()
        {
        }

        public UsernameResult(string username, bool succeeded)
        {
            Username = username;
            Succeeded = succeeded;
        }

        public string Username { get; }

        public bool Succeeded { get; }
    }
}
