/*
 * Maps action plan entry keys to display text and icons for the UI. The static constructor runs
 * once, before any member is used. It builds a resource manager over the ActionPlanStrings
 * resource type and fills a key-to-image table from five images fetched from the application's
 * image repository. Callers pass a string key to Localize or LocalizeWithCount for a caption and
 * to FindImage for an icon. The text and image lookups are independent, so a key can have text but
 * no image, or the reverse. Neither table is changed after construction, so later calls only read
 * them.
 */
using System.Collections.Generic;
using System.Drawing;
using ZalriLio.SQLToolsUI.ApplicationHandling;

/// <summary>
/// Looks up localized strings and images for action plan entries.
/// </summary>
static class ActionPlanDisplay
{
    /// <summary>
    /// Finds strings for the current UI culture on each call. Its base name and assembly come from
    /// the ActionPlanStrings type given in the static constructor.
    /// </summary>
    private static readonly System.Resources.ResourceManager resources;
    /// <summary>
    /// Key-to-icon table, compared with the default case-sensitive string comparer, so "collation"
    /// and "Collation" would be different keys and only the exact spelling listed below finds an
    /// image.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<string, System.Drawing.Image> images;

    /// <summary>
    /// The runtime runs this once, before the first access to any member, and never concurrently.
    /// If anything here throws, the class stays unusable: every later call fails with
    /// TypeInitializationException.
    /// </summary>
    static ActionPlanDisplay()
    {
        // Building the manager does not load any resources yet; a missing or misnamed resource set
        // only shows up when GetString is first called.
        resources = new System.Resources.ResourceManager(typeof(ZalriLio.SQLToolsUI.Common.ActionPlanStrings));
        images =new System.Collections.Generic.Dictionary<string, System.Drawing.Image>();
        // Each of the five images is read from the repository exactly once, and that one reference
        // is stored under many keys. Every key of one kind therefore returns the very same Image
        // object, and disposing an image returned by FindImage would affect every key sharing it.
        global::System.Drawing.Image modification_new = global::ZalriLio.SQLToolsUI.ApplicationHandling.ApplicationConfiguration.ImageRepository.modification_new;
        global::System.Drawing.Image modification_add = global::ZalriLio.SQLToolsUI.ApplicationHandling.ApplicationConfiguration.ImageRepository.modification_add;
        global::System.Drawing.Image modification_edit = global::ZalriLio.SQLToolsUI.ApplicationHandling.ApplicationConfiguration.ImageRepository.modification_edit;
        global::System.Drawing.Image modification_delete = global::ZalriLio.SQLToolsUI.ApplicationHandling.ApplicationConfiguration.ImageRepository.modification_delete;
        global::System.Drawing.Image modification_exchange = global::ZalriLio.SQLToolsUI.ApplicationHandling.ApplicationConfiguration.ImageRepository.modification_exchange;
        // Dictionary.Add throws on a repeated key, which would fail this constructor and with it
        // the whole class, so any new key must be checked against the full list first. The icon is
        // chosen per key and cannot be inferred from the suffix. For example, "IndexesCreate" maps
        // to the add icon while "TableCreate" maps to the new icon.
        images.Add("AggregateDrop", modification_delete);
        images.Add("AsymmetricKeysAlter", modification_edit);
        images.Add("AsymmetricKeysCreate", modification_new);
        images.Add("AsymmetricKeysDrop", modification_delete);
        images.Add("CertificatesAlter", modification_edit);
        images.Add("CertificatesCreate", modification_new);
        images.Add("CertificatesDrop", modification_delete);
        images.Add("CheckConstraintsDisable", modification_exchange);
        images.Add("CheckConstraintsDrop", modification_delete);
        images.Add("ClrAssemblysAlter", modification_edit);
        images.Add("ClrAssemblysCreate", modification_new);
        images.Add("ClrAssemblysDrop", modification_delete);
        images.Add("ComputedColumnsDrop", modification_delete);
        // Add-style keys take the add icon, as do some Create keys whose object is attached to an
        // existing one, such as indexes, statistics, primary keys and triggers further down.
        images.Add("ConstraintsAdd", modification_add);
        images.Add("ContractsAlter", modification_edit);
        images.Add("ContractsCreate", modification_new);
        images.Add("ContractsDrop", modification_delete);
        images.Add("DatabaseLevelPermissionAlter", modification_edit);
        images.Add("DdlTriggersAlter", modification_edit);
        images.Add("DdlTriggersCreate", modification_new);
        images.Add("DdlTriggersDisable", modification_exchange);
        images.Add("DdlTriggersDrop", modification_delete);
        // Keys are stored exactly as written, so callers must pass this same spelling to get the
        // exchange icon.
        images.Add("DdlTriggersReenabel", modification_exchange);
        images.Add("DefaultsAlter", modification_edit);
        images.Add("DefaultsColumnDrop", modification_delete);
        images.Add("DefaultsCreate", modification_new);
        images.Add("DefaultsDrop", modification_delete);
        images.Add("DefaultsDrops", modification_delete);
        images.Add("DefaultsToColumnBind", modification_exchange);
        images.Add("DefaultsToColumnUnbinding", modification_exchange);
        images.Add("DefaultsToTypeBinding", modification_exchange);
        images.Add("DefaultsToTypeUnbinding", modification_exchange);
        images.Add("EventNotificationsAlter", modification_edit);
        images.Add("EventNotificationsCreate", modification_new);
        images.Add("EventNotificationsCreateOnQueue", modification_new);
        images.Add("EventNotificationsDrop", modification_delete);
        images.Add("ExtendedPropertiesDBLevelAlter", modification_edit);
        images.Add("ExtendedPropertiesDBLevelCreate", modification_add);
        images.Add("ExtendedPropertiesDBLevelDrop", modification_delete);
        images.Add("ExtendedPropertiesNLevelAlter", modification_edit);
        images.Add("ExtendedPropertiesNLevelCreate", modification_add);
        images.Add("ExtendedPropertiesNLevelDrop", modification_delete);
        images.Add("ForeignKeysAdd", modification_add);
        images.Add("ForeignKeysDisable", modification_exchange);
        images.Add("ForeignKeysDrop", modification_delete);
        images.Add("FullTextCatalogsAddingToTable", modification_add);
        images.Add("FullTextCatalogsAlter", modification_edit);
        images.Add("FullTextCatalogsCreate", modification_new);
        images.Add("FullTextCatalogsDisableIndexing", modification_exchange);
        images.Add("FullTextCatalogsDrops", modification_delete);
        images.Add("FullTextIndexingAdd", modification_add);
        images.Add("FullTextIndexingAdddingToColumn", modification_add);
        images.Add("FullTextIndexingAlter", modification_edit);
        images.Add("FullTextIndexingDropFromColumn", modification_delete);
        images.Add("FullTextIndexingDroppingFromColumn", modification_delete);
        images.Add("FullTextIndexingDropFromTable", modification_delete);
        images.Add("FullTextIndexingEnable", modification_exchange);
        images.Add("FullTextStoplistsAlter", modification_edit);
        images.Add("FullTextStoplistsCreate", modification_new);
        images.Add("FullTextStoplistsDrop", modification_delete);
        images.Add("FunctionAlter", modification_edit);
        images.Add("FunctionCreate", modification_new);
        images.Add("FunctionDrop", modification_delete);
        images.Add("IndexesCreate", modification_add);
        images.Add("IndexesDrop", modification_delete);
        images.Add("MessageTypesAlter", modification_edit);
        images.Add("MessageTypesCreate", modification_new);
        images.Add("MessageTypesDrop", modification_delete);
        images.Add("PartitionFunctionsAlter", modification_edit);
        images.Add("PartitionFunctionsCreate", modification_new);
        images.Add("PartitionFunctionsDrop", modification_delete);
        images.Add("PartitionSchemesAlter", modification_edit);
        images.Add("PartitionSchemesCreate", modification_new);
        images.Add("PartitionSchemesDrop", modification_delete);
        images.Add("PartitionDrop", modification_delete);
        images.Add("PermissionAlter", modification_edit);
        images.Add("PermissionRestore", modification_exchange);
        images.Add("PrimaryKeysCreate", modification_add);
        images.Add("PrimaryKeysDrop", modification_delete);
        images.Add("ProcedureAlter", modification_edit);
        images.Add("ProcedureCreate", modification_new);
        images.Add("ProcedureDrop", modification_delete);
        images.Add("QueuesAlter", modification_edit);
        images.Add("QueuesCreate", modification_new);
        images.Add("QueuesDrop", modification_delete);
        images.Add("RolesAlter", modification_edit);
        images.Add("RolesCreate", modification_new);
        images.Add("RolesDrop", modification_delete);
        images.Add("RolesMemberAlter", modification_edit);
        images.Add("RoutesAlter", modification_edit);
        images.Add("RoutesCreate", modification_new);
        images.Add("RoutesDrop", modification_delete);
        images.Add("RowGuidAddToTable", modification_add);
        images.Add("RowGuidDropFromTable", modification_delete);
        images.Add("RulesAlter", modification_edit);
        images.Add("RulesCreate", modification_new);
        images.Add("RulesDrop", modification_delete);
        images.Add("RulesDrops", modification_delete);
        images.Add("RulesToColumnBinding", modification_exchange);
        images.Add("RulesToColumnUnbinding", modification_exchange);
        images.Add("RulesToTypeBinding", modification_exchange);
        images.Add("RulesToTypeUnbinding", modification_exchange);
        images.Add("SchemaAlter", modification_edit);
        images.Add("SchemaAuthAlters", modification_edit);
        images.Add("SchemaBindingRemoveFromFunction", modification_exchange);
        images.Add("SchemaBindingRemoveFromView", modification_exchange);
        images.Add("SchemaCreate", modification_new);
        images.Add("SchemaDrop", modification_delete);
        images.Add("ServiceBindingsAlter", modification_edit);
        images.Add("ServiceBindingsCreate", modification_new);
        images.Add("ServiceBindingsDrop", modification_delete);
        images.Add("ServicesAlter", modification_edit);
        images.Add("ServiceCreate", modification_new);
        images.Add("ServicesDrop", modification_delete);
        images.Add("SpatialIndexesDrop", modification_delete);
        images.Add("StatisticsCreate", modification_add);
        images.Add("StatisticsDrop", modification_delete);
        images.Add("SymmetricKeysAlter", modification_edit);
        images.Add("SymmetricKeysCreate", modification_new);
        images.Add("SymmetricKeysDrop", modification_delete);
        images.Add("SynonymsAlter", modification_edit);
        images.Add("SynonymsCreate", modification_new);
        images.Add("SynonymsDrop", modification_delete);
        images.Add("TableAlter", modification_edit);
        images.Add("TableAlterRowguid", modification_edit);
        images.Add("TableChangeTrackingAlter", modification_edit);
        images.Add("TableChangeTrackingDisable", modification_exchange);
        images.Add("TableChangeTrackingEnable", modification_exchange);
        images.Add("TableCreate", modification_new);
        images.Add("TableDrop", modification_delete);
        images.Add("TableRebuild", modification_exchange);
        images.Add("TableRebuildWithUnbinds", modification_exchange);
        images.Add("TableRename", modification_edit);
        images.Add("TriggerAlter", modification_edit);
        images.Add("TriggerCreate", modification_add);
        images.Add("TriggerDrop", modification_delete);
        images.Add("TypesAlters", modification_edit);
        images.Add("TypesCreate", modification_new);
        images.Add("TypesDrop", modification_delete);
        images.Add("TypesDrops", modification_delete);
        images.Add("TypesToColumnsRebindings", modification_exchange);
        images.Add("UDTsRebind", modification_exchange);
        images.Add("UDTsUnbind", modification_exchange);
        images.Add("UniqueConstraintsAdd", modification_add);
        images.Add("UniqueConstraintsDrop", modification_delete);
        images.Add("UsersAlter", modification_edit);
        images.Add("UsersCreate", modification_new);
        images.Add("UsersDrop", modification_delete);
        images.Add("ViewAlter", modification_edit);
        images.Add("ViewCreate", modification_new);
        images.Add("ViewDrop", modification_delete);
        images.Add("ViewRefresh", modification_exchange);
        images.Add("XmlIndexesDrop", modification_delete);
        images.Add("XMLSchemaCollectionsAlter", modification_edit);
        images.Add("XMLSchemaCollectionsCreate", modification_new);
        images.Add("XMLSchemaCollectionsDrop", modification_delete);
        images.Add("XMLSchemaCollectionsRebindField", modification_exchange);
        images.Add("XMLSchemaCollectionsUnbindField", modification_exchange);
        // From here on the keys drop the object-plus-action pattern used above. The lowercase keys
        // mostly map to the edit icon, while those starting with add, delete or drop take the add
        // or delete icon.
        images.Add("OldXmlFileDelete", modification_delete);
        images.Add("NewXmlFileCreated", modification_new);
        images.Add("collation", modification_edit);
        images.Add("truncate", modification_edit);
        images.Add("rounding", modification_edit);
        images.Add("overflow", modification_edit);
        images.Add("xmlconversion", modification_edit);
        images.Add("xmlschema", modification_edit);
        images.Add("guidcomparisonkey", modification_edit);
        images.Add("targetisbackup", modification_edit);
        images.Add("circular", modification_edit);
        images.Add("otherforeign", modification_edit);
        images.Add("enableddltrigger", modification_edit);
        images.Add("reseedidentity", modification_edit);
        images.Add("disableddltriggers", modification_edit);
        images.Add("allnonupdate", modification_edit);
        images.Add("updaterow", modification_edit);
        // "addrow" is the only row-level key with the add icon; "updaterow" takes edit and
        // "deleterow" takes delete.
        images.Add("addrow", modification_add);
        images.Add("whereinexact", modification_edit);
        images.Add("invalidsrid", modification_edit);
        images.Add("deleterow", modification_delete);
        images.Add("droptrigger", modification_delete);
        images.Add("dropconstraint", modification_delete);
        images.Add("dropforeignkey", modification_delete);
        images.Add("dropindex", modification_delete);
        images.Add("addindex", modification_add);
        images.Add("addconstraint", modification_add);
        images.Add("addforeignkey", modification_add);
        images.Add("addtrigger", modification_add);
    }

    /// <summary>
    /// Returns the localized caption for an action plan key, with no count suffix.
    /// </summary>
    public static string Localize(string key)
    {
        // GetString looks up CurrentUICulture and falls back through parent cultures to the
        // neutral resources. A key found in none of them yields null rather than an exception,
        // while a null key throws ArgumentNullException.
        return resources.GetString(key);
    }

    /// <summary>
    /// Appends a quantity suffix to the localized text. For example, with key text "X", count 3
    /// gives "X (3 items)" and count 1 gives "X (1 item)".
    /// </summary>
    public static string LocalizeWithCount(string key, int count)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        // When the key is missing, GetString returns null and appending null adds nothing, so the
        // result is only the suffix, e.g. " (2 items)".
        builder.Append(resources.GetString(key));
        // If true, add the correct quantity bracket based upon singular/plural
        if (count > 1)
        {
            // Any count from 2 upward takes the plural form; the number is turned into text by the
            // string concatenation.
            builder.Append(" (" + count + " items)");
        }
        else if (count == 1)
        {
            // Exactly one gets the singular wording, written out rather than built from count.
            builder.Append(" (1 item)");
        }
        else
        {
            // Zero and every negative count reach this branch, so callers must pass a positive
            // count; the exception leaves no partial text behind because the builder is discarded.
            throw new System.ArgumentOutOfRangeException("i", "i cannot be 0");
        }

        // The text is built fresh on each call, so nothing is cached between calls with the same
        // key.
        return builder.ToString();
    }

    /// <summary>
    /// Looks up the icon for a key. A key with no entry returns null, so callers must handle a
    /// missing icon, and a null key throws ArgumentNullException.
    /// </summary>
    public static Image FindImage(string key)
    {
        Image image;
        // The bool result is ignored on purpose of the lookup shape: on a miss TryGetValue sets
        // the out value to null, which is what gets returned.
        images.TryGetValue(key, out image);
        // The returned image is the shared instance from the table, not a copy.
        return image;
    }
}
