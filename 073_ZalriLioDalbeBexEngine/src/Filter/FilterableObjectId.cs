namespace ZalriLio.DalbeBex.Engine.Filter
{
    using System;
    using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
    using ZalriLio.Shared.ComparisonInterfaces.TSql;

    /// <summary>
    ///     Minimal container representing the filterable properties of a database object
    /// </summary>
    public class FilterableObjectId : IDatabaseObject, ITSqlObject, ICanExistenceCheck
    {
        private readonly string m_Owner;

        private readonly string m_Name;

        private readonly ObjectType m_ObjectType;

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="name"></param>
        /// <param name="objectType"></param>
        public FilterableObjectId(string owner, string name, ObjectType objectType)
        {
            m_Owner = owner;
            m_Name = name;
            m_ObjectType = objectType;
        }

        #region IDatabaseObject Members

        /// <summary>
        /// Only Name, Owner and ObjectType hold data. Every other interface member throws
        /// InvalidOperationException.
        /// </summary>
        bool IDatabaseObject.Equals(IDatabaseObject target, ComparisonContext context)
        {
            throw new InvalidOperationException("The FilterableObjectId is meant only as a container Name, Owner and ObjectType");
        }

        bool IDatabaseObject.Equals(IDatabaseObject target, Options options)
        {
            throw new InvalidOperationException("The FilterableObjectId is meant only as a container Name, Owner and ObjectType");
        }

        string ITSqlObject.FullyQualifiedName
        {
            get { throw new InvalidOperationException("The FilterableObjectId is meant only as a container Name, Owner and ObjectType"); }
        }

        string ITSqlObject.QualifiedName
        {
            get { throw new InvalidOperationException("The FilterableObjectId is meant only as a container Name, Owner and ObjectType"); }
        }

        /// <summary>
        ///     Name of the <see cref="FilterableObjectId"/>
        /// </summary>
        /// <seealso cref="IDatabaseObject.Name"/>
        public string Name
        {
            get { return m_Name; }
        }

        /// <summary>
        ///     Owner of the <see cref="FilterableObjectId"/>
        /// </summary>
        /// <seealso cref="IDatabaseObject.Owner"/>
        public string Owner
        {
            get { return m_Owner; }
        }

        Database IDatabaseObject.Database
        {
            get { throw new InvalidOperationException("The FilterableObjectId is meant only as a container Name, Owner and ObjectType"); }
        }

        #endregion

        /// <summary>
        ///     ObjectType of the <see cref="FilterableObjectId"/>
        /// </summary>
        /// <seealso cref="IDatabaseObject.ObjectType"/>
        public ObjectType ObjectType
        {
            get { return m_ObjectType; }
        }

        /// <summary>
        ///     Convert a <see cref="Difference"/> of any number of possible classes into a 
        ///     <see cref="FilterableObjectIds"/> object. This object contains the <see cref="FilterableObjectIds.Left"/>
        ///     and <see cref="FilterableObjectIds.Right"/> components of the <see cref="Difference"/>.
        /// </summary>
        /// <remarks>
        ///     Some types of difference do not exist in one of the two sets used to create
        ///     the difference.
        ///     In this scenario, the field is left as null.
        /// </remarks>
        /// <param name="difference"></param>
        /// <returns></returns>
        public static FilterableObjectIds GetFilterableObjectIds(Difference difference)
        {
            // One side is null when the difference has an object on only one side.
            return new FilterableObjectIds(
                GetFilterableObjectId(difference.ObjectIn1), 
                GetFilterableObjectId(difference.ObjectIn2));
        }

        private static FilterableObjectId GetFilterableObjectId(IDatabaseObject databaseObject)
        {
            // A null database object maps to a null id rather than to an empty container.
            return databaseObject != null ? 
                new FilterableObjectId(databaseObject.Owner, databaseObject.Name, databaseObject.ObjectType) : 
                null;
        }
    }
}
