/*
 * Holds one collection per kind of database object and offers typed, by-enum and by-name access to
 * them. The constructor builds a map from ObjectType to lambdas that read the current field, so a
 * collection assigned after construction is still found. GetObjectCollectionOrDefault is the
 * single by-enum lookup: GetObjectCollectionByType turns its misses into an ArgumentException, and
 * GetAllObjects, GetDatabaseObject and TotalObjectCount walk
 * Database.AvailableObjectCollectionTypes through it. Comments, assembly data and XML schema data
 * sit in lazily created blob stores. SortObjectsInCollections sorts the extended properties of
 * objects in a fixed set of collections, and derived classes supply Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ZalriLio.DalbeBex.Engine.DatabaseCollaborators;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;

namespace ZalriLio.DalbeBex.Engine
{
	public abstract partial class ObjectCollections : IDatabaseObjects, IDisposable, IFullDatabaseObjects
	{
        /// <summary>
        /// Collection fields start null; the type map reads them through lambdas at lookup time, so
        /// assigning a field later changes what every by-enum lookup returns.
        /// </summary>
        protected Tables                        m_Tables;
        protected Functions                     m_Functions;
        protected ForeignKeys                   m_ForeignKeys;
        protected Defaults                      m_Defaults;
        protected Rules                         m_Rules;
        protected Users							m_Users;
		protected Roles							m_Roles;
		protected UserDefinedTypes				m_UserDefinedTypes;
        protected Views                         m_Views;
        protected StoredProcedures              m_StoredProcedures;
		protected License						m_License;
		protected Triggers						m_Triggers;
		protected DdlTriggers					m_DdlTriggers;
		protected Schemas						m_Schemas;

		/// <summary>
		/// Exposed as Assemblies and mapped under ObjectType.ClrAssembly, so the field name does
		/// not match the enum name.
		/// </summary>
		protected ClrAssemblies					m_Assemblies;

		protected MessageTypes					m_MessageTypes;
		protected Synonyms						m_Synonyms;
		protected Contracts						m_Contracts;
		protected Queues						m_Queues;

		protected XmlSchemaCollections			m_XmlSchemaCollections;

		protected Services						m_Services;

		protected Routes						m_Routes;
		protected EventNotifications			m_EventNotifications;
		protected PartitionFunctions			m_PartitionFunctions;

		protected PartitionSchemes				m_PartitionSchemes;

		protected ServiceBindings				m_ServiceBindings;

		protected Certificates					m_Certificates;
        protected SymmetricKeys                 m_SymmetricKeys;
        protected AsymmetricKeys                m_AsymmetricKeys;

		protected Sequences						m_Sequences;
		protected SearchPropertyLists			m_SearchPropertyLists;

        protected Dependencies                  m_Dependencies;
        /// <summary>
        /// Only the builder is created up front; m_Dependencies itself starts null until assigned.
        /// </summary>
        protected DependenciesBuilder           m_DependenciesBuilder = new DependenciesBuilder();

        /// <summary>
        /// A generic collection rather than a dedicated class, yet it is still registered in the
        /// type map and in the typed getter like the others.
        /// </summary>
        protected DatabaseObjectCollection<SecurityPolicy> m_SecurityPolicies;
	
		protected Dependencies m_AssemblyDependencies;
        /// <summary>
        /// A second dependency pair kept apart from m_Dependencies; again only the builder exists
        /// at construction.
        /// </summary>
        protected DependenciesBuilder m_AssemblyDependenciesBuilder = new DependenciesBuilder();

		/// <summary>
		/// The wrapper's factory makes an empty store, and both the property getter and setter go
		/// through the wrapper's Value, so reads never see the backing field directly.
		/// </summary>
		private readonly LazyWithOverride<SerializableBlobStore>		m_CommentsLazy = new LazyWithOverride<SerializableBlobStore>(() => new SerializableBlobStore());
		protected SerializableBlobStore m_Comments { get { return m_CommentsLazy.Value; } set { m_CommentsLazy.Value = value; } }

		private readonly LazyWithOverride<SerializableBlobStore> m_AssemblyDataLazy = new LazyWithOverride<SerializableBlobStore>(() => new SerializableBlobStore());
		protected SerializableBlobStore m_AssemblyData { get { return m_AssemblyDataLazy.Value; } set { m_AssemblyDataLazy.Value = value; } }
        
        private readonly LazyWithOverride<SerializableBlobStore> m_XmlSchemaDataLazy = new LazyWithOverride<SerializableBlobStore>(() => new SerializableBlobStore());
        protected SerializableBlobStore m_XMLSchemaData { get { return m_XmlSchemaDataLazy.Value; } set { m_XmlSchemaDataLazy.Value = value; } }

		protected ExtendedProperties			m_ExtendedProperties;

        protected FullTextCatalogs              m_FullTextCatalogs;

        protected FullTextStoplists             m_FullTextStoplists;

        protected List<Database>                m_SecondaryDatabases;

        /// <summary>
        /// Unlike most collection properties, the setter is internal rather than protected, so code
        /// elsewhere in the assembly can replace the collection.
        /// </summary>
        public ExtendedProperties ExtendedProperties
        {
            get { return m_ExtendedProperties; }
            internal set { m_ExtendedProperties = value; }
        }

        public Tables Tables
        {
            get { return m_Tables; }
            protected set { m_Tables = value; }
        }

        public StoredProcedures StoredProcedures
        {
            get { return m_StoredProcedures; }
            protected set { m_StoredProcedures = value; }
        }

        public Views Views
        {
            get { return m_Views; }
            protected set { m_Views = value; }
        }

        public Defaults Defaults
        {
            get { return m_Defaults; }
            protected set { m_Defaults = value; }
        }

        public UserDefinedTypes UserDefinedTypes
        {
            get { return m_UserDefinedTypes; }
            protected set { m_UserDefinedTypes = value; }
        }

        public Rules Rules
        {
            get { return m_Rules; }
            protected set { m_Rules = value; }
        }

        /// <summary>
        /// Internal, and ForeignKey has no entry in the type map, so by-enum lookups,
        /// GetAllObjects, TotalObjectCount and GetDatabaseObjects&lt;T&gt; never reach this
        /// collection.
        /// </summary>
        internal ForeignKeys ForeignKeys
        {
            get { return m_ForeignKeys; }
            set { m_ForeignKeys = value; }
        }

        public Functions Functions
        {
            get { return m_Functions; }
            protected set { m_Functions = value; }
        }

        public Users Users
        {
            get { return m_Users; }
            protected set { m_Users = value; }
        }

        /// <summary>
        /// Internal like ForeignKeys, but Trigger does have a type-map entry, so triggers still
        /// appear in by-enum lookups and counts.
        /// </summary>
        internal Triggers Triggers
        {
            get { return m_Triggers; }
            set { m_Triggers = value; }
        }

        /// <summary>
        /// Yields procedures, then triggers, DML and DDL, then views, then functions; Cast rejects
        /// a null source, so all five fields must be assigned before this getter is read.
        /// </summary>
        internal IEnumerable<ISessionSetObject> ISessionSetObjects
        {
            get { return m_StoredProcedures.Cast<ISessionSetObject>().Concat(m_Triggers.Cast<ISessionSetObject>()).Concat(m_DdlTriggers.Cast<ISessionSetObject>()).Concat(m_Views.Cast<ISessionSetObject>()).Concat(m_Functions.Cast<ISessionSetObject>()); }
        }

        public DdlTriggers DdlTriggers
        {
            get { return m_DdlTriggers; }
            protected set { m_DdlTriggers = value; }
        }

        public Roles Roles
        {
            get { return m_Roles; }
            protected set { m_Roles = value; }
        }

        public Schemas Schemas
        {
            get { return m_Schemas; }
            protected set { m_Schemas = value; }
        }

        public ClrAssemblies Assemblies
        {
            get { return m_Assemblies; }
            protected set { m_Assemblies = value; }
        }

        public MessageTypes MessageTypes
        {
            get { return m_MessageTypes; }
            protected set { m_MessageTypes = value; }
        }

        public Synonyms Synonyms
        {
            get { return m_Synonyms; }
            protected set { m_Synonyms = value; }
        }

        public EventNotifications EventNotifications
        {
            get { return m_EventNotifications; }
            protected set { m_EventNotifications = value; }
        }

        public Routes Routes
        {
            get { return m_Routes; }
            protected set { m_Routes = value; }
        }

        public Queues Queues
        {
            get { return m_Queues; }
            protected set { m_Queues = value; }
        }

        public Contracts Contracts
        {
            get { return m_Contracts; }
            protected set { m_Contracts = value; }
        }

        public Services Services
        {
            get { return m_Services; }
            protected set { m_Services = value; }
        }

        public XmlSchemaCollections XmlSchemaCollections
        {
            get { return m_XmlSchemaCollections; }
            protected set { m_XmlSchemaCollections = value; }
        }

        public PartitionSchemes PartitionSchemes
        {
            get { return m_PartitionSchemes; }
            protected set { m_PartitionSchemes = value; }
        }

        public PartitionFunctions PartitionFunctions
        {
            get { return m_PartitionFunctions; }
            protected set { m_PartitionFunctions = value; }
        }

        public ServiceBindings ServiceBindings
        {
            get { return m_ServiceBindings; }
            protected set { m_ServiceBindings = value; }
        }

        public Certificates Certificates
        {
            get { return m_Certificates; }
            protected set { m_Certificates = value; }
        }

        public SymmetricKeys SymmetricKeys
        {
            get { return m_SymmetricKeys; }
            protected set { m_SymmetricKeys = value; }
        }

        public AsymmetricKeys AsymmetricKeys
        {
            get { return m_AsymmetricKeys; }
            protected set { m_AsymmetricKeys = value; }
        }

        public FullTextCatalogs FullTextCatalogs
        {
            get { return m_FullTextCatalogs; }
            protected set { m_FullTextCatalogs = value; }
        }

        public SearchPropertyLists SearchPropertyLists
        {
            get { return m_SearchPropertyLists; }
            protected set { m_SearchPropertyLists = value; }
        }

        public Sequences Sequences
        {
            get { return m_Sequences; }
            protected set { m_Sequences = value; }
        }

        public FullTextStoplists FullTextStoplists
        {
            get { return m_FullTextStoplists; }
            protected set { m_FullTextStoplists = value; }
        }

        public DatabaseObjectCollection<SecurityPolicy> SecurityPolicies { get { return m_SecurityPolicies; } protected set { m_SecurityPolicies = value; } }

        /// <summary>
        /// Reading this creates the store on first access if none was assigned; callers only get
        /// the IBlobStore view of it.
        /// </summary>
        internal IBlobStore Comments
		{
			get { return m_Comments; }
		}

		internal IBlobStore AssemblyData
		{
			get { return m_AssemblyData; }
		}

        internal IBlobStore XMLSchemaData
        {
            get { return m_XMLSchemaData; }
        }

        /// <summary>
        /// Adds the size of each collection listed in Database.AvailableObjectCollectionTypes, and
        /// for tables also each table's indexes and check constraints. Example: 2 tables holding 3
        /// indexes and 1 check constraint in total, plus 5 views, gives 2 + 5 + 3 + 1 = 11.
        /// </summary>
        public int TotalObjectCount
        {
            get
            {
				int count = 0;

				foreach (ObjectType type in Database.AvailableObjectCollectionTypes)
				{
					// Goes through GetObjectCollectionByType, so a listed type with no map entry
					// or an unassigned field throws ArgumentException instead of being counted as
					// zero.
					ICollection<IDatabaseObject> collection = GetObjectCollectionByType(type).AsReadOnly();
					count += collection.Count;

					// Index and Constraint are in the no-collection list, so without this step
					// indexes and check constraints would be left out of the total.
					if (type == ObjectType.Table)
					{
						foreach (IDatabaseObject databaseObject in collection)
						{
							// The cast relies on the Table collection holding only Table objects;
							// any other item would throw InvalidCastException.
							Table table = (Table)databaseObject;
							count += table.Indexes.Count;
							count += table.CheckConstraints.Count;
						}
					}
				}

				return count;
            }
        }

	    /// <summary>
	    /// Both helpers sort only each object's ExtendedProperties; together they cover 21
	    /// collections, and kinds such as synonyms, services, certificates and keys are not
	    /// touched.
	    /// </summary>
	    internal void SortObjectsInCollections()
		{
			SortExtendedProperties();
			SortDatabaseObjects();
		}

		/// <summary>
		/// Sorts extended properties for 12 kinds of object; a foreach over an unassigned
		/// collection field throws NullReferenceException, so all of them must be set before
		/// sorting.
		/// </summary>
		private void SortDatabaseObjects()
        {
			foreach (ClrAssembly clrAssembly in Assemblies) 
			{
				clrAssembly.ExtendedProperties.Sort();
			}

			foreach (Contract contract in Contracts) 
			{
				contract.ExtendedProperties.Sort();
			}

			foreach (DdlTrigger ddlTrigger in DdlTriggers) 
			{
				ddlTrigger.ExtendedProperties.Sort();
			}

			foreach (EventNotification eventNotification in EventNotifications) 
			{
				eventNotification.ExtendedProperties.Sort();
			}

			foreach (MessageType messageType in MessageTypes) 
			{
				messageType.ExtendedProperties.Sort();
			}

			foreach (PartitionFunction partitionFunction in PartitionFunctions) 
			{
				partitionFunction.ExtendedProperties.Sort();
			}

			foreach (PartitionScheme partitionScheme in PartitionSchemes) 
			{
				partitionScheme.ExtendedProperties.Sort();
			}

			foreach (Queue queue in Queues) 
			{
				queue.ExtendedProperties.Sort();
			}

			foreach (Route route in Routes) 
			{
				route.ExtendedProperties.Sort();
			}

			foreach (Schema schema in Schemas) 
			{
				schema.ExtendedProperties.Sort();
			}

			foreach (ServiceBinding serviceBinding in ServiceBindings) 
			{
				serviceBinding.ExtendedProperties.Sort();
			}

			foreach (XmlSchemaCollection xmlSchemaCollection in XmlSchemaCollections) 
			{
				xmlSchemaCollection.ExtendedProperties.Sort();
			}
        }        

		/// <summary>
		/// Covers the other 9 kinds: tables, views, procedures, functions, users, roles, rules,
		/// defaults and user-defined types.
		/// </summary>
		private void SortExtendedProperties()
		{
			foreach (Table table in Tables)
			{
				table.ExtendedProperties.Sort();
			}

			foreach (View view in Views)
			{
                view.ExtendedProperties.Sort();
			}

			foreach (StoredProcedure procedure in StoredProcedures)
			{
				procedure.ExtendedProperties.Sort();
			}

			foreach (Function function in Functions)
			{
                function.ExtendedProperties.Sort();
			}

			foreach (User user in Users)
			{
				user.ExtendedProperties.Sort();
			}

			foreach (Role role in Roles)
			{
				role.ExtendedProperties.Sort();
			}

			foreach (Rule rule in Rules)
			{
				rule.ExtendedProperties.Sort();
			}

			foreach (Default defaultObj in Defaults)
			{
				defaultObj.ExtendedProperties.Sort();
			}

			foreach (UserDefinedType userDefinedType in UserDefinedTypes)
			{
                userDefinedType.ExtendedProperties.Sort();
			}
		}

        /// <summary>
        /// Lazy: nothing is read until the result is enumerated, and each enumeration reads the
        /// fields as they are at that moment. It uses the OrDefault lookup, so an unmapped type is
        /// not reported as ArgumentException the way TotalObjectCount reports it.
        /// </summary>
        public IEnumerable<IDatabaseObject> GetAllObjects()
        {
            return Database.AvailableObjectCollectionTypes.SelectMany(type => GetObjectCollectionOrDefault(type).AsReadOnly());
        }

        /// <summary>
        /// Throws when the type has no map entry, for example ObjectType.Index, and also when the
        /// entry exists but its field is still null, since the selector then returns null.
        /// </summary>
        public INonReadOnlyCollection GetObjectCollectionByType(ObjectType type)
        {
            var collection = GetObjectCollectionOrDefault(type);
            if (collection == null) throw new ArgumentException("Invalid type value supplied. Type: " + type, "type");
            return collection;
        }

        /// <summary>
        /// No null check on the lookup, and the indexer's result is returned as is, with no
        /// fallback to other types.
        /// </summary>
        public IDatabaseObject GetDatabaseObject(string name, ObjectType type)
        {
            var collection = GetObjectCollectionOrDefault(type);
            return collection.AsReadOnly()[name];
        }

        /// <summary>
        /// Searches collections in the order of Database.AvailableObjectCollectionTypes and returns
        /// the first match, so if two kinds share a name the earlier type wins; returns null when
        /// no collection has the name.
        /// </summary>
        public IDatabaseObject GetDatabaseObject(string name)
        {
            foreach (ObjectType objectType in Database.AvailableObjectCollectionTypes)
            {
                // Uses the throwing lookup, so a listed type without a map entry or with an
                // unassigned field aborts the search with ArgumentException.
                IDatabaseObject returnObj = GetObjectCollectionByType(objectType).AsReadOnly()[name];

                if (returnObj != null)
                {
                    return returnObj;
                }
            }

            return null;
        }

        /// <summary>
        /// Matches typeof(T) exactly, so a type derived from Table does not match Table. The as
        /// cast yields null when the field is unassigned or the collection does not implement
        /// IDatabaseObjects&lt;T&gt;, and an unlisted T such as ForeignKey throws
        /// NotImplementedException.
        /// </summary>
        public IDatabaseObjects<T> GetDatabaseObjects<T>() where T : IDatabaseObject
		    {
            var type = typeof(T);
            if (type == typeof(Table)) 						                                 return m_Tables as IDatabaseObjects<T>;
            if (type == typeof(Function)) 					                                 return m_Functions as IDatabaseObjects<T>;
            if (type == typeof(Default)) 					                                    return m_Defaults as IDatabaseObjects<T>;
            if (type == typeof(Rule)) 						                                return m_Rules as IDatabaseObjects<T>;
            if (type == typeof(User)) 						                                return m_Users as IDatabaseObjects<T>;
            if (type == typeof(Role)) 						                                 return m_Roles as IDatabaseObjects<T>;
            if (type == typeof(UserDefinedType)) 			                                return m_UserDefinedTypes as IDatabaseObjects<T>;
            if (type == typeof(View)) 						                            return m_Views as IDatabaseObjects<T>;
            if (type == typeof(StoredProcedure)) 			                                 return m_StoredProcedures as IDatabaseObjects<T>;
            if (type == typeof(Trigger)) 					                               return m_Triggers as IDatabaseObjects<T>;
            if (type == typeof(DdlTrigger))			                                return m_DdlTriggers as IDatabaseObjects<T>;
            if (type == typeof(Schema)) 		                                                   return m_Schemas as IDatabaseObjects<T>;
            if (type == typeof(ClrAssembly))		                                                return m_Assemblies as IDatabaseObjects<T>;
            if (type == typeof(MessageType))		                                               return m_MessageTypes as IDatabaseObjects<T>;
            if (type == typeof(Synonym))   			                                 return m_Synonyms as IDatabaseObjects<T>;
            if (type == typeof(Contract)) 			                                   return m_Contracts as IDatabaseObjects<T>;
            if (type == typeof(Queue))             			                                  return m_Queues as IDatabaseObjects<T>;
            if (type == typeof(XmlSchemaCollection))                                        return m_XmlSchemaCollections as IDatabaseObjects<T>;
            if (type == typeof(Service))		                                                       return m_Services as IDatabaseObjects<T>;
            if (type == typeof(Route))              		                                          return m_Routes as IDatabaseObjects<T>;
            if (type == typeof(EventNotification))		                                           return m_EventNotifications as IDatabaseObjects<T>;
            if (type == typeof(PartitionFunction))	                                             return m_PartitionFunctions as IDatabaseObjects<T>;
            if (type == typeof(PartitionScheme))	                                                 return m_PartitionSchemes as IDatabaseObjects<T>;
            if (type == typeof(ServiceBinding))		                                              return m_ServiceBindings as IDatabaseObjects<T>;
            if (type == typeof(Certificate))		                                                    return m_Certificates as IDatabaseObjects<T>;
            if (type == typeof(SymmetricKey))		                                                   return m_SymmetricKeys as IDatabaseObjects<T>;
            if (type == typeof(AsymmetricKey))		                                                 return m_AsymmetricKeys as IDatabaseObjects<T>;
            if (type == typeof(FullTextCatalog))                                                   return m_FullTextCatalogs as IDatabaseObjects<T>;
            if (type == typeof(FullTextStoplist))                                                    return m_FullTextStoplists as IDatabaseObjects<T>;
            if (type == typeof(ExtendedProperty)) 		                                                  return m_ExtendedProperties as IDatabaseObjects<T>;
            if (type == typeof(Sequence)) 			                               return m_Sequences as IDatabaseObjects<T>;
            if (type == typeof(SearchPropertyList))      				                       return m_SearchPropertyLists as IDatabaseObjects<T>;
		    if (type == typeof(SecurityPolicy))      				                               return m_SecurityPolicies as IDatabaseObjects<T>;

		    throw new NotImplementedException(string.Format("Object getter for {0} not defined", type));
		    }

        /// <summary>
        /// Values are selectors, not collections, so the map is built once while the fields it
        /// points to may still be null.
        /// </summary>
        private readonly Dictionary<ObjectType, Func<INonReadOnlyCollection>>  m_ObjectTypeCollections;

        /// <summary>
        /// The lambdas capture this, so each one reads whatever its field holds at call time;
        /// adding a new collection kind needs an entry here as well as in
        /// GetDatabaseObjects&lt;T&gt;.
        /// </summary>
        protected ObjectCollections()
        {
            m_ObjectTypeCollections = new Dictionary<ObjectType, Func<INonReadOnlyCollection>>()
                {
                    {ObjectType.Table, () => m_Tables},
                    {ObjectType.Function, () => m_Functions},
                    {ObjectType.Default, () => m_Defaults},
                    {ObjectType.Rule, () => m_Rules},
                    {ObjectType.User, () => m_Users},
                    {ObjectType.Role, () => m_Roles},
                    {ObjectType.UserDefinedType, () => m_UserDefinedTypes},
                    {ObjectType.View, () => m_Views},
                    {ObjectType.StoredProcedure, () => m_StoredProcedures},
                    {ObjectType.Trigger, () => m_Triggers},
                    {ObjectType.DdlTrigger, () => m_DdlTriggers},
                    {ObjectType.Schema, () => m_Schemas},
                    {ObjectType.ClrAssembly, () => m_Assemblies},
                    {ObjectType.MessageType, () => m_MessageTypes},
                    {ObjectType.Synonym, () => m_Synonyms},
                    {ObjectType.Contract, () => m_Contracts},
                    {ObjectType.Queue, () => m_Queues},
                    {ObjectType.XmlSchemaCollection, () => m_XmlSchemaCollections},
                    {ObjectType.Service, () => m_Services},
                    {ObjectType.Route, () => m_Routes},
                    {ObjectType.EventNotification, () => m_EventNotifications},
                    {ObjectType.PartitionFunction, () => m_PartitionFunctions},
                    {ObjectType.PartitionScheme, () => m_PartitionSchemes},
                    {ObjectType.ServiceBinding, () => m_ServiceBindings},
                    {ObjectType.Certificate, () => m_Certificates},
                    {ObjectType.SymmetricKey, () => m_SymmetricKeys},
                    {ObjectType.AsymmetricKey, () => m_AsymmetricKeys},
                    {ObjectType.FullTextCatalog, () => m_FullTextCatalogs},
                    {ObjectType.FullTextStoplist, () => m_FullTextStoplists},
                    {ObjectType.ExtendedProperty, () => m_ExtendedProperties},
                    {ObjectType.Sequence, () => m_Sequences},
                    {ObjectType.SearchPropertyLists, () => m_SearchPropertyLists},
                    {ObjectType.SecurityPolicy, () => m_SecurityPolicies},
                };
        }

        /// <summary>
        /// Returns null in two cases the caller cannot tell apart: the type has no entry, or its
        /// field has not been assigned yet.
        /// </summary>
        internal INonReadOnlyCollection GetObjectCollectionOrDefault(ObjectType type)
        {
            Func<INonReadOnlyCollection> collectionSelector;
            return m_ObjectTypeCollections.TryGetValue(type, out collectionSelector) ? collectionSelector() : null;
        }

        /// <summary>
        /// None of these five has an entry in the type map, so GetObjectCollectionByType throws
        /// ArgumentException for each of them.
        /// </summary>
        protected static readonly ObjectType[] s_ObjectTypesWithNoCollection = new ObjectType[] {
              ObjectType.ForeignKey,
              ObjectType.Index,
              ObjectType.Key,
              ObjectType.Constraint,
              ObjectType.SchemaVersioning
          };
			  protected static IEnumerable<ObjectType> s_ObjectCollectionTypes;

        /// <summary>
        /// Derived classes decide what to release; nothing in this class frees its collections or
        /// blob stores itself.
        /// </summary>
        public abstract void Dispose();
	}
}
