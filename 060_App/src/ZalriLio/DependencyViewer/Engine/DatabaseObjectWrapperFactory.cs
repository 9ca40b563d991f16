using System;
using System.Collections;
using System.Resources;
using Dependencies;
using ZalriLio.DependencyViewer.Engine;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Util;

namespace ZalriLio.DependencyViewer.Engine
{
    /// <summary>
    /// Creates IDependencyObject references for compare-engine objects and keeps one per wrapped
    /// object.
    /// </summary>
    internal class DatabaseObjectWrapperFactory
    {
        private const string FieldsNotSupportedResource = "ERR_FIELDSNOTSUPPORTED";

        private static readonly ResourceManager resourceManager;

        /// <summary>
        /// The <see cref="IDatabase"/> to which the <see cref="IDependencyObject"/> we
        /// create will belong.
        /// </summary>
        private readonly IDatabase database;

        /// <summary>
        /// Maps each wrapped SQL Compare object to its <see cref="IDependencyObject"/>.
        /// </summary>
        private readonly IDictionary objectsByWrapped;

        internal IDependencyObject this[object dalbeBexObject]
        {
            get
            {
                // Returns null for an object that has not been wrapped.
                return objectsByWrapped[dalbeBexObject] as IDependencyObject;
            }
        }

        internal ICollection DalbeBexObjects
        {
            get
            {
                return objectsByWrapped.Keys;
            }
        }

        internal DatabaseObjectWrapperFactory(IDatabase database)
        {
            this.database = database;
            objectsByWrapped = new Hashtable();
        }

        internal void RegisterWrapper(IDependencyObject dependencyObject)
        {
            object obj = dependencyObject.Object.Wrapped;
            // A second wrapper for an object that is already registered is ignored.
            if (!objectsByWrapped.Contains(obj))
            {
                objectsByWrapped.Add(obj, dependencyObject);
            }
        }

        internal IDependencyObject Wrap(IDatabaseObject databaseObject)
        {
            // Fields are rejected; only whole database objects are wrapped by this method.
            if (databaseObject is Field)
            {
                throw new ArgumentException(resourceManager.GetString("ERR_FIELDSNOTSUPPORTED"));
            }
            return CreateReference(new SqlDatabaseObjectWrapper(databaseObject));
        }

        internal IDependencyObject WrapIndex(ViewTableSuperClass viewTableSuperClass, Index index)
        {
            return CreateReference(new ViewIndexDependencyObject(viewTableSuperClass, index));
        }

        internal IDependencyObject WrapForeignKey(ForeignKey foreignKey)
        {
            return CreateReference(new ForeignKeyDependencyObject(foreignKey));
        }

        internal IDependencyObject WrapDefault(FileGroup2 fileGroup)
        {
            return CreateReference(new FileGroupDependencyObject(fileGroup));
        }

        internal IDependencyObject WrapCheckConstraint(CheckConstraint checkConstraint)
        {
            return CreateReference(new CheckConstraintWrapper(checkConstraint));
        }

        /// <summary>
        /// Determines whether we already have an <see cref="IDependencyObject"/>
        /// wrapping the given object
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        internal bool IsWrapped(object o)
        {
            return objectsByWrapped.Contains(o);
        }

        internal void Unregister(IDependencyObject dependencyObject)
        {
            objectsByWrapped.Remove(dependencyObject.Object.Wrapped);
        }

        /// <summary>
        /// Used when we force DalbeBex to refresh its information about a database object.
        /// This method, given the SQL Compare object wrapped by an <see cref="IDependencyObject"/>, and another
        /// instance of the underlying (i.e. the new version) SQL Compare object, replaces the old
        /// SQL Compare object with the new one.  Note that the new object must have the same SQL
        /// Compare objectType.
        /// </summary>
        /// <param name="oldDalbeBexObject">The SQL Compare object to replace</param>
        /// <param name="newDalbeBexObject">The SQL Compare object to replace with</param>
        internal void ReplaceDalbeBexObject(object oldDalbeBexObject, object newDalbeBexObject)
        {
            if (oldDalbeBexObject == null)
            {
                throw new ArgumentNullException("oldDalbeBexObject");
            }
            if (newDalbeBexObject == null)
            {
                throw new ArgumentNullException("newDalbeBexObject");
            }
            // Throws NullReferenceException if the old object was never wrapped or is not a
            // WrappedObject.
            IDependencyObject @interface = this[oldDalbeBexObject];
            ((@interface.Object as WrappedObject)).SetWrapped(newDalbeBexObject);
            objectsByWrapped.Remove(oldDalbeBexObject);
            // Add throws if the new object is already registered with another wrapper.
            objectsByWrapped.Add(newDalbeBexObject, @interface);
        }

        private IDependencyObject CreateReference(IDatabaseObjectWrapper wrapper)
        {
            IDependencyObject dependencyObject = new DependencyObjectReference(database, wrapper);
            // Add throws if this object was wrapped before, so check IsWrapped first.
            objectsByWrapped.Add(wrapper.Wrapped, dependencyObject);
            return dependencyObject;
        }

        static DatabaseObjectWrapperFactory()
        {
            resourceManager = ResourceManagerFactory.CreateResourceManager(typeof(DatabaseObjectWrapperFactory));
        }
    }
}
