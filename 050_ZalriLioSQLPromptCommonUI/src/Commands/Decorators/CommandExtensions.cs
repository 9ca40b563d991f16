using System;
using System.Diagnostics;
using System.Linq;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Platform.Client;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.Decorators
{
    /// <summary>
    /// Each call wraps the command in a new outermost layer, so the order of calls is the order of
    /// the layers.
    /// </summary>
    public static class CommandExtensions
    {
        /// <summary>
        /// Unlike the other helpers, this does not guard against being applied twice.
        /// </summary>
        public static ICommand IsZalrilio(this ICommand command)
        {
            return new IsZalrilioCommandDecorator(command);
        }

        /// <summary>
        /// The DEBUG-only check stops the same gate from being added twice to one chain.
        /// </summary>
        public static ICommand RequiresLicense(this ICommand command, ILicensingStatus licensingStatus)
        {
            command.AssertChainDoesNotContainAnyOf(typeof(LicensedFeatureDecorator));
            return new LicensedFeatureDecorator(command, licensingStatus);
        }

        /// <summary>
        /// The DEBUG-only check stops the same gate from being added twice to one chain.
        /// </summary>
        public static ICommand RequiresZalrilioPlatform(this ICommand command, IPlatformAvailabilityChecker platformAvailabilityChecker)
        {
            command.AssertChainDoesNotContainAnyOf(typeof(ZalrilioPlatformFeatureDecorator));
            return new ZalrilioPlatformFeatureDecorator(command, platformAvailabilityChecker);
        }

        /// <summary>
        /// Only the same decorator type is rejected. Other gates may still sit in the chain.
        /// </summary>
        public static ICommand RequiresLicenseFeature(this ICommand command, ILicence licence, LicenseFeature feature)
        {
            command.AssertChainDoesNotContainAnyOf(typeof(LicenseFeatureDecorator));            
            return new LicenseFeatureDecorator(command, licence, feature);
        }

        /// <summary>
        /// Commands used from the editor window should use this decorator.
        /// This was added after it was noticed that autosuggest caused an exception. Autosuggest is triggered
        /// by pressing CTRL+Space in a session managed by ZalriLio client. The client looks up bound commands by their
        /// name. That's why we need to transform command names to unique (per-session) names.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="nameOverride">optional name to use for this command (if null then command's original name is used)</param>
        /// <returns>decorated command with an adjusted name</returns>
        public static ICommand ForContextMenu(this ICommand command, string nameOverride = null)
        {
            return new ContextMenuDecorator(command, nameOverride);
        }
        
        /// <summary>
        /// Also conditional, so the whole call, including building the type array, is dropped
        /// outside DEBUG builds.
        /// </summary>
        [Conditional("DEBUG")]
        private static void AssertChainDoesNotContainAnyOf(this ICommand command, params Type[] decoratorTypes)
        {
            AbstractCommandDecorator.AssertChainDoesNotContainAnyOf(command, decoratorTypes);
        }
    }
}
