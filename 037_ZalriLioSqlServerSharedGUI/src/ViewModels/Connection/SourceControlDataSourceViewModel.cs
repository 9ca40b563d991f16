using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Compare.CommonUI.Shared.Services.SOC;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Migrations;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Error.ViewModel;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.MRU;
using ZalriLio.SqlServer.SharedGUI.Utils;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Visitors;
using ZalriLio.SqlSourceControl.Client;
#if !OFFLINE
using ZalriLio.Usage.Client;
#endif

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection
{
	public class SourceControlDataSourceViewModel : DataSourceViewModel, IDataErrorInfo
	{
		private readonly DelegateCommand m_Browse;
		private readonly DelegateCommand m_ChooseRevision;
		private readonly IMessageBoxPresenterService m_MessageBoxPresenterService;
		private readonly ISOCLinkBuilderService m_SOCLinkBuilder;
		private readonly ISOCRepoMRUListerService m_SOCMRU;
		private bool m_RepoUiVisible;
		private IRepoListEntry m_SelectedRepo;
		private bool m_SOCAdvertVisible;
		private bool m_SOCLinkErrorVisible;
		private ISOCLinkService m_SOCLinkService;
		private string m_TextBoxRevision;
		private SOCRevision m_CurrentRevision = SOCRevision.Head;

		public ObservableCollection<IRepoListEntry> Repositories { get; } = new ObservableCollection<IRepoListEntry>();

		public SourceControlDataSourceViewModel(ISOCLinkBuilderService socLinkBuilder, ISOCRepoMRUListerService socMRU,
			ILicensingEditionViewModel licensingEdition, IMessageBoxPresenterService messageBoxPresenterService)
		{
			m_SOCLinkBuilder = socLinkBuilder;
			m_SOCMRU = socMRU;
			LicensingEdition = licensingEdition;

			m_Browse = new DelegateCommand(_ => ExecBrowse());
			m_ChooseRevision = new DelegateCommand(_ => ExecChooseRevision(), _ => RepoSupportsHistory);

			m_MessageBoxPresenterService = messageBoxPresenterService;
			SOCLinkErrorDetails = messageBoxPresenterService.NoError;
		}

		public IRepoListEntry SelectedRepo
		{
			get => m_SelectedRepo;
			set
			{
				if (m_SelectedRepo == null || value == null || !IsSameRepo(value, m_SelectedRepo))
				{
					CurrentRevision = new SOCRevision("HEAD");
					TextBoxRevision = "";
				}

				m_SelectedRepo = value;
				SummaryLineOne = value == null ? "" : value.SummaryLineOneText;

				OnPropertyChanged(nameof(SelectedRepo));
				OnPropertyChanged(nameof(HasRepoSelected));
				OnPropertyChanged(nameof(RepoSupportsHistory));
				m_ChooseRevision.RaiseCanExecuteChanged();
			}
		}
		public ICommand Browse => m_Browse;

		public bool RepoUIVisible
		{
			get => m_RepoUiVisible;
			set
			{
				m_RepoUiVisible = value;
				OnPropertyChanged(nameof(RepoUIVisible));
			}
		}

		public bool SOCLinkErrorVisible
		{
			get => m_SOCLinkErrorVisible;
			set
			{
				m_SOCLinkErrorVisible = value;
				OnPropertyChanged(nameof(SOCLinkErrorVisible));
			}
		}

		public bool SOCAdvertVisible
		{
			get => m_SOCAdvertVisible;
			set
			{
				m_SOCAdvertVisible = value;
				OnPropertyChanged(nameof(SOCAdvertVisible));
			}
		}

		public MessageBoxViewModel SOCLinkErrorDetails { get; private set; }

		public SOCRevision CurrentRevision
		{
			get => m_CurrentRevision;
			set
			{
				SummaryLineTwo = value.FriendlyText();
				if (value.Revision == m_CurrentRevision.Revision) return;

				m_CurrentRevision = value;
				if (!IsHead)
					TextBoxRevision = value.Revision;

				OnPropertyChanged(nameof(CurrentRevision));
				OnPropertyChanged(nameof(IsHead));
			}
		}

		public string TextBoxRevision
		{
			get => m_TextBoxRevision;
			set
			{
				if (value == m_TextBoxRevision) return;
				m_TextBoxRevision = value;

				if (!IsHead)
				{
					CurrentRevision = new SOCRevision(value);
				}

				OnPropertyChanged(nameof(TextBoxRevision));
			}
		}

		public ICommand ChooseRevision => m_ChooseRevision;

		public bool IsHead
		{
			get => CurrentRevision.IsHead;
			set
			{
				CurrentRevision = value ? SOCRevision.Head : new SOCRevision(TextBoxRevision);
				OnPropertyChanged(nameof(IsHead));
				OnPropertyChanged(nameof(TextBoxRevision));
			}
		}

		public bool HasRepoSelected => SelectedRepo != null;
		public bool RepoSupportsHistory => HasRepoSelected && m_SOCLinkService.SupportsHistory(GetScriptsXml(SelectedRepo));

		public ILicensingEditionViewModel LicensingEdition { get; }

		public string this[string propertyName]
		{
			get
			{
				if (propertyName == nameof(TextBoxRevision))
				{
					return (IsHead || !string.IsNullOrEmpty(TextBoxRevision)) ? null : "missing";
				}

				return null;
			}
		}

		public string Error => null;

		public override bool IsValid()
		{
			if (m_SelectedRepo == null)
				return false;

			if (!IsHead && string.IsNullOrEmpty(CurrentRevision.Revision))
				return false;

			if (!LicensingEdition.EnableProFeatures)
				return false;

			return true;
		}

		public override T Accept<T>(IDataSourceViewModelVisitor<T> dataSourceViewModelVisitor)
		{
			return dataSourceViewModelVisitor.Visit(this);
		}

		public void Initialize()
		{
			var soCLinkBuildResult = m_SOCLinkBuilder.BuildSOCLink();

			if (!soCLinkBuildResult.IsInstalled)
			{
				SOCAdvertVisible = true;
				return;
			}

			if (soCLinkBuildResult.SOCLinkException != null)
			{
				SOCLinkErrorDetails = m_MessageBoxPresenterService.GetErrorDetails(soCLinkBuildResult.SOCLinkException);
				SOCLinkErrorVisible = true;
				OnPropertyChanged(nameof(SOCLinkErrorDetails));
				return;
			}

			m_SOCLinkService = soCLinkBuildResult.SOCLink;
			RepoUIVisible = true;
			RefreshRepoDropdown();
		}

		public void RefreshRepoDropdown()
		{
			var currentRepo = SelectedRepo;
			Repositories.Clear();
			Repositories.Add(new RepoListHeader("Recently used"));
			var mostRecent = m_SOCMRU.GetMostRecentlyUsedRepos().Select(x => new RepoEntry(x));
			Repositories.AddRange(mostRecent);

			Repositories.Add(new RepoListHeader("Linked databases"));
			var scriptsFolders = m_SOCLinkService.GetLinkedDatabaseList().Select(x => new LinkedDatabaseEntry(x.Linked));
			Repositories.AddRange(scriptsFolders);

			if (currentRepo != null)
			{
				SetSelectedRepo(currentRepo);
			}
		}

		public void ExecChooseRevision()
		{
			var selectedScriptsFolder = GetSfLocation(SelectedRepo);
			var chosenRev = m_SOCLinkService.ShowHistory(selectedScriptsFolder, CurrentRevision);

			if (chosenRev != null)
			{
				IsHead = chosenRev.IsHead;
				CurrentRevision = chosenRev;
				if (!IsHead) TextBoxRevision = chosenRev.Revision;
			}
		}

		public void ExecBrowse()
		{
			var repo = m_SOCLinkService.BrowseForRepo();

			if (repo != null)
			{
				SetSelectedRepo(new RepoEntry(repo));
			}
		}

		// Selects the given repo in the dropdown. This is a little indirect, because we need to find the equivalent entry in
		// the dropdown list, rather than use the one we get. Otherwise we end up with a duplicate one.
		internal void SetSelectedRepo(IRepoListEntry repoToSelect)
		{
			var matchingRepoInDropdown = FindMatchingRepo(repoToSelect, Repositories.OfType<LinkedDatabaseEntry>()) ?? FindMatchingRepo(repoToSelect, Repositories.OfType<RepoEntry>());

			if (matchingRepoInDropdown != null)
			{
				SelectedRepo = matchingRepoInDropdown;
			}
			else
			{
				Repositories.Insert(0, repoToSelect);
				SelectedRepo = repoToSelect;
			}
		}

		private static bool IsSameRepoByText(IRepoListEntry left, IRepoListEntry right)
		{
			return right.Text == left.Text;
		}

		private bool IsSameRepo(IRepoListEntry left, IRepoListEntry right)
		{
			return IsSameRepoByText(left, right) || IsSameRepoByLocationXml(left, right);
		}

		private bool IsSameRepoByLocationXml(IRepoListEntry left, IRepoListEntry right)
		{
			var leftScriptsXml = GetScriptsXml(left);
			var rightScriptsXml = GetScriptsXml(right);

			return (leftScriptsXml != null && leftScriptsXml == rightScriptsXml);
		}

		/// <summary>
		/// Finds the entry matching the given repo, first by text and then by scripts XML.
		/// </summary>
		private IRepoListEntry FindMatchingRepo(IRepoListEntry repoToSelect, IEnumerable<IRepoListEntry> repoListEntries)
		{
			if (repoToSelect == null) return null;

			// First, try and find one with the same text
			var match = repoListEntries.FirstOrDefault((x) => IsSameRepoByText(repoToSelect, x));

			if (match != null) return match;

			// Then, try and find one with the same scripts XML
			var secondMatch = repoListEntries.FirstOrDefault((x) => IsSameRepoByLocationXml(repoToSelect, x));
			if (secondMatch != null) return secondMatch;

			return null;
		}

		private string GetScriptsXml(IRepoListEntry repoListEntry)
		{
			var scriptsFolder = GetSfLocation(repoListEntry);
			if (scriptsFolder != null)
			{
				return scriptsFolder.Xml;
			}

			return null;
		}

		private ScriptsFolderLocation GetSfLocation(IRepoListEntry selectedRepo)
		{
			switch (selectedRepo)
			{
				case RepoEntry repoEntry:
					return repoEntry.Repo.Scripts;
				case LinkedDatabaseEntry linkedDbEntry:
					return new ScriptsFolderLocation(linkedDbEntry.Linked.ScriptsLocation.Xml, linkedDbEntry.Linked.ScriptsLocation.Description);
				case RepoListHeader _:
					return null;
				default:
					throw new NotSupportedException(selectedRepo.GetType().Name);
			}
		}
	}

	public class RepoListHeader : IRepoListEntry
	{
		public RepoListHeader(string text)
		{
			Text = text;
		}

		public string Text { get; }
		public string SummaryLineOneText => null;
		public bool Enabled => false;

		public event PropertyChangedEventHandler PropertyChanged;
	}

	public class RepoEntry : IRepoListEntry
	{
		public RepoEntry(SOCRepo repo)
		{
			Repo = repo;
		}

		public SOCRepo Repo { get; }
		public string Text => Repo.Scripts.Description;
		public string SummaryLineOneText => Repo.Scripts.Description;
		public bool Enabled => true;

		public event PropertyChangedEventHandler PropertyChanged;
	}

	public class LinkedDatabaseEntry : IRepoListEntry
	{
		public LinkedDatabaseEntry(SqlSourceControlLinkedDatabase linked)
		{
			Linked = linked;
		}

		public SqlSourceControlLinkedDatabase Linked { get; }
		public string Text => Linked.DatabaseName + " (" + Linked.ServerAndInstanceName + ")";
		public string SummaryLineOneText => Linked.ScriptsLocation.Description;
		public bool Enabled => true;

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
