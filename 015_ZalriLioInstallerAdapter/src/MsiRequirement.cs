/*
 * Decides whether an MSI product's launch conditions pass on this machine. It opens the product's
 * package, runs the configured requirement actions and collects the messages of failing
 * conditions. IsMet and Description are settled in the constructor, and Type is always Warning.
 */
using System;
using System.IO;
using System.Linq;
using ZalriLio.Installer.Logging;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.InstallerEngine;
using ZalriLio.InstallerEngine.Interfaces;
using ZalriLio.InstallerEngine.Msi;

namespace ZalriLio.Installer.Adapter
{
    class MsiRequirement : IRequirement
    {
        private static readonly ILog s_Log = LogManager.GetLogger("MsiRequirement");
        private readonly IEngineProduct m_Item;

        public MsiRequirement(IEngineProduct item,
            bool suppressChecks)
        {
            m_Item = item;
            Type = RequirementType.Warning;
            if (suppressChecks)
            {
                // With checks suppressed the requirement counts as met and Description stays null.
                IsMet = true;
                s_Log.Info("Suppressing checks for " + item.Name);
                return;
            }

            IsMet = EvaluateIsMet();
        }

        public bool IsMet { get; }

        public string Description { get; private set; }

        public RequirementType Type { get; }

        private bool EvaluateIsMet()
        {
            var isMet = true;
            try
            {
                using (
                    var msiPackage =
                        new MSIPackage(Path.Combine(Directory.GetCurrentDirectory(), m_Item.InternalMsiName)))
                {
                    MsiTableEvaluator.RunActionsFromProjectItem(m_Item.MsiActionsForRequirements, msiPackage);
                    var conditionValues = MsiTableEvaluator.GetLaunchConditionMessagesFromProjectItem(m_Item.LaunchConditions, msiPackage);
                    // Any returned condition message means unmet, and the messages become the
                    // description, one per line.
                    if (conditionValues.ToArray().Any())
                    {
                        isMet = false;
                        Description = string.Join(Environment.NewLine, conditionValues.ToArray());
                    }
                }
            }
            catch (MsiException e)
            {
                s_Log.Error("Failed to evaluate MSI requirements", e);
                // MSI failures add the described error code to the package-error text; any other
                // exception gives that text alone, and both count as unmet.
                Description = UserFacingStrings.MsiRequirements_PackageError + " " + e.ErrorCode.Describe();
                isMet = false;
            }
            catch (Exception e)
            {
                s_Log.Error("Failed to evaluate MSI requirements", e);
                Description = UserFacingStrings.MsiRequirements_PackageError;
                isMet = false;
            }
            return isMet;
        }
    }
}
