using DependencyTracker.Core;

namespace Settings
{
	/// <summary>
	/// A project's dependency options: how far the used-by and uses chains are brought into the
	/// diagram when an object is added, and what the diagram shows. Written for this build from
	/// its callers (Project2, ProjectDiagram, DependencyOptionsPage, ProgressTracker,
	/// SsmsIntegration, the renderers); the original class is in no file. The annotated fields are
	/// the project's options page (OptionCollection reads them by reflection); OptionsSerializer
	/// saves them.
	/// </summary>
	internal class DependencyOptions
	{
		/// <summary>A chain length of this value brings the entire chain (MapRetinue stops past it).</summary>
		private const int EntireChain = int.MaxValue;

		internal int usedByChainLength = 1;

		internal int usesChainLength = 1;

		[OptionDescription("Dependencies", "Add external and unresolved references", "Objects in other databases and names that resolve to nothing are added to the diagram with the objects that use them.")]
		internal bool addExternalAndUnresolvedReferences = true;

		[OptionDescription("Diagram", "Show constraints as dependencies", "Foreign keys and check constraints are drawn as dependencies of their tables rather than as objects.")]
		internal bool showConstraintsAsDependencies;

		[OptionDescription("Diagram", "Hide file group dependencies", "Dependencies on file groups are not drawn.")]
		internal bool hideFileGroupDependencies = true;

		[OptionDescription("Diagram", "Show column names", "Table and view nodes list their columns.")]
		internal bool showColumnNames;

		[OptionDescription("Diagram", "Show relative importance", "Nodes show how many objects use them.")]
		internal bool showRelativeImportance;

		[OptionDescription("Project", "Save passwords", "SQL Server passwords are saved, encrypted, in the project file.")]
		internal bool savePasswords;

		[OptionDescription("Project", "Hide progress dialogs", "Loading and updating run without a progress dialog.")]
		internal bool hideProgressDialogs;

		public DependencyOptions()
		{
		}

		public DependencyOptions(DependencyOptions other)
		{
			CopyFrom(other);
		}

		/// <summary>Raised when a setting that changes what the diagram shows is changed.</summary>
		public event ConnectionEventHandler OptionsChanged;

		/// <summary>0 turns the used-by direction off.</summary>
		public int UsedByChainLength
		{
			get { return usedByChainLength; }
			set { usedByChainLength = value; }
		}

		public int UsesChainLength
		{
			get { return usesChainLength; }
			set { usesChainLength = value; }
		}

		public bool BringEntireUsedByChain
		{
			get { return usedByChainLength == EntireChain; }
			set { usedByChainLength = value ? EntireChain : (usedByChainLength == EntireChain ? 1 : usedByChainLength); }
		}

		public bool BringEntireUsesChain
		{
			get { return usesChainLength == EntireChain; }
			set { usesChainLength = value ? EntireChain : (usesChainLength == EntireChain ? 1 : usesChainLength); }
		}

		public bool AddExternalAndUnresolvedReferences
		{
			get { return addExternalAndUnresolvedReferences; }
			set { addExternalAndUnresolvedReferences = value; }
		}

		public bool ShowConstraintsAsDependencies
		{
			get { return showConstraintsAsDependencies; }
			set
			{
				if (showConstraintsAsDependencies != value)
				{
					showConstraintsAsDependencies = value;
					OnOptionsChanged(ConnectionStage.ConstraintVisibility);
				}
			}
		}

		public bool HideFileGroupDependencies
		{
			get { return hideFileGroupDependencies; }
			set
			{
				if (hideFileGroupDependencies != value)
				{
					hideFileGroupDependencies = value;
					OnOptionsChanged(ConnectionStage.FileGroupVisibility);
				}
			}
		}

		public bool ShowColumnNames
		{
			get { return showColumnNames; }
			set { showColumnNames = value; }
		}

		public bool ShowRelativeImportance
		{
			get { return showRelativeImportance; }
			set { showRelativeImportance = value; }
		}

		public bool SavePasswords
		{
			get { return savePasswords; }
			set { savePasswords = value; }
		}

		public bool HideProgressDialogs
		{
			get { return hideProgressDialogs; }
			set { hideProgressDialogs = value; }
		}

		/// <summary>
		/// Takes every value of other through the properties, so listeners hear of the changes
		/// that concern them.
		/// </summary>
		public void CopyFrom(DependencyOptions other)
		{
			UsedByChainLength = other.UsedByChainLength;
			UsesChainLength = other.UsesChainLength;
			AddExternalAndUnresolvedReferences = other.AddExternalAndUnresolvedReferences;
			ShowConstraintsAsDependencies = other.ShowConstraintsAsDependencies;
			HideFileGroupDependencies = other.HideFileGroupDependencies;
			ShowColumnNames = other.ShowColumnNames;
			ShowRelativeImportance = other.ShowRelativeImportance;
			SavePasswords = other.SavePasswords;
			HideProgressDialogs = other.HideProgressDialogs;
		}

		/// <summary>
		/// Takes the settings edited on the dependency options page (SsmsIntegration's dialog):
		/// the chain lengths and external references. The other options stay the project's.
		/// </summary>
		public void Merge(DependencyOptions other)
		{
			UsedByChainLength = other.UsedByChainLength;
			UsesChainLength = other.UsesChainLength;
			AddExternalAndUnresolvedReferences = other.AddExternalAndUnresolvedReferences;
		}

		private void OnOptionsChanged(ConnectionStage type)
		{
			if (OptionsChanged != null)
			{
				OptionsChanged(this, new OptionsChangedEventArgs(type));
			}
		}
	}
}
