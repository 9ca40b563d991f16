using System.ComponentModel;
using System.Threading.Tasks;
using ZalriLio.SqlServer.ConnectionControl.Models;
using ZalriLio.SqlServer.ConnectionControl.SmartAssembly;

namespace ZalriLio.SqlServer.ConnectionControl.ViewModels
{
    /// <summary>The connection control's view of one live database: the model it edits.</summary>
    public interface ILiveViewModel : INotifyPropertyChanged
    {
        LiveModel Model { get; set; }

        /// <summary>Fills in the password saved for the model's server and user, if there is one.</summary>
        void PopulatePasswordsFromWindowsCredentialStore();

        /// <summary>Gives destination this one's connection details, and what the control shows of them (such as its server list).</summary>
        void CopyTo(ILiveViewModel destination);
    }
}

namespace ZalriLio.SqlServer.ConnectionControl.Controllers
{
    /// <summary>Drives a live view model: lists the server's databases and gives the connection string.</summary>
    public interface ILiveController
    {
        /// <summary>The view model this controller drives.</summary>
        ViewModels.ILiveViewModel ViewModel { get; }

        /// <summary>First fill of the view model's lists (servers, databases).</summary>
        Task Initialize();

        Task LoadDatabases(bool force);

        RedactedString ToConnectionString();
    }
}

namespace ZalriLio.SqlServer.ConnectionControl.Containers
{
    /// <summary>Makes the controllers of the live connection controls and keeps their shared server list.</summary>
    public interface ILiveControllerFactory
    {
        Task AddRecentlyUsedServer(string serverName);

        /// <summary>A new controller with its own view model, sharing this factory's server list.</summary>
        Controllers.ILiveController Create();
    }
}
