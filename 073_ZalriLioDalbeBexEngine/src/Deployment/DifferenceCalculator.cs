/*
 * Routes one detected difference between two database models to the change calculator for its
 * object type, so that calculator can plan the SQL work for that object.
 * DifferenceCalculatorFactory builds the instance with every type-specific calculator already
 * wired to shared planning state, and CalculateDifferenceForNonEqualObject is then called once per
 * difference. That method first picks the rebuild flag for the requested direction and may record
 * a pending rename in the shared WorkFields. It then reads the target database's supported
 * features and switches on the difference's object type. Object types the target cannot host, such
 * as Service Broker objects on a target without broker support, get no planned work and produce a
 * warning through the out parameter instead.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;

#endregion

namespace ZalriLio.DalbeBex.Engine.Deployment
{
    /// <summary>
    /// Holds one change calculator per object type and dispatches to them. It keeps no per-call
    /// state of its own; its only side effect besides the calculators' work is writing the renamed
    /// object into the shared WorkFields.
    /// </summary>
    class DifferenceCalculator
    {
        /// <summary>
        /// Each calculator field is used only by the switch case for its own object type. The
        /// factory shares several of these instances with other calculators, so work planned here
        /// lands in the same planned-change collections that those calculators fill.
        /// </summary>
        private readonly FunctionChangesCalculator m_FunctionChangesCalculator;
        private readonly UserDefinedTypeChangesCalculator m_UserDefinedTypeChangesCalculator;
        private readonly TableChangesCalculator m_TableChangesCalculator;
        private readonly UserChangesCalculator m_UserChangesCalculator;
        private readonly RoleChangesCalculator m_RoleChangesCalculator;
        private readonly DefaultChangesCalculator m_DefaultChangesCalculator;
        private readonly RuleChangesCalculator m_RuleChangesCalculator;
        private readonly ViewChangesCalculator m_ViewChangesCalculator;
        private readonly StoredProcedureChangesCalculator m_StoredProcedureChangesCalculator;
        private readonly FullTextCatalogChangesCalculator m_FullTextCatalogChangesCalculator;
        private readonly SynonymChangesCalculator m_SynonymChangesCalculator;
        private readonly XmlSchemaCollectionChangesCalculator m_XmlSchemaCollectionChangesCalculator;
        private readonly ClrAssemblyChangesCalculator m_ClrAssemblyChangesCalculator;
        private readonly MessageTypeChangesCalculator m_MessageTypeChangesCalculator;
        private readonly ContractChangesCalculator m_ContractChangesCalculator;
        private readonly QueueChangesCalculator m_QueueChangesCalculator;
        private readonly ServiceChangesCalculator m_ServiceChangesCalculator;
        private readonly RouteChangesCalculator m_RouteChangesCalculator;
        private readonly EventNotificationChangesCalculator m_EventNotificationChangesCalculator;
        private readonly DdlTriggerChangesCalculator m_DdlTriggerChangesCalculator;
        private readonly PartitionFunctionChangesCalculator m_PartitionFunctionChangesCalculator;
        private readonly PartitionSchemeChangesCalculator m_PartitionSchemeChangesCalculator;
        private readonly ServiceBindingChangesCalculator m_ServiceBindingChangesCalculator;
        private readonly SchemaChangesCalculator m_SchemaChangesCalculator;
        private readonly CertificateChangesCalculator m_CertificateChangesCalculator;
        private readonly SymmetricKeyChangesCalculator m_SymmetricKeyChangesCalculator;
        private readonly AsymmetricKeyChangesCalculator m_AsymmetricKeyChangesCalculator;
        private readonly FullTextStoplistChangesCalculator m_FullTextStoplistChangesCalculator;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly SequenceChangesCalculator m_SequenceChangesCalculator;
        private readonly SearchPropertyListChangesCalculator m_SearchPropertyListChangesCalculator;
        private readonly SecurityPolicyChangesCalculator m_SecurityPolicyChangesCalculator;
        /// <summary>
        /// Shared working state for the whole calculation. This class writes only its
        /// RenamedObject, which other holders of the same WorkFields instance can then read.
        /// </summary>
        private readonly WorkFields m_WorkFields;

        /// <summary>
        /// Stores the injected calculators as given, without null checks. A null calculator would
        /// only surface as a NullReferenceException when its object type is dispatched.
        /// </summary>
        public DifferenceCalculator(
            FunctionChangesCalculator functionChangesCalculator,
            UserDefinedTypeChangesCalculator userDefinedTypeChangesCalculator,
            TableChangesCalculator tableChangesCalculator,
            UserChangesCalculator userChangesCalculator,
            RoleChangesCalculator roleChangesCalculator,
            DefaultChangesCalculator defaultChangesCalculator,
            RuleChangesCalculator ruleChangesCalculator,
            ViewChangesCalculator viewChangesCalculator,
            StoredProcedureChangesCalculator storedProcedureChangesCalculator,
            FullTextCatalogChangesCalculator fullTextCatalogChangesCalculator,
            SynonymChangesCalculator synonymChangesCalculator,
            XmlSchemaCollectionChangesCalculator xmlSchemaCollectionChangesCalculator,
            ClrAssemblyChangesCalculator clrAssemblyChangesCalculator,
            MessageTypeChangesCalculator messageTypeChangesCalculator,
            ContractChangesCalculator contractChangesCalculator,
            QueueChangesCalculator queueChangesCalculator,
            ServiceChangesCalculator serviceChangesCalculator,
            RouteChangesCalculator routeChangesCalculator,
            EventNotificationChangesCalculator eventNotificationChangesCalculator,
            DdlTriggerChangesCalculator ddlTriggerChangesCalculator,
            PartitionFunctionChangesCalculator partitionFunctionChangesCalculator,
            PartitionSchemeChangesCalculator partitionSchemeChangesCalculator,
            ServiceBindingChangesCalculator serviceBindingChangesCalculator,
            SchemaChangesCalculator schemaChangesCalculator,
            CertificateChangesCalculator certificateChangesCalculator,
            SymmetricKeyChangesCalculator symmetricKeyChangesCalculator,
            AsymmetricKeyChangesCalculator asymmetricKeyChangesCalculator,
            FullTextStoplistChangesCalculator fullTextStoplistChangesCalculator,
            ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator,
            SequenceChangesCalculator sequenceChangesCalculator,
            SearchPropertyListChangesCalculator searchPropertyListChangesCalculator,
            SecurityPolicyChangesCalculator securityPolicyChangesCalculator,
            WorkFields workFields)
        {
            m_FunctionChangesCalculator = functionChangesCalculator;
            m_UserDefinedTypeChangesCalculator = userDefinedTypeChangesCalculator;
            m_TableChangesCalculator = tableChangesCalculator;
            m_UserChangesCalculator = userChangesCalculator;
            m_RoleChangesCalculator = roleChangesCalculator;
            m_DefaultChangesCalculator = defaultChangesCalculator;
            m_RuleChangesCalculator = ruleChangesCalculator;
            m_ViewChangesCalculator = viewChangesCalculator;
            m_StoredProcedureChangesCalculator = storedProcedureChangesCalculator;
            m_FullTextCatalogChangesCalculator = fullTextCatalogChangesCalculator;
            m_SynonymChangesCalculator = synonymChangesCalculator;
            m_XmlSchemaCollectionChangesCalculator = xmlSchemaCollectionChangesCalculator;
            m_ClrAssemblyChangesCalculator = clrAssemblyChangesCalculator;
            m_MessageTypeChangesCalculator = messageTypeChangesCalculator;
            m_ContractChangesCalculator = contractChangesCalculator;
            m_QueueChangesCalculator = queueChangesCalculator;
            m_ServiceChangesCalculator = serviceChangesCalculator;
            m_RouteChangesCalculator = routeChangesCalculator;
            m_EventNotificationChangesCalculator = eventNotificationChangesCalculator;
            m_DdlTriggerChangesCalculator = ddlTriggerChangesCalculator;
            m_PartitionFunctionChangesCalculator = partitionFunctionChangesCalculator;
            m_PartitionSchemeChangesCalculator = partitionSchemeChangesCalculator;
            m_ServiceBindingChangesCalculator = serviceBindingChangesCalculator;
            m_SchemaChangesCalculator = schemaChangesCalculator;
            m_CertificateChangesCalculator = certificateChangesCalculator;
            m_SymmetricKeyChangesCalculator = symmetricKeyChangesCalculator;
            m_AsymmetricKeyChangesCalculator = asymmetricKeyChangesCalculator;
            m_FullTextStoplistChangesCalculator = fullTextStoplistChangesCalculator;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_SequenceChangesCalculator = sequenceChangesCalculator;
            m_SearchPropertyListChangesCalculator = searchPropertyListChangesCalculator;
            m_SecurityPolicyChangesCalculator = securityPolicyChangesCalculator;
            m_WorkFields = workFields;
        }

        /// <summary>
        /// Plans the work for one difference whose two sides are not equal. runOnTwo selects the
        /// direction: true reads difference.MustRebuildTo2 and may record a rename, while false
        /// reads MustRebuildTo1 and does not. sourceObject and targetObject are cast to the
        /// concrete type named by difference.DatabaseObjectType, so they must match it. A wrong
        /// type throws InvalidCastException, except in the user case, whose as-casts turn a
        /// mismatch into null. A null side passes through the direct casts unchanged. The planned
        /// work goes into the calculators' shared collections; only a warning comes back, and at
        /// most one per call.
        /// </summary>
        public void CalculateDifferenceForNonEqualObject(Differences differences, Difference difference, Options options, bool runOnTwo,
            IDatabaseObject sourceObject, IDatabaseObject targetObject, Database sourceDatabase, Database targetDatabase, out MessageBase warning)
        {
            // The out parameter must be assigned on every path, so it starts as null and only the
            // branches that detect a problem replace it. A caller that receives null has nothing
            // to report.
            warning = null;
            // Only the Function, View and StoredProcedure cases pass this flag on. The ClrAssembly
            // case reads the same difference flag again directly.
            bool mustRebuild;
            if (runOnTwo)
            {
                mustRebuild = difference.MustRebuildTo2;
                // we need to check for rename here, after getting the difference from the dictionary so that it's a reference to the
                // one in the dictionary rather than a copy
                if (differences.ObjectToRename != null && differences.ObjectToRename == difference.ObjectIn1)
                {
                    // Publishes the rename through the shared WorkFields, only when
                    // differences.ObjectToRename is non-null and equals difference.ObjectIn1, and
                    // only in the runOnTwo direction. In every other call RenamedObject is left as
                    // it was, not cleared.
                    m_WorkFields.RenamedObject = differences.ObjectToRename;
                }
            }
            else
            {
                // No rename check is made in this direction.
                mustRebuild = difference.MustRebuildTo1;

            }

            // Feature support comes from the target database alone. The gated branches below use
            // it to choose between planning work and warning, and many calculators also receive it
            // as an argument.
            var targetSupportedFeatures = targetDatabase.GetSupportedFeatures();

            var differenceObjectType = difference.DatabaseObjectType;
            // Every ObjectType without a case here reaches the default branch and throws.
            // Supporting a new object type therefore needs a calculator field, a constructor
            // parameter, a factory argument and a case.
            switch (differenceObjectType)
            {
                case ObjectType.Function:
                    m_FunctionChangesCalculator.CalculateWork((Function)sourceObject, (Function)targetObject, sourceDatabase, targetDatabase, options, mustRebuild);
                    break;
                case ObjectType.UserDefinedType:
                    // User-defined types receive neither the rebuild flag nor the feature set.
                    m_UserDefinedTypeChangesCalculator.CalculateWork((UserDefinedType)sourceObject, (UserDefinedType)targetObject, sourceDatabase, targetDatabase, options);
                    break;
                case ObjectType.Table:
                    // Field mappings are derived from the difference and
                    // differences.TableMappings, with runOnTwo choosing which direction they are
                    // read in.
                    var fieldMappings = MappingsConverter.GetFieldMappings(difference, differences.TableMappings, runOnTwo);
                    var table1 = (Table)sourceObject;
                    var table2 = (Table)targetObject;
                    m_TableChangesCalculator.CalculateWork(table1, table2, sourceDatabase, targetDatabase, options, fieldMappings, runOnTwo, difference.Context);

                    // Either table may be null, hence the null checks. If either side reports
                    // history-table differences, the same table calculator runs a second time over
                    // the temporal history tables.
                    if ((table1 != null && table1.ContainsHistoryTableDifferences) || (table2 != null && table2.ContainsHistoryTableDifferences))
                    {
                        // The history tables get their own mappings through
                        // GetHistoricalFieldMappings, so the main table's field mappings are not
                        // reused for its history table.
                        var historicalFieldMappings = MappingsConverter.GetHistoricalFieldMappings(difference, differences.TableMappings, runOnTwo);
                        // A null table gives a null history table through the ?. operator, so the
                        // second call can receive a history table on one side and null on the
                        // other.
                        var historyTable1 = table1?.GetHistoryTableForTemporalTable();
                        var historyTable2 = table2?.GetHistoryTableForTemporalTable();
                        m_TableChangesCalculator.CalculateWork(historyTable1, historyTable2, sourceDatabase, targetDatabase, options, historicalFieldMappings, runOnTwo, difference.Context);
                    }

                    break;
                case ObjectType.User:
                    // The as-casts yield null instead of throwing when a side is null or of
                    // another type, and the login checks below test for that null.
                    var user1 = sourceObject as User;
                    var user2 = targetObject as User;

                    // The user calculator receives only the target database, not the source.
                    m_UserChangesCalculator.CalculateWork(user1, user2, targetDatabase, options);

                    // Source-side check: a WindowsUser or SqlUser whose LoginName is null or empty
                    // gets a high-severity warning, except the guest user. Users of any other type
                    // are never warned about here.
                    if (user1 != null && string.IsNullOrEmpty(user1.LoginName))
                    {
                        if (user1.UserType == UserType.WindowsUser || user1.UserType == UserType.SqlUser)
                        {
                            // The name is compared upper-cased, so "guest", "Guest" and "GUEST"
                            // are all exempt, while "Guest2" is not.
                            if (user1.Name.ToUpper() != "GUEST")
                            {
                                warning = new Message("UserWithCorruptLoginInSource", user1, WarningSeverity.High,
                                                      "The user {0} does not have an associated login. If the user was not defined with WITHOUT LOGIN then the source database is in an inconsistent state. Please fix this by using sp_change_users_login.",
                                                      user1.Name);
                            }
                        }
                    }

                    // The same check runs for the target side. Because warning holds one message,
                    // when both users qualify this assignment replaces the source warning, and
                    // only the target one reaches the caller.
                    if (user2 != null && string.IsNullOrEmpty(user2.LoginName))
                    {
                        if (user2.UserType == UserType.WindowsUser || user2.UserType == UserType.SqlUser)
                        {
                            if (user2.Name.ToUpper() != "GUEST")
                            {
                                warning = new Message("UserWithCorruptLoginInTarget", user2, WarningSeverity.High,
                                                      "The user {0} does not have an associated login. If the user was not defined with WITHOUT LOGIN then the target database is in an inconsistent state. Please fix this by using sp_change_users_login.",
                                                      user2.Name);
                            }
                        }
                    }
                    break;
                case ObjectType.Role:
                    m_RoleChangesCalculator.CalculateWork((Role)sourceObject, (Role)targetObject, sourceDatabase, targetDatabase, options, targetSupportedFeatures);
                    break;
                case ObjectType.Default:
                {
                    // The braces only scope the local variable to this case. The default-object
                    // calculator gets the source database but not the target.
                    var targetObjectDefault = (Default) targetObject;
                    m_DefaultChangesCalculator.CalculateWork((Default) sourceObject, targetObjectDefault, sourceDatabase, options, targetSupportedFeatures);                
                }
                    break;
                case ObjectType.Rule:
                    m_RuleChangesCalculator.CalculateWork((Rule)sourceObject, (Rule)targetObject, sourceDatabase, options, targetSupportedFeatures);
                    break;
                case ObjectType.View:
                    // The view calculator receives both the direction's rebuild flag and
                    // difference.Context along with the target feature set.
                    m_ViewChangesCalculator.CalculateWork((View)sourceObject, (View)targetObject, sourceDatabase, targetDatabase, options, mustRebuild, targetSupportedFeatures, difference.Context);
                    break;
                case ObjectType.StoredProcedure:
                    m_StoredProcedureChangesCalculator.CalculateWork((StoredProcedure)sourceObject, (StoredProcedure)targetObject, sourceDatabase, targetDatabase, options, mustRebuild);
                    break;
                case ObjectType.FullTextCatalog:
                    m_FullTextCatalogChangesCalculator.CalculateWork((FullTextCatalog)sourceObject, (FullTextCatalog)targetObject, targetDatabase, options);
                    break;
                case ObjectType.Synonym:
                    // The synonym calculator gets no database at all, only the two synonyms,
                    // options and features.
                    m_SynonymChangesCalculator.CalculateWork((Synonym)sourceObject, (Synonym)targetObject, options, targetSupportedFeatures);
                    break;
                case ObjectType.XmlSchemaCollection:
                    // The XML schema collection calculator receives the whole differences
                    // collection, not just this difference.
                    m_XmlSchemaCollectionChangesCalculator.CalculateWork((XmlSchemaCollection)sourceObject, (XmlSchemaCollection)targetObject, sourceDatabase, differences, options, targetSupportedFeatures);
                    break;
                case ObjectType.ClrAssembly:
                    // Both branches pass the flag that mustRebuild already holds for the chosen
                    // direction. Note that here the rebuild flag comes before the source database,
                    // unlike in the function, view and procedure calls.
                    if (runOnTwo)
                    {
                        m_ClrAssemblyChangesCalculator.CalculateWork((ClrAssembly)sourceObject, (ClrAssembly)targetObject, difference.MustRebuildTo2, sourceDatabase, differences, options, targetSupportedFeatures);
                    }
                    else
                    {
                        m_ClrAssemblyChangesCalculator.CalculateWork((ClrAssembly)sourceObject, (ClrAssembly)targetObject, difference.MustRebuildTo1, sourceDatabase, differences, options, targetSupportedFeatures);
                    }

                    break;
                case ObjectType.MessageType:
                    // The Service Broker types (message types, contracts, queues, services,
                    // routes, event notifications and service bindings) share one gate. When the
                    // target lacks broker support, no work is planned and an extremely high
                    // severity warning names the object instead.
                    if (targetSupportedFeatures.SupportsServiceBroker)
                    {
                        m_MessageTypeChangesCalculator.CalculateWork((MessageType)sourceObject, (MessageType)targetObject, options, targetSupportedFeatures);
                    }
                    else
                    {
                        // The warning's subject is the source object when present, otherwise the
                        // target object. The name placed in the text always comes from
                        // difference.Name.
                        warning = new Message("TargetUnsupportedMessageType", sourceObject ?? targetObject, WarningSeverity.ExtremelyHigh,
                                              "The message type {0} is not supported in the target database version.", difference.Name);
                    }
                    break;
                case ObjectType.Contract:
                    if (targetSupportedFeatures.SupportsServiceBroker)
                    {
                        m_ContractChangesCalculator.CalculateWork((Contract)sourceObject, (Contract)targetObject, options, targetSupportedFeatures);
                    }
                    else
                    {
                        warning = new Message("TargetUnsupportedContract", sourceObject ?? targetObject, WarningSeverity.ExtremelyHigh,
                                              "The contract {0} is not supported in the target database version.", difference.Name);
                    }
                    break;
                case ObjectType.Queue:
                    if (targetSupportedFeatures.SupportsServiceBroker)
                    {
                        m_QueueChangesCalculator.CalculateWork((Queue)sourceObject, (Queue)targetObject, options, targetSupportedFeatures);
                    }
                    else
                    {
                        warning = new Message("TargetUnsupportedQueue", sourceObject ?? targetObject, WarningSeverity.ExtremelyHigh,
                                              "The queue {0} is not supported in the target database version.", difference.Name);
                    }
                    break;
                case ObjectType.Service:
                    if (targetSupportedFeatures.SupportsServiceBroker)
                    {
                        m_ServiceChangesCalculator.CalculateWork((Service)sourceObject, (Service)targetObject, options, targetSupportedFeatures);
                    }
                    else
                    {
                        warning = new Message("TargetUnsupportedService", sourceObject ?? targetObject, WarningSeverity.ExtremelyHigh,
                                              "The service {0} is not supported in the target database version.", difference.Name);
                    }
                    break;
                case ObjectType.Route:
                    if (targetSupportedFeatures.SupportsServiceBroker)
                    {
                        m_RouteChangesCalculator.CalculateWork((Route)sourceObject, (Route)targetObject, options, targetSupportedFeatures);
                    }
                    else
                    {
                        warning = new Message("TargetUnsupportedRoute", sourceObject ?? targetObject, WarningSeverity.ExtremelyHigh,
                                              "The route {0} is not supported in the target database version.", difference.Name);
                    }
                    break;
                case ObjectType.EventNotification:
                    if (targetSupportedFeatures.SupportsServiceBroker)
                    {
                        m_EventNotificationChangesCalculator.CalculateWork((EventNotification)sourceObject, (EventNotification)targetObject, options, targetSupportedFeatures);
                    }
                    else
                    {
                        warning = new Message("TargetUnsupportedEventNotification", sourceObject ?? targetObject, WarningSeverity.ExtremelyHigh,
                                              "The event notification {0} is not supported in the target database version.", difference.Name);
                    }
                    break;
                case ObjectType.DdlTrigger:
                    // The DDL trigger calculator takes the target database but no feature set.
                    m_DdlTriggerChangesCalculator.CalculateWork((DdlTrigger)sourceObject, (DdlTrigger)targetObject, targetDatabase, options);
                    break;
                case ObjectType.PartitionFunction:
                    m_PartitionFunctionChangesCalculator.CalculateWork((PartitionFunction)sourceObject, (PartitionFunction)targetObject, options, targetSupportedFeatures);
                    break;
                case ObjectType.PartitionScheme:
                    m_PartitionSchemeChangesCalculator.CalculateWork((PartitionScheme)sourceObject, (PartitionScheme)targetObject, options, targetSupportedFeatures);
                    break;
                case ObjectType.ServiceBinding:
                    // Service bindings use the same broker gate and fallback as the other broker
                    // types above.
                    if (targetSupportedFeatures.SupportsServiceBroker)
                    {
                        m_ServiceBindingChangesCalculator.CalculateWork((ServiceBinding)sourceObject, (ServiceBinding)targetObject, options, targetSupportedFeatures);
                    }
                    else
                    {
                        warning = new Message("TargetUnsupportedServiceBinding", sourceObject ?? targetObject, WarningSeverity.ExtremelyHigh,
                                              "The service binding {0} is not supported in the target database version.", difference.Name);
                    }
                    break;
                case ObjectType.Schema:
                    m_SchemaChangesCalculator.CalculateWork((Schema)sourceObject, (Schema)targetObject, options, targetSupportedFeatures);
                    break;
                case ObjectType.Certificate:
                    // Certificates, symmetric keys and asymmetric keys have no feature gate. Their
                    // calculators receive only the two objects and the options.
                    m_CertificateChangesCalculator.CalculateWork((Certificate)sourceObject, (Certificate)targetObject, options);
                    break;
                case ObjectType.SymmetricKey:
                    m_SymmetricKeyChangesCalculator.CalculateWork((SymmetricKey)sourceObject, (SymmetricKey)targetObject, options);
                    break;
                case ObjectType.AsymmetricKey:
                    m_AsymmetricKeyChangesCalculator.CalculateWork((AsymmetricKey)sourceObject, (AsymmetricKey)targetObject, options);
                    break;
                case ObjectType.FullTextStoplist:
                    // Stoplists, sequences, search property lists and security policies each have
                    // their own feature flag, with the same warn-instead-of-plan fallback as the
                    // broker types.
                    if (targetSupportedFeatures.SupportsFulltextStoplists)
                    {
                        // The stoplist calculator takes neither options nor the feature set.
                        m_FullTextStoplistChangesCalculator.CalculateWork((FullTextStoplist)sourceObject, (FullTextStoplist)targetObject);
                    }
                    else
                    {
                        warning = new Message("TargetUnsupportedFulltextStoplist", sourceObject ?? targetObject, WarningSeverity.ExtremelyHigh,
                                              "The full text stoplist {0} is not supported in the target database version.", difference.Name);
                    }
                    break;
                case ObjectType.ExtendedProperty:
                    // This is the same ExtendedPropertyChangesCalculator instance the factory
                    // hands to most other calculators. Standalone property differences and those
                    // planned alongside other objects therefore go to one collection.
                    m_ExtendedPropertyChangesCalculator.CalculateWork((ExtendedProperty)sourceObject, (ExtendedProperty)targetObject, options, targetSupportedFeatures);
                    break;
                case ObjectType.Sequence:
                    if (targetSupportedFeatures.SupportsSequences)
                    {
                        m_SequenceChangesCalculator.CalculateWork((Sequence)sourceObject, (Sequence)targetObject, options, targetSupportedFeatures);
                    }
                    else
                    {
                        warning = new Message("TargetUnsupportedSequence", sourceObject ?? targetObject, WarningSeverity.ExtremelyHigh,
                                              "The sequence object {0} is not supported in the target database version.", difference.Name);
                    }
                    break;
                case ObjectType.SearchPropertyList:
                    if (targetSupportedFeatures.SupportsSearchPropertyLists)
                    {
                        m_SearchPropertyListChangesCalculator.CalculateWork((SearchPropertyList)sourceObject, (SearchPropertyList)targetObject, options);
                    }
                    else
                    {
                        warning = new Message("TargetUnsupportedSearchPropertyList", sourceObject ?? targetObject, WarningSeverity.ExtremelyHigh,
                                              "The search property list {0} is not supported in the target database version.", difference.Name);
                    }
                    break;
                case ObjectType.SecurityPolicy:
                    // Security policies are gated on row-level security support.
                    if (targetSupportedFeatures.SupportsRowLevelSecurity)
                    {
                        m_SecurityPolicyChangesCalculator.CalculateWork((SecurityPolicy)sourceObject, (SecurityPolicy)targetObject, options, targetSupportedFeatures);
                    }
                    else
                    {
                        warning = new Message("TargetUnsupportedSecurityPolicy", sourceObject ?? targetObject, WarningSeverity.ExtremelyHigh,
                                              "The security policy {0} is not supported in the target database version.", difference.Name);
                    }
                    break;
                default:
                    // Any object type without a case above ends here. The message does not name
                    // the type, so the difference itself must be inspected to see which one
                    // arrived.
                    throw new NotSupportedException("Not supported");
            }
        }

        /// <summary>
        /// Returns false for a null role and the role's AppRole flag otherwise, so either side of a
        /// difference can be passed without a null check.
        /// </summary>
        private bool IsApplicationRole(Role sourceObject)
        {
            if (sourceObject == null)
            {
                return false;
            }

            return sourceObject.AppRole;
        }
    }
}
