/*
 * Serves the shared icons and pictures to UI code through one repository object, mostly by passing
 * each property straight through to the matching CommonImages resource. The arrow images at four
 * sizes, the product image and the compare arrow button stay abstract, so every concrete
 * repository must supply them. Database object kinds come in pairs, a normal image and a _Disabled
 * one, so a caller picks one of two properties per kind. Columns and Columns_Disabled return null,
 * so callers must cope with a missing image.
 */
using System.Drawing;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    // A default implementation of IZalriLioImageRepository
    // which includes common images
    public abstract class DefaultZalriLioImageRepository : IZalriLioImageRepository
    {
        /// <summary>
        /// This is the full-size error image; SmallError further down maps to a separate small
        /// resource.
        /// </summary>
        public Image Error
        {
            get { return CommonImages.Error; }
        }

        /// <summary>
        /// The property name drops the size suffix of its resource, BlackCross8.
        /// </summary>
        public Image BlackCross
        {
            get { return CommonImages.BlackCross8; }
        }

        public Image Mag8x8
        {
            get { return CommonImages.Mag8x8; }
        }

        /// <summary>
        /// The names cross over here: NewDocument returns CommonImages.NewDoc, while
        /// LargeNewDocument below returns CommonImages.NewDocument, so renaming either resource
        /// must keep this pairing.
        /// </summary>
        public Image NewDocument
        {
            get { return CommonImages.NewDoc; }
        }

        public Image LargeNewDocument
        {
            get { return CommonImages.NewDocument; }
        }

        public Image DownArrow
        {
            get { return CommonImages.DownArrow; }
        }

        /// <summary>
        /// This returns the SmallLock resource; no larger lock image is offered by this repository.
        /// </summary>
        public Image LockImage
        {
            get { return CommonImages.SmallLock; }
        }

        /// <summary>
        /// This is backed by the Tick resource, so search for Tick, not OK, when replacing the
        /// image.
        /// </summary>
        public Image OKImage
        {
            get { return CommonImages.Tick; }
        }

        public Image Server16
        {
            get { return CommonImages.Server16; }
        }

        public Image RightDatabase16
        {
            get { return CommonImages.RightDatabase16; }
        }

        /// <summary>
        /// SmallWarning and SmallError are small status images, Warning48 is the large warning, and
        /// the four Warning_ levels further down are separate 16-pixel resources.
        /// </summary>
        public Image SmallWarning
        {
            get { return CommonImages.SmallWarning; }
        }

        public Image SmallError
        {
            get { return CommonImages.SmallError; }
        }

        public Image Warning48
        {
            get { return CommonImages.Warning48; }
        }

        /// <summary>
        /// This is left abstract, so every concrete repository must supply arrows at sizes 16, 24,
        /// 48 and 64; the 64 pair is declared further down, after Save.
        /// </summary>
        public abstract Image RightArrow16
        {
            get;
        }

        public abstract Image LeftArrow16
        {
            get;
        }

        public abstract Image RightArrow24
        {
            get;
        }

        public abstract Image LeftArrow24
        {
            get;
        }

        public abstract Image RightArrow48
        {
            get;
        }

        public abstract Image LeftArrow48
        {
            get;
        }

        /// <summary>
        /// ReplaceRight and ReplaceLeft are a direction pair like the arrows, but they come from
        /// CommonImages rather than from the subclass.
        /// </summary>
        public Image ReplaceRight
        {
            get { return CommonImages.ReplaceRight; }
        }

        public Image ReplaceLeft
        {
            get { return CommonImages.ReplaceLeft; }
        }

        public Image ZalriLioJune2008
        {
            get { return CommonImages.ZalriLioJune2008; }
        }

        public Image FindMatch
        {
            get { return CommonImages.FindMatch; }
        }

        public Image FindNoMatch
        {
            get { return CommonImages.FindNoMatch; }
        }

        /// <summary>
        /// Contract12 and Expand12 are a 12-pixel pair; Contracts further down is a separate
        /// object-kind image, not related to this one.
        /// </summary>
        public Image Contract12
        {
            get { return CommonImages.Contract12; }
        }

        public Image Expand12
        {
            get { return CommonImages.Expand12; }
        }

        /// <summary>
        /// The property name omits the size suffix of its resource, GreyEquals16.
        /// </summary>
        public Image GreyEquals
        {
            get { return CommonImages.GreyEquals16; }
        }

        public Image Folder
        {
            get { return CommonImages.Folder; }
        }

        /// <summary>
        /// SaveSmall and Save below map to two different resources, so choose between them by size.
        /// </summary>
        public Image SaveSmall
        {
            get { return CommonImages.SaveSmall; }
        }

        /// <summary>
        /// Funnel maps to Funnel16, while LargeFunnel below maps to its own LargeFunnel resource.
        /// </summary>
        public Image Funnel
        {
            get { return CommonImages.Funnel16; }
        }

        public Image Save
        {
            get { return CommonImages.Save; }
        }

        /// <summary>
        /// This is the second abstract arrow pair, placed out of size order, and it completes the
        /// 16, 24, 48 and 64 set a subclass must implement.
        /// </summary>
        public abstract Image LeftArrow64
        {
            get;
        }

        public abstract Image RightArrow64
        {
            get;
        }

        public Image LargeFunnel
        {
            get { return CommonImages.LargeFunnel; }
        }

        /// <summary>
        /// dockToggle and the three window-size images use lower camel case, unlike the resources
        /// they return, so callers must match the exact property spelling.
        /// </summary>
        public Image dockToggle
        {
            get { return CommonImages.DockToggle; }
        }

        public Image smallWindow
        {
            get { return CommonImages.SmallWindow; }
        }

        public Image mediumWindow
        {
            get { return CommonImages.MediumWindow; }
        }

        public Image largeWindow
        {
            get { return CommonImages.LargeWindow; }
        }

        /// <summary>
        /// There are four warning levels, High, Med, Low and Info, each at 16 pixels; the property
        /// names add an underscore that the resources lack.
        /// </summary>
        public Image Warning_High16
        {
            get { return CommonImages.WarningHigh16; }
        }

        public Image Warning_Med16
        {
            get { return CommonImages.WarningMed16; }
        }

        public Image Warning_Low16
        {
            get { return CommonImages.WarningLow16; }
        }

        public Image Warning_Info16
        {
            get { return CommonImages.WarningInfo16; }
        }

        /// <summary>
        /// This returns CommonImages.Sqb; the property and the resource differ only in casing.
        /// </summary>
        public Image SQB
        {
            get { return CommonImages.Sqb; }
        }

        public Image Copy
        {
            get { return CommonImages.Copy; }
        }

        /// <summary>
        /// The modification_ group covers new, add, edit, delete and exchange, each mapped to the
        /// PascalCase resource of the same meaning.
        /// </summary>
        public Image modification_new
        {
            get { return CommonImages.ModificationNew; }
        }

        public Image modification_add
        {
            get { return CommonImages.ModificationAdd; }
        }

        public Image modification_edit
        {
            get { return CommonImages.ModificationEdit; }
        }

        public Image modification_delete
        {
            get { return CommonImages.ModificationDelete; }
        }

        public Image modification_exchange
        {
            get { return CommonImages.ModificationExchange; }
        }

        public Image ModifyScript
        {
            get { return CommonImages.ModifyScript; }
        }

        /// <summary>
        /// From here each database object kind has an image, and the same kinds repeat below with a
        /// _Disabled suffix in the same order, so adding a kind means adding it to both lists.
        /// </summary>
        public Image Tables
        {
            get { return CommonImages.Tables; }
        }

        public Image Views
        {
            get { return CommonImages.Views; }
        }

        public Image StoredProcedures
        {
            get { return CommonImages.StoredProcedures; }
        }

        public Image Users
        {
            get { return CommonImages.Users; }
        }

        public Image Roles
        {
            get { return CommonImages.Roles; }
        }

        public Image Rules
        {
            get { return CommonImages.Rules; }
        }

        public Image Defaults
        {
            get { return CommonImages.Defaults; }
        }

        public Image UserDefinedTypes
        {
            get { return CommonImages.UserDefinedTypes; }
        }

        public Image UserDefinedFunctions
        {
            get { return CommonImages.UserDefinedFunctions; }
        }

        public Image FullTextCatalogs
        {
            get { return CommonImages.FullTextCatalogs; }
        }

        /// <summary>
        /// This returns null instead of an image, so any caller drawing a column icon must check
        /// for null; Columns_Disabled does the same.
        /// </summary>
        public Image Columns
        {
            get { return null; }
        }

        public Image Assemblies
        {
            get { return CommonImages.Assemblies; }
        }

        public Image AsymmetricKeys
        {
            get { return CommonImages.AsymmetricKeys; }
        }

        public Image Certificates
        {
            get { return CommonImages.Certificates; }
        }

        public Image Contracts
        {
            get { return CommonImages.Contracts; }
        }

        /// <summary>
        /// This is named Triggers but is backed by DdlTriggers, while its disabled twin is named
        /// DdlTriggers_Disabled, so the two names of the pair differ.
        /// </summary>
        public Image Triggers
        {
            get { return CommonImages.DdlTriggers; }
        }

        public Image EventNotifications
        {
            get { return CommonImages.EventNotifications; }
        }

        public Image Indexes
        {
            get { return CommonImages.Indexes; }
        }

        public Image MessageTypes
        {
            get { return CommonImages.MessageTypes; }
        }

        public Image PartitionFunctions
        {
            get { return CommonImages.PartitionFunctions; }
        }

        public Image PartitionSchemes
        {
            get { return CommonImages.PartitionSchemes; }
        }

        public Image Queues
        {
            get { return CommonImages.Queues; }
        }

        public Image Routes
        {
            get { return CommonImages.Routes; }
        }

        public Image Schemas
        {
            get { return CommonImages.Schemas; }
        }

        public Image Services
        {
            get { return CommonImages.Services; }
        }

        public Image ServiceBindings
        {
            get { return CommonImages.ServiceBindings; }
        }

        public Image SymmetricKeys
        {
            get { return CommonImages.SymmetricKeys; }
        }

        public Image Synonyms
        {
            get { return CommonImages.Synonyms; }
        }

        public Image XmlSchemaCollections
        {
            get { return CommonImages.XmlSchemaCollections; }
        }

        public Image FullTextStopList
        {
            get { return CommonImages.FullTextStopList; }
        }

        /// <summary>
        /// Each disabled variant returns the resource of the same kind with a Disabled suffix,
        /// except Columns_Disabled, which returns null.
        /// </summary>
        public Image Tables_Disabled
        {
            get { return CommonImages.TablesDisabled; }
        }

        public Image Views_Disabled
        {
            get { return CommonImages.ViewsDisabled; }
        }

        public Image StoredProcedures_Disabled
        {
            get { return CommonImages.StoredProceduresDisabled; }
        }

        public Image Users_Disabled
        {
            get { return CommonImages.UsersDisabled; }
        }

        public Image Roles_Disabled
        {
            get { return CommonImages.RolesDisabled; }
        }

        public Image Rules_Disabled
        {
            get { return CommonImages.RulesDisabled; }
        }

        public Image Defaults_Disabled
        {
            get { return CommonImages.DefaultsDisabled; }
        }

        public Image UserDefinedTypes_Disabled
        {
            get { return CommonImages.UserDefinedTypesDisabled; }
        }

        public Image UserDefinedFunctions_Disabled
        {
            get { return CommonImages.UserDefinedFunctionsDisabled; }
        }

        public Image FullTextCatalogs_Disabled
        {
            get { return CommonImages.FullTextCatalogsDisabled; }
        }

        /// <summary>
        /// This is null like Columns, so neither state of the column kind has an image.
        /// </summary>
        public Image Columns_Disabled
        {
            get { return null; }
        }

        public Image Assemblies_Disabled
        {
            get { return CommonImages.AssembliesDisabled; }
        }

        public Image AsymmetricKeys_Disabled
        {
            get { return CommonImages.AsymmetricKeysDisabled; }
        }

        public Image Certificates_Disabled
        {
            get { return CommonImages.CertificatesDisabled; }
        }

        public Image Contracts_Disabled
        {
            get { return CommonImages.ContractsDisabled; }
        }

        public Image DdlTriggers_Disabled
        {
            get { return CommonImages.DdlTriggersDisabled; }
        }

        public Image EventNotifications_Disabled
        {
            get { return CommonImages.EventNotificationsDisabled; }
        }

        public Image Indexes_Disabled
        {
            get { return CommonImages.IndexesDisabled; }
        }

        public Image MessageTypes_Disabled
        {
            get { return CommonImages.MessageTypesDisabled; }
        }

        public Image PartitionFunctions_Disabled
        {
            get { return CommonImages.PartitionFunctionsDisabled; }
        }

        public Image PartitionSchemes_Disabled
        {
            get { return CommonImages.PartitionSchemesDisabled; }
        }

        public Image Queues_Disabled
        {
            get { return CommonImages.QueuesDisabled; }
        }

        public Image Routes_Disabled
        {
            get { return CommonImages.RoutesDisabled; }
        }

        public Image Schemas_Disabled
        {
            get { return CommonImages.SchemasDisabled; }
        }

        public Image Services_Disabled
        {
            get { return CommonImages.ServicesDisabled; }
        }

        public Image ServiceBindings_Disabled
        {
            get { return CommonImages.ServiceBindingsDisabled; }
        }

        public Image SymmetricKeys_Disabled
        {
            get { return CommonImages.SymmetricKeysDisabled; }
        }

        public Image Synonyms_Disabled
        {
            get { return CommonImages.SynonymsDisabled; }
        }

        public Image XmlSchemaCollections_Disabled
        {
            get { return CommonImages.XmlSchemaCollectionsDisabled; }
        }

        public Image FullTextStopList_Disabled
        {
            get { return CommonImages.FullTextStopListDisabled; }
        }

        /// <summary>
        /// This maps to the 16x16 resource, Rosette16x16.
        /// </summary>
        public Image Rosette
        {
            get { return CommonImages.Rosette16x16; }
        }

        /// <summary>
        /// ProductImage and CompareArrowButton are abstract, so each concrete repository must
        /// supply both images.
        /// </summary>
        public abstract Image ProductImage
        {
            get;
        }

        public abstract Image CompareArrowButton
        {
            get;
        }
    }
}
