/*
 * Holds one server and database pair, the environment that colours it, and whether the assignment
 * is shared. Null server or database values are stored as empty strings. The parameterless
 * constructor takes its environment from the static DefaultEnvironment.
 */
using System;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.ViewModels
{
    internal class ColoredConnectionViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared by every instance, but read only inside the parameterless constructor. Changing
        /// it later does not affect rows that already exist.
        /// </summary>
        public static EnvironmentViewModel DefaultEnvironment { get; set; }

        private string _server;
        public string Server
        {
            get => _server;
            set => SetField(ref _server, value ?? string.Empty);
        }

        private string _database;
        public string Database
        {
            get => _database;
            set => SetField(ref _database, value ?? string.Empty);
        }

        private bool _isShared;
        public bool IsShared
        {
            get { return _isShared; }
            set
            {
                SetField(ref _isShared, value);
            }
        }


        public EnvironmentViewModel Environment { get; set; }

        public ColoredConnectionViewModel(string server, string database, EnvironmentViewModel environment, bool isShared = false)
        {
            Server = server;
            Database = database;
            IsShared = isShared;
            Environment = environment;

        }

        public ColoredConnectionViewModel()
        {
            Server = string.Empty;
            Database = string.Empty;
            Environment = DefaultEnvironment;
        }
    }
}
