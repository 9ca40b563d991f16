/*
 * A wizard page that links to an evaluation repository. The user either creates a new one, named
 * in a text box prefilled with the database name, or picks an existing one from a drop-down. The
 * drop-down list is read from the provider once, at construction. Each edit of the name is checked
 * against the existing names, and each radio click or text change raises LinkableChangedEvent so
 * the host can query Linkable again. TryGetChosenSrcCLocations then creates or looks up the
 * repository and returns its locations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.SQLSourceControl.CommonUI.Controls.FromSQLToolsUI;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Evaluation;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs.Svn;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.SrcControlLocations
{
    internal sealed partial class EvaluationLocationControl : UserControl, ISrcLocationControl
    {
        private readonly IEvaluationRepositoryProvider m_EvaluationRepositoryProvider;
        private readonly IEvaluationRepositoryValidator m_EvaluationRepositoryValidator;
        private readonly IRepositoryCreator m_SvnRepositoryCreator;

        /// <summary>
        /// Snapshot of names, used both as the drop-down's data source and for name validation;
        /// never refreshed.
        /// </summary>
        private readonly List<string> m_ExistingRepositories;

        public EvaluationLocationControl(
            string databaseName,
            IEvaluationRepositoryProvider evaluationRepositoryProvider,
            IEvaluationRepositoryValidator evaluationRepositoryValidator,
            IRepositoryCreator svnRepositoryCreator)
        {
            InitializeComponent();
            m_EvaluationRepositoryProvider = evaluationRepositoryProvider;
            m_EvaluationRepositoryValidator = evaluationRepositoryValidator;
            m_SvnRepositoryCreator = svnRepositoryCreator;
            m_ExistingRepositories = m_EvaluationRepositoryProvider.GetEvaluationRepositoriesStatus().ExistingRepositories.Select(x => x.Name).ToList();
            m_ExistingEvaluationComboBox.DataSource = m_ExistingRepositories;
            // Assigning Text here runs OnTextChanged, validating the default name at once.
            m_NewEvaluationTextbox.Text = databaseName;

            // Ties the help anchor to the new-repository radio button.
            m_InteractiveHelpAnchor.AssociatedControl = m_NewEvaluationRadioButton;
        }


        public SrcCSystem SourceControlSystem => SrcCSystem.EvaluationRepository;

        public WizardDisplayDetails WizardDisplayDetails => new FromSQLToolsUI.WizardDisplayDetails(UiStrings.DatabaseToSourceControlTryOutLabelText);

        public bool Linkable
        {
            get
            {
                // Choosing an existing repository counts as linkable without further checks.
                if (!m_ExistingEvaluationRadioButton.Checked)
                {
                    return m_EvaluationRepositoryValidator.IsValid(m_NewEvaluationTextbox.Text, m_ExistingRepositories);
                }

                return true;
            }
        }

        public bool TryGetChosenSrcCLocations(out ISrcCLocations locations)
        {
            IEvaluationRepository evaluationRepository;
            // Creation happens here, so each call with the new option selected asks the provider
            // to create a repository.
            if (m_NewEvaluationRadioButton.Checked)
            {
                evaluationRepository = m_EvaluationRepositoryProvider.CreateNewEvaluationRepository(m_SvnRepositoryCreator, m_NewEvaluationTextbox.Text);
            }
            else
            {
                // The drop-down's Text is the selected repository name.
                evaluationRepository = m_EvaluationRepositoryProvider.FindEvaluationRepositoryByName(m_ExistingEvaluationComboBox.Text);
            }

            // A null repository yields false with null locations.
            if (evaluationRepository == null)
            {
                locations = null;
                return false;
            }

            locations = evaluationRepository.Locations;
            return true;
        }

        public event EventHandler LinkableChangedEvent;

        public UserControl AsUserControl => this;

        public AllowedDevelopmentModel AllowedDevelopmentModel => AllowedDevelopmentModel.DedicatedOnly;

        /// <summary>
        /// Explicit implementation mapping the interface property onto the control's own Visible.
        /// </summary>
        bool ISrcLocationControl.Visible
        {
            get => Visible;
            set => Visible = value;
        }

        private void OnHelpLinkLabelClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            HelpSystem.ShowHelp(this, (long) HelpTopics.LinkingToAnEvaluationRepository);
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            // Validates against the same existing-name list that Linkable uses.
            var result = m_EvaluationRepositoryValidator.RepositoryNameIsValid(m_NewEvaluationTextbox.Text, m_ExistingRepositories);

            m_InvalidRepositoryNameLabel.Visible = !result.IsValid;
            if (!result.IsValid)
            {
                m_InvalidRepositoryNameLabel.Text = result.ErrorMessage;
                m_InvalidRepositoryNameLabel.Visible = true;
            }

            // Raised on every edit, valid or not, so the host re-reads Linkable.
            LinkableChangedEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Enables only the input for the chosen option; Linkable reads which radio button is
        /// checked.
        /// </summary>
        private void OnNewEvaluationClick(object sender, EventArgs e)
        {
            m_NewEvaluationTextbox.Enabled = true;
            m_ExistingEvaluationComboBox.Enabled = false;
            LinkableChangedEvent?.Invoke(this, EventArgs.Empty);
        }

        private void OnExistingEvaluationClick(object sender, EventArgs e)
        {
            m_NewEvaluationTextbox.Enabled = false;
            m_ExistingEvaluationComboBox.Enabled = true;
            LinkableChangedEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
