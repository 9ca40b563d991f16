/*
 * Implements the error service by discarding errors: both DisplayError overloads return at once
 * without showing or recording anything.
 */
using System;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Interfaces.ErrorService;

namespace ZalriLio.SqlServer.SharedGUI.Services.Fake
{
    class FakeErrorService : IErrorService
    {
        public void DisplayError(Exception exception, string message)
        {}

        public void DisplayError(string message)
        {}
    }
}
