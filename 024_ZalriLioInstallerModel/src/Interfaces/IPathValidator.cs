/*
 * Classifies an install path as valid or gives the reason it fails. Several later names are
 * aliases, so TooManyDirectories and UnknownError both equal OtherInvalid.
 */
namespace ZalriLio.Installer.Model.Interfaces
{
    public enum PathValidity
    {
        Valid,
        NullOrEmpty,
        TooLong,
        HasInvalidCharacters,
        OtherInvalid,
        Ok = Valid,
        Invalid = OtherInvalid,
        InvalidCharacters = HasInvalidCharacters,
        TooManyDirectories = OtherInvalid,
        UnknownError = OtherInvalid
    }

    public interface IPathValidator
    {
        PathValidity Validate(IInstallPath path);
    }
}
