/*
 * Handler signature taking a sender and PasswordsRequiredEventArgs.
 */
namespace ZalriLio.SQLDataGenerator.Engine
{
    public delegate void PasswordsRequiredDelegate(object sender, PasswordsRequiredEventArgs prea);
}
