/*
 * Base for wrappers that present an engine object through IDatabaseObjectWrapper. It holds the
 * wrapped object and derives the system-object and sysobjects identity members from the interfaces
 * that object implements. Naming, ownership, database and type are left to subclasses. SetWrapped
 * lets code in the assembly swap the wrapped object later.
 */
namespace Dependencies
{
    using ZalriLio.DependencyViewer.Engine;
    using ZalriLio.DalbeBex.Engine;
    using System;

    internal abstract class WrappedObject : IDatabaseObjectWrapper
    {
        protected object wrapped;

        public WrappedObject(object wrapped)
        {
            this.wrapped = wrapped;
        }

        public abstract string FullyQualifiedName { get; }

        public abstract bool HasFullyQualifiedName { get; }

        public abstract bool HasOwner { get; }

        public abstract bool HasDalbeBexDatabase { get; }

        public abstract bool IsDalbeBexIDatabaseObject { get; }

        public virtual bool IsSysObjectsIdentifiable =>
            ((this.wrapped is ISysobjectIdentifiable) || (this.wrapped is Trigger));

        /// <summary>
        /// False unless the wrapped object implements IIsSystemObject and also reports itself as a
        /// system object.
        /// </summary>
        public virtual bool IsSystemObject =>
            ((this.wrapped is IIsSystemObject) && ((IIsSystemObject) this.wrapped).IsSystemObject);

        public abstract string Name { get; }

        public abstract string Owner { get; }

        public abstract DependencyViewerObjectType ObjectType { get; }

        /// <summary>
        /// Yields 0 when the wrapped object does not implement ISysobjectIdentifiable.
        /// </summary>
        public virtual int SysObjectsID =>
            ((this.wrapped as ISysobjectIdentifiable) == null) ? 0 : ((ISysobjectIdentifiable) this.wrapped).SysobjectID;

        public abstract ZalriLio.DalbeBex.Engine.Database Database { get; }

        public virtual object Wrapped =>
            this.wrapped;

        /// <summary>
        /// Unlike the constructor, this rejects null with ArgumentNullException.
        /// </summary>
        internal void SetWrapped(object newWrapped)
        {
            if (newWrapped == null)
            {
                throw new ArgumentNullException("newWrapped");
            }
            this.wrapped = newWrapped;
        }
    }
}
