/*
 * Read-only pair of a requirement's description and type, with a constructor internal to its
 * assembly.
 */
using ZalriLio.Installer.Model.Interfaces;

namespace ZalriLio.Installer.UI.Model
{
	public class UnmetRequirement
    {
		internal UnmetRequirement(string description, RequirementType type)
        {
			Description = description;
			Type = type;
        }

		public string Description { get; }

		public RequirementType Type { get; }
	}
}
