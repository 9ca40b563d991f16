namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs
{
    /// <summary>
    /// An HTTPS certificate the server offered that is not trusted; handed to
    /// IReadOnlyVcsCallbacks.ShouldAcceptHttpsCertificate for the user to accept or reject.
    /// </summary>
    public interface IHttpsCertificateError
    {
    }
}
