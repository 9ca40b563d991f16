namespace ZalriLio.SQLSourceControl.Engine.Model.Vcs
{
    /// <summary>
    /// The answer to a sign-in prompt. The empty result means no credentials were supplied.
    /// </summary>
    public class AuthenticationResult
    {
        public AuthenticationResult()
        {
        }

        public AuthenticationResult(string username, string password, bool succeeded)
        {
            Username = username;
            Password = password;
            Succeeded = succeeded;
        }

        public string Username { get; }

        public string Password { get; }

        public bool Succeeded { get; }
    }
}
