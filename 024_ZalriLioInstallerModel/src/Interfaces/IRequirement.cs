/*
 * A condition on installing: whether it is met, its description and its type. Essential is an
 * alias of CannotInstall.
 */
namespace ZalriLio.Installer.Model.Interfaces
{
    public enum RequirementType
    {
        CannotInstall,
        SameVersionAlreadyInstalled,
        LaterVersionAlreadyInstalled,
        Warning,
        Essential = CannotInstall
    }

    public interface IRequirement
    {
        bool IsMet { get; }

        string Description { get; }

        RequirementType Type { get; }
    }
}
