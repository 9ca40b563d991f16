using System;
using ZalriLio.DalbeBex.Engine.IO;
using ZalriLio.SqlServer.SharedGUI.Services;

namespace ZalriLio.Compare.CommonUI.Interfaces.ApplicationService
{
    /// <summary>Starts and ends the application, and holds what lives as long as it does.</summary>
    public interface IApplicationService : IDisposable
    {
        IApplicationConfiguration ApplicationConfiguration { get; set; }

        /// <summary>Temporary files, deleted when the application ends.</summary>
        ITemporaryFileManager TemporaryFileManager { get; }

        void Start();

        void ShowOptions();

        void Exit();
    }
}
