/*
 * Bundles the licence, options, add-in services and command registrar offered to plugins. Each is
 * stored exactly as passed to the constructor and exposed through a read-only property.
 */
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Plugins.Host
{
    public class PluginServices : IPluginServices
    {
        private readonly ILicence _promptLicence;
        private readonly ISqlPromptOptions _options;
        private readonly IDteAddinServices _dteServices;
        private readonly ICommandRegistrar _commands;


        public ILicence PromptLicence
        {
            get { return _promptLicence; }
        }

        public ISqlPromptOptions Options
        {
            get { return _options; }
        }

        /// <summary>
        /// Returns the value passed as the services argument of the constructor.
        /// </summary>
        public IDteAddinServices AddinServices
        {
            get { return _dteServices; }
        }

        public ICommandRegistrar PromptCommands
        {
            get { return _commands; }
        }

        /// <summary>
        /// Arguments are stored without checks, so a null one only shows up when a plugin reads
        /// that property.
        /// </summary>
        public PluginServices(ILicence promptLicence, ISqlPromptOptions options, IDteAddinServices services, ICommandRegistrar promptCommands)
        {
            _promptLicence = promptLicence;
            _options = options;
            _dteServices = services;
            _commands = promptCommands;
        }
    }
}
