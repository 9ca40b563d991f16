/*
 * Rebuilds the style-selection commands from the current styles and keeps the command registrar in
 * step, remembering the last built set between calls.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;
using Format.Engine.Styles;
using Format.Engine.Styles.Loading;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.FormattingMenu
{
    public sealed class FormattingContextMenuCommands
    {
        private readonly ICommandRegistrar _commandRegistrar;
        private readonly IStylesSource _stylesSource;
        private readonly IActiveStyleTracker _activeStyleTracker;

        /// <summary>
        /// Starts empty, so the first RecreateCommands call unregisters nothing.
        /// </summary>
        private IEnumerable<ICommand> _commands = Enumerable.Empty<ICommand>();

        public FormattingContextMenuCommands(ICommandRegistrar commandRegistrar,
            IStylesSource stylesSource,
            IActiveStyleTracker activeStyleTracker)
        {
            _commandRegistrar = commandRegistrar;
            _stylesSource = stylesSource;
            _activeStyleTracker = activeStyleTracker;
        }

        public IEnumerable<ICommand> RecreateCommands()
        {
            var styles = _stylesSource.GetStyles().ToList();
            var commands = new CommandsFactory(_activeStyleTracker).CreateCommands(styles);

            // Matching is by Name. For a previous set {A, B} and a new set {B, C}, A is
            // unregistered and C is registered. B is left registered as it was, because its name
            // is already known to the registrar.
            foreach (var command in _commands.Where(l1 => commands.All(l2 => l1.Name != l2.Name)))
            {
                _commandRegistrar.UnregisterCommand(command.Name);
            }

            var commandsToRegister = commands.Where(command => !_commandRegistrar.IsRegisteredCommand(command.Name)).ToList();
            _commandRegistrar.RegisterCommands(commandsToRegister);

            _commands = commands;
            return commands;
        }
    }
}
