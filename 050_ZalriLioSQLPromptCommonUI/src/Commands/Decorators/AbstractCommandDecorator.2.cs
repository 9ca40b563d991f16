using System;
using System.Diagnostics;
using System.Linq;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.Decorators
{
    /// <summary>
    /// abstract implementation of <see cref="ICommand"/> to simplify creation of decorated commands
    /// </summary>
    public abstract class AbstractCommandDecorator : ICommand
    {
        /// <summary>
        /// Every ICommand member forwards to this command unless a subclass overrides it, so
        /// decorators can be stacked into a chain.
        /// </summary>
        private readonly ICommand _decorated;

        /// <summary>
        /// Initialises the decorator by providing the command that should be executed instead
        /// of the default behavior.
        /// </summary>
        /// <param name="decorated">The decorated command with the default behavior</param>
        protected AbstractCommandDecorator(ICommand decorated)
        {
            // A chain must end in a real command; a null here would make every forwarded member
            // fail later.
            if (decorated == null)
            {
                throw new ArgumentNullException("decorated");
            }

            _decorated = decorated;
        }

        #region ICommand Members

        public virtual string Name => _decorated.Name;

        public virtual CommandStatus Status => _decorated.Status;

        public virtual string Caption => _decorated.Caption;

        public virtual string Tooltip => _decorated.Tooltip;

        public virtual int ImageId => _decorated.ImageId;

        public virtual string[] DefaultBindings => _decorated.DefaultBindings;

        public virtual void Execute()
        {
            _decorated.Execute();
        }

        #endregion

        protected abstract string DecoratorName { get; }

        /// <summary>
        /// Asserts that the decorator chain contains no decorator whose type is assignable to any of the provided types.
        /// This assert will only work in Debug mode.
        /// </summary>
        [Conditional("DEBUG")]
        internal static void AssertChainDoesNotContainAnyOf(ICommand root, params Type[] decoratorTypes)
        {
            // A null root passes silently; the method is removed entirely from non-DEBUG builds.
            if (root != null)
            {
                var entireChain = FindFirstOfType(root, decoratorTypes);
                if (entireChain != null)
                {
                    throw new InvalidOperationException(string.Format("ICommand '{0}' has '{1}' in its decorator chain, which matches one of the types in '{2}'", root, entireChain, string.Join(", ", decoratorTypes.Select(t => t.ToString()).ToArray())));
                }
            }
        }

        /// <summary>
        /// Returns the first command in the decorator chain whose type is assignable to any of the provided types, undecorated or null.
        /// </summary>
        internal static ICommand FindFirstOfType(ICommand root, params Type[] decoratorTypes)
        {
            // The root itself is tested first, so the outermost match is returned, including an
            // undecorated command.
            if (decoratorTypes.Any(type => type.IsAssignableFrom(root.GetType())))
            {
                return root;
            }

            var chainRoot = root as AbstractCommandDecorator;
            // A command that is not a decorator ends the chain; the search stops here with no
            // match.
            if (chainRoot == null)
            {
                return null;
            }

            return FindFirstOfType(chainRoot._decorated, decoratorTypes);
        }

        public override string ToString()
        {
            // Nests recursively, e.g. "ContextMenu(LicensedFeature(X, status=>...), status=>...)",
            // with each level showing its own effective status.
            return $"{DecoratorName}({_decorated}, status=>{Status})";
        }
    }
}
