/*
 * User kinds numbered from 1, so default(UserType), which is 0, names no member.
 */
namespace ZalriLio.DalbeBex.Engine
{
    public enum UserType
    {
        SqlUser = 1,
        WindowsUser = 2,
        CertificateUser = 3,
        AsymmetricKeyUser = 4
    }
}
