/*
 * Adapts a CheckConstraint to the WrappedObject shape used by the dependency viewer, exposing only
 * its name and its object type. The other identity members report that the value is absent: the
 * Has and Is flags return false, while FullyQualifiedName, Owner and Database throw
 * InvalidOperationException with a resource message.
 */
namespace Dependencies
{
    using ZalriLio.DependencyViewer.Engine;
    using ZalriLio.DalbeBex.Engine;
    using System;
    using System.Resources;

    internal class CheckConstraintWrapper : WrappedObject
    {
        private const string NotAvailableKey = "ERR_NOTAVAILABLE";
        private static readonly ResourceManager resources = ResourceManagerFactory.CreateResourceManager(typeof(FileGroupDependencyObject));

        /// <summary>
        /// The base constructor stores the argument before this check runs, but a null constraint
        /// still ends construction with ArgumentNullException.
        /// </summary>
        internal CheckConstraintWrapper(CheckConstraint constraint) : base(constraint)
        {
            if (constraint == null)
            {
                throw new ArgumentNullException("constraint");
            }
        }

        /// <summary>
        /// Casts the stored object, so this yields null if SetWrapped later replaced it with
        /// something that is not a CheckConstraint.
        /// </summary>
        public CheckConstraint Constraint =>
            (Wrapped as CheckConstraint);

        public override string FullyQualifiedName =>
            throw new InvalidOperationException(resources.GetString("ERR_NOTAVAILABLE"));

        public override ZalriLio.DalbeBex.Engine.Database Database
        {
            get
            {
                throw new InvalidOperationException(resources.GetString("ERR_NOTAVAILABLE"));
            }
        }

        public override bool HasFullyQualifiedName =>
            false;

        public override bool HasOwner =>
            false;

        public override bool HasDalbeBexDatabase =>
            false;

        public override bool IsDalbeBexIDatabaseObject =>
            false;

        public override string Name =>
            Constraint.Name;

        public override string Owner =>
            throw new InvalidOperationException(resources.GetString("ERR_NOTAVAILABLE"));

        public override DependencyViewerObjectType ObjectType =>
            DependencyViewerObjectType.CheckConstraint;
    }
}
