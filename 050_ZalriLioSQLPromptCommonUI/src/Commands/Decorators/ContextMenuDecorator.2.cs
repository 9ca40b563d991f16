/*
 * Adapts a command for context menus: behaviour is delegated unchanged, but the name can be
 * overridden, the image id is fixed and default key bindings are dropped.
 */
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.Decorators
{
    public class ContextMenuDecorator : AbstractCommandDecorator
    {
        /// <summary>
        /// One shared empty array serves every instance.
        /// </summary>
        private static readonly string[] EMPTY_BINDINGS = new string[0];
        private readonly string _commandName;

        public ContextMenuDecorator(ICommand decorated, string newCommandName = null)
            : base(decorated)
        {
            _commandName = newCommandName;
        }

        /// <summary>
        /// A null override falls back to the wrapped command's name.
        /// </summary>
        public override string Name => _commandName ?? base.Name;

        protected override string DecoratorName => "ContextMenu";

        public override int ImageId => 101;

        public override string[] DefaultBindings => EMPTY_BINDINGS;
    }
}
