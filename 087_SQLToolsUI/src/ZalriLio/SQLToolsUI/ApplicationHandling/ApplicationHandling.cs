namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
	/// <summary>
	/// Decides whether the engine link may follow its normal state or is held off. Values are fixed
	/// numbers, so existing stored or compared values keep their meaning only while the numbers
	/// stay unchanged.
	/// </summary>
	public enum OptionBehaviour
	{
		/// <summary>
		/// Controls the state of the engine link.
		/// </summary>
		Default = 0,

		/// <summary>
		/// Forces the engine link off.
		/// </summary>
		AlwaysOff = 1,

	}

	/// <summary>
	/// Supplies every image the shared tool windows draw, so callers never depend on a particular
	/// resource assembly. Each property is read-only; whether an implementation returns a shared
	/// instance or a new one is not fixed here.
	/// </summary>
	public interface IZalriLioImageRepository
	{

		/// <summary>
		/// Status and navigation images; sized variants such as the 16, 24, 48 and 64 arrows are
		/// separate properties, so pick the one matching the control size rather than scaling.
		/// </summary>
		System.Drawing.Image Error { get;}
		System.Drawing.Image Mag8x8 { get; }
		System.Drawing.Image BlackCross { get; }
		System.Drawing.Image NewDocument{ get;}
		System.Drawing.Image LargeNewDocument{ get;}
		System.Drawing.Image RightArrow16{get;}
		System.Drawing.Image LeftArrow16{get;}
		System.Drawing.Image RightArrow24{get;}
		System.Drawing.Image LeftArrow24{get;}
		System.Drawing.Image RightArrow48{get;}
		System.Drawing.Image LeftArrow48{get;}
		System.Drawing.Image CompareArrowButton{get;}
		System.Drawing.Image DownArrow{get;}
		System.Drawing.Image LockImage{get;}
		System.Drawing.Image OKImage{get;}
		System.Drawing.Image Server16{get;}
		System.Drawing.Image RightDatabase16{get;}
		System.Drawing.Image SmallWarning{get;}
		System.Drawing.Image SmallError{get;}
		System.Drawing.Image Warning48{get;}
		System.Drawing.Image ReplaceRight{get;}
		System.Drawing.Image ReplaceLeft{get;}
		System.Drawing.Image LeftArrow64{get;}
		System.Drawing.Image RightArrow64{get;}
		System.Drawing.Image FindMatch{get;}
		System.Drawing.Image FindNoMatch{get;}
		System.Drawing.Image Contract12{get;}
		System.Drawing.Image Expand12{get;}
		System.Drawing.Image GreyEquals{get;}
		System.Drawing.Image ZalriLioJune2008{get;}
		System.Drawing.Image ProductImage{get;}

		/// <summary>
		/// Toolbar, window-size and warning-level images. The four Warning_ properties go from high
		/// to informational severity.
		/// </summary>
		System.Drawing.Image Folder{get;}
		System.Drawing.Image SaveSmall{get;}
		System.Drawing.Image Funnel{get;}
		System.Drawing.Image Save{get;}
		System.Drawing.Image LargeFunnel{get;}
		System.Drawing.Image dockToggle{get;}
		System.Drawing.Image smallWindow{get;}
		System.Drawing.Image mediumWindow{get;}
		System.Drawing.Image largeWindow{get;}
		System.Drawing.Image Warning_High16{get;}
		System.Drawing.Image Warning_Med16{get;}
		System.Drawing.Image Warning_Low16{get;}
		System.Drawing.Image Warning_Info16{get;}
		System.Drawing.Image SQB{get;}
		System.Drawing.Image Copy{get;}
		System.Drawing.Image modification_new{get;}
		System.Drawing.Image modification_add{get;}
		System.Drawing.Image modification_edit{get;}
		System.Drawing.Image modification_delete{get;}
		System.Drawing.Image modification_exchange{get;}
		System.Drawing.Image ModifyScript{get;}


		/// <summary>
		/// These are here because the various flavours of ZalriLio.ObjectTypes ActiproImageRepository
		/// Have different values in the image repository and I need a consistent way to refer
		/// to these images.
		/// 
		/// An approach that does it with properties but mapping to different names may be required
		/// to deal with all 22 ZalriLio.ObjectTypes, which will have a huge and repetitive list of
		/// repetitive properties mapping the various ZalriLio.ObjectTypes names for the same type of object, which
		/// will then be tied to the consistent names here
		/// </summary>


		System.Drawing.Image Tables { get; }
		/// <summary>
		/// Object-type images under consistent names, so every object-type flavour can be drawn
		/// through one set of properties.
		/// </summary>
		System.Drawing.Image Views { get; }
		System.Drawing.Image StoredProcedures { get; }
		System.Drawing.Image Users { get; }
		System.Drawing.Image Roles { get; }
		System.Drawing.Image Rules { get; }
		System.Drawing.Image Defaults { get; }
		System.Drawing.Image UserDefinedTypes { get; }
		System.Drawing.Image UserDefinedFunctions { get; }
		System.Drawing.Image FullTextCatalogs { get; }
		System.Drawing.Image Columns { get; }
		System.Drawing.Image Assemblies { get; }
		System.Drawing.Image AsymmetricKeys { get; }
		System.Drawing.Image Certificates { get; }
		System.Drawing.Image Contracts { get; }
		System.Drawing.Image Triggers { get; }
		System.Drawing.Image EventNotifications { get; }
		System.Drawing.Image Indexes { get; }
		System.Drawing.Image MessageTypes { get; }
		System.Drawing.Image PartitionFunctions { get; }
		System.Drawing.Image PartitionSchemes { get; }
		System.Drawing.Image Queues { get; }
		System.Drawing.Image Routes { get; }
		System.Drawing.Image Schemas { get; }
		System.Drawing.Image Services { get; }
		System.Drawing.Image ServiceBindings { get; }
		System.Drawing.Image SymmetricKeys { get; }
		System.Drawing.Image Synonyms { get; }
		System.Drawing.Image XmlSchemaCollections { get; }
		System.Drawing.Image FullTextStopList { get; }


		/// <summary>
		/// The disabled variants mirror the enabled object-type list above with a few differences:
		/// no Triggers_Disabled, DdlTriggers_Disabled in its place, and no Users or Roles gap. Code
		/// that maps an object type to its disabled image cannot assume a one-to-one name match.
		/// </summary>
		System.Drawing.Image Tables_Disabled { get; }
		System.Drawing.Image Views_Disabled { get; }
		System.Drawing.Image StoredProcedures_Disabled { get; }
		System.Drawing.Image Users_Disabled { get; }
		System.Drawing.Image Roles_Disabled { get; }
		System.Drawing.Image Rules_Disabled { get; }
		System.Drawing.Image Defaults_Disabled { get; }
		System.Drawing.Image UserDefinedTypes_Disabled { get; }
		System.Drawing.Image UserDefinedFunctions_Disabled { get; }
		System.Drawing.Image FullTextCatalogs_Disabled { get; }
		System.Drawing.Image Columns_Disabled { get; }
		System.Drawing.Image Assemblies_Disabled { get; }


		System.Drawing.Image AsymmetricKeys_Disabled { get; }
		System.Drawing.Image Certificates_Disabled { get; }
		System.Drawing.Image Contracts_Disabled { get; }
		System.Drawing.Image DdlTriggers_Disabled { get; }

		System.Drawing.Image EventNotifications_Disabled { get; }
		System.Drawing.Image Indexes_Disabled { get; }
		System.Drawing.Image MessageTypes_Disabled { get; }
		System.Drawing.Image PartitionFunctions_Disabled { get; }

		System.Drawing.Image PartitionSchemes_Disabled { get; }
		System.Drawing.Image Queues_Disabled { get; }
		System.Drawing.Image Routes_Disabled { get; }
		System.Drawing.Image Schemas_Disabled { get; }

		System.Drawing.Image Services_Disabled { get; }
		System.Drawing.Image ServiceBindings_Disabled { get; }
		System.Drawing.Image SymmetricKeys_Disabled { get; }
		System.Drawing.Image Synonyms_Disabled { get; }

		System.Drawing.Image XmlSchemaCollections_Disabled { get; }
		System.Drawing.Image FullTextStopList_Disabled { get; }
		System.Drawing.Image Rosette { get; }
	}

	/// <summary>
	/// Represents a connection to a source control system. 
	/// </summary>
	public interface ISourceControlConnection : System.IDisposable
	{
		/// <summary>
		/// Determines whether the path is under source control.
		/// </summary>
		/// <param name="path">A file path.</param> 
		/// <returns>True if the path is under source control; otherwise false.</returns> 
		bool IsPathCovered(string path);

		/// <summary>
		/// Displays the user interface to configure which projects should be included in source control.
		/// </summary>
		void ShowConfigureProjectsDialogue();
	}

	/// <summary>
	/// Describes a source control system integration.
	/// </summary>
	public interface ISourceControlIntegration
	{ 
		/// <summary>
		/// True if a source control system should either ask the user to assign a connection or automatically start a VSS session.
		/// </summary>
		bool IsConnectable { get; }

		/// <summary>
		/// Open a connection to a source control system.
		/// </summary> 
		/// <returns>A <see cref="ISourceControlConnection"/> object that can be used to check if files or paths are in source control.</returns> 
		ISourceControlConnection Open();

		/// <summary>
		/// Launches the user interface for the source control system.
		/// </summary> 
		void Launch();

		/// <summary>
		/// True if the user has decided to put files under source control or if the technology does not require separate assignment.
		/// </summary>
		bool UseSourceControl { get;  }
	}
}
