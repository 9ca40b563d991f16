using System;
using ZalriLio.SqlPrompt.Core.Features;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.Decorators
{
    /// <summary>
    /// Extension methods to create <see cref="AbstractCommandDecorator"></see> Instances
    /// </summary>
    public static class CommandExtensions
    {
        /// <summary>
        /// Defines that a command has to be only available if the given product feature is enabled
        /// </summary>
        /// <returns>A <see cref="ICommand"/> that wraps the original command</returns>
        public static ICommand ProductFeature(this ICommand command, ProductFeature feature)
        {
            return new ProductFeatureCommandDecorator(command, feature);
        }

        /// <summary>
        /// Defines that a command has to be only available if the current user is an internal employee
        /// </summary>
        /// <returns>A <see cref="ICommand"/> that wraps the original command</returns>
        public static ICommand IsZalrilio(this ICommand command, bool promptTeamOnly = false)
        {
            return new IsZalrilioCommandDecorator(command, promptTeamOnly);
        }

        /// <summary>
        /// Defines that a command has a full license that is not expired
        /// </summary>
        /// <returns>A <see cref="ICommand"/> that wraps the original command</returns>
        public static ICommand RequiresLicense(this ICommand command, ILicensingStatus licensingStatus)
        {
            return new LicensedFeatureDecorator(command, licensingStatus);
        }

        /// <summary>
        /// Adapts a command for use in a context menu, optionally under another name
        /// </summary>
        /// <returns>A <see cref="ICommand"/> that wraps the original command</returns>
        public static ICommand ForContextMenu(this ICommand command, string nameOverride = null)
        {
            return new ContextMenuDecorator(command, nameOverride);
        }

        /// <summary>
        /// Asserts that the decorator chain contains none of the given types. This assert will only work in DEBUG mode.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        static void AssertChainDoesNotContainAnyOf(this ICommand command, params Type[] decoratorTypes)
        {
#if DEBUG
            AbstractCommandDecorator.AssertChainDoesNotContainAnyOf(command, decoratorTypes);
#endif
        }
    }
}
