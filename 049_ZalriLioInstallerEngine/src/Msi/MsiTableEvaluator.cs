using System.Collections.Generic;
using System.Linq;
using ZalriLio.Installer.Logging;
using ZalriLio.InstallerEngine.Interfaces;

namespace ZalriLio.InstallerEngine.Msi
{
    public class MsiTableEvaluator
    {
        private static readonly ILog s_Log = LogManager.GetLogger("MsiTableEvaluator");

        /// <summary>
        /// Matched by exact, case-sensitive name.
        /// </summary>
        private static readonly string[] s_ActionsToIgnore =
            {"FindRelatedProducts"}; // Custom actions we don't want to run.

        /// <summary>
        /// For each of the given actions that is not on the ignore list, evaluate its Condition
        /// against the specified MSI package and, if it holds, run the action.
        /// </summary>
        /// <param name="actions"></param>
        /// <param name="package"></param>
        public static void RunActionsFromProjectItem(IEnumerable<IMsiConditionalAction> actions, MSIPackage package)
        {
            if (actions == null)
            {
                return;
            }

            foreach (var action in actions)
            {
                // Logged before the ignore check, so skipped actions still appear in the log.
                s_Log.Info($"Evaluating condition '{action.Condition}' for action '{action.ActionName}'...");

                if (s_ActionsToIgnore.Contains(action.ActionName)) continue;
                // An empty condition evaluates as met, so actions without one always run.
                if (!package.EvaluateExpression(action.Condition)) continue;

                // A failing action is only logged by DoAction; it does not stop the loop.
                s_Log.Info($"Running action '{action.ActionName}'...");
                package.DoAction(action.ActionName);
            }
        }

        /// <summary>
        /// Evaluate the Condition of each of the given launch conditions against the specified
        /// MSI package.
        /// Returns false if a launch condition is not met.
        /// </summary>
        /// <param name="launchConditions"></param>
        /// <param name="package"></param>
        public static bool LaunchConditionsFromProjectItemAreMet(IEnumerable<IMsiLaunchCondition> launchConditions, MSIPackage package)
        {
            // Any stops at the first failing condition, so later conditions are not evaluated.
            return !FailingLaunchConditions(launchConditions, package).Any();
        }

        public static IEnumerable<string> GetLaunchConditionMessagesFromProjectItem(IEnumerable<IMsiLaunchCondition> launchConditions, MSIPackage package)
        {
            // Lazy: conditions are evaluated each time the result is enumerated, not when this
            // returns.
            return FailingLaunchConditions(launchConditions, package).Select(launchCondition => launchCondition.Description);
        }

        private static IEnumerable<IMsiLaunchCondition> FailingLaunchConditions(IEnumerable<IMsiLaunchCondition> launchConditions, MSIPackage package) 
        {
            // Null or empty conditions are skipped. A null launchConditions throws on first
            // enumeration, not at the call.
            foreach (var launchCondition in launchConditions.Where(lc => !string.IsNullOrEmpty(lc.Condition)))
            {
                s_Log.Info($"Evaluating condition '{launchCondition.Description}'...");
                if (!package.EvaluateExpression(launchCondition.Condition))
                {
                    yield return launchCondition;
                }
            }
        }
    }
}
