using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine
{
    public abstract partial class ObjectCollections
    {
        /// <summary>
        /// The kinds of object that have a collection of their own in a database (the kinds the
        /// constructor maps to a collection), in that order.
        /// </summary>
        public static IEnumerable<ObjectType> AvailableObjectCollectionTypes
        {
            get
            {
                return s_ObjectCollectionTypes ?? (s_ObjectCollectionTypes = new[]
                {
                    ObjectType.Table, ObjectType.Function, ObjectType.Default, ObjectType.Rule, ObjectType.User,
                    ObjectType.Role, ObjectType.UserDefinedType, ObjectType.View, ObjectType.StoredProcedure,
                    ObjectType.Trigger, ObjectType.DdlTrigger, ObjectType.Schema, ObjectType.ClrAssembly,
                    ObjectType.MessageType, ObjectType.Synonym, ObjectType.Contract, ObjectType.Queue,
                    ObjectType.XmlSchemaCollection, ObjectType.Service, ObjectType.Route, ObjectType.EventNotification,
                    ObjectType.PartitionFunction, ObjectType.PartitionScheme, ObjectType.ServiceBinding,
                    ObjectType.Certificate, ObjectType.SymmetricKey, ObjectType.AsymmetricKey, ObjectType.FullTextCatalog,
                    ObjectType.FullTextStoplist, ObjectType.ExtendedProperty, ObjectType.Sequence,
                    ObjectType.SearchPropertyLists, ObjectType.SecurityPolicy
                });
            }
        }
    }
}
