/*
 * Supplies an essential requirement that reports unmet on every read, with a fixed user-facing
 * description, so any gate that depends on it fails.
 */
using ZalriLio.Installer.Model.Interfaces;

namespace ZalriLio.Installer.Adapter
{
    // Requirement placeholder that is never fulfilled
    internal class NeverFulfilledRequirement : IRequirement
    {
        public bool IsMet
        {
            get { return false; }
        }

        public string Description
        {
            get { return UserFacingStrings.NeverFulfilledRequirement_Description; }
        }

        public RequirementType Type
        {
            get { return RequirementType.Essential; }
        }
    }
}
