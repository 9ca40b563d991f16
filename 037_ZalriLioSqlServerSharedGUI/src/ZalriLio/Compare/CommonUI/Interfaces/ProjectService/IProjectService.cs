using System.Threading.Tasks;
using System.Windows.Input;

namespace ZalriLio.Compare.CommonUI.Interfaces.ProjectService
{
    /// <summary>Opening, editing, saving and closing comparison projects.</summary>
    public interface IProjectService
    {
        ICommand EditNewProject { get; }

        ICommand EditExistingProject { get; }

        ICommand ShowOpenProjectDialog { get; }

        ICommand SaveProject { get; }

        ICommand SaveProjectAs { get; }

        ICommand CloseProject { get; }

        ICommand EditCurrentProject { get; }

        ICommand EditCurrentProjectOptions { get; }

        ICommand EditComparisonKeys { get; }

        ICommand EditObjectMapping { get; }

        bool CanRunCompanionProgram { get; }

        /// <summary>Handles the command line: a project file named there is opened.</summary>
        void StartUp(string[] args);

        Task Open(string filename);

        /// <summary>Closes the current project; false when the user cancels.</summary>
        bool ExecCloseProject();

        string[] GetMruFileList();
    }
}
