/*
 * Builds the full graph of change calculators for one deployment calculation and returns its entry
 * points in a SqlGenerationQueueCalculatorBag. Each calculator is given its own bucket of the
 * supplied PlannedChanges, and warnings go to the one Messages object. Collaborators such as the
 * permissions, extended-property, dependency and alter-authorization calculators are created once
 * and handed to every calculator that needs them. Construction order follows constructor
 * dependencies, since later calculators take earlier ones as arguments. The bag exposes several of
 * the same instances that the DifferenceCalculator holds, so difference dispatch and the later
 * stages work on one set of objects.
 */
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.Rebuilders;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SqlServerRules;

namespace ZalriLio.DalbeBex.Engine.Deployment
{
    /// <summary>
    /// Has no fields, so each call builds a new and independent set of calculators.
    /// </summary>
    class DifferenceCalculatorFactory
    {
        /// <summary>
        /// The arguments, or parts of them, are passed to the calculators' constructors. As a
        /// result, all calculators from one call work against the same PlannedChanges, Messages,
        /// WorkFields and type-rebuild collector.
        /// </summary>
        public SqlGenerationQueueCalculatorBag CreateDifferenceCalculator(
            Differences differences,
            TypeRebuilderCollector typesToRebuild,
            PlannedChanges plannedChanges,
            Messages warnings,
            WorkFields workFields)
        
        {
            // The dependency collector is built over workFields.Dependencies and passed to most
            // calculators. dependentsCollector is built on top of it, so both rest on the same
            // dependency data.
            var dependenciesCollector = new DependenciesCollector(workFields.Dependencies);
            var dependentsCollector = new DependenciesResultCalculator(dependenciesCollector);
            // Created once and passed to most object calculators, so all of them hand their
            // permission work to one calculator bound to plannedChanges.Permissions.
            var permissionsCalculator = new PermissionChangesCalculator(plannedChanges.Permissions);
            var datatypeWarnings = new DatatypeMigrationWarningsCalculator(warnings);
            var fullTextCalc = new ViewTableFulltextChangesCalculator(plannedChanges.Fulltext);
            var schemaBindingsToRemove = new SchemaBindingsToUnbindCalculator(plannedChanges.SchemaBindingsToUnbind, workFields.Differences);
            var indexWarnings = new IndexWarningsCalculator(warnings, plannedChanges.Indexes);
            // Built before every calculator that takes it. It alone also receives the whole
            // workFields, and it is the same instance the DifferenceCalculator later uses for
            // standalone extended-property differences.
            var extendedPropertyCalc = new ExtendedPropertyChangesCalculator(warnings, workFields, plannedChanges.ExtendedProperties);
            var alterAuthorizationCalc = new AlterAuthorizationChangesCalculator(plannedChanges.SchemaObjectAuthorizations);
            var usersCalc = new UserChangesCalculator(warnings, permissionsCalculator, extendedPropertyCalc, plannedChanges.Users);
            var spCalc = new StoredProcedureChangesCalculator(warnings, datatypeWarnings, permissionsCalculator, extendedPropertyCalc, alterAuthorizationCalc, plannedChanges.StoredProcedures);
            // Order matters here: serviceCalc must exist before contractCalc, and contractCalc
            // before messageTypeCalc, because each takes the previous one as a constructor
            // argument.
            var serviceCalc = new ServiceChangesCalculator(extendedPropertyCalc, permissionsCalculator, dependenciesCollector, workFields.Differences, plannedChanges.EventNotifications, plannedChanges.Services);
            var ddlTrigsCalc = new DdlTriggerChangesCalculator(warnings, extendedPropertyCalc, plannedChanges.DdlTriggers, dependenciesCollector);
            var contractCalc = new ContractChangesCalculator(extendedPropertyCalc, permissionsCalculator, workFields.Differences, dependenciesCollector, serviceCalc, plannedChanges.Contracts, plannedChanges.Services);
            var messageTypeCalc = new MessageTypeChangesCalculator(permissionsCalculator, extendedPropertyCalc, workFields.Differences, dependenciesCollector, contractCalc, plannedChanges.MessageTypes);
            var partFuncCalc = new PartitionFunctionChangesCalculator(warnings, extendedPropertyCalc, plannedChanges.PartitionSchemes, plannedChanges.PartitionFunctions);
            var checkConstraintCalc = new CheckConstraintChangesCalculator(plannedChanges.CheckConstraints);
            // One FilestreamIndexCalculator instance is shared by indexesCalc and tableCalc.
            var filestreamIndexCalculator = new FilestreamIndexCalculator();
            // indexesCalc receives the same check-constraint calculator that tableCalc is given
            // below.
            var indexesCalc = new IndexesChangeCalculator(indexWarnings, plannedChanges.UDTsToRemoveFromFields, plannedChanges.UDTsToRebindToFields, checkConstraintCalc, plannedChanges.Indexes, plannedChanges.PartitionSchemes, filestreamIndexCalculator, plannedChanges.Fulltext);
            // The table calculator is built at this point because fnCalc below takes it as an
            // argument. Its trigger, change-tracking, full-text and foreign-key calculators are
            // created inline and used by nothing else in this method.
            var tableCalc = new TableChangesCalculator(typesToRebuild, warnings, 
                extendedPropertyCalc, alterAuthorizationCalc, workFields.PlannedChanges.Tables.ModifiedFieldTargets,
                workFields.RenamedObject, fullTextCalc, permissionsCalculator,
                schemaBindingsToRemove, plannedChanges.FieldsToStripFunctionsAndComputedUDTsFrom,
                plannedChanges.UDTsToRemoveFromFields, datatypeWarnings, workFields.Differences, dependenciesCollector,
                plannedChanges.Defaults, plannedChanges.DriDefaults, 
                new TriggerChangesCalculator(warnings, plannedChanges.DmlTriggers),
                checkConstraintCalc, new TableChangeTrackingChangesCalculator(warnings, plannedChanges.ChangeTrackings),
                new FullTextChangesCalculator(plannedChanges.Fulltext),
                new ForeignKeyChangesCalculator(dependenciesCollector, differences, plannedChanges.ForeignKeys, plannedChanges.ExtendedProperties), indexesCalc, plannedChanges.Tables, plannedChanges.Rules, filestreamIndexCalculator);
            // fnCalc and spCalc are both handed to the user-defined type, XML schema collection
            // and CLR assembly calculators below, so they must already exist here.
            var fnCalc = new FunctionChangesCalculator(warnings, alterAuthorizationCalc, extendedPropertyCalc, permissionsCalculator, plannedChanges.FieldsToStripFunctionsAndComputedUDTsFrom, plannedChanges.CheckConstraints.CheckConstraintsToDrop, plannedChanges.CheckConstraints.CheckConstraintsToCreate, dependenciesCollector, workFields.Differences, schemaBindingsToRemove, datatypeWarnings, tableCalc, plannedChanges.DriDefaults, plannedChanges.Functions);
            var securityPolicyCalc = new SecurityPolicyChangesCalculator(plannedChanges.SecurityPolicies, warnings, permissionsCalculator, extendedPropertyCalc, alterAuthorizationCalc);

            // Arguments follow the DifferenceCalculator constructor's order by position. Each
            // parameter has a distinct type, so a misordered argument fails to compile instead of
            // wiring the wrong calculator. The role calculator receives usersCalc, the same
            // instance the user case dispatches to.
            var differenceCalculator = new DifferenceCalculator(
                fnCalc,
                new UserDefinedTypeChangesCalculator(datatypeWarnings, warnings, 
                    extendedPropertyCalc, permissionsCalculator, workFields.Differences, dependenciesCollector, 
                    alterAuthorizationCalc, plannedChanges.UDTsToRemoveFromFields, plannedChanges.UDTsToRebindToFields, 
                    fnCalc, spCalc, plannedChanges.Defaults, plannedChanges.Functions, plannedChanges.StoredProcedures, plannedChanges.Types, plannedChanges.Rules),
                tableCalc,
                usersCalc,
                new RoleChangesCalculator(workFields.Differences, usersCalc, dependenciesCollector, extendedPropertyCalc, permissionsCalculator, plannedChanges.Roles),
                new DefaultChangesCalculator(workFields.Differences, extendedPropertyCalc, plannedChanges.Defaults),
                new RuleChangesCalculator(workFields.Differences, extendedPropertyCalc, plannedChanges.Tables, plannedChanges.Rules) ,
                new ViewChangesCalculator(warnings, indexWarnings, schemaBindingsToRemove, permissionsCalculator, extendedPropertyCalc, alterAuthorizationCalc, fullTextCalc, plannedChanges.Fulltext, plannedChanges.Indexes, plannedChanges.DmlTriggers, plannedChanges.Views),
                spCalc,
                new FullTextCatalogChangesCalculator(permissionsCalculator, fullTextCalc, workFields.Differences, dependenciesCollector, plannedChanges.Fulltext) ,
                new SynonymChangesCalculator(warnings, permissionsCalculator, alterAuthorizationCalc, extendedPropertyCalc, plannedChanges.Synonyms),
                new XmlSchemaCollectionChangesCalculator(messageTypeCalc, dependenciesCollector, permissionsCalculator, extendedPropertyCalc, alterAuthorizationCalc, dependentsCollector, warnings, spCalc, fnCalc, plannedChanges.Functions, plannedChanges.XmlSchemaCollections, plannedChanges.Indexes, plannedChanges.StoredProcedures, plannedChanges.Tables),
                new ClrAssemblyChangesCalculator(permissionsCalculator, extendedPropertyCalc, 
                    dependenciesCollector, spCalc, plannedChanges.Types.TypesToDrop, 
                    warnings, fnCalc, typesToRebuild, alterAuthorizationCalc, plannedChanges.Types.TypesToCreate, 
                    plannedChanges.ClrAssemblies, ddlTrigsCalc, plannedChanges.Functions, plannedChanges.DmlTriggers, plannedChanges.StoredProcedures),
                messageTypeCalc,
                contractCalc,
                new QueueChangesCalculator(permissionsCalculator, extendedPropertyCalc, 
                    alterAuthorizationCalc, workFields.Differences, dependenciesCollector, 
                    serviceCalc, plannedChanges.Queues, plannedChanges.Services),
                serviceCalc,
                new RouteChangesCalculator(permissionsCalculator, extendedPropertyCalc, plannedChanges.Routes),
                new EventNotificationChangesCalculator(extendedPropertyCalc, plannedChanges.EventNotifications),
                ddlTrigsCalc,
                partFuncCalc,
                new PartitionSchemeChangesCalculator(warnings, extendedPropertyCalc, plannedChanges.PartitionSchemes),
                new ServiceBindingChangesCalculator(permissionsCalculator, extendedPropertyCalc, plannedChanges.ServiceBindings),
                new SchemaChangesCalculator(warnings, extendedPropertyCalc, permissionsCalculator, plannedChanges.Schemas),
                new CertificateChangesCalculator(warnings, permissionsCalculator, plannedChanges.Certificates),
                new SymmetricKeyChangesCalculator(warnings, permissionsCalculator, plannedChanges.SymmetricKeys),
                new AsymmetricKeyChangesCalculator(warnings, permissionsCalculator, plannedChanges.AsymmetricKeys),
                new FullTextStoplistChangesCalculator(plannedChanges.Stoplists),
                extendedPropertyCalc,
                new SequenceChangesCalculator(plannedChanges.Sequences, permissionsCalculator, extendedPropertyCalc, alterAuthorizationCalc, warnings),
                new SearchPropertyListChangesCalculator(permissionsCalculator, plannedChanges.SearchPropertyLists),
                securityPolicyCalc,
                workFields);
            
            // The bag carries the dispatcher plus the shared collectors and the calculators that
            // other stages need directly. These are the same instances wired into the dispatcher,
            // not new ones.
            return new SqlGenerationQueueCalculatorBag(differenceCalculator, dependenciesCollector, dependentsCollector, extendedPropertyCalc, spCalc, partFuncCalc, indexesCalc, tableCalc);
        }
    }
}
