using System;

namespace ZalriLio.Compare.CommonUI.Interfaces.ErrorService
{
    /// <summary>Shows an error to the user.</summary>
    public interface IErrorService
    {
        void DisplayError(Exception exception, string message);

        void DisplayError(string message);
    }
}
