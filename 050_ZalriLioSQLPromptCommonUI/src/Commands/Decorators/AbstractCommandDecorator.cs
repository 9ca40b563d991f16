/*
 * Base for command wrappers that forward every ICommand member to an inner command, so a subclass
 * overrides only the members it gates or changes. Decorators nest into chains, and the debug-only
 * check walks those chains.
 */
using System;
using System.Diagnostics;
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.Decorators
{
    public abstract class AbstractCommandDecorator : ICommand
    {
        private readonly ICommand _decorated;

        public virtual string Name => _decorated.Name;
        public virtual CommandStatus Status => _decorated.Status;
        public virtual string Caption => _decorated.Caption;
        public virtual string Tooltip => _decorated.Tooltip;
        public virtual int ImageId => _decorated.ImageId;
        public virtual string[] DefaultBindings => _decorated.DefaultBindings;

        protected abstract string DecoratorName { get; }

        protected AbstractCommandDecorator(ICommand decorated)
        {
            _decorated = decorated ?? throw new ArgumentNullException("decorated");
        }

        public virtual void Execute()
        {
            _decorated.Execute();
        }

        /// <summary>
        /// With Conditional("DEBUG"), every call to this method is dropped unless DEBUG is defined,
        /// so the duplicate-decorator check throws only in debug builds.
        /// </summary>
        [Conditional("DEBUG")]
        internal static void AssertChainDoesNotContainAnyOf(ICommand root, params Type[] decoratorTypes)
        {
            if (root is null)
            {
                return;
            }

            var match = FindFirstOfType(root, decoratorTypes);
            if (match != null)
            {
                throw new InvalidOperationException($"ICommand '{root}' has '{match}' in its decorator chain, which matches one of the types in '{string.Join<Type>(", ", decoratorTypes)}'");
            }
        }

        /// <summary>
        /// Tests the given command first, then follows _decorated while the current node is an
        /// AbstractCommandDecorator, stopping at the first non-decorator. For
        /// LicensedFeatureDecorator(ContextMenuDecorator(cmd)) and types {ContextMenuDecorator},
        /// the outer layer misses and the inner one is returned; IsInstanceOfType also matches
        /// subclasses.
        /// </summary>
        private static ICommand FindFirstOfType(ICommand root, params Type[] decoratorTypes)
        {
            if (Array.Exists(decoratorTypes, type => type.IsInstanceOfType(root)))
            {
                return root;
            }

            return root is AbstractCommandDecorator decorator 
                ? FindFirstOfType(decorator._decorated, decoratorTypes)
                : null;
        }

        public override string ToString()
        {
            return $"{DecoratorName}({_decorated}, status => {Status})";
        }
    }
}
