/*
 * Shows the given list of deployment warnings to the user.
 */
using System.Collections.Generic;
using ZalriLio.SqlServer.SharedGUI.Model.Syncronization;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    public interface IWarningsService
    {
        void ShowWarnings(List<IWarning> warnings);
    }
}
