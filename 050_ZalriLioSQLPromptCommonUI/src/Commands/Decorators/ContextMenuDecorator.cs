/*
 * Adjusts a wrapped command for menu use: it can replace the name, fixes ImageId at 101 and
 * reports no default bindings.
 */
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.Decorators
{
    public class ContextMenuDecorator : AbstractCommandDecorator
    {
        public ContextMenuDecorator(ICommand decorated, string newCommandName = null) : base(decorated)
        {
            _commandName = newCommandName;
        }

        /// <summary>
        /// A null override, which is the default, falls back to the wrapped command's name.
        /// </summary>
        public override string Name => _commandName ?? base.Name;

        protected override string DecoratorName => "ContextMenu";

        public override int ImageId => 101;

        private readonly string _commandName;
        private static readonly string[] _emptyBindings = new string[0];

        public override string[] DefaultBindings => _emptyBindings;
    }
}
