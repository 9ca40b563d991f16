namespace ZalriLio.SQLSourceControl.Engine.Model.Vcs
{
    /// <summary>
    /// The answer to a sign-in prompt. The empty result means no credentials were supplied.
    /// </summary>
    public class AuthenticationResult : UsernameResult
    {
        public AuthenticationResult()
        {
        }

        public AuthenticationResult(string username, string password, bool succeeded)
            : base(username, succeeded)
        {
            Password = password;
        }

        public string Password { get; }
    }
}
