/*
 * Turns an essential item into a requirement whose outcome is fixed once, inside the constructor.
 * Evaluate either forces the requirement to met when checks are suppressed, or asks the item
 * whether it is missing. Because the setters are private and only Evaluate assigns them, IsMet and
 * Description never change after construction.
 */
using System.Collections.Generic;
using ZalriLio.Installer.Logging;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.InstallerEngine.Interfaces;

namespace ZalriLio.Installer.Adapter
{
    internal class EssRequirement : IRequirement
    {
        private static readonly ILog s_Log = LogManager.GetLogger("EssRequirement");
        private readonly IEssentialItem m_Item;
        private readonly ICollection<IMsiLaunchCondition> m_msiLaunchConditions;

        public EssRequirement(IEssentialItem item, ICollection<IMsiLaunchCondition> msiLaunchConditions, bool suppressChecks)
        {
            m_Item = item;
            m_msiLaunchConditions = msiLaunchConditions;
            // Runs before the constructor returns, so IsMet is already final when the caller first
            // reads it.
            Evaluate(suppressChecks);
        }

        public bool IsMet { get; private set; }
        public string Description { get; private set; }

        public RequirementType Type
        {
            get { return RequirementType.Essential; }
        }

        /// <summary>
        /// Description is assigned only when the requirement fails. It stays null when the item is
        /// present or when checks are suppressed.
        /// </summary>
        private void Evaluate(bool suppressChecks)
        {
            if (suppressChecks)
            {
                IsMet = true;
                s_Log.Info("Suppressing checks for " + m_Item.Name);
                return;
            }

            IsMet = !m_Item.IsMissing();
            if (!IsMet)
            {
                Description = "Error: " + m_Item.ErrorMessage;
            }
        }
    }
}
